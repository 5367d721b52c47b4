namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// Handles the return of a wizard.
    /// </summary>
    public delegate void WizardReturnEventHandler(object sender, WizardReturnEventArgs e);
}
