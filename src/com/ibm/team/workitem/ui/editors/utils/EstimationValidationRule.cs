using System;
using System.Windows.Controls;
using System.Globalization;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.editors.utils
{
    /// <summary>
    /// Validates an 'Estimation' value; an empty value or a number is accepted.
    /// </summary>
    public class EstimationValidationRule : ValidationRule
    {
        /// <summary>
        /// The culture passed by the binding is ignored, so parsing always follows the current
        /// thread culture.
        /// </summary>
        public override ValidationResult Validate( object value, CultureInfo cultureInfo ) 
        {
            return Validate( value );
        }

        /// <summary>
        /// Checks whether the string is empty or contains a number
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsValid( object value ) 
        {
            ValidationResult result = Validate( value );
            return result.IsValid;
        }

        /// <summary>
        /// Validates the string to see if it is empty or contains a number
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static ValidationResult Validate( object value) 
        {
            if( value is String)
            {
                string strValue = value as String;
                // An empty estimate is allowed and means no value was entered.
                if(string.IsNullOrEmpty(strValue))
                {                    
                    return new ValidationResult(true,null);
                }
                else
                {
                    float temp;
                    // float.TryParse uses the current culture, so "1.5" fails where the decimal
                    // separator is a comma; any float text, including exponents or "NaN", passes.
                    if(float.TryParse(strValue, out temp))
                    {
                        return new ValidationResult(true, null);

                    }

                    return new ValidationResult( false, WorkItemUILibraryResources.EstimateDuration_ValidationMessage);
                }
            }
            else 
            {
                // Null and any non-string value, even a number, is rejected with the same message
                // as bad text.
                return new ValidationResult( false, WorkItemUILibraryResources.EstimateDuration_ValidationMessage ); 
            }
        }
    }
}
