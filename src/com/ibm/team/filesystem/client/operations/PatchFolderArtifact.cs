/*
 * Groups a list of changes under their patch, in the same way ChangeFolderArtifact groups changes
 * under a change set, and copies the patch's cfa.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System.Collections.Generic;

    using com.ibm.team.filesystem.rest.client.sync;

    public class PatchFolderArtifact : PendingChangesArtifact {
        public readonly PatchArtifact patchArtifact;
        public readonly List<ChangeSyncDTO> changes;

        public PatchFolderArtifact(PatchArtifact patchArtifact, List<ChangeSyncDTO> changes) : base(patchArtifact.cfa) {
            this.patchArtifact = patchArtifact;
            this.changes = changes;
        }
    }
}
