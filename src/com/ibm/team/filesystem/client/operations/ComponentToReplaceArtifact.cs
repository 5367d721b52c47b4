/*
 * Extends a component artifact with what to replace it with: a baseline, a workspace, and a flag
 * for taking the latest from the flow target. It copies the workspace and component references
 * from the given artifact instead of keeping that artifact.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.filesystem.rest.client.core;
    using ScmCore = com.ibm.team.scm;
    public class ComponentToReplaceArtifact : ComponentArtifact
    {
        public readonly BaselineDTO baselineDTO;
        public readonly ScmCore.Workspace workspace;
        public readonly bool latestFromFlowTarget;
        public ComponentToReplaceArtifact(ComponentArtifact componentArtifact, BaselineDTO baselineDTO, ScmCore.Workspace workspace, bool latestFromFlowTarget) : base(componentArtifact.workspaceArtifact, componentArtifact.component)
        {
            this.baselineDTO = baselineDTO;
            this.workspace = workspace;
            this.latestFromFlowTarget = latestFromFlowTarget;
        }
    }
}
