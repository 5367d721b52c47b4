/*
 * Pairs one change from the sync data with the change set that holds it. Its cfa is read from that
 * change set's component and then that component's workspace, two levels up.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class ChangeArtifact : PendingChangesArtifact
    {
        public readonly ChangeSetArtifact changeSetArtifact;
        public readonly ChangeSyncDTO change;
        public ChangeArtifact(ChangeSetArtifact changeSetArtifact, ChangeSyncDTO change) : base(changeSetArtifact.componentArtifact.workspaceArtifact.cfa)
        {
            this.changeSetArtifact = changeSetArtifact;
            this.change = change;
        }
    }
}
