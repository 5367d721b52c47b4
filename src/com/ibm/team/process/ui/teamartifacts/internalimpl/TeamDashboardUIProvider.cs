using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.process.ui.teamdashboard.view;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
    /// <summary>
    /// Defines interfaces for services and extensions to use.
    /// </summary>
    class TeamDashboardUIProvider : ITeamDashboardUIProvider
    {
        /// <summary>
        /// Dashboard lookups are delegated to the package.
        /// </summary>
        private readonly TeamArtifactPackage package;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="package"></param>
        public TeamDashboardUIProvider(TeamArtifactPackage package)
        {
            this.package = package;
        }

        /// <summary>
        /// Get the <code>TeamDashboardToolWindow</code> object
        /// </summary>
        /// <returns><code>TeamDashboardToolWindow</code></returns>
        public TeamDashboardToolWindow GetToolWindow()
        {
            // Returns the package's instance, which may be null.
            return package.GetTeamDashboardToolWindow();
        }

        /// <summary>
        /// Get the <code>TeamDashboardUserControl</code> object
        /// </summary>
        /// <returns><code>TeamDashboardUserControl</code></returns>
        public TeamDashboardUserControl GetTeamDashboardView()
        {
            // The view comes from the package, not from the tool window.
            return package.GetTeamDashboardView();
        }
    }
}
