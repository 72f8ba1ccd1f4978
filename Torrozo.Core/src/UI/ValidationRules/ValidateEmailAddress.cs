/*
 * Rejects any input that is not exactly one e-mail address, for use as a WPF binding validation
 * rule.
 */
using System;
using System.Windows.Controls;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Torrozo.Core.UI.ValidationRules
{
    public class ValidateEmailAddress : ValidationRule
    {
        public override ValidationResult Validate(object value,  System.Globalization.CultureInfo cultureInfo)
        {

            string valueToCheck = (string)value;
            string pattern = @"\b[A-Z0-9._%-]+@[A-Z0-9.-]+\.[A-Z]{2,}\b";
            Match match = Regex.Match(valueToCheck, pattern, RegexOptions.IgnoreCase);

            if (match.Success && match.Value.Equals(valueToCheck))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false,
                    "Invalid email address.");
            }
        }
    }
}
