/*
 * Wizard outcome; OK aliases Finished, value 0, so the two compare equal.
 */
namespace com.ibm.team.scm.ui.wizards
{
    public enum WizardResult
    {
        Finished, Canceled,

        OK = Finished
    }
}
