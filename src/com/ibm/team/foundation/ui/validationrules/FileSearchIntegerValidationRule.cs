namespace com.ibm.team.foundation.ui.validationrules
{
    using System.Globalization;
    using System.Windows.Controls;

    /// <summary>
    /// Checks the maximum number of results of a file search: a whole number from 1 to
    /// MaximumResults.
    /// </summary>
    public class FileSearchIntegerValidationRule : ValidationRuleBase
    {
        /// <summary>
        /// The most results a file search may ask for.
        /// </summary>
        public const int MaximumResults = 2048;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int num;
            if (value is string && int.TryParse((string) value, out num) && num > 0 && num <= MaximumResults)
            {
                return new ValidationResult(true, null);
            }
            return new ValidationResult(false, ErrorMessage);
        }
    }
}
