/*
 * Tree node for the work item history view, which is either a folder or a work item entry whose
 * handle is a WorkItemHistoryWrapper. Every constructor chains into the six-argument one. That
 * constructor takes its icon from WIHistoryTreeUtil.GetIconUri, sets the resolved and current
 * flags and copies the wrapper timestamp. It then has WIHistoryTreeUtil.SetSortAttribute fill
 * GroupOrder and SortAttribute. FindComponentChild looks up a direct child by work item id.
 */
using System;
using com.ibm.team.foundation.ui;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.workitem.common.workflow;

namespace com.ibm.team.workitem.ui.workitemhistory.data
{
    public class WIHistoryTreeItem : AbstractWorkitemTreeItem, IWorkItemHistoryTreeItem
    {
        private WIHistoryTreeItemType type;

        public string LastAccessedTime { set; get; }
        public int LastAccessedDaysAgo { set; get; }
        public bool OlderThanGroup { set; get; }

        /// <summary>
        /// The shorter overloads pass defaults down the chain: a null handle, -1 for days and false
        /// for olderThanGroup wherever these are not given.
        /// </summary>
        public WIHistoryTreeItem(string displayName, WIHistoryTreeItemType type, TreeItem parent)
            : this(displayName, type, parent, null)
        {
            
        }

        public WIHistoryTreeItem(string displayName, WIHistoryTreeItemType type, TreeItem parent, object ohandle)
            : this(displayName, type, parent, -1, false, ohandle)
        {
        }

        public WIHistoryTreeItem(string displayName, WIHistoryTreeItemType type, int days, TreeItem parent)
            : this(displayName, type, days, false, parent)
        {
        }
        public WIHistoryTreeItem(string displayName, WIHistoryTreeItemType type, int days, bool olderThanGroup, TreeItem parent)
            : this(displayName, type, parent, days, olderThanGroup, null)
        {
            
        }
        /// <summary>
        /// The icon URI is computed before base runs, from the type and handle alone.
        /// SetSortAttribute must stay last, because it reads Type, OlderThanGroup and
        /// LastAccessedDaysAgo, which only the lines above set.
        /// </summary>
        public WIHistoryTreeItem(string displayName, WIHistoryTreeItemType witype, TreeItem parent, int days, bool olderThanGroup, object ohandle)
            : base(displayName, new WIHistoryTreeUtil().GetIconUri(witype, ohandle), parent, ohandle)
        {
            this.type = witype;
            this.IsResolved = GetResolvedStatus(ohandle);
            this.IsCurrent = WIHistoryManager.DefaultInstance.GetCurrentStatus(ohandle);
            this.LastAccessedDaysAgo = days;
            this.OlderThanGroup = olderThanGroup;
            // Only work item entries get a timestamp; for any other handle LastAccessedTime stays
            // null.
            if (ohandle != null && ohandle is WorkItemHistoryWrapper)
            {
                this.LastAccessedTime = (ohandle as WorkItemHistoryWrapper).TimeStamp;
            }
            WIHistoryTreeUtil.SetSortAttribute(this);
        }

        ///<summary>
        ///Find a child node with the specified workitemId
        ///If child node is of type WorkItemHistoryWrapper and workitemId is same, return that child else return null
        ///</summary>
        public WIHistoryTreeItem FindComponentChild(string itemId)
        {
            // A node whose own handle is not a wrapper returns null without searching. Only direct
            // children are checked, and the first match is returned.
            if (Handle is WorkItemHistoryWrapper)
            {
                foreach (TreeItem item in this.Items)
                {
                    WIHistoryTreeItem wiHistoryTreeItem = item as WIHistoryTreeItem;
                    if (wiHistoryTreeItem != null && wiHistoryTreeItem.Handle is WorkItemHistoryWrapper)
                    {
                        WorkItemHistoryWrapper contextItem = wiHistoryTreeItem.Handle as WorkItemHistoryWrapper;
                        if (contextItem.ItemId.Equals(itemId))
                        {
                            return wiHistoryTreeItem;
                        }
                    }
                }
            }
            return null;
        }

        public WIHistoryTreeItemType Type
        {
            get
            {
                return type;
            }
        }

        private bool GetResolvedStatus(object ohandle)
        {
            bool isResolved = false;
            if (ohandle is WorkItemHistoryWrapper)
            {
                WorkItemHistoryWrapper wrapper = ohandle as WorkItemHistoryWrapper;
                try
                {
                    // True when the state's group is positive and equals
                    // WorkFlowInfo.CLOSED_STATES, or when a resolution with a non-null identifier
                    // is set; a non-wrapper handle gives false.
                    if ((wrapper.State != null && wrapper.State.StateGroup > 0 && wrapper.State.StateGroup.Equals(WorkFlowInfo.CLOSED_STATES)) || (wrapper.Resolution != null && wrapper.Resolution.Identifier != null))
                    {
                        isResolved = true;
                    }
                }
                catch (Exception e)
                {
                    // Any exception while reading the wrapper is logged as an error and leaves the
                    // result false.
                    RTCTrace.Msg(TraceLevel.Error, "WIHistoryTreeItem:GetResolvedStatus - " + e.Message);
                }
            }
            return isResolved;
        }
    }
}
