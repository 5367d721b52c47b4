/*
 * Holds the identity of a saved work item query (repository URL, query item ID, display name and
 * owning project area) and turns it into WrapperData through GetWrapperData. The constructor
 * checks its inputs and fixes these values; only IsEditable can change afterwards. It starts false
 * and is left for callers to set. Every query wrapper supports favorites.
 */
using System;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.workitem.common.wrapper
{
    public class WorkItemQueryWrapper : Wrapper
    {
        public const String TYPEID = "workitemquery";

        private readonly String repositoryURL;

        private readonly String workItemQueryItemID;

        private readonly String name;

        private readonly String projectArea;

        public override String RepositoryURL
        {
            get
            {
	            return repositoryURL;
            }
        }

        public String ProjectAreaUUID
        {
            get
            {
                return projectArea;
            }
        }

        public String ItemId
        {
            get
            {
	            return workItemQueryItemID;
            }
        }

        public Boolean IsEditable { get; set; }
        
        public WorkItemQueryWrapper(String repositoryURL, String workItemQueryItemID, String name, String projectArea) : base()
        {
            // The project area is not checked, so ProjectAreaUUID and OwiningPA may be null or
            // empty.
            AssertNotNullOrEmpty("repositoryURL", repositoryURL);
            AssertNotNullOrEmpty("workItemQueryItemID", workItemQueryItemID);
            AssertNotNullOrEmpty("name", name);

            this.repositoryURL = repositoryURL;
            this.workItemQueryItemID = workItemQueryItemID;
            this.name = name;
            this.projectArea = projectArea;

            IsEditable = false;

            SupportsFavorites = true;
        }

        /// <summary>
        /// Get the wrapper data for the work item query.
        /// </summary>
        public override WrapperData GetWrapperData()
        {
            // Name is the stored name unchanged and ItemId is the raw query item ID, while the
            // work item wrapper builds both from two values.
            return new WrapperData
            {
                RepoURL = RepositoryURL,
                Name = name,
                TypeId = TYPEID,
                OwiningPA = projectArea,
                ItemId = this.workItemQueryItemID
            };
        }
    }
}
