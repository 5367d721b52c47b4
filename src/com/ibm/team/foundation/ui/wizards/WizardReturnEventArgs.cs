/*
 * Read-only pair carried by WizardReturnHandler: the wizard's result, such as Finished or
 * Canceled, and its data, which RTCPage sets to the controller's WizardData.
 */
namespace com.ibm.team.foundation.ui.wizards
{
    // for wizardhost events
    public class WizardReturnEventArgs
    {
        WizardResult result;
        object data;

        public WizardReturnEventArgs(WizardResult result, object data)
        {
            this.result = result;
            this.data = data;
        }

        public WizardResult Result
        {
            get
            {
                return this.result;
            }
        }

        public object Data
        {
            get
            {
                return this.data;
            }
        }
    }
}
