using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Interop;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.operationrunner;


namespace com.ibm.team.foundation.ui.client
{
    /// <summary>
    /// IClientUIProvider for Visual Studio. Progress goes to the IDE status bar and dialogs are
    /// owned by IDE windows.
    /// </summary>
    public class VisualStudioClientUIProvider : IClientUIProvider
    {
        public VisualStudioClientUIProvider()
        {
            // Both flags are read once per provider instance and do not follow later changes in
            // EnvironmentUtil.
            EnableShareFile = EnvironmentUtil.EnableShareFile; 
            OpenGraphicalBaselineInternally = EnvironmentUtil.OpenGraphicalBaselineInternally; 
        }
        public IProgressViewer GetStatusViewer(Dispatcher parent, String title)
        {
            return new VsStatusbarProgressViewer(parent, title);
        }

        public IProgressViewer GetStatusViewer(DependencyObject parent, String title)
        {
            return new VsStatusbarProgressViewer(parent, title);
        }

        /// <summary>
        /// Like the modal viewers, this reports through the IDE status bar.
        /// </summary>
        public IProgressViewer GetNonModalStatusViewer(DependencyObject parent, String title, TextBlock statusMessageBar)
        {
            return new VsStatusbarProgressViewer(parent, title);
        }

        //This is a hack because WPF seems not to recognize the bounds of the ToolWindow in VS 2010 as the IVsUIShell does.  We need this to check if the
        //30pt version is in use and since there is no way to specify this to WPF to check the bounds, we need to compensate somewhere.
        public IntPtr GetDialogOwnerHwnd()
        {
            // Stays IntPtr.Zero when the IVsUIShell service cannot be obtained, and the dialog
            // then gets no Win32 owner.
            IntPtr parentHandle = IntPtr.Zero;

            IVsUIShell uiShell = (IVsUIShell)Package.GetGlobalService(typeof(IVsUIShell));
            if (uiShell != null)
            {
                uiShell.GetDialogOwnerHwnd(out parentHandle);
            }
            return parentHandle;
        }

        /// <summary>
        /// Hack for windows that are in tool windows.  ToolWindows do not support Owner -- most appear to use the window's GetDialogOwnerHwnd method,
        /// which (thanks to a hack) seems to work.
        /// </summary>
        public void GetParentHandle(DependencyObject parent, ref IntPtr parentHandle)
        {
            ToolWindowPane toolWindowPane = WPFUtil_VS.GetParentToolWindowPane(parent);
            // The pane's Window can be null, for example before it has been created. parentHandle
            // is then left as the caller passed it.
            if (toolWindowPane != null && ((WindowPane)(toolWindowPane)).Window != null)
            {
                parentHandle = ((WindowPane)(toolWindowPane)).Window.Handle;
            }
        }

        public void ParentToWin32Window(DependencyObject parent, Window target)
        {
            // The default owner is the IDE's dialog owner. It is used when parent is null or no
            // tool window pane is found.
            IntPtr parentHandle = GetDialogOwnerHwnd();

            if (parent != null)
            {
                Window parentWindow = Window.GetWindow(parent);
                if (parentWindow != null)
                {
                    // A WPF Owner is enough when the parent sits inside a WPF Window, so no Win32
                    // owner is set.
                    target.Owner = parentWindow;
                    return;
                }
                else
                {
                    //Otherwise, it's a ToolWindow.
                    ClientUIEnvironment.CurrentClientUIProvider.GetParentHandle(parent, ref parentHandle);
                }
            }
            //Either way, set the parent
            WindowInteropHelper myWindowInteropHelper = new WindowInteropHelper(target);
            // Gives the dialog a Win32 owner, so it stays tied to the IDE or tool window even
            // without a WPF Owner.
            myWindowInteropHelper.Owner = parentHandle;
        }

        public bool? ShowModalDialog(Window window)
        {
            // IDE modeless windows are disabled while the dialog is open.
            return WPFUtil_VS.EnableModelessAndShowDialog(window);
        }
        public void ShowWindow(Window window)
        {
            window.Show();
        }

        public bool? ShowModalDialogOverridableByChildren(Window window)
        {
            return ShowModalDialog(window);
        }

        public bool SupportsMultiThreadedUI()
        {
            return false;
        }

        public bool EnableShareFile { get; private set; }
        public bool OpenGraphicalBaselineInternally { get; private set; }

        public bool? ShowProgressModalDialogOverridableByChildren(Window window)
        {
            return ShowModalDialog(window);
        }
    }
}
