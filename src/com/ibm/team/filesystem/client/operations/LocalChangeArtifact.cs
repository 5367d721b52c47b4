/*
 * Pairs one local change from the sync data with its component. The cfa is taken from the
 * component's workspace at construction, so a null componentArtifact throws.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class LocalChangeArtifact : PendingChangesArtifact
    {
        public readonly ComponentArtifact componentArtifact;
        public readonly LocalChangeSyncDTO localChange;
        public LocalChangeArtifact(ComponentArtifact componentArtifact, LocalChangeSyncDTO localChanges) : base(componentArtifact.workspaceArtifact.cfa)
        {
            this.componentArtifact = componentArtifact;
            this.localChange = localChanges;
        }
    }
}
