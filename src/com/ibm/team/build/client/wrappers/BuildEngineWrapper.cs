/*
 * Wraps a build engine as a Wrapper tied to one repository. Only the URL is fixed at construction,
 * and Id, ItemId and the owning areas are set afterwards through public setters before
 * GetWrapperData copies them out.
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers {
    public class BuildEngineWrapper : Wrapper {
        
        public string Id { get; set; }
        public string OwningProjectArea { get; set; }
        public BuildEngineStatusType EngineStatus;
        public string ItemId { get; set; }
        public string OwningProcessArea { get; set; }
        public const string TYPEID = "buildengine";
        private readonly string repositoryURL;

        public BuildEngineWrapper(string repositoryURL) {
            Wrapper.AssertNotNullOrEmpty(repositoryURL, "Repository URL should not be null or empty");
            this.repositoryURL = repositoryURL;

            // Engines start as IDLE, not as the enum default INACTIVE, and they are excluded from
            // favorites.
            this.EngineStatus = BuildEngineStatusType.IDLE;
            this.SupportsFavorites = false;
        }



        public override string RepositoryURL {
            get {
                return repositoryURL;
            }
        }

        /// <summary>
        /// Unlike BuildDefinitionWrapper, this record leaves out OwningProcessArea.
        /// </summary>
        public override WrapperData GetWrapperData() {
            return new WrapperData {
                RepoURL = this.RepositoryURL,
                Name = this.Id,
                TypeId = TYPEID,
                OwiningPA = this.OwningProjectArea,
                ItemId = this.ItemId
            };
        }

    }
}
