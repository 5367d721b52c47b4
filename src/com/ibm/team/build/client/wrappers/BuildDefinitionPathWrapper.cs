/*
 * Pairs a build definition with its ancestor folders, so that location can be passed as one
 * Wrapper.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers {
    public class BuildDefinitionPathWrapper : com.ibm.team.foundation.core.wrappers.Wrapper {

        public readonly IEnumerable<BuildFolderWrapper> Ancestors;
        public readonly BuildDefinitionWrapper BuildDefinition;

        public override string RepositoryURL {
            get {
                // The repository URL comes from the definition, so a null definition throws when
                // this property is read.
                return this.BuildDefinition.RepositoryURL;
            }
        }

        public BuildDefinitionPathWrapper(IEnumerable<BuildFolderWrapper> ancestors, BuildDefinitionWrapper buildDefinitionWrapper) {
            // The sequence reference is stored as given, with no copy, unlike
            // BuildFolderPathWrapper.
            this.Ancestors = ancestors;
            this.BuildDefinition = buildDefinitionWrapper;
        }
    }
}
