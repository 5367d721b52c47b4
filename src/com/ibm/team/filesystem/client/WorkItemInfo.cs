using System;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// A work item linked to a change set: its item id and label, and the repository it lives in.
    /// Two instances are equal when item id and repository are equal; the label is left out.
    /// </summary>
    public class WorkItemInfo
    {
        public String WorkItemId { get; private set; }
        public String Label { get; private set; }
        public String RepositoryUrl { get; private set; }

        public WorkItemInfo(String workItemId, String label, String repositoryUrl)
        {
            this.WorkItemId = workItemId;
            this.Label = label;
            this.RepositoryUrl = repositoryUrl;
        }

        /// <summary>
        /// One WorkItemInfo per sync record, all in the given repository. Null records give an
        /// empty array.
        /// </summary>
        public static WorkItemInfo[] GetWorkItemInfo(String repositoryUrl, WorkItemSyncDTO[] workItems)
        {
            if (workItems == null)
            {
                return new WorkItemInfo[0];
            }
            WorkItemInfo[] result = new WorkItemInfo[workItems.Length];
            for (int i = 0; i < workItems.Length; i++)
            {
                result[i] = new WorkItemInfo(workItems[i].WorkItemItemId, workItems[i].Label, repositoryUrl);
            }
            return result;
        }

        public override bool Equals(object obj)
        {
            WorkItemInfo other = obj as WorkItemInfo;
            if (other == null)
            {
                return false;
            }
            return String.Equals(WorkItemId, other.WorkItemId) &&
                   String.Equals(RepositoryUrl, other.RepositoryUrl);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = WorkItemId == null ? 0 : WorkItemId.GetHashCode();
                return hash * 397 ^ (RepositoryUrl == null ? 0 : RepositoryUrl.GetHashCode());
            }
        }

        public override String ToString()
        {
            return Label;
        }
    }
}
