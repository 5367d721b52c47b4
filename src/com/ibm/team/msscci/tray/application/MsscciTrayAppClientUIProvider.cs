using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.tray.application
{
    /// <summary>
    /// Client UI provider that runs RTC UI code in a single thread
    /// </summary>
    public class MsscciTrayAppClientUIProvider : IClientUIProvider
    {
        /// <summary>
        /// Get a status progress monitor using the provided parent and title
        /// </summary>
        /// <param name="parent">the parent dispatcher</param>
        /// <param name="title">the title for the monitor</param>
        public IProgressViewer GetStatusViewer(Dispatcher parent, string title)
        {
            return new MsscciStatusProgressViewer(parent, title);
        }

        /// <summary>
        /// Get a progress monitor using the provided parent and title
        /// </summary>
        /// <param name="parent">the parent object</param>
        /// <param name="title">the title for the monitor</param>
        public IProgressViewer GetStatusViewer(DependencyObject parent, string title)
        {
            return new ProgressMonitorDialog(parent, title);
        }

        public IProgressViewer GetNonModalStatusViewer(DependencyObject parent, string title, System.Windows.Controls.TextBlock statusMessageBar)
        {
            return new HiddenProgressViewer();
        }

        public bool OpenGraphicalBaselineInternally { get { return false; } }

        /// <summary>
        /// No specific UI
        /// </summary>
        public IntPtr GetDialogOwnerHwnd()
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// For the MSSCCI TrayApp, we basically have no dialogs
        /// </summary>
        /// <param name="parent">the parent object</param>
        /// <param name="parentHandle">the Win32 parent window handle reference</param>
        public void GetParentHandle(DependencyObject parent, ref IntPtr parentHandle)
        {
            // Always reports no parent handle, so callers fall back to an unowned window.
            parentHandle = IntPtr.Zero;
        }

        /// <summary>
        /// For the MSSCCI TrayApp, we basically have no dialogs, so just return the window
        /// </summary>
        /// <param name="parent">the parent object</param>
        /// <param name="target">the target window</param>
        public void ParentToWin32Window(DependencyObject parent, Window target)
        {
            // Starts as IntPtr.Zero and stays so unless a provider's GetParentHandle supplies a
            // handle.
            IntPtr windowHandle = GetDialogOwnerHwnd();

            if (parent != null)
            {
                Window window = Window.GetWindow(parent);
                if (window != null)
                {
                    // A WPF ancestor window takes precedence; the Win32 owner path is skipped
                    // entirely.
                    target.Owner = window;
                    return;
                }

                // if not inside a window, see if inside something with a win32 window
                ClientUIEnvironment.CurrentClientUIProvider.GetParentHandle(parent, ref windowHandle);
            }

            // parent to win32 window
            WPFUtil.SetOwnerToWin32Window(windowHandle, target);
        }

        /// <summary>
        /// Support for multiple threads
        /// </summary>
        public bool SupportsMultiThreadedUI()
        {
            // False makes callers keep all UI on a single thread.
            return false;
        }

        /// <summary>
        /// Show a modal dialog
        /// </summary>
        /// <param name="window">the dialog to show</param>
        /// <returns><b>true</b> if the dialog was accepted, <b>false</b> if it was canceled, and <b>null</b> if it cannot be determined</returns>
        public Nullable<bool> ShowModalDialog(Window window)
        {
            // Saved so any busy cursor set by the caller comes back after the dialog closes.
            Cursor currentCursor = Mouse.OverrideCursor;
            try
            {
                // always make sure that the window is shown in the taskbar in command line mode
                window.ShowInTaskbar = true;
                // Forces a normal pointer while the dialog is open; otherwise an inherited wait
                // cursor would cover the dialog.
                Mouse.OverrideCursor = Cursors.Arrow;
                return window.ShowDialog();
            }
            catch (Exception ex)
            {
				// Exceptions from showing the dialog are logged and swallowed, never rethrown to
				// the caller.
				RTCTrace.Exception(ex);
            }
            finally
            {
                // Runs on success and on failure, so the caller's cursor is always restored.
                Mouse.OverrideCursor = currentCursor;
            }

            // Reached only after an exception, which is reported as a cancel rather than null.
            return false;
        }

        /// <summary>
        /// Show a dialog modally overridable
        /// </summary>
        /// <param name="window">the dialog to show</param>
        /// <returns><b>true</b> if the dialog was accepted, <b>false</b> if it was canceled, and <b>null</b> if it cannot be determined</returns>
        public Nullable<bool> ShowModalDialogOverridableByChildren(Window window)
        {
            // this is the same as the normal modal dialog
            return ShowModalDialog(window);
        }

        /// <summary>
        ///  Show a simple, non-modal window.
        /// </summary>
        /// <param name="window">the window to show</param>
        public void ShowWindow(Window window)
        {
            // A null window is ignored instead of raising an exception.
            if (window != null) {
                window.Show();
            }
        }
    }
}
