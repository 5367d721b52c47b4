namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A work item dragged from a view: its item id, its number (Id) and its summary as the
    /// description.
    /// </summary>
    public class WorkItemDragObject : RTCDragObject
    {
        private readonly int id;

        public WorkItemDragObject(string itemId, string repositoryURL, string summary, int id) : base(itemId, repositoryURL, summary)
        {
            this.id = id;
        }

        public int Id
        {
            get { return id; }
        }
    }
}
