using com.ibm.team.process.common.wrapper;

namespace com.ibm.team.workitem.ui.wrappers
{
    /// <summary>
    /// A contributor shown with a work item (a subscriber): the contributor's identity and the web
    /// address of the contributor's page.
    /// </summary>
    public class WorkItemContributorWrapper : ContributorWrapper
    {
        public WorkItemContributorWrapper(string repositoryURL, string name, string userId, string itemId, string locationUri, string email)
            : base(repositoryURL, name, userId, itemId, email)
        {
            LocationUri = locationUri;
        }

        /// <summary>
        /// The web address of the contributor; null when not known.
        /// </summary>
        public string LocationUri { get; private set; }
    }
}
