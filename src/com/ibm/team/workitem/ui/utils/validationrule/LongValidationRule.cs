using System;
using System.Globalization;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.utils.validationrule
{
    /// <summary>
    /// Validates a 'Long' value.
    /// </summary>
    public class LongValidationRule : ValidationRule
    {
        public override ValidationResult Validate( object value, CultureInfo cultureInfo ) 
        {
            return IsValid( value ) ? new ValidationResult( true, null ) : new ValidationResult( false, WorkItemUILibraryResources.LongValidation_Tooltip );
        }

        /// <summary>
        /// Checks whether the string is a whole number that fits a long.
        /// </summary>
        public static bool IsValid( object value ) 
        {
            string strValue = value as String;
            long temp;
            return strValue != null && long.TryParse( strValue, NumberStyles.Integer, CultureInfo.CurrentCulture, out temp );
        }
    }
}
