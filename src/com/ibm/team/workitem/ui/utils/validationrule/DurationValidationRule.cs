using System;
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.utils.validationrule
{
    /// <summary>
    /// Validates a 'Duration' value: a number with an optional unit (w, d, h, m, s or the unit's name),
    /// optionally followed by more numbers with units, such as "2", "1.5 h" or "1h 30m".
    /// </summary>
    public class DurationValidationRule : ValidationRule
    {
        private static readonly Regex DurationPattern = new Regex(
            @"^\s*\d+([.,]\d+)?\s*(w|wk|wks|weeks?|d|days?|h|hr|hrs|hours?|m|min|mins|minutes?|s|sec|secs|seconds?)?(\s*\d+([.,]\d+)?\s*(w|wk|wks|weeks?|d|days?|h|hr|hrs|hours?|m|min|mins|minutes?|s|sec|secs|seconds?))*\s*$",
            RegexOptions.IgnoreCase);

        public override ValidationResult Validate( object value, CultureInfo cultureInfo ) 
        {
            return IsValid( value ) ? new ValidationResult( true, null ) : new ValidationResult( false, WorkItemUILibraryResources.DurationValidation_Tooltip );
        }

        /// <summary>
        /// Checks whether the string is a duration.
        /// </summary>
        public static bool IsValid( object value ) 
        {
            string strValue = value as String;
            return strValue != null && DurationPattern.IsMatch( strValue );
        }
    }
}
