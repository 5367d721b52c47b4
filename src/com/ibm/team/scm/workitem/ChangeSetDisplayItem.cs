/*
 * Holds a display snapshot of a change set: its id, the author's id and name, the component's id
 * and name, the comment and the last change time. It is built either from a ChangeSetDTO or from
 * separate values. Only the constructors set the identity fields. Callers may set the inclusion
 * flag, linked item and workspace later.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.workitem
{
    public class ChangeSetDisplayItem
    {
        public string ItemId
        {
            get;
            private set;
        }
        public string ContributorItemId
        {
            get;
            private set;
        }
        public string ContributorName
        {
            get;
            private set;
        }
        public string ComponentItemId
        {
            get;
            private set;
        }
        public string ComponentName
        {
            get;
            private set;
        }

        public string Comment
        {
            get;
            private set;
        }

        public long LastChangeDate
        {
            get;
            private set;
        }

        /// <summary>
        /// Display Items corresponds to change sets which are not included explicitly, but are included in some stream included in the workspace
        /// </summary>
        public bool IsIndirectlyIncluded
        {
            get;
            set;
        }

        /// <summary>
        /// Another display item that this one points to. Nothing in this class sets it.
        /// </summary>
        public ChangeSetDisplayItem LinkedChangeSetItem
        {
            get;
            set;
        }

        public WorkspaceWrapper Workspace
        {
            get;
            set;
        }
        /// <summary>
        /// Author and component are optional on the DTO. When either is null, its id and name stay
        /// null here.
        /// </summary>
        public ChangeSetDisplayItem(ChangeSetDTO changeSetDto)
        {
            ItemId = changeSetDto.ItemId;
            if (changeSetDto.Author != null)
            {
                ContributorItemId = changeSetDto.Author.ContributorItemId;
                ContributorName = changeSetDto.Author.FullName;
            }
            if (changeSetDto.Component != null)
            {
                ComponentItemId = changeSetDto.Component.ItemId;
                ComponentName = changeSetDto.Component.Name;
            }
            Comment = changeSetDto.Comment;
            LastChangeDate = changeSetDto.LastChangeDate;
        }

        /// <summary>
        /// Every value is stored as given, without null checks. lastModifiedDate becomes
        /// LastChangeDate.
        /// </summary>
        public ChangeSetDisplayItem(string changeSetId, string contributorId, string contributorName, string componentId, string componentName, string comment, long lastModifiedDate)
        {
            ItemId = changeSetId;
            ContributorItemId = contributorId;
            ContributorName = contributorName;
            ComponentItemId = componentId;
            ComponentName = componentName;
            Comment = comment;
            LastChangeDate = lastModifiedDate;
        }

    }
}
