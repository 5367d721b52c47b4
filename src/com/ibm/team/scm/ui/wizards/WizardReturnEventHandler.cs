/*
 * Handler signature in the sender plus event-arguments pattern, carrying WizardReturnEventArgs.
 */
namespace com.ibm.team.scm.ui.wizards
    {
    public delegate void WizardReturnEventHandler(object sender, WizardReturnEventArgs e);
    }
