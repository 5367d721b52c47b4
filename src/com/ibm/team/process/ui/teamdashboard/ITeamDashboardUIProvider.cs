using System.Runtime.InteropServices;
using com.ibm.team.process.ui.teamdashboard.view;

namespace com.ibm.team.process.ui.teamdashboard
{
    /// <summary>
    /// Interface for the Team Dashboard.
    /// </summary>
    [ComVisible(true), GuidAttribute("46D43E23-0C55-41CD-A6DC-70BF369C8AAE")]
    public interface ITeamDashboardUIProvider
    {
        /// <summary>
        /// Returns the TeamDashboardToolWindow UI
        /// </summary>
        TeamDashboardToolWindow GetToolWindow();

        /// <summary>
        /// Returns the TeamDashboardUserControl UI
        /// </summary>
        TeamDashboardUserControl GetTeamDashboardView();

    }
}
