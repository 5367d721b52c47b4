namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// A team artifacts tree node contributed by source control; the tree shows it with the source control template.
    /// </summary>
    public interface IScmTreeItem
    {
    }
}
