/*
 * Read-only pair of a wizard result and a data object, passed to WizardReturn listeners; the
 * launcher passes its wizard context as the data.
 */
namespace com.ibm.team.workitem.ui.wizards.common
{
    public class WizardReturnEventArgs
    {
        private readonly WizardResult result;
        private readonly object data;

        public WizardReturnEventArgs(WizardResult result, object data)
        {
            this.result = result;
            this.data = data;
        }

        public WizardResult Result
        {
            get { return this.result; }
        }

        public object Data
        {
            get { return data; }
        }
    }
}
