namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;
    /// <summary>
    /// A subcomponent added or removed by a change set. Its cfa comes from the change set's workspace.
    /// </summary>
    public class ChangeSubComponentArtifact : PendingChangesArtifact
    {
        public readonly ChangeSetArtifact changeSetArtifact;
        public readonly SubComponentSyncDTO subComponent;
        public ChangeSubComponentArtifact(ChangeSetArtifact changeSetArtifact, SubComponentSyncDTO subComponent) : base(changeSetArtifact.componentArtifact.workspaceArtifact.cfa)
        {
            this.changeSetArtifact = changeSetArtifact;
            this.subComponent = subComponent;
        }
    }
}
