using System;
using com.ibm.team.process.common;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.web
{
    /// <summary>
    /// This class defines neutral constants for use by both the Eclipse and in-browser web UIs.
    /// </summary> 
    public static class WorkItemWebUrl
    {
        /// <summary>
        /// Read from the resource file when the class is first used, so the value can differ per
        /// resource culture and is not a compile-time constant.
        /// </summary>
        public static readonly string FORWARD_SLASH = WorkItemCommonResources.FORWARD_SLASH;
        public static readonly string BACKWARD_SLASH = WorkItemCommonResources.BACKWARD_SLASH;

        /// <summary>
        /// Scheme name for HTTP Basic authentication, as sent in the Authorization header.
        /// </summary>
        public const string BASIC_AUTHENTICATION_TYPE = "Basic";

        /**
         * Default Jazz Web URL
         */
        public const String DEFAULT_WEB_URI = "https://jazz.net";

        /**
         * Item name namespace
         */
        public const String ITEM_NAME_NS = "itemName";
        /**
         * Item path namespace
         */
        public const String ITEM_PATH_NS = "itemPath";
        /**
         * Item collection namespace
         */
        public const String ITEM_COL_NS = "itemCol";
        /**
         * Item ID namespace.
         */
        public const String ITEM_OID_NS = "itemOid";
        /**
         * Virtual namespace
         */
        public const String VIRTUAL_NS = "virtual";
        /**
         * Virtual path namespace
         */
        public const String VIRTUAL_PATH_NS = "virtualPath";
        /**
         * Virtual collection namespace
         */
        public const String VIRTUAL_COL_NS = "virtualCol";
        /**
         * Content namespace
         */
        public const String CONTENT_NS = "content";

        /// <summary>
        /// Type name placed in resource links for saved queries; run links pair it with the item
        /// OID namespace.
        /// </summary>
        public const String QUERY_TYPE_NAME = "com.ibm.team.workitem.query.QueryDescriptor";
        public const String WORK_ITEM_TYPE_NAME = "com.ibm.team.workitem.WorkItem";

        /// <summary>
        /// web command for viewing a work item
        /// </summary>
        public const String VIEW_WORK_ITEM = "com.ibm.team.workitem.viewWorkItem";

        /// <summary>
        /// web command for creating a new work item
        /// </summary>
        public const String NEW_WORK_ITEM = "com.ibm.team.workitem.newWorkItem";

        /// <summary>
        /// web command for creating a new query
        /// </summary>
        public const String NEW_QUERY = "com.ibm.team.workitem.newQuery";

        /// <summary>
        /// web command for editing a query
        /// </summary>
        public const String EDIT_QUERY = "com.ibm.team.workitem.editQuery";

        /// <summary>
        /// Builds a project link for the new-query command; the timestamp is sent as "tq=", while
        /// work item creation sends "ts=".
        /// </summary>
        public static Location GetCreateQueryWebUrl(ProjectAreaWorkingCopy projectArea, String timeStamp)
        {
            String ts = null;
            // A null or empty timestamp sends no parameter array at all rather than an empty one.
            if (!string.IsNullOrEmpty(timeStamp))
            {
                ts = "tq=" + timeStamp;
            }
            return new ProjectLocation(projectArea.Parent, projectArea.DTO.Name, NEW_QUERY, ts == null ? null : new String[] { ts });
        }

        /// <summary>
        /// The query item id is added without escaping, so it must already be safe in a URL.
        /// </summary>
        public static Location GetEditQueryWebUrl(String queryItemId, ProjectAreaWorkingCopy projectArea)
        {
            String id = "id=" + queryItemId;
            return new ProjectLocation(projectArea.Parent, projectArea.DTO.Name, EDIT_QUERY, new String[] { id });
        }

        /// <summary>
        /// Addresses the query by its item OID under the query type, with no extra parameters.
        /// </summary>
        public static Location GetRunQueryWebUrl(String queryItemId, ITeamRepository repository)
        {
            return new ResourceLocation(repository, ITEM_OID_NS, QUERY_TYPE_NAME, queryItemId, null);
        }

        /// <summary>
        /// A wrapper for create work item web url
        /// </summary>
        /// <param name="projectArea"></param>
        /// <returns></returns>
        public static Location GetCreateWorkItemWebUrl(ProjectAreaWorkingCopy projectArea)
        {
            return new ProjectLocation(projectArea.Parent, projectArea.DTO.Name, NEW_WORK_ITEM, null); // web command for creating a new work item
        }

        /// <summary>
        /// The type parameter is always sent, even when typeId is null, which yields "type=".
        /// </summary>
        public static Location GetCreateWorkItemWebUrl(ProjectAreaWorkingCopy projectArea, String typeId, String timeStamp)
        {
            String type = "type=" + typeId;
            String ts = null;
            if (!string.IsNullOrEmpty(timeStamp))
            {
                ts = "ts=" + timeStamp;
            }
            // Type always comes first; the timestamp follows only when one was given.
            String[] params_Renamed = ts == null ? new String[] { type } : new String[] { type, ts };
            return new ProjectLocation(projectArea.Parent, projectArea.DTO.Name, NEW_WORK_ITEM, params_Renamed);
        }

        /// <summary>
        /// Looks the item up by name namespace, so workItemID is the numeric id text, not the item
        /// UUID.
        /// </summary>
        public static ResourceLocation GetViewWorkItemWebUrl(String workItemID, ITeamRepository repository)
        {
            return new ResourceLocation(repository, ITEM_NAME_NS, WorkItemWebUrl.WORK_ITEM_TYPE_NAME, workItemID, null);
        }
        
        /// <summary>
        /// Uses the OID namespace, so ItemID must be the item UUID rather than the numeric id.
        /// </summary>
        public static ResourceLocation GetViewWorkItemWebUrlFromItemID(String ItemID, ITeamRepository repository)
        {
            return new ResourceLocation(repository, WorkItemWebUrl.ITEM_OID_NS, WorkItemWebUrl.WORK_ITEM_TYPE_NAME, ItemID, null);
        }
    }
}
