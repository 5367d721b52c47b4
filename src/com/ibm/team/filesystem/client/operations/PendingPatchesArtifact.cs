/*
 * Holds the list of pending patches for one cfa, each as a ChangeSetSyncDTO; the list reference is
 * stored as given.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System.Collections.Generic;

    using com.ibm.team.filesystem.rest.client.sync;

    public class PendingPatchesArtifact : PendingChangesArtifact {
        public readonly List<ChangeSetSyncDTO> pendingPatches;

        public PendingPatchesArtifact(string cfa, List<ChangeSetSyncDTO> pendingPatches) : base(cfa) {
            this.pendingPatches = pendingPatches;
        }
    }
}
