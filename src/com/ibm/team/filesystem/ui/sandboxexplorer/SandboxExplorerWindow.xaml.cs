/*
 * Hosts one Sandbox Explorer control in a tool window pane. The control is built in the
 * constructor and reused. Callers pass in a sandbox, which is assigned to that control, and get
 * the control back.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.ui.wpf;
using IServiceProvider = System.IServiceProvider;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Tool window pane hosting the Sandbox Explorer control
    /// </summary>
    [Guid("D11CB1DC-48F0-4aa9-9069-F77959F5B9D1")]
    public class SandboxExplorerToolWindow : WpfToolWindowPane
    {
        public string Sandbox
        {
            get;
            set;
        }

        private SandboxExplorerControl m_control = null;
        private ElementHost m_host = null;

        public SandboxExplorerToolWindow() : base(null)
        {
            this.Caption = SandboxExplorerResources.SandboxExplorerToolWindow;
            this.BitmapResourceID = 500;
            this.BitmapIndex = 10;

            m_control = new SandboxExplorerControl();
            m_control.ParentToolWindowPane = this;
            // Setting Content to the control puts it on screen inside the pane.
            this.Content = m_control;
        }

        public SandboxExplorerControl GetSandboxExplorerUserControl(SandboxWorkingCopy sandbox)
        {
            if (m_control != null)
            {
                // Passing null clears the shown sandbox name. A different display name starts a
                // new exploration. The same name leaves the tree alone.
                m_control.Sandbox = sandbox;
            }
            else
            {
                return null;
            }
            return m_control;
        }
    }
}
