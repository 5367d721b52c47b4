namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// The actions of a dialog's button panel.
    /// </summary>
    public interface IDialogAction
    {
        /// <summary>
        /// The action button was clicked.
        /// </summary>
        void PerformAction();

        /// <summary>
        /// The cancel button was clicked.
        /// </summary>
        void CancelAction();
    }
}
