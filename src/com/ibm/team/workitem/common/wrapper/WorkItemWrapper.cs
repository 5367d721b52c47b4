/*
 * Identifies a work item by repository URL plus an item ID, a numeric ID or both, with an optional
 * summary, and turns these into WrapperData. Both constructors pass through the four-argument one,
 * which checks the identifiers and decides favorites support once. All fields but summary are
 * readonly, and GetWrapperData reads them each time it is called.
 */
using System;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.workitem.common.wrapper
{
    public class WorkItemWrapper : Wrapper
    {
        public const String TYPEID = "workitem";

        private readonly String repositoryURL;

        private readonly int? workItemID;

        private readonly String workItemItemID;

        private String summary;

        /// <summary>
        /// Passes a null summary, so wrappers built this way never support favorites.
        /// </summary>
        public WorkItemWrapper(String repositoryURL, String workItemItemID, int? workItemID)
            : this(repositoryURL, workItemItemID, null, workItemID)
        {
        }

        public WorkItemWrapper(String repositoryURL, String workItemItemID, String summary, int? workItemID) : base()
        {
            AssertNotNullOrEmpty("repositoryURL", repositoryURL);
            // At least one identifier is required: ("", null) throws, while (null, 42) or ("x",
            // null) passes.
            if (string.IsNullOrEmpty(workItemItemID) && !workItemID.HasValue)
            {
                throw new ArgumentNullException("Either the work item id or the work item item id must be specified.");
            }

            this.repositoryURL = repositoryURL;
            this.workItemItemID = workItemItemID;
            this.workItemID = workItemID;
            this.summary = summary;

            // Favorites need all three values. For example, summary "Fix login", ID 42 and a
            // non-empty item ID give true, and dropping any one gives false.
            SupportsFavorites = !string.IsNullOrEmpty(summary) && workItemID.HasValue && !string.IsNullOrEmpty(workItemItemID);
        }

        public override String RepositoryURL
        {
            get
            {
                return repositoryURL;
            }
        }

        public int? WorkItemID
        {
            get
            {
                return workItemID;
            }
        }

        public String WorkItemItemID
        {
            get
            {
                return workItemItemID;
            }
        }

        /// <summary>
        /// Get the wrapper data for the work item.
        /// </summary>
        public override WrapperData GetWrapperData()
        {
            // Name is "ID:summary", so 42 and "Fix login" give "42:Fix login". A null ID prints
            // empty, giving ":Fix login". Both IDs go to CombineIds.
            return new WrapperData
            {
                RepoURL = RepositoryURL,
                Name = String.Format("{0}:{1}", workItemID, summary),
                TypeId = TYPEID,
                ItemId = WrapperData.CombineIds(WorkItemItemID, WorkItemID.ToString())
            };
        }
    }
}
