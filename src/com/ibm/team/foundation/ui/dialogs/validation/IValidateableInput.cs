using System.ComponentModel;

namespace com.ibm.team.foundation.ui.dialogs.validation
{
    /// <summary>
    /// The value an input dialog edits; the dialog binds to it and shows the errors it reports
    /// through IDataErrorInfo.
    /// </summary>
    public interface IValidateableInput : IDataErrorInfo
    {
        string Value { get; set; }
    }
}
