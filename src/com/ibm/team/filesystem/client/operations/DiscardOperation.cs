/*
 * Discards the given change sets from one workspace through the default filesystem client. The
 * constructor fixes the lock-release choice from the client's auto-lock options and creates
 * default dilemma objects, which a caller may adjust or replace before Run. Run copies their
 * instructions into the request, sends it and keeps the server's reply in Result.
 */
using System;

using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Discards change sets from a workspace in one server call that applies the caller's dilemma
    /// instructions and the lock-release choice of the discard preference.
    /// </summary>
    public class DiscardOperation : AbstractOperation
    {
        private readonly String repositoryURL;
        private readonly String workspaceId;
        private readonly String[] changeSetIds;
        public bool flagConfigurationsWithUnCheckedInChanges;

        /// <summary>
        /// Null until Run gets a reply; afterwards it tells whether the discard was cancelled and
        /// why.
        /// </summary>
        public DiscardResultDTO Result { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        /// <summary>
        /// Computed once in the constructor from the discard-locked action, so a later change to
        /// the auto-lock options does not reach an operation already built.
        /// </summary>
        public bool? AutoReleaseLocks { get; private set; }

        public DiscardOperation(String repositoryURL, String workspaceId, String[] changeSetIds)
        {
            this.repositoryURL = repositoryURL;
            this.workspaceId = workspaceId;
            this.changeSetIds = changeSetIds;
            // Fresh dilemma objects for each operation, so instructions set on one operation do
            // not reach another.
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            IAutoLockOptions lockOptions = ScmClient.DefaultInstance.AutoLockOptions;
            AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(lockOptions.DiscardLockedAction, true);
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.DiscardOperation_progress, 10);
            try
            {
                ParmsDiscardChangeSets parms = new ParmsDiscardChangeSets();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = repositoryURL;
                parms.workspace.workspaceItemId = workspaceId;
                // The ids array is assigned as given, so changes made to it by the caller before
                // Run show up in the request.
                parms.changeSetItemIds = changeSetIds;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.autoReleaseLocks = AutoReleaseLocks;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                Result = FilesystemClient.DefaultInstance.DiscardChangeSets(parms, new SubProgressMonitor(monitor, 8));
                // Returns false when the server reports the discard cancelled; Result stays set
                // either way for the caller to inspect.
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
