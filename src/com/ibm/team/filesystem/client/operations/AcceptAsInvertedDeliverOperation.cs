using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client.operations
{
    using System.Collections.Generic;

    /// <summary>
    /// Accepts incoming work into a stream. A stream has no sandbox to update, so the accept is
    /// a deliver the other way: from the stream's incoming flow target into the stream.
    /// </summary>
    public class AcceptAsInvertedDeliverOperation : DeliverOperation
    {
        public AcceptAsInvertedDeliverOperation(List<WorkspaceArtifact> workspaceArtifactList,
            List<ComponentArtifact> componentArtifactList, List<BaselineArtifact> baselineArtifactList,
            List<ChangeSetArtifact> changeSetArtifactList)
            : base(workspaceArtifactList, componentArtifactList, baselineArtifactList, changeSetArtifactList)
        {
        }

        /// <summary>
        /// The work comes from the incoming flow target of the component, or of the stream.
        /// </summary>
        protected override ParmsWorkspace GetSource(WorkspaceArtifact workspace, ComponentSyncDTO component)
        {
            if (component != null && !string.IsNullOrEmpty(component.TargetIncomingWorkspaceItemId))
            {
                return new ParmsWorkspace
                {
                    repositoryUrl = component.TargetIncomingRepositoryUrl,
                    workspaceItemId = component.TargetIncomingWorkspaceItemId
                };
            }
            return new ParmsWorkspace
            {
                repositoryUrl = workspace.contextWorkspace.TargetIncomingRepositoryUrl,
                workspaceItemId = workspace.contextWorkspace.TargetIncomingWorkspaceItemId
            };
        }

        /// <summary>
        /// The work goes to the stream itself.
        /// </summary>
        protected override ParmsWorkspace GetTarget(WorkspaceArtifact workspace, ComponentSyncDTO component)
        {
            return new ParmsWorkspace
            {
                repositoryUrl = workspace.contextWorkspace.RepositoryUrl,
                workspaceItemId = workspace.contextWorkspace.WorkspaceItemId
            };
        }
    }
}
