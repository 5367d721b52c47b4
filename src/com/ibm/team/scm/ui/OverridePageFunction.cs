/*
 * Lets code outside a WPF page function raise its public OverrideReturn event with chosen return
 * arguments; with no subscribers the call does nothing.
 */
using System.Windows.Navigation;
using System.Windows;

namespace com.ibm.team.scm.ui
{
    public class OverridePageFunction : PageFunction<WizardReturnEventArgs>
    {
        public event ReturnEventHandler<WizardReturnEventArgs> OverrideReturn;

        public void OverrideOnReturn(ReturnEventArgs<WizardReturnEventArgs> e)
        {           
            if (OverrideReturn != null)
            {
                OverrideReturn(this,e);
            }            
        }
    }
}
