/*
 * Pairs one local conflict with its component. AutoResolveLocalConflictsOperation reads the
 * component id from componentArtifact and the versionable id and sandbox path from conflict.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class LocalConflictArtifact : PendingChangesArtifact
    {
        public readonly ComponentArtifact componentArtifact;
        public readonly LocalConflictSyncDTO conflict;
        public LocalConflictArtifact(ComponentArtifact componentArtifact, LocalConflictSyncDTO conflict) : base(componentArtifact.workspaceArtifact.cfa)
        {
            this.componentArtifact = componentArtifact;
            this.conflict = conflict;
        }
    }
}
