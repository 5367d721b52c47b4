namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// Reports whether the wizard ran to its end or was canceled. Callers name the two outcomes
    /// in several ways; the aliases share their values.
    /// </summary>
    public enum WizardResult
    {
        Finished,
        Canceled,

        FINISH = Finished,
        OK = Finished,
        RESULT_OK = Finished,
        CANCEL = Canceled,
        RESULT_CANCEL = Canceled
    }
}
