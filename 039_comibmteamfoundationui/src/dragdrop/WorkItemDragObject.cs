namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A work item dragged from a view; the description is its summary.
    /// </summary>
    public class WorkItemDragObject : RTCDragObject
    {
        private readonly int id;

        public WorkItemDragObject(string itemId, string repositoryURL, string summary, int id) : base(itemId, repositoryURL, summary)
        {
            this.id = id;
        }

        /// <summary>
        /// The number of the work item.
        /// </summary>
        public int Id
        {
            get { return id; }
        }
    }
}
