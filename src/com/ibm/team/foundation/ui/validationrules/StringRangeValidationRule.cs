using System;
using System.Windows.Controls;
using System.Globalization;

namespace com.ibm.team.foundation.ui.validationrules
{
    /// <summary>
    /// Rule to validate if text input is within a specified range.
    /// </summary>
    public class StringRangeValidationRule : ValidationRuleBase
    {
        #region Private Fields

        /// <summary>
        /// -1 means no limit. Any length is at least 0, so the minimum check always passes.
        /// </summary>
        private int _minimumLength = -1;
        private int _maximumLength = -1;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets or sets the minimum length a string
        /// </summary>
        public Int32 MinimumLength
        {
            get
            {
                return _minimumLength;
            }
            set
            {
                _minimumLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum length a string
        /// </summary>
        public Int32 MaximumLength
        {
            get
            {
                return _maximumLength;
            }
            set
            {
                _maximumLength = value;
            }
        }
        #endregion Public Properties

        #region Public override methods

        /// <summary>
        /// Method validates if string is within a specified range
        /// </summary>
        /// <param name="value">string value</param>
        /// <param name="cultureInfo">Culture information</param>
        /// <returns>ValidationResult</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            System.Windows.Controls.ValidationResult validationResult = new System.Windows.Controls.ValidationResult(true, null);

            // Null counts as length 0, so it fails only when MinimumLength is above 0.
            string str = (value ?? string.Empty).ToString();
            // MaximumLength 0 or below means no upper limit, not "must be empty". With Min 3 and
            // Max 5, "ab" and "abcdef" fail and "abc" passes.
            if ((str.Length < MinimumLength) || (MaximumLength > 0 && str.Length > MaximumLength))
            {
                validationResult = new System.Windows.Controls.ValidationResult(false, ErrorMessage);
            }
            return validationResult;
        }
        #endregion Public override methods
    }
}
