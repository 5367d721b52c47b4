/*
 * Implements the context help interface with empty bodies, so setting up, opening or closing help
 * does nothing.
 */
using System.Windows;

namespace com.ibm.team.foundation.ui.help
{
    internal class NoOpHelpActionHandler : IContextHelpAction
    {
        public void Help()
        {
        }

        public void OnHelpClosing()
        {
        }

        public void SetupHelpSystem(FrameworkElement parentControl, HelpButton button, ContextHelpPanel helpPanel)
        {
        }

        public void SetHelpManager(IContextHelpManager manager)
        {
        }
    }
}
