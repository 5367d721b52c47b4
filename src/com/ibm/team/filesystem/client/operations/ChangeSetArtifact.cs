/*
 * Holds one change set from the sync data with its owning component and a status value. Its cfa is
 * taken from the component's workspace, so a null componentArtifact throws during construction.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class ChangeSetArtifact : PendingChangesArtifact
    {
        public readonly ComponentArtifact componentArtifact;
        public readonly ChangeSetSyncDTO changeSet;
        public readonly ArtifactStatus artifactStatus;
        public ChangeSetArtifact(ComponentArtifact componentArtifact, ChangeSetSyncDTO changeSet, ArtifactStatus artifactStatus) : base(componentArtifact.workspaceArtifact.cfa)
        {
            this.componentArtifact = componentArtifact;
            this.changeSet = changeSet;
            this.artifactStatus = artifactStatus;
        }
    }
}
