/*
 * Abandons the port currently in progress for one component of a workspace. Run packs the
 * workspace, the single component id and the caller's action into an abort request. It attaches
 * the four dilemma instructions held by the base class and passes the caller's monitor straight to
 * AbortPorts. The returned result is kept in Result, and Run returns false when that result
 * reports cancellation.
 */
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class AbandonCurrentPortOperation : AbstractPortOperation
    {
        public readonly string action;
        private string[] componentIds;

        public AbortCurrentPatchResultDTO Result { get; private set; }


        public AbandonCurrentPortOperation(string repositoryUrl, string workspaceId, string componentId, string action)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.action = action;
        }


        public override bool Run(IProgressMonitor monitor)
        {
            ParmsWorkspace parmsWorkspace = new ParmsWorkspace()
            {
                repositoryUrl = RepositoryUrl,
                workspaceItemId = WorkspaceId
            };

            ParmsAbortCurrentPatch parms = new ParmsAbortCurrentPatch();
            parms.workspace = parmsWorkspace;
            // AbortPorts takes an array of component ids; this operation always sends exactly one.
            parms.componentItemIds = new string[] { ComponentId };
            parms.action = action;

            // dilemma instructions
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
            parms.updateDilemmaHandler = UpdateDilemma.Instruction;

            // No progress work is begun here; the monitor goes to the client unchanged.
            Result = FilesystemClient.DefaultInstance.AbortPorts(parms, monitor);

            return !Result.Cancelled;
        }
    }
}
