/*
 * Immutable event data for links added from the editor's links tab, carrying a link group id, the
 * OSLCLinkReturnParams list for the linked items, an end flag and the parent item id, all fixed by
 * the constructor.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.workitem.ui.workitemhistory.events
{
    public class EditorLinksTabCALMLinkAddedEventArgs : EventArgs
    {
        private readonly List<OSLCLinkReturnParams> workItemItemIds;
        private readonly string linkGroupId;
        private readonly bool isEndSource;
        private readonly string parentItemId;

        public EditorLinksTabCALMLinkAddedEventArgs(string linkGroupId, List<OSLCLinkReturnParams> workItems, bool isSource, string parentId)
        {
            this.linkGroupId = linkGroupId;
            // Stores the caller's list reference, so later changes to that list show through
            // WorkItemItemIds.
            workItemItemIds = workItems;
            // IsEndSource exposes the isSource argument unchanged.
            isEndSource = isSource;
            parentItemId = parentId;
        }

        public string LinkGroupId
        {
            get
            {
                return linkGroupId;
            }
        }

        public List<OSLCLinkReturnParams> WorkItemItemIds
        {
            get
            {
                return workItemItemIds;
            }
        }

        public bool IsEndSource
        {
            get
            {
                return isEndSource;
            }
        }

        public string ParentItemId
        {
            get
            {
                return parentItemId;
            }
        }
    }
}
