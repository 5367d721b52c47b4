/*
 * A Visual Studio tool window pane that hosts the WPF FeedsView inside a Windows Forms
 * ElementHost. The host is created the first time the shell asks for Window, and the view gets a
 * back reference to this pane. On disposal the pane raises a mediator event carrying itself, which
 * lets FeedsToolWindowCache drop its entry. FeedsToolWindowEventArgs is the payload for that
 * event.
 */
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.foundation.ui.wpf;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System;
using System.Runtime.InteropServices;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.view;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// The fixed GUID identifies this pane type to the Visual Studio shell.
    /// </summary>
    [Guid("c51f0227-4a8e-441e-b8e0-dcb6efff15fa")]
    public class FeedsToolWindow : WpfToolWindowPane
    {
        private ElementHost m_host;

        public FeedsToolWindow() : base (null)
        {
            this.Caption = FeedsResources.ToolWindowTitle;
        }

        public override IWin32Window Window
        {
            get
            {
                return GetElementHost();
            }
        }

        public ElementHost GetElementHost()
        {
            // Built once; later calls return the same host and the same view.
            if (m_host == null)
            {
                m_host = new ElementHost();
                FeedsView view = new FeedsView();
                view.ParentToolWindowPane = this;
                m_host.Child = view;
                m_host.Dock = DockStyle.Fill;
            }

            return m_host;
        }

        /// <summary>
        /// Returns null until Window or GetElementHost has created the host; it never creates one
        /// itself.
        /// </summary>
        public FeedsView GetFeedsView()
        {
            if (m_host == null)
            {
                return null;
            }
            return (FeedsView)m_host.Child;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Raised after base disposal, so handlers receive a pane that is already disposed.
            VisualStudioFeedsEventsMediator.DefaultInstance.OnFeedsToolWindowDisposed(new FeedsToolWindowEventArgs(this));
        }

    }

    public class FeedsToolWindowEventArgs : EventArgs
    {
        private FeedsToolWindow toolWindow;

        public FeedsToolWindowEventArgs(FeedsToolWindow toolWindow)
        {
            this.toolWindow = toolWindow;
        }

        public FeedsToolWindow ToolWindow
        {
            get { return this.toolWindow; }
        }
    }

}
