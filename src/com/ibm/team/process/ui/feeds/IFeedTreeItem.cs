namespace com.ibm.team.process.ui.feeds
{
    /// <summary>
    /// A team artifacts tree node contributed by the feeds; the tree shows it with the feeds template.
    /// </summary>
    public interface IFeedTreeItem
    {
    }
}
