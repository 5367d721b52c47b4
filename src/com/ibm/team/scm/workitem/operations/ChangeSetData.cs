/*
 * Carries one change set's repository URL, workspace ID, change set ID and linked work items from
 * the UI to the work-item operations; the values are set only in the constructors.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.scm.workitem.operations
{
    /// <summary>
    /// class to move data from UI to client side
    /// </summary>
    public class ChangeSetData
    {
        /// <summary>
        /// repository
        /// </summary>
        public String RepositoryURL {get; private set;}

        /// <summary>
        /// workspace hosting the change set
        /// </summary>
        public String WorkspaceItemID { get; private set; }

        /// <summary>
        /// changeset 
        /// </summary>
        public String ChangeSetItemID { get; private set; }

        /// <summary>
        /// list of workitems
        /// </summary>
        public List<WorkItemDataInChangeset> WorkItems { get; private set; }

        
        /// <summary>
        /// Keeps the given list as it is, so it may be null; HasWorkItems allows for that.
        /// </summary>
        public ChangeSetData(String repositoryURL, String workspaceItemID, String changeSetItemID, List<WorkItemDataInChangeset> workItems)
        {
            this.RepositoryURL = repositoryURL;
            this.ChangeSetItemID = changeSetItemID;
            this.WorkspaceItemID = workspaceItemID;
            this.WorkItems = workItems;
		}

        /// <summary>
        /// Leaves WorkspaceItemID null and starts with an empty work item list, so HasWorkItems is
        /// false.
        /// </summary>
        public ChangeSetData(String repositoryURL, String changeSetItemID)
        {
            this.RepositoryURL = repositoryURL;
            this.ChangeSetItemID = changeSetItemID;
            this.WorkItems = new List<WorkItemDataInChangeset>();
        }

        public Boolean HasWorkItems
        {
            // False for both a null and an empty list, so callers such as ConfirmWorkItems need no
            // null check of their own.
            get { return WorkItems != null && WorkItems.Count > 0; }
        }
    }
}
