/*
 * Pairs one change with the patch that contains it. The cfa is copied from the patch artifact, so
 * a null patchArtifact throws.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;

    public class PatchChangeArtifact : PendingChangesArtifact {
        public readonly PatchArtifact patchArtifact;
        public readonly ChangeSyncDTO change;

        public PatchChangeArtifact(PatchArtifact patchArtifact, ChangeSyncDTO change) : base(patchArtifact.cfa) {
            this.patchArtifact = patchArtifact;
            this.change = change;
        }
    }
}
