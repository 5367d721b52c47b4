using System.Windows;
using System.Windows.Navigation;

namespace com.ibm.team.workitem.ui.wizards.common
{
    /// <summary>
    /// Page function that lets wizard pages report their return through an event.
    /// </summary>
    public class OverridePageFunction : PageFunction<WizardResult>
    {
        /// <summary>
        /// Pages raise this instead of returning directly, so a host that subscribes decides what
        /// happens on return.
        /// </summary>
        public event ReturnEventHandler<WizardResult> OverrideReturn;


        public void OverrideOnReturn(ReturnEventArgs<WizardResult> e)
        {

            // Raising with no subscribers does nothing.
            if (OverrideReturn != null)
            {
                OverrideReturn(this, e);
            }
        }


    }
}
