namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// An <see cref="IDialogAction"/> that does nothing
    /// </summary>
    internal class NoOpPerformActionHandler : IDialogAction
    {
        #region IDialogAction Members

        /// <summary>
        /// Both actions are empty, so the dialog just closes with no side effect.
        /// </summary>
        public void PerformAction()
        {
            return;
        }

        public void CancelAction()
        {
            return;
        }

        #endregion
    }
}
