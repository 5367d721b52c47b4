namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A repository connection dragged from the team artifacts tree. It has no item id; its
    /// description is the repository URL.
    /// </summary>
    public class RepositoryDragObject : RTCDragObject
    {
        public RepositoryDragObject(string repositoryURL) : base(null, repositoryURL, repositoryURL)
        {
        }
    }
}
