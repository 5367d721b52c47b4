/*
 * Pairs a build folder with its ancestor folders and reads the repository URL from the folder
 * itself.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers {
    public sealed class BuildFolderPathWrapper : com.ibm.team.foundation.core.wrappers.Wrapper {

        public readonly IList<BuildFolderWrapper> Ancestors;
        public readonly BuildFolderWrapper BuildFolder;

        public override string RepositoryURL {
            get {
                return this.BuildFolder.RepositoryURL;
            }
        }

        public BuildFolderPathWrapper(IEnumerable<BuildFolderWrapper> ancestors, BuildFolderWrapper buildFolder) {
            // Copies the ancestors into a new list, so later changes to the source do not reach
            // this wrapper; a null sequence throws here.
            this.Ancestors = new List<BuildFolderWrapper>(ancestors);
            this.BuildFolder = buildFolder;
        }

    }
}
