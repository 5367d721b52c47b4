/*
 * Pairs one work item from the sync data with the change set it is linked to. The cfa is taken
 * from that change set's component workspace.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class WorkItemArtifact : PendingChangesArtifact
    {
        public readonly ChangeSetArtifact changeSetArtifact;
        public readonly WorkItemSyncDTO workItem;
        public WorkItemArtifact(ChangeSetArtifact changeSetArtifact, WorkItemSyncDTO workItem) : base(changeSetArtifact.componentArtifact.workspaceArtifact.cfa)
        {
            this.changeSetArtifact = changeSetArtifact;
            this.workItem = workItem;
        }
    }
}
