/*
 * Adds a settable ErrorMessage that derived rules return with their failing results.
 */
namespace com.ibm.team.foundation.ui.validationrules
{
    using System.Windows.Controls;

    public abstract class ValidationRuleBase : ValidationRule
    {
        private string _errorMessage;

        public string ErrorMessage { set { _errorMessage = value; } get { return _errorMessage; } }
    }
}
