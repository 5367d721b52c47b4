/*
 * Links one component from the sync data to the workspace artifact it sits in. The cfa is copied
 * from that workspace, and the other component-based artifacts reach it through this class.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class ComponentArtifact : PendingChangesArtifact
    {
        public readonly WorkspaceArtifact workspaceArtifact;
        public readonly ComponentSyncDTO component;
        public ComponentArtifact(WorkspaceArtifact workspaceArtifact, ComponentSyncDTO component) : base(workspaceArtifact.cfa)
        {
            this.workspaceArtifact = workspaceArtifact;
            this.component = component;
        }
    }
}
