/*
 * Completes the port currently in progress for one component and passes the caller's createLink
 * choice through to the request. Run builds the workspace and component parameters and attaches
 * the four inherited dilemma instructions plus its own completion dilemma. It hands the caller's
 * monitor unchanged to CompleteCurrentPort. The result is stored in Result, and Run returns false
 * if it reports cancellation.
 */
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class CompleteCurrentPortOperation : AbstractPortOperation
    {
        public CompleteCurrentPatchResultDTO Result { get; private set; }
        /// <summary>
        /// This is a fifth handler beyond the base four; it is created in the constructor and can
        /// be replaced before Run like the inherited ones.
        /// </summary>
        public CompleteCurrentPortDilemma CompletePortDilemma { get; set; }

        private bool createLink;

        public CompleteCurrentPortOperation(string repositoryUrl, string workspaceId, string componentId, bool createLink)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.createLink = createLink;
            this.CompletePortDilemma = new CompleteCurrentPortDilemma();
        }


        public override bool Run(IProgressMonitor monitor)
        {
            ParmsWorkspace parmsWorkspace = new ParmsWorkspace()
            {
                repositoryUrl = RepositoryUrl,
                workspaceItemId = WorkspaceId
            };

            ParmsCompleteCurrentPatch parms = new ParmsCompleteCurrentPatch();
            parms.workspace = parmsWorkspace;
            parms.componentItemId = ComponentId;
            parms.createLink = createLink;

            // dilemma instructions
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
            parms.updateDilemmaHandler = UpdateDilemma.Instruction;
            parms.completeCurrentPortDilemmaHandler = CompletePortDilemma.Instruction;

            Result = FilesystemClient.DefaultInstance.CompleteCurrentPort(parms, monitor);

            return !Result.Cancelled;
        }
    }
}
