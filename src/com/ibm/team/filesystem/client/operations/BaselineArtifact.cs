/*
 * Holds a baseline from the sync data together with the component it belongs to and a status
 * value. The cfa passed to the base class is read from that component's workspace, so a null
 * componentArtifact throws during construction.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class BaselineArtifact : PendingChangesArtifact
    {
        public readonly ComponentArtifact componentArtifact;
        public readonly BaselineSyncDTO baseline;
        public readonly ArtifactStatus artifactStatus;
        public BaselineArtifact(ComponentArtifact componentArtifact, BaselineSyncDTO baseline, ArtifactStatus artifactStatus) : base(componentArtifact.workspaceArtifact.cfa)
        {
            this.componentArtifact = componentArtifact;
            this.baseline = baseline;
            this.artifactStatus = artifactStatus;
        }
    }
}
