namespace com.ibm.team.feeds
{
    /// <summary>
    /// Supplies new feed tool windows to VisualStudioFeedsHelper, which sets their caption and
    /// caches them.
    /// </summary>
    public interface IFeedsToolWindowProvider
    {
        FeedsToolWindow CreateFeedsToolWindow();
    }
}
