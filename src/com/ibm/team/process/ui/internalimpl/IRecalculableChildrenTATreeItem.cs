namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// A team artifacts tree node whose children are computed again each time it is expanded: collapsing it drops them, and expanding it asks its contributor for them.
    /// </summary>
    public interface IRecalculableChildrenTATreeItem
    {
    }
}
