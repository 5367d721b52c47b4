namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A build result dragged from the build results list, with the build definition it belongs
    /// to; the description is its label. The caller sets ProjectAreaItemId to the owning project
    /// area.
    /// </summary>
    public class BuildResultDragObject : RTCDragObject
    {
        private readonly string buildDefinitionItemId;

        public BuildResultDragObject(string itemId, string buildDefinitionItemId, string repositoryURL, string label) : base(itemId, repositoryURL, label)
        {
            this.buildDefinitionItemId = buildDefinitionItemId;
        }

        public string BuildDefinitonItemId
        {
            get { return buildDefinitionItemId; }
        }
    }
}
