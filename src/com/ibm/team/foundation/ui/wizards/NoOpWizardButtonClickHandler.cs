namespace com.ibm.team.foundation.ui.wizards
{

    /// <summary>
    /// Navigation handler that ignores every wizard button, for use when there is nowhere to
    /// forward the clicks.
    /// </summary>
    internal class NoOpWizardButtonClickHandler : IWizardNavigation
    {
        public void GoBack()
        {
            // this method intentionally left blank
        }

        public void GoNext()
        {
            // this method intentionally left blank
        }

        public void Finish()
        {
            // this method intentionally left blank
        }
        public void Cancel()
        {
            // this method intentionally left blank
        }
    }
}
