namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// The outcome of a wizard.
    /// </summary>
    public enum WizardResult
    {
        /// <summary>
        /// Finished is the default value, 0.
        /// </summary>
        Finished,
        Canceled
    }

    /// <summary>
    /// Handles the return of a wizard.
    /// </summary>
    public delegate void WizardReturnEventHandler(object sender, WizardReturnEventArgs e);
}
