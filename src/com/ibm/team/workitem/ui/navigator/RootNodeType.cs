namespace com.ibm.team.workitem.ui.navigator
{
    /// <summary>
    /// The kind of root a work item tree is built for.
    /// </summary>
    public enum RootNodeType
    {
        ProjectArea,
        WorkItem
    }
}
