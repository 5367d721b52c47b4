/*
 * Implements the client UI provider for the WinExplorer client: it builds progress viewers,
 * assigns owners to WPF windows, and shows windows and dialogs in the taskbar. The progress viewer
 * depends on the parent argument: a Dispatcher gets a WinExplorerStatusProgressViewer, a
 * DependencyObject gets a ProgressMonitorDialog, and the non-modal variant writes into a supplied
 * TextBlock or falls back to a HiddenProgressViewer. Owner lookup in ParentToWin32Window calls
 * GetParentHandle on whichever provider is currently installed globally, not necessarily this
 * instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.explorer.operationrunner;

namespace com.ibm.team.foundation.ui.explorer.client
{
    /**
     * Default IClientUIProvider for WinExplorer client.
     * 
     */ 
    public class WinExplorerClientUIProvider : IClientUIProvider
    {
        public WinExplorerClientUIProvider()
        {
            // The flag is read once here and the setter is private, so the value stays fixed for
            // the lifetime of this provider.
            EnableShareFile = com.ibm.team.foundation.core.EnvironmentUtil.EnableShareFile;
        }

        public IProgressViewer GetStatusViewer(Dispatcher parent, string title)
        {
            return new WinExplorerStatusProgressViewer(parent, title);
        }

        public IProgressViewer GetStatusViewer(DependencyObject parent, string title)
        {
            return new ProgressMonitorDialog(parent, title);
        }

        public IProgressViewer GetNonModalStatusViewer(DependencyObject parent, string title, TextBlock statusMessageBar)
        {
            // With a status bar, it is made visible before the embedded viewer writes into it; a
            // null bar leads to the hidden viewer instead.
            if (statusMessageBar != null)
            {
                statusMessageBar.Visibility = Visibility.Visible;
                return new EmbeddedProgressViewer(statusMessageBar, true, null);
            }
            return new HiddenProgressViewer();
        }

        public IntPtr GetDialogOwnerHwnd()
        {
            // Zero means no owner handle; ParentToWin32Window starts from this value, so a target
            // whose parent cannot be resolved stays unowned.
            return IntPtr.Zero;
        }

        public void GetParentHandle(DependencyObject parent, ref IntPtr parentHandle)
        {
        }

        public void ParentToWin32Window(DependencyObject parent, Window target)
        {
            IntPtr handle = this.GetDialogOwnerHwnd();

            //DETERMINE WINDOW OWNER USING DependencyObject
            //If the dependency object is null, try to use
            //the handle, which should be IntPtr.Zero, in
            //which case the target window will have no parent.
            if (parent != null)
            {
                Window parentWindow = Window.GetWindow(parent);
                if (parentWindow != null)
                {
                    // A WPF ancestor window was found, so the managed Owner property is used and
                    // the native handle path below is skipped.
                    target.Owner = parentWindow;
                    return;
                }

                //If we were not able to find a Window using
                //DependencyObject then we need to get the 
                //parent handle.
                com.ibm.team.foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider.GetParentHandle(parent, ref handle);

            }

            // WindowInteropHelper assigns the owner by native handle, which covers owners that are
            // not WPF windows.
            WindowInteropHelper helper = new WindowInteropHelper(target);
            helper.Owner = handle;
        }

        public bool? ShowModalDialog(Window window)
        {
            // Topmost and taskbar visibility are set before ShowDialog, which blocks until the
            // dialog closes and returns its DialogResult.
            window.Topmost = true;
            window.ShowInTaskbar = true;
            return window.ShowDialog();
        }

        public void ShowWindow(Window window)
        {
            window.Topmost = true;
            window.ShowInTaskbar = true;
            // Together these handlers keep the window topmost only while it is inactive: losing
            // activation sets Topmost, gaining activation clears it.
            window.Deactivated += new EventHandler(Window_deactive);
            window.Activated += new EventHandler(Window_active);
            window.Show();
        }

        public void Window_deactive(object sender, EventArgs e)
        {
            Window currentWindow = (Window)sender;
            currentWindow.Topmost = true;
        }

        public void Window_active(object sender, EventArgs e)
        {
            Window currentWindow = (Window)sender;
            currentWindow.Topmost = false;
        }

        public bool? ShowModalDialogOverridableByChildren(Window window)
        {
            // Unlike ShowModalDialog, Topmost is left as it is, so the dialog is not forced above
            // windows it opens.
            window.ShowInTaskbar = true;
            return window.ShowDialog();
        }

        public bool SupportsMultiThreadedUI()
        {
            // True tells callers that UI may run on more than one thread under this provider.
            return true;
        }

        public bool? ShowProgressModalDialogOverridableByChildren(Window window)
        {
            window.ShowInTaskbar = true;
            return window.ShowDialog();
        }

        public bool EnableShareFile
        {
            get ; private set;
        }

        /// <summary>
        /// WinExplorer does not support OpenGraphicalBaselineInternally.
        /// </summary>
        public bool OpenGraphicalBaselineInternally
        {
            get
            {
                return false;
            }
        }
    }
}
