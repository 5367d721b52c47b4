namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// A team artifacts tree node of the work item history; the tree shows it with the work item history template.
    /// </summary>
    public interface IWorkItemHistoryTreeItem
    {
    }
}
