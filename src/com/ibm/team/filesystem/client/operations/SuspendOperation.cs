/*
 * Suspends the selected change sets in the workspace of the first one through the filesystem
 * client. It follows the same shape as the resume operation but has no resume dilemma or
 * auto-resolve settings. The constructor creates default out-of-sync, pending-changes and
 * sandbox-update dilemmas and reads the lock-release choice from the suspend-locked auto-lock
 * option. Run reads the dilemma instructions, sends one request and stores the reply in Result.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.client.operations
{
	public class SuspendOperation : AbstractOperation
	{
	    private readonly List<ChangeSetArtifact> changeSetArtifactList;
	    public bool flagConfigurationsWithUnCheckedInChanges;
	
	    public SuspendResultDTO Result { get; set; }
	    public PendingChangesDilemma PendingChangesDilemma { get; set; }
	    public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
	    public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        /// <summary>
        /// Fixed at construction from the suspend-locked action with true as the second argument;
        /// changing the auto-lock options afterwards does not affect an existing operation.
        /// </summary>
        public bool? AutoReleaseLocks { get; private set; }

        public SuspendOperation(List<ChangeSetArtifact> changeSetArtifactList)
		{
            this.changeSetArtifactList = changeSetArtifactList;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            IAutoLockOptions lockOptions = ScmClient.DefaultInstance.AutoLockOptions;
            AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(lockOptions.SuspendLockedAction, true);
		}

		public override bool Run(IProgressMonitor monitor)
		{
            // Two of the ten units cover building the request and eight are handed to the server
            // call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SuspendOperation_progress, 10);
            try
            {
                // An empty list fails here with ArgumentOutOfRangeException; the sandbox path and
                // workspace come from this first artifact for the whole request.
                ChangeSetArtifact firstChangeSet = changeSetArtifactList[0];
                String cfa = firstChangeSet.componentArtifact.workspaceArtifact.cfa;

                String[] changeSetItemIds = new String[changeSetArtifactList.Count];
                int i = 0;
                // Ids are copied in list order into an array sized to the list.
                foreach (ChangeSetArtifact cs in changeSetArtifactList)
                {
                    changeSetItemIds[i++] = cs.changeSet.ChangeSetItemId;
                }

                com.ibm.team.filesystem.client.rest.parameters.ParmsSuspendChangeSets parms = 
                    new com.ibm.team.filesystem.client.rest.parameters.ParmsSuspendChangeSets();
                parms.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                parms.workspace.repositoryUrl = firstChangeSet.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = firstChangeSet.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parms.changeSetItemIds = changeSetItemIds;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.autoReleaseLocks = AutoReleaseLocks;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                this.Result = FilesystemClient.DefaultInstance.SuspendChangeSets(cfa, parms,
                    new SubProgressMonitor(monitor, 8));

                // Returns false when the server reports the suspend as cancelled, leaving Result
                // set so callers can inspect it.
                return !this.Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
		}
	}
}
