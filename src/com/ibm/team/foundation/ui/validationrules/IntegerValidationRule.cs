/*
 * Accepts strings that parse as an int; when CheckForPositiveNumber is set, only values above zero
 * pass.
 */
namespace com.ibm.team.foundation.ui.validationrules
{
    using System.Globalization;
    using System.Windows.Controls;

    public class IntegerValidationRule : ValidationRuleBase
    {

        public bool CheckForPositiveNumber { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int num;
            if (value is string && int.TryParse((string) value, out num))
            {
                if (CheckForPositiveNumber)
                {
                    if (num > 0)
                        return new ValidationResult(true, null);
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }

            // Non-strings, unparsable text and, when checked, zero or negative numbers all fail
            // with whatever ErrorMessage was assigned.
            return new ValidationResult(false, ErrorMessage);
        }
    }
}
