/*
 * Moves a set of ports within a component's accept queue. Run sends the ids to move, together with
 * the target port id, in one ReorderPorts request for the workspace and component, using the
 * caller's monitor unchanged. No result is read, so it returns true whenever the call returns. The
 * inherited dilemma handlers are not included in the request.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class ReorderPortsOperation : AbstractPortOperation
    {
        private readonly string targetPortId;
        private readonly string[] movePortIds;

        public ReorderPortsOperation(string repositoryUrl, string workspaceId, string componentId, string targetPortId, string[] movePortIds)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.targetPortId = targetPortId;
            this.movePortIds = movePortIds;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            ParmsWorkspace parmsWorkspace = new ParmsWorkspace()
            {
                repositoryUrl = RepositoryUrl,
                workspaceItemId = WorkspaceId
            };

            ParmsReorderAcceptQueue parms = new ParmsReorderAcceptQueue();
            parms.workspace = parmsWorkspace;
            parms.componentItemId = ComponentId;
            // The target id is sent under afterId, and movePortIds is passed in the order the
            // caller gave.
            parms.afterId = targetPortId;
            parms.ids = movePortIds;

            FilesystemClient.DefaultInstance.ReorderPorts(parms, monitor);

            return true;
        }
    }
}
