using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Text.RegularExpressions;

namespace com.ibm.team.foundation.ui.validationrules
{
    /// <summary>
    /// Validation rule class than can be applied to a 'Binding' to validate text input base on a regular expression pattern
    /// <h2>XAML Usage</h2>
    /// <code lang="XAML" escaped="true">
    /// <?Mapping XmlNamespace="rvr" ClrNamespace="com.ibm.team.foundation.ui.validationrules" Assembly="UiUtils" ?>
    /// <rvr:PatternValidationRule Pattern="[0-9]" ErrorMessage="Please enter a positive integer valid field."  ValidationStep="UpdatedValue"/>
    /// </code>
    /// </summary>
    public class PatternValidationRule : ValidationRuleBase
    {
        #region Private fields
        /// <summary>
        /// Null or empty means no check: every value is valid.
        /// </summary>
        private string _pattern;

        #endregion Private fields

        #region Public override methods

        /// <summary>
        /// Method validates if string is inteded by the desired pattern
        /// </summary>
        /// <param name="value">string value</param>
        /// <param name="cultureInfo">Culture information</param>
        /// <returns>ValidationResult</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Valid unless a pattern is set and does not match.
            System.Windows.Controls.ValidationResult validationResult = new ValidationResult(true, null);
            if (!String.IsNullOrEmpty(_pattern))
            {
                // A new Regex is built on every validation call.
                Regex regExp = new Regex(_pattern);
                // Null is checked as an empty string. IsMatch succeeds on a match anywhere, so
                // "[0-9]" accepts "a1b"; anchor the pattern with ^ and $ to check the whole text.
                if (!regExp.IsMatch((value ?? string.Empty).ToString()))
                {
                    validationResult = new ValidationResult(false, ErrorMessage);
                }
            }
            return validationResult;
        }
        #endregion Public override methods

        #region Public Properties

        /// <summary>
        /// Gets or sets the regular expression pattern
        /// </summary>
        public string Pattern
        {
            get
            {
                return this._pattern;
            }
            set
            {
                this._pattern = value;
            }
        }

        #endregion Public Properties
    }
}
