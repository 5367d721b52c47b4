namespace com.ibm.team.scm.common
{
    using repository;

    /// <summary>
    /// This class is the result of getting the details for a workspace.
    /// </summary>
    /// <remarks>
    /// This class is used to pass back basic information about a
    /// workspace.
    /// </remarks>
    public class BasicWorkspaceDetails
    {
        /// <summary>
        /// the id of the workspace
        /// </summary>
        public string ItemId { get; private set; }

        /// <summary>
        /// the url of the repository the workspace is from
        /// </summary>
        public string repositoryUrl { get; private set; }

        /// <summary>
        /// the name of the workspace
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// whether the workspace is a stream
        /// </summary>
        public bool Stream { get; private set; }

        /// <summary>
        /// the owner of the workspace
        /// </summary>
        public IAuditableHandle Owner { get; set; }

        /// <summary>
        /// initializes the object with the specified details
        /// </summary>
        public BasicWorkspaceDetails()
            : this(null, null, null, false, null)
        {
        }

        /// <summary>
        /// initializes the object with the specified details
        /// </summary>
        /// <param name="workspaceId">the id of the workspace</param>
        /// <param name="repositoryUrl">the url of the repository the workspace is from</param>
        /// <param name="workspaceName">the name of the workspace</param>
        /// <param name="isStream">whether the workspace is a stream</param>
        /// <param name="Owner">owner of the workspace</param>
        public BasicWorkspaceDetails(string workspaceId, string repositoryUrl, string workspaceName, bool isStream, IAuditableHandle Owner)
        {
            this.ItemId = workspaceId;
            this.repositoryUrl = repositoryUrl;
            this.Name = workspaceName;
            this.Stream = isStream;
            this.Owner = Owner;
        }

        /// <summary>
        /// use this when the name isn't initially known
        /// </summary>
        /// <param name="workspaceName">the name to set</param>
        public void setWorkspaceName(string workspaceName)
        {
            this.Name = workspaceName;
        }

        /// <summary>
        /// use this when the stream isn't initially known
        /// </summary>
        /// <param name="isStream">whether the workspace is a stream</param>
        public void setStream(bool isStream)
        {
            this.Stream = isStream;
        }
    }
}
