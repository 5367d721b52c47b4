namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A work item query dragged from the team artifacts tree; the description is its name.
    /// </summary>
    public class WorkItemQueryDragObject : RTCDragObject
    {
        public WorkItemQueryDragObject(string itemId, string repositoryURL, string name) : base(itemId, repositoryURL, name)
        {
        }
    }
}
