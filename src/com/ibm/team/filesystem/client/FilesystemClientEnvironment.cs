namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Process-wide settings of the filesystem client that the host sets at start: the SCM
    /// preferences, and whether messages should tell the user how to get to the Team Artifacts
    /// and Pending Changes views (false unless the host says so).
    /// </summary>
    public class FilesystemClientEnvironment
    {
        private static IScmPreferences scmPreferences;

        /// <summary>
        /// Set by the host before the filesystem client is used; there is no default.
        /// </summary>
        public static IScmPreferences CurrentScmPreferences
        {
            get { return FilesystemClientEnvironment.scmPreferences; }
            set { FilesystemClientEnvironment.scmPreferences = value; }
        }

        public static bool NeedHelpToNavigateToTeamArtifacts { get; set; }

        public static bool NeedHelpToNavigateToPendingChanges { get; set; }
    }
}
