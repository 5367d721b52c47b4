/*
 * Wraps a build definition as a Wrapper tied to one repository that can be marked as a favorite.
 * It also holds the static parser that BuildDefinitionStatusWrapper uses to turn status text into
 * BuildDefinitionStatus. A repository URL is required at construction, and GetWrapperData copies
 * the identifying fields into a WrapperData record.
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers {
    public class BuildDefinitionWrapper : Wrapper {


        /// <summary>
        /// This value is written to WrapperData.TypeId to mark the record as a build definition.
        /// </summary>
        public const string TYPEID = "builddefintion";

        public string Id { get; private set; }
        public string ItemId { get; private set; }
        public string OwningProjectArea { get; private set; }
        public string OwningProcessArea { get; private set; }
        /// <summary>
        /// No constructor sets this, so it starts as OK, the first enum member with value 0, until
        /// a caller assigns it.
        /// </summary>
        public BuildDefinitionStatus LastStatus { get; set; }
        private readonly string repositoryURL;

        public BuildDefinitionWrapper(string repositoryURL, string id, string itemId, string owningProjectArea) {
            Wrapper.AssertNotNullOrEmpty(repositoryURL, "Repository URL should not be null or empty");
            this.repositoryURL = repositoryURL;

            this.Id = id;
            this.ItemId = itemId;
            this.OwningProjectArea = owningProjectArea;
            // Definitions can be favorites; BuildEngineWrapper sets this to false.
            this.SupportsFavorites = true;
        }

        /// <summary>
        /// Runs the four-argument constructor first and then adds the process area; the
        /// four-argument form leaves OwningProcessArea null.
        /// </summary>
        public BuildDefinitionWrapper(string repositoryURL, string id, string itemId, string owningProjectArea, string owningProcessArea)
            : this(repositoryURL, id, itemId, owningProjectArea) {
            this.OwningProcessArea = owningProcessArea;
        }

        public override string RepositoryURL {
            get {
                return repositoryURL;
            }
        }

        public static BuildDefinitionStatus GetStatusInEnum(string status) {
            if (string.IsNullOrEmpty(status)) {
                return BuildDefinitionStatus.INVALID;
            }
            // The text is lowered before the comparison, so "Warning" becomes "warning" and maps
            // to WARNING.
            if (status.ToLower().Equals("ok")) {
                return BuildDefinitionStatus.OK;
            }
            if (status.ToLower().Equals("error")) {
                return BuildDefinitionStatus.ERROR;
            }
            if (status.ToLower().Equals("warning")) {
                return BuildDefinitionStatus.WARNING;
            }
            return BuildDefinitionStatus.INVALID;
        }

        /// <summary>
        /// Name is filled from Id and OwiningPA from the project area; the process area is copied
        /// too.
        /// </summary>
        public override WrapperData GetWrapperData() {
            return new WrapperData {
                RepoURL = this.RepositoryURL,
                Name = this.Id,
                TypeId = TYPEID,
                OwiningPA = this.OwningProjectArea,
                ItemId = this.ItemId,
                OwningProcessArea = this.OwningProcessArea
            };
        }


    }

}
