/*
 * Holds one work item reference for CreateWorkItemURIOperation, in one of two shapes chosen by the
 * constructor. The first shape is a numeric id plus a server item id and summary. The second is
 * only an asset location. Each constructor leaves the other shape's fields empty, which the
 * operation relies on because it tests WorkItemItemId first and WorkItemLocation second.
 */
using System;

namespace com.ibm.team.scm.workitem.operations
{
    public class WorkItemData
    {
        public String RepositoryURL { get; private set; }
        /// <summary>
        /// Used as the fallback id when the server returns no parsable "id" attribute; 0 means
        /// none.
        /// </summary>
        public int Id { get; set; }
        public String Summary { get; set; }
        public String WorkItemItemId { get; set; }

        /**
         * Work Item asset URL 
         */
        public String WorkItemLocation { get; private set; }

        /// <summary>
        /// Builds the id shape with no location. A null itemId here would make the operation fall
        /// through to the location check and fail.
        /// </summary>
        public WorkItemData(String repositoryURL, int id, String itemId, String summary) :
        base()
        {
            this.RepositoryURL = repositoryURL;
            this.WorkItemItemId = itemId;
            this.Id = id;
            this.Summary = summary;
            this.WorkItemLocation = null;
        }

        /// <summary>
        /// Builds the location shape. WorkItemItemId is set to null so that the operation takes the
        /// location branch.
        /// </summary>
        public WorkItemData(String repositoryURL, String workItemLocation) :
        base()
        {
            this.RepositoryURL = repositoryURL;
            this.WorkItemLocation = workItemLocation;
            this.WorkItemItemId = null;
            this.Id = 0;
            this.Summary = String.Empty;
        }

    }
}
