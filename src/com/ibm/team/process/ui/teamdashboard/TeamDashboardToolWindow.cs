using System;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.ui.wpf;
using System.Windows.Forms.Integration;
using System.Windows.Forms;

using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.repository.common;

using com.ibm.team.process.ui.teamdashboard.view;
using com.ibm.team.process.ui.teamdashboard.resources;


using com.ibm.team.foundation.core;

using com.ibm.team.foundation.core.tracing;



namespace com.ibm.team.process.ui.teamdashboard
{
    /// <summary>
    /// The main TeamDashboard tool window that contains the TeamDashboard View
    /// </summary>
    [Guid("8b4d3554-6146-4cf1-a28f-1fa6a2997c7e")]
    public class TeamDashboardToolWindow : WpfToolWindowPane
    {
        /// <summary>
        /// The Element Host
        /// </summary>
        private ElementHost host = null;

        /// <summary>
        /// The managed TeamDashboard UserControl
        /// </summary>
        private TeamDashboardUserControl control = null;

        /// <summary>
        /// Ctor
        /// </summary>
        public TeamDashboardToolWindow()
          :
          base(null)
        {
            // Sets the caption that appears in the tab of the toolwindow
            Caption = TeamDashboardResources.ToolWindowTitle;

            //Bitmap resource Id
            this.BitmapResourceID = 301;

            //Image Index
            this.BitmapIndex = 6;
        }

        /// <summary>
        /// Returns the IWin32Window object that RTC uses to display the 
        /// toolwindow
        /// </summary>
        public override IWin32Window Window
        {
            get
            {

                // The host is built on the first request for Window and reused after that.
                return GetElementHost();
            }
        }

        /// <summary>
        /// Helper method that creates an ElementHost, adds the TeamDashboard UserControl
        /// to the ElementHost and sets the dock style so the control is filled up
        /// </summary>
        /// <returns></returns>
        private IWin32Window GetElementHost()
        {
            // The host and the control are created together, so the control is set exactly when
            // the host is.
            if (null == host)
            {
                host = new ElementHost();
                control = new TeamDashboardUserControl();
                host.Child = control;
                // Fill docking makes the hosted WPF control resize with the tool window.
                host.Dock = DockStyle.Fill;
            }
            return host;
        }

        /// <summary>
        /// Helper method to return the TeamDashBoard
        /// </summary>
        /// <returns></returns>
        public TeamDashboardUserControl GetTeamDashboardView()
        {
            // Returns null until Window has been requested at least once.
            if (host != null)
                return control;
            else
                return null;
        }
    }
}
