/*
 * Starts processing a component's pending port queue. Run builds the workspace and component
 * parameters, attaches the four inherited dilemma instructions and the caller's action, and adds
 * the external auto-resolve tool settings from OpenCompareEditor. It then passes the caller's
 * monitor to ProcessPendingPorts. The returned DTO is kept in Result, and Run returns false when
 * it reports cancellation.
 */
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class StartPortOperation : AbstractPortOperation
    {
        private readonly string action;

        public ProcessAcceptQueueResultDTO Result { get; private set; }

        public StartPortOperation(string repositoryUrl, string workspaceId, string componentId, string action)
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

            ParmsProcessAcceptQueue parms = new ParmsProcessAcceptQueue();
            parms.workspace = parmsWorkspace;
            parms.componentItemId = ComponentId;

            // dilemma instructions
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
            parms.updateDilemmaHandler = UpdateDilemma.Instruction;

            parms.action = action;
            // These settings are fetched when Run executes, not at construction, so the request
            // carries whatever getExternalAutoResolveParms returns at that moment.
            parms.externalTool = OpenCompareEditor.getExternalAutoResolveParms();

            Result = FilesystemClient.DefaultInstance.ProcessPendingPorts(parms, monitor);

            return !Result.Cancelled;
        }
    }
}
