using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.client.operations
{
    /// <summary>
    /// Fetches the values the owner of a work item may take. They depend on the work item type,
    /// and on the category and the planned-for iteration when these are set.
    /// </summary>
    public class FetchOwnersOperation
    {
        private readonly ProjectAreaWorkingCopy projectArea;
        private readonly string typeId;
        private readonly string categoryId;
        private readonly string targetId;

        public FetchOwnersOperation(ProjectAreaWorkingCopy projectArea, string typeId, string categoryId, string targetId)
        {
            this.projectArea = projectArea;
            this.typeId = typeId;
            this.categoryId = categoryId;
            this.targetId = targetId;
        }

        /// <summary>
        /// Asks the server for the owner values.
        /// </summary>
        public UIItemDTO[] FetchOwnerValues(IProgressMonitor monitor)
        {
            List<string> ids = new List<string>();
            List<string> values = new List<string>();
            if (categoryId != null)
            {
                ids.Add("category");
                values.Add(categoryId);
            }
            if (targetId != null)
            {
                ids.Add("target");
                values.Add(targetId);
            }
            return WorkItemClient.DefaultInstance.GetValues(projectArea, typeId, "owner", ids.ToArray(), values.ToArray(), monitor);
        }
    }
}
