/*
 * Collects what is still unresolved for one component in three separate lists: local changes,
 * incoming conflicts and local conflicts. The cfa is read from the component's workspace.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System.Collections.Generic;

    using com.ibm.team.filesystem.rest.client.conflict;
    using com.ibm.team.filesystem.rest.client.sync;

    public class UnresolvedFolderArtifact : PendingChangesArtifact {
        public readonly ComponentArtifact componentArtifact;
        public readonly List<LocalChangeSyncDTO> localChanges;
        public readonly List<ConflictSyncDTO> conflicts;
        public readonly List<LocalConflictSyncDTO> localConflicts;

        /// <summary>
        /// The lists are stored without checks or copies, so any of them may be passed as null or
        /// empty.
        /// </summary>
        public UnresolvedFolderArtifact(ComponentArtifact componentArtifact, List<LocalChangeSyncDTO> localChanges, List<ConflictSyncDTO> conflicts, List<LocalConflictSyncDTO> localConflicts)
            : base(componentArtifact.workspaceArtifact.cfa) {
            this.componentArtifact = componentArtifact;
            this.localChanges = localChanges;
            this.conflicts = conflicts;
            this.localConflicts = localConflicts;
        }
    }
}
