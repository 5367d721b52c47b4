namespace com.ibm.team.filesystem.client
{
    using System;

    /// <summary>
    ///   Event args for the GAP status changed event
    /// </summary>
    public class GapStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        ///   Gets the repository URL
        /// </summary>
        public string RepositoryUrl { get; private set; }

        /// <summary>
        ///   Gets the workspace ID
        /// </summary>
        public string WorkspaceId { get; private set; }

        /// <summary>
        ///  Gets the component Id
        /// </summary>
        public string ComponentId { get; private set; }

        /// <summary>
        ///   Initializes a new instance of the
        ///   <see cref="GapStatusChangedEventArgs" /> class
        /// </summary>
        /// <param name="repositoryUrl">
        ///   The URL of the server for which the GAP status changed
        /// </param>
        /// <param name="workspaceId">
        ///   The workspace for which the GAP status changed
        /// </param>
        /// <param name="componentId">
        ///   The component for which the GAP status changed
        /// </param>
        public GapStatusChangedEventArgs(string repositoryUrl, string workspaceId, string componentId)
        {
            // Values are stored as given, with no null or format check, so a handler may receive
            // null or empty identifiers. The setters are private, so the three values cannot
            // change after construction and every handler of one event sees the same server,
            // workspace and component.
            this.RepositoryUrl = repositoryUrl;
            this.WorkspaceId = workspaceId;
            this.ComponentId = componentId;
        }
    }
}
