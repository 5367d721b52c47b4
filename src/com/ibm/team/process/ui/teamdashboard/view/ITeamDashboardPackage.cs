/*
 * Declares the contract through which a package hands out its Team Dashboard view.
 */
namespace com.ibm.team.process.ui.teamdashboard.view
{
    public interface ITeamDashboardPackage
    {
        TeamDashboardUserControl GetTeamDashboardView();
    }
}
