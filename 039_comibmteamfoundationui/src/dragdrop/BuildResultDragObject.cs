namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A build result dragged from the build results view; the description is its label.
    /// </summary>
    public class BuildResultDragObject : RTCDragObject
    {
        private readonly string buildDefinitionItemId;

        public BuildResultDragObject(string itemId, string buildDefinitionItemId, string repositoryURL, string label) : base(itemId, repositoryURL, label)
        {
            this.buildDefinitionItemId = buildDefinitionItemId;
        }

        /// <summary>
        /// The item id of the build definition the result belongs to.
        /// </summary>
        public string BuildDefinitonItemId
        {
            get { return buildDefinitionItemId; }
        }
    }
}
