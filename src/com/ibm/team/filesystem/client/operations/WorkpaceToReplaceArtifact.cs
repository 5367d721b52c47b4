/*
 * Extends a workspace artifact with a snapshot to replace it from and a flag for taking the latest
 * from the flow target. The cfa and workspace are copied from the given artifact.
 */
namespace com.ibm.team.filesystem.client.operations {
    using com.ibm.team.scm.rich.rest.dto;
    public class WorkpaceToReplaceArtifact : WorkspaceArtifact
    {
        public readonly ScmSnapshot baselineSetDTO;
        public readonly bool latestFromFlowTarget;
        public WorkpaceToReplaceArtifact(WorkspaceArtifact workspaceArtifact, ScmSnapshot baselineSetDTO, bool latestFromFlowTarget) : base(workspaceArtifact.cfa, workspaceArtifact.contextWorkspace)
        {
            this.baselineSetDTO = baselineSetDTO;
            this.latestFromFlowTarget = latestFromFlowTarget;
        }
    }
}
