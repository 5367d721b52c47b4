namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A workspace or stream dragged from a view or search result list; the description is its
    /// name.
    /// </summary>
    public class WorkspaceStreamDragObject : RTCDragObject
    {
        private readonly bool isStream;

        public WorkspaceStreamDragObject(string itemId, string repositoryURL, string name, bool isStream) : base(itemId, repositoryURL, name)
        {
            this.isStream = isStream;
        }

        public bool IsStream
        {
            get { return isStream; }
        }
    }
}
