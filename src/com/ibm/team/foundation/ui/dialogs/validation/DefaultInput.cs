using System.ComponentModel;
using System.Windows;

namespace com.ibm.team.foundation.ui.dialogs.validation
{
    /// <summary>
    /// Default implementation of IValidateableInput interface.
    /// </summary>
    public class DefaultInput :  IValidateableInput
    {
        /// <summary>
        /// Any value is accepted, including null and empty. Validation errors can come only from
        /// another IValidateableInput implementation.
        /// </summary>
        private string _value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Initial value to be set</param>
        public DefaultInput(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <see cref="IDataErrorInfo"/>
        public string Error
        {
            // Always null, so bindings to this object never report a data error.
            get { return null; }
        }

        /// <see cref="IDataErrorInfo"/>
        public string this[string columnName]
        {
            get { return null; }
        }
    }
}
