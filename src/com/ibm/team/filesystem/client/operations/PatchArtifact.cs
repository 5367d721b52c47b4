/*
 * Wraps one patch, held as a ChangeSetSyncDTO, with a cfa passed in directly rather than read from
 * a component.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;

    public class PatchArtifact : PendingChangesArtifact {
        public readonly ChangeSetSyncDTO patch;

        public PatchArtifact(string cfa, ChangeSetSyncDTO patch) : base(cfa) {
            this.patch = patch;
        }
    }
}
