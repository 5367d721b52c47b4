/*
 * Wraps a build folder and gives it value equality over repository URL, owning project area and
 * item ID. Because of this, two folder objects built separately for the same item compare equal
 * and hash alike, which matters when they are used as keys or in sets.
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers {
    public class BuildFolderWrapper : com.ibm.team.foundation.core.wrappers.Wrapper {


        private readonly string _repositoryUrl;

        public readonly string Id;
        public readonly string ItemId;
        public readonly string OwningProjectArea;
        public readonly string OwningProcessArea;
        public BuildFolderWrapper(string repositoryUrl, string id, string itemId, string owningProjectArea, string owningProcessArea) {
            Wrapper.AssertNotNullOrEmpty(repositoryUrl, "Repository URL cannot be null or empty");
            _repositoryUrl = repositoryUrl;
            this.ItemId = itemId;
            this.OwningProjectArea = owningProjectArea;
            this.OwningProcessArea = owningProcessArea;
            this.Id = id;
            this.SupportsFavorites = true;
        }

        public override string RepositoryURL {
            get {
                return _repositoryUrl;
            }
        }

        /// <summary>
        /// Passes to the typed overload when obj is a BuildFolderWrapper; null or any other type
        /// gives false.
        /// </summary>
        public override bool Equals(object obj) {
            var that = obj as BuildFolderWrapper;
            if (that == null) return false;
            return this.Equals(that);
        }

        /// <summary>
        /// ORs together the hashes of the same three fields that Equals compares, so equal folders
        /// hash equally; a null project area or item ID throws here.
        /// </summary>
        public override int GetHashCode() {
            return this.RepositoryURL.GetHashCode() |
                   this.OwningProjectArea.GetHashCode() |
                   this.ItemId.GetHashCode();
        }

        public virtual bool Equals(BuildFolderWrapper wrapper) {
            if (wrapper == null) return false;
            // Id and OwningProcessArea are not compared, so folders that differ only in those
            // fields count as equal.
            if (this == wrapper) return true;
            // Equals is called on the other wrapper's values, so a null project area or item ID
            // there throws NullReferenceException.
            return wrapper.OwningProjectArea.Equals(this.OwningProjectArea) &&
                   wrapper.RepositoryURL.Equals(this.RepositoryURL) &&
                   wrapper.ItemId.Equals(this.ItemId);
        }

    }
}
