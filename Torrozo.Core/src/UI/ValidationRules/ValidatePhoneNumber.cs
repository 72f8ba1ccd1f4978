/*
 * Accepts only input made of 8 to 13 digits, for use as a WPF binding validation rule.
 */
using System;
using System.Windows.Controls;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Torrozo.Core.UI.ValidationRules
{
  public  class ValidatePhoneNumber :  ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string valueToCheck = (string)value;
            string pattern = @"\d{8,13}";
            Match match = Regex.Match(valueToCheck, pattern);

            // Comparing the match with the whole input rejects extra characters: an input of 15
            // digits matches only its first 13, which then differ from the input.
            if (match.Success && match.Value.Equals(valueToCheck))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false,
                    "Invalid phone number. Phone number must be 8-13 digits.");
            }
        }
    }
}
