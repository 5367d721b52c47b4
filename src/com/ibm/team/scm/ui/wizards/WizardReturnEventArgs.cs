using System;

namespace com.ibm.team.scm.ui.wizards
{
    /// <summary>
    /// What a wizard page hands back when the wizard ends: whether it finished or was cancelled,
    /// and the wizard's data.
    /// </summary>
    public class WizardReturnEventArgs
    {
        private WizardResult result;
        private Object data;

        public WizardReturnEventArgs(WizardResult result, Object data)
        {
            this.result = result;
            this.data = data;
        }

        public WizardResult Result { get { return this.result; } }

        public Object Data { get { return this.data; } }
    }
}
