namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A team area dragged from the team artifacts tree. The caller sets ProjectAreaItemId to the
    /// team area's project area.
    /// </summary>
    public class TeamAreaDragObject : RTCDragObject
    {
        private readonly string name;

        public TeamAreaDragObject(string itemId, string repositoryURL, string name, string description) : base(itemId, repositoryURL, description)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }
}
