namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A project area dragged from the team artifacts tree; the description is its name.
    /// </summary>
    public class ProjectAreaDragObject : RTCDragObject
    {
        public ProjectAreaDragObject(string itemId, string repositoryURL, string name) : base(itemId, repositoryURL, name)
        {
        }
    }
}
