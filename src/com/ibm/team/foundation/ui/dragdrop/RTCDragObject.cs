/*
 * Base drag payload whose item id, repository URL and description are fixed at construction, with
 * a ProjectAreaItemId that can be set later. Key exposes a fixed format name string.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    public abstract class RTCDragObject
    {
        public const string Key = "RTCDragDataFormat";

        private readonly string itemId;
        private readonly string repositoryURL;
        private readonly string description;

        public RTCDragObject(string itemId, string repositoryURL, string description)
        {
            this.itemId = itemId;
            this.repositoryURL = repositoryURL;
            this.description = description;
        }

        public string ItemId
        {
            get { return itemId; }
        }

        public string RepositoryURL
        {
            get { return repositoryURL; }
        }

        public string Description
        {
            get { return description; }
        }

        public string ProjectAreaItemId { get; set; }
    }
}
