/*
 * Base for tool window panes that host WPF content. Context-menu messages are consumed during
 * preprocessing, and every other message goes on to the standard pane handling.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
namespace com.ibm.team.foundation.ui.wpf
{
    [ComVisible(true)]
    public abstract class WpfToolWindowPane : ToolWindowPane
    {
        private const uint WM_CONTEXTMENU = 0x007B;

        protected WpfToolWindowPane(IServiceProvider provider) : base(provider)
        {
        }

        protected override bool PreProcessMessage(ref Message m)
        { // needed to stop Shell keyboard interception 
            if (m.Msg == WM_CONTEXTMENU)
            {
                // Returning true marks the message as handled, so the shell's preprocessing does
                // not act on it.
                return true; // bail from handling context menu
            }
            return base.PreProcessMessage(ref m);
        }
    }
}
