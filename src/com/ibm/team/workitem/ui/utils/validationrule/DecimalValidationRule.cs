using System;
using System.Globalization;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.utils.validationrule
{
    /// <summary>
    /// Validates a 'Decimal' value written in the current locale.
    /// </summary>
    public class DecimalValidationRule : ValidationRule
    {
        public override ValidationResult Validate( object value, CultureInfo cultureInfo ) 
        {
            return IsValid( value ) ? new ValidationResult( true, null ) : new ValidationResult( false, WorkItemUILibraryResources.DecimalValidation_Tooltip );
        }

        /// <summary>
        /// Checks whether the string is a decimal in the current locale, within the decimal attribute's range.
        /// </summary>
        public static bool IsValid( object value ) 
        {
            string strValue = value as String;
            return strValue != null && DecimalUtilsLocale.IsValidDecimalInLocale( strValue );
        }
    }
}
