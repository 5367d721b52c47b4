/*
 * Removes selected ports from a component's pending accept queue. Run takes each wrapper's port
 * item id in array order and sends them, with the workspace and component, in one RemovePorts
 * request. It returns true once that call comes back. The dilemma handlers inherited from the base
 * class are not included in this request.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class RemovePendingPortsOperation : AbstractPortOperation
    {
        private readonly PortWrapper[] portsToRemove;

        public RemovePendingPortsOperation(string repositoryUrl, string workspaceId, string componentId, PortWrapper[] portsToRemove)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.portsToRemove = portsToRemove;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The id array matches the input length; an empty input still sends a request with no
            // ids.
            string[] portIds = new string[portsToRemove.Length];

            for (int i = 0; i < portsToRemove.Length; i++)
            {
                portIds[i] = portsToRemove[i].PortItemId;
            }

            ParmsWorkspace parmsWorkspace = new ParmsWorkspace()
            {
                repositoryUrl = RepositoryUrl,
                workspaceItemId = WorkspaceId
            };

            ParmsRemoveFromAcceptQueue parms = new ParmsRemoveFromAcceptQueue();
            parms.workspace = parmsWorkspace;
            parms.componentItemId = ComponentId;
            parms.ids = portIds;

            FilesystemClient.DefaultInstance.RemovePorts(parms, monitor);

            return true;
        }
    }
}
