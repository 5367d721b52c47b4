/*
 * Shows and parents the WPF windows of the MS-SCCI provider inside the host IDE. A window is owned
 * by the WPF window that contains the given element when there is one, and otherwise by the host
 * handle kept in SessionDataCache.ClientHWnd. The UI is declared single-threaded. Modal dialogs
 * run with an arrow cursor, and a dialog that throws is reported as false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.common.clientenv
{
    /// <summary>
    /// Client UI provider of the MS-SCCI provider: dialogs are owned by the window of the host IDE
    /// that opened the session (SessionDataCache.ClientHWnd).
    /// </summary>
    public class MsscciClientUIProvider : IClientUIProvider
    {
        public IProgressViewer GetStatusViewer(Dispatcher parent, string title)
        {
            return new MsscciStatusProgressViewer(parent, title);
        }

        public IProgressViewer GetStatusViewer(DependencyObject parent, string title)
        {
            return new ProgressMonitorDialog(parent, title);
        }

        public IProgressViewer GetNonModalStatusViewer(DependencyObject parent, string title, TextBlock statusMessageBar)
        {
            // Non-modal progress is not shown, and the status bar passed in is not used.
            return new HiddenProgressViewer();
        }

        /// <summary>
        /// The host IDE's window, zero until the host hands one over
        /// </summary>
        public IntPtr GetDialogOwnerHwnd()
        {
            return SessionDataCache.ClientHWnd;
        }

        public void GetParentHandle(DependencyObject parent, ref IntPtr parentHandle)
        {
            // The parent element is ignored: every caller gets the host IDE's window.
            parentHandle = GetDialogOwnerHwnd();
        }

        public void ParentToWin32Window(DependencyObject parent, Window target)
        {
            // A WPF owner is preferred. When parent is null or not inside a window, the host
            // handle is used instead, and a zero handle leaves target without an owner.
            if (parent != null)
            {
                Window window = Window.GetWindow(parent);
                if (window != null)
                {
                    target.Owner = window;
                    return;
                }
            }
            WPFUtil.SetOwnerToWin32Window(GetDialogOwnerHwnd(), target);
        }

        public bool SupportsMultiThreadedUI()
        {
            return false;
        }

        public Nullable<bool> ShowModalDialog(Window window)
        {
            // The caller's override cursor, such as a wait cursor, is restored in finally. The
            // dialog therefore shows an arrow, and the caller's cursor comes back after the dialog
            // closes, even when it throws.
            Cursor currentCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Arrow;
                return window.ShowDialog();
            }
            catch (Exception ex)
            {
                // The exception is traced and not rethrown, so the caller sees false, the same
                // result as a canceled dialog.
                RTCTrace.Exception(ex);
            }
            finally
            {
                Mouse.OverrideCursor = currentCursor;
            }
            return false;
        }

        public Nullable<bool> ShowModalDialogOverridableByChildren(Window window)
        {
            // Dialogs opened above this one are parented the same way, so this is plain modal
            // showing.
            return ShowModalDialog(window);
        }

        public void ShowWindow(Window window)
        {
            // A null window is ignored.
            if (window != null)
            {
                window.Show();
            }
        }

        public bool OpenGraphicalBaselineInternally
        {
            get { return false; }
        }
    }
}
