namespace com.ibm.team.workitem.ui.navigator
{
    /// <summary>
    /// Sorting of the nodes below the Work Items node.
    /// </summary>
    public static class WorkItemTreeViewItemUtil
    {
        /// <summary>
        /// Set the sort attribute based upon the item type and name: the one-character group
        /// prefix puts My Queries (0) before Shared Queries (1), the shared folders (2) before the
        /// team folders (3), and folders before the queries (4), each group by name.
        /// </summary>
        /// <param name="workItemTreeViewItem"></param>
        public static void SetSortAttribute(WorkItemTreeViewItem workItemTreeViewItem)
        {
            switch (workItemTreeViewItem.Type)
            {
                case WorkItemTreeItemType.WORK_ITEM_QUERIES_FOLDER:
                    workItemTreeViewItem.SortAttribute = workItemTreeViewItem.Name;
                    return;
                case WorkItemTreeItemType.PERSONAL_QUERIES_FOLDER:
                    workItemTreeViewItem.GroupOrder = "0";
                    break;
                case WorkItemTreeItemType.SHARED_QUERIES_FOLDER:
                    workItemTreeViewItem.GroupOrder = "1";
                    break;
                case WorkItemTreeItemType.SHARED_PREDEFINED_QUERIES_FOLDER:
                case WorkItemTreeItemType.SHARED_INDIVIDUALLY_QUERIES_FOLDER:
                case WorkItemTreeItemType.SHARED_TEAM_AREA_QUERIES_FOLDER:
                    workItemTreeViewItem.GroupOrder = "2";
                    break;
                case WorkItemTreeItemType.TEAM_QUERIES_FOLDER:
                    workItemTreeViewItem.GroupOrder = "3";
                    break;
                case WorkItemTreeItemType.QUERY:
                    workItemTreeViewItem.GroupOrder = "4";
                    break;
            }
            workItemTreeViewItem.SortAttribute = workItemTreeViewItem.GroupOrder + workItemTreeViewItem.Name;
        }
    }
}
