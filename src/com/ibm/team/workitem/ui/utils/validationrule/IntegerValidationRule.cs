using System;
using System.Globalization;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.utils.validationrule
{
    /// <summary>
    /// Validates an 'Integer' value.
    /// </summary>
    public class IntegerValidationRule : ValidationRule
    {
        public override ValidationResult Validate( object value, CultureInfo cultureInfo ) 
        {
            return IsValid( value ) ? new ValidationResult( true, null ) : new ValidationResult( false, WorkItemUILibraryResources.IntegerValidation_Tooltip );
        }

        /// <summary>
        /// Checks whether the string is a whole number that fits an int.
        /// </summary>
        public static bool IsValid( object value ) 
        {
            string strValue = value as String;
            int temp;
            return strValue != null && int.TryParse( strValue, NumberStyles.Integer, CultureInfo.CurrentCulture, out temp );
        }
    }
}
