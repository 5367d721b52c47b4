/*
 * A tool window pane shows the team advisor WPF control by placing it inside a Windows Forms
 * ElementHost. The host and control are built together on the first read of Window and reused
 * after that, so GetTeamAdvisorView returns null until the window has been asked for.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using com.ibm.team.process.ui.teamadvisor.resources;
using com.ibm.team.process.ui.teamadvisor.view;
using com.ibm.team.foundation.ui.wpf;
using System;
using System.Windows;

namespace com.ibm.team.process.ui.teamadvisor
{
    [Guid("978833FE-7087-49CB-90D1-0FD5E0809A70")]
    public class TeamAdvisorToolWindow : WpfToolWindowPane
    {
        ElementHost host;
        TeamAdvisorUserControl control;

        public TeamAdvisorToolWindow()
            :base(null)
        {
            Caption = TeamAdvisorResources.ToolWindowTitle;
            base.BitmapResourceID = 301;
            base.BitmapIndex = 7;
        }

        public override System.Windows.Forms.IWin32Window Window
        {
            get { return GetElementHost(); }
        }

        /// <summary>
        /// Host and control are created in the same block, so a non-null host always means the
        /// control exists; later calls return the same host.
        /// </summary>
        private System.Windows.Forms.IWin32Window GetElementHost()
        {
            if (this.host == null)
            {
                host = new ElementHost();
                control = new TeamAdvisorUserControl();
                host.Child = control; 
                host.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            return host;
        }

        /// <summary>
        /// Returns null before Window has first been read.
        /// </summary>
        public TeamAdvisorUserControl GetTeamAdvisorView()
        {
            if (host != null)
                return control; 
            return null; 
        }
    }
}
