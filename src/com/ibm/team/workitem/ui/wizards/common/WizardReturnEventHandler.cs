namespace com.ibm.team.workitem.ui.wizards.common
{
    /// <summary>
    /// Handles the return of a wizard with its result and data.
    /// </summary>
    public delegate void WizardReturnEventHandler(object sender, WizardReturnEventArgs e);
}
