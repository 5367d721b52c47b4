/*
 * Pairs one incoming conflict with its component. The auto-resolve and move-conflicts operations
 * read the component id from componentArtifact and the versionable id, kind and type from
 * conflict.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class ConflictArtifact : PendingChangesArtifact
    {
        public readonly ComponentArtifact componentArtifact;
        public readonly ConflictSyncDTO conflict;
        public ConflictArtifact(ComponentArtifact componentArtifact, ConflictSyncDTO conflict) : base(componentArtifact.workspaceArtifact.cfa)
        {
            this.componentArtifact = componentArtifact;
            this.conflict = conflict;
        }
    }
}
