namespace com.ibm.team.workitem.ui.navigator
{
    /// <summary>
    /// Types of the nodes below the Work Items node of a project area.
    /// </summary>
    public enum WorkItemTreeItemType
    {
        WORK_ITEM_QUERIES_FOLDER,
        PERSONAL_QUERIES_FOLDER,
        SHARED_QUERIES_FOLDER,
        SHARED_INDIVIDUALLY_QUERIES_FOLDER,
        SHARED_PREDEFINED_QUERIES_FOLDER,
        SHARED_TEAM_AREA_QUERIES_FOLDER,
        TEAM_QUERIES_FOLDER,
        QUERY
    }
}
