namespace com.ibm.team.workitem.ui.workitemhistory.data
{
    /// <summary>
    /// Types of the nodes in the work item history tree.
    /// </summary>
    public enum WIHistoryTreeItemType
    {
        /// <summary>
        /// The root folder of the history.
        /// </summary>
        FOLDER,
        /// <summary>
        /// A single node directly below the root.
        /// </summary>
        SINGLE,
        /// <summary>
        /// A group of history entries of the same age.
        /// </summary>
        WORK_ITEM_HISTORY_OBJECT_FOLDER,
        /// <summary>
        /// A work item of the history.
        /// </summary>
        WORK_ITEM_HISTORY_OBJECT_ITEM,

        WorkItem = WORK_ITEM_HISTORY_OBJECT_ITEM
    }
}
