namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A snapshot dragged from a search result list; the description is its name.
    /// </summary>
    public class SnapshotDragObject : RTCDragObject
    {
        public SnapshotDragObject(string itemId, string repositoryURL, string name) : base(itemId, repositoryURL, name)
        {
        }
    }
}
