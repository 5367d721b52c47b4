namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// The actions of the wizard buttons.
    /// </summary>
    public interface IWizardNavigation
    {
        void GoBack();

        void GoNext();

        void Finish();

        void Cancel();
    }
}
