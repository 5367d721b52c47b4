/*
 * Updates the port in progress for one component with a chosen set of changes, then checks whether
 * the port's target change set has ended up empty. Run sends one UpdateCurrentPort request. When
 * every change in the returned current patch is resolved, it fetches the target change set with
 * its changes and sets isTargetSpurious if that set has none. The 10 progress units are split as 2
 * after the request is built, 5 for the update call and 3 for the change set lookup. Callers read
 * Result and isTargetSpurious after Run.
 */
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class UpdateCurrentPortOperation : AbstractPortOperation
    {
        private readonly string[] changeIds;
        private readonly string[] changeDetailsToResolve;
        private readonly string parentId;
        private readonly string action;
        public bool forceOperation;
        /// <summary>
        /// Run sets this to true only when all changes are resolved and the fetched target change
        /// set has no changes. It sets it to false when some change is unresolved. In the remaining
        /// cases it keeps the value it had before Run.
        /// </summary>
        public bool isTargetSpurious;

        public UpdateCurrentPatchResultDTO Result { get; private set; }

        /// <summary>
        /// This overload passes a null parent id, so the request's newParenId is left null.
        /// </summary>
        public UpdateCurrentPortOperation(string repositoryUrl, string workspaceId, string componentId, string[] changeIds, string action)
            : this(repositoryUrl, workspaceId, componentId, changeIds, null, action)
        {
        }

        /// <summary>
        /// This field is public and nullable, so a caller can set it before Run; its value,
        /// including null, is copied into the request.
        /// </summary>
        public bool? bestEffort = true;

        public UpdateCurrentPortOperation(string repositoryUrl, string workspaceId, string componentId, string[] changeIds, string parentId, string action)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.changeIds = changeIds;
            this.parentId = parentId;
            this.action = action;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_update_current_port, 10);

            try
            {
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace()
                {
                    repositoryUrl = RepositoryUrl,
                    workspaceItemId = WorkspaceId
                };

                ParmsUpdateCurrentPatch parms = new ParmsUpdateCurrentPatch();
                parms.componentItemId = ComponentId;
                parms.workspace = parmsWorkspace;
                parms.changeIds = changeIds;
                parms.newParenId = parentId;
                parms.force = true;
                parms.action = action;
                parms.bestEffort = bestEffort;

                // dilemma instructions
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.updateDilemmaHandler = UpdateDilemma.Instruction;
                parms.externalTool = OpenCompareEditor.getExternalAutoResolveParms();

                monitor.Worked(2);

                ProgressMonitorUtil.CheckCancel(monitor);

                Result = FilesystemClient.DefaultInstance.UpdateCurrentPort(parms, new SubProgressMonitor(monitor, 5));

                // Only a fully resolved patch leads to the extra change set lookup; otherwise the
                // 3 units reserved for it are not reported before Done.
                if (AllChangesResolved(Result))
                {
                    ChangeSetSyncDTO targetChangeSet = GetTargetChangeSet(Result, new SubProgressMonitor(monitor, 3));

                    // A null or zero-length Changes array both count as empty and mark the target
                    // spurious. A null target from the lookup leaves the flag untouched.
                    if (targetChangeSet != null && (targetChangeSet.Changes == null || targetChangeSet.Changes.Length == 0))
                    {
                        isTargetSpurious = true;
                    }
                }
                else
                {
                    isTargetSpurious = false;
                }

                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns true when the result, the current patch or its change list is missing or empty,
        /// so a patch with no changes counts as resolved and goes on to the target check. The first
        /// unresolved change ends the scan with false.
        /// </summary>
        private bool AllChangesResolved(UpdateCurrentPatchResultDTO result)
        {
            if (result != null && result.CurrentPatch != null &&
                result.CurrentPatch.Changes != null && result.CurrentPatch.Changes.Length > 0)
            {
                foreach (VersionableChangeDTO change in result.CurrentPatch.Changes)
                {
                    if (!change.Resolved)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up the patch's target change set by id with includeChanges on, so its Changes
        /// array can be tested. Returns null when there is no target id or when the client does not
        /// return exactly one change set.
        /// </summary>
        private ChangeSetSyncDTO GetTargetChangeSet(UpdateCurrentPatchResultDTO result, IProgressMonitor monitor)
        {
            if (result != null && result.CurrentPatch != null && result.CurrentPatch.TargetChangeSetId != null)
            {
                string[] changeSetItemIdsToResolve = new string[1];
                changeSetItemIdsToResolve[0] = result.CurrentPatch.TargetChangeSetId;

                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = changeSetItemIdsToResolve;
                parms.repositoryUrl = this.RepositoryUrl;
                // Linked change sets and folder entries in change lists are left out, so the
                // lookup returns only the target change set and its changes.
                parms.includeLinked = false;

                ParmsResolveChangeSet parmsResolveChangeSet = new ParmsResolveChangeSet();
                parmsResolveChangeSet.includeChanges = true;
                parmsResolveChangeSet.includeFoldersInChangeLists = false;
                parms.settings = parmsResolveChangeSet;

                ChangeSetSyncDTO[] changeSetDTOs = FilesystemClient.DefaultInstance.GetChangeSetDTOs(parms, monitor);

                if (changeSetDTOs != null && changeSetDTOs.Length == 1)
                {
                    return changeSetDTOs[0];
                }
            }

            return null;
        }
    }
}
