namespace com.ibm.team.scm.common
{
    /// <summary>
    /// This class is the result of getting the details for an access group.
    /// </summary>
    /// <remarks>
    /// This class is used to pass back basic information about an
    /// access group.
    /// </remarks>
    public class BasicAccessGroupDetails
    {
        /// <summary>
        /// the id of the access group
        /// </summary>
        public string ItemId { get; private set; }

        /// <summary>
        /// the url of the repository the access group is from
        /// </summary>
        public string repositoryUrl { get; private set; }

        /// <summary>
        /// the name of the access group
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// initializes the object with the specified details
        /// </summary>
        public BasicAccessGroupDetails()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// initializes the object with the specified details
        /// </summary>
        /// <param name="accessGroupId">the id of the access group</param>
        /// <param name="repositoryUrl">the url of the repository the access group is from</param>
        /// <param name="accessGroupName">the name of the access group</param>
        public BasicAccessGroupDetails(string accessGroupId, string repositoryUrl, string accessGroupName)
        {
            this.ItemId = accessGroupId;
            this.repositoryUrl = repositoryUrl;
            this.Name = accessGroupName;
        }

        /// <summary>
        /// use this when the name isn't initially known
        /// </summary>
        /// <param name="accessGroupName">the name to set</param>
        public void setAccessGroupName(string accessGroupName)
        {
            this.Name = accessGroupName;
        }
    }
}
