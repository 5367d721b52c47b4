/*
 * Helpers for hosting WPF windows in the Visual Studio shell. They show a modal dialog while the
 * shell's modeless windows are disabled, and they find the tool window pane that hosts an element.
 */
using System.Windows;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.foundation.ui.wpf
{
    public static class WPFUtil_VS
    {
        /// <summary>
        /// Passes 0 to disable and 1 to enable the shell's modeless windows; does nothing when the
        /// shell service is unavailable.
        /// </summary>
        private static void EnableModeless(int fEnable)
        {
            IVsUIShell shell = (IVsUIShell)(Package.GetGlobalService(typeof(IVsUIShell)));
            if (shell != null)
            {
                shell.EnableModeless(fEnable);
            }
        }

        /// <summary>
        /// Show Modal Dialog
        /// </summary>
        public static bool? EnableModelessAndShowDialog(Window window)
        {
            try
            {
                EnableModeless(0);
                return window.ShowDialog();
            }
            finally
            {
                // The finally block re-enables modeless windows even if ShowDialog throws.
                EnableModeless(1);
            }
        }

        /// <summary>
        /// See comments on ClientUIProvider.GetDialogOwnerHwnd about the super-dirty hack we have to use here.
        /// </summary>
        public static ToolWindowPane GetParentToolWindowPane(DependencyObject elem)
        {
            // Walks up logical parents until it reaches an IEmbeddedWPFControl or something that
            // is not a FrameworkElement, including null.
            while (elem is FrameworkElement)
            {
                if (elem is IEmbeddedWPFControl)
                {
                    break;
                }
                elem = ((FrameworkElement)elem).Parent;
            }
            // Null when the walk ended without finding an embedding control.
            if (elem is IEmbeddedWPFControl)
                return ((IEmbeddedWPFControl)elem).ParentToolWindowPane;
            else
                return null;
        }
    }
}
