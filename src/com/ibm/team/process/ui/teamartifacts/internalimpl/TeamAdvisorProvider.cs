using com.ibm.team.process.ui.teamadvisor;

namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
    /// <summary>
    /// Defines interfaces for services and extensions to use.
    /// </summary>
    class TeamAdvisorProvider : ITeamAdvisor, STeamAdvisor
    {
        /// <summary>
        /// Tool window lookup is delegated to the package.
        /// </summary>
        private readonly TeamArtifactPackage package;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="package"></param>
        public TeamAdvisorProvider(TeamArtifactPackage package)
        {
            this.package = package;
        }

        /// <summary>
        /// Get the <code>TeamAdvisorToolWindow</code> object
        /// </summary>
        /// <returns><code>TeamAdvisorToolWindow</code></returns>
        public TeamAdvisorToolWindow GetToolWindow()
        {
            // Returns whatever the package returns, which may be null.
            return package.GetTeamAdvisorToolWindow();
        }
    }
}
