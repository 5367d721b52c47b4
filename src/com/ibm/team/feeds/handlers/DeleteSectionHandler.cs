/*
 * Command handler that removes a dashboard section shown as an expander. On execution it fetches
 * the team dashboard UI provider as a global Visual Studio service and asks its view to delete the
 * section. The section's stored preference is dropped only after the view reports success.
 */
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.process.ui.teamdashboard.view;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.feeds.handlers
{
    class DeleteSectionHandler
    {
        private readonly AbstractExpanderItem expander;

        public DeleteSectionHandler(AbstractExpanderItem expander)
        {
            this.expander = expander;
        }

        public void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (expander != null)
            {
                // If the service is not available, the command silently does nothing.
                ITeamDashboardUIProvider teamDashboardProvider = Package.GetGlobalService(typeof(ITeamDashboardUIProvider)) as ITeamDashboardUIProvider;

                if (teamDashboardProvider != null)
                {
                    TeamDashboardUserControl view = teamDashboardProvider.GetTeamDashboardView();
                    bool deleted = view.DeleteSection(expander);
                    if (deleted)
                    {
                        // A refused delete leaves the preference in place, so the stored state
                        // still matches the visible sections.
                        TeamDashboardPersistenceManager.Instance.DeletePreference(expander);
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (expander != null);
        }
    }
}
