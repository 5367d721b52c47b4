/*
 * Accepts a string whose number lies between Min and Max, both bounds included.
 */
namespace com.ibm.team.foundation.ui.validationrules
{
    using System;
    using System.Globalization;
    using System.Windows.Controls;

    using com.ibm.team.foundation.ui.resources;

    /// <summary>
    /// Check to see if double lies with a given range
    /// </summary>
    public class DoubleRangeValidationRule : ValidationRuleBase
    {
        public double Min { get; set; }
        public double Max { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Rebuilt on every call, so the message shows the current Min and Max.
            SetErrorMessage();

            if (value is string)
            {
                double num = 0.0;

                try
                {
                    // An empty string stays at 0, so it passes only when 0 lies in the range.
                    if (((string)value).Length > 0)
                    {
                        // Parses with the current culture rather than the cultureInfo argument,
                        // and any parse failure is reported as invalid.
                        num = Double.Parse((String)value);
                    }
                }
                catch (Exception)
                {
                    return new ValidationResult(false, ErrorMessage); 
                }

                if ((num < Min) || (num > Max))
                {
                    return new ValidationResult(false, ErrorMessage);
                }
            }

            // Values that are not strings are accepted without any check.
            return new ValidationResult(true, null);
        }

        private void SetErrorMessage()
        {
            ErrorMessage = String.Format(UiUtilsResources.InvalidRangeErrorMsg, Min, Max);
        }
    }
}
