namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A change set dragged from a search result or history list; the description is its comment.
    /// </summary>
    public class ChangeSetDragObject : RTCDragObject
    {
        public ChangeSetDragObject(string itemId, string repositoryURL, string comment) : base(itemId, repositoryURL, comment)
        {
        }
    }
}
