namespace com.ibm.team.workitem.ui.wizards.common
{
    /// <summary>
    /// Reports whether the wizard ran to its end or was canceled.
    /// </summary>
    public enum WizardResult
    {
        Finished,
        Canceled
    }
}
