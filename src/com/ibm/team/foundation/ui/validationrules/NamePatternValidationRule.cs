namespace com.ibm.team.foundation.ui.validationrules
{
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows.Controls;

    /// <summary>
    /// Checks a file name pattern, in which '*' and '?' are wildcards: it must not be blank and
    /// must hold at least one character that is not a wildcard (or a backslash), so "a*" passes
    /// and "*?" fails.
    /// </summary>
    public class NamePatternValidationRule : ValidationRuleBase
    {
        private static readonly Regex WildcardsOnly = new Regex(@"^((\\?)(\\*)([\\?\*]*))+$");

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string pattern = value == null ? null : value.ToString().Trim();
            if (!string.IsNullOrEmpty(pattern) && !WildcardsOnly.IsMatch(pattern))
            {
                return new ValidationResult(true, null);
            }
            return new ValidationResult(false, ErrorMessage);
        }
    }
}
