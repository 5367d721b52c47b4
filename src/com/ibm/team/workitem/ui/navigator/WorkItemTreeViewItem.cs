/*
 * A navigator tree node that records its WorkItemTreeItemType, takes its icon from
 * WorkItemImagePool for that type, and refreshes its sort attribute through
 * WorkItemTreeViewItemUtil whenever its name changes.
 */
using System;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.service;
using com.ibm.team.process.common;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.workitem.ui.navigator
{
    public class WorkItemTreeViewItem : TreeItem
    {
        // Type - one of the values in WorkItemTreeItemType
        public WorkItemTreeItemType Type { get; set; }

        public WorkItemTreeViewItem(string name, WorkItemTreeItemType type, TreeItem parent)
            : base(name, WorkItemImagePool.GetIconUriForNavigatorFolders(type), parent, null)
        {
            Type = type;
            // Only this constructor sets the sort attribute on creation; the other two leave it
            // until NameChanged runs.
            WorkItemTreeViewItemUtil.SetSortAttribute(this);
        }

        public WorkItemTreeViewItem(string name, WorkItemTreeItemType type, TreeItem parent, QueryDTO query)
            : base(name, WorkItemImagePool.GetIconUriForNavigatorFolders(type), parent, query)
        {
            Type = type;
        }

        /// <summary>
        /// Callers with no team must cast null, as the data provider does with
        /// (TeamAreaWorkingCopy)null, because a bare null matches this overload and the QueryDTO
        /// one alike.
        /// </summary>
        public WorkItemTreeViewItem(string name, WorkItemTreeItemType type, TreeItem parent, TeamAreaWorkingCopy team)
            : base(name, WorkItemImagePool.GetIconUriForNavigatorFolders(type), parent, team)
        {
            Type = type;
        }

        protected override void NameChanged()
        {
            WorkItemTreeViewItemUtil.SetSortAttribute(this);
        }
    }
}
