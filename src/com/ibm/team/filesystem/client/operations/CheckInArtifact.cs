/*
 * Describes what a check-in should cover inside one component: either a chosen list of local
 * changes or, when checkInAll is set, the whole component. If newChangeSet is set,
 * CheckInOperation creates a change set first; otherwise changeSet, if present, supplies the
 * target change set.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System.Collections.Generic;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class CheckInArtifact : PendingChangesArtifact
    {
        public readonly ComponentArtifact componentArtifact;
        public readonly ChangeSetSyncDTO changeSet;
        public readonly List<LocalChangeSyncDTO> localChanges;
        public readonly bool newChangeSet;
        public readonly bool checkInAll;
        /// <summary>
        /// Selects specific local changes; checkInAll is fixed to false, so CheckInOperation reads
        /// localChanges.
        /// </summary>
        public CheckInArtifact(ComponentArtifact componentArtifact, List<LocalChangeSyncDTO> localChanges, ChangeSetSyncDTO changeSet, bool newChangeSet) : base(componentArtifact.workspaceArtifact.cfa)
        {
            this.componentArtifact = componentArtifact;
            this.localChanges = localChanges;
            this.changeSet = changeSet;
            this.newChangeSet = newChangeSet;
            this.checkInAll = false;
        }
        /// <summary>
        /// Used to check in a component as a whole; localChanges is left null here.
        /// </summary>
        public CheckInArtifact(ComponentArtifact componentArtifact, ChangeSetSyncDTO changeSet, bool checkInAll, bool newChangeSet) : base(componentArtifact.workspaceArtifact.cfa)
        {
            this.componentArtifact = componentArtifact;
            this.changeSet = changeSet;
            this.checkInAll = checkInAll;
            this.newChangeSet = newChangeSet;
            this.localChanges = null;
        }
    }
}
