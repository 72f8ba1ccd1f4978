/*
 * Accepts a user name of 1 to 8 characters: a Latin letter, underscore or a character in
 * U+2E80–U+9FFF first, then word characters or that range, and only when the match covers the
 * whole input.
 */
using System;
using System.Windows.Controls;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Torrozo.Core.UI.ValidationRules
{
    public class ValidateUserName : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string valueToCheck = (string)value;
            // Example: "abcdefghi" matches only its first 8 characters, so it is rejected.
            string pattern = @"[a-zA-Z_\u2E80-\u9FFF]{1}[\w\u2E80-\u9FFF]{0,7}";
            Match match = Regex.Match(valueToCheck, pattern);

            // The match must cover the whole input, so "9ab" matches only "ab" and fails.
            if (match.Success && match.Value.Equals(valueToCheck))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false,
                    "Invalid user name");
            }
        }
    }
}
