/*
 * Reverts local changes that are not yet checked in by sending one batch of undo requests through
 * the filesystem client. Each LocalChangeArtifact becomes its own request carrying its sandbox
 * path, workspace, component and the single versionable item it targets, so, unlike the checked-in
 * undo, nothing is grouped. The constructor presets the out-of-sync dilemma and reads the
 * lock-release choice. Run assembles the batch, sends it and keeps the reply in Result.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.client.operations
{
	public class UndoLocalChangesOperation : AbstractOperation
	{
	    private readonly List<LocalChangeArtifact> localChangeArtifactList;

	    public UndoLocalChangesResultDTO Result { get; set; }
	    public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        public bool? AutoReleaseLocks { get; private set; }


	    public UndoLocalChangesOperation(List<LocalChangeArtifact> localChangeArtifactList)
	    {
	        this.localChangeArtifactList = localChangeArtifactList;
	        OutOfSyncDilemma = new OutOfSyncDilemma();
			// The only dilemma given a non-default answer here: out-of-sync with pending changes
			// is set to "continue". Callers can still change it before Run, which reads the
			// instruction then.
			OutOfSyncDilemma.Instruction.outOfSyncWithPendingChanges = "continue";
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            IAutoLockOptions lockOptions = ScmClient.DefaultInstance.AutoLockOptions;
            AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(lockOptions.UndoLockedAction, true);
	    }

		public override bool Run(IProgressMonitor monitor)
		{
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UndoLocalChangesOperation_progress, 10);
            try
			{
                LocalChangeArtifact firstChange = localChangeArtifactList[0];
                // The first artifact's sandbox path is the one the client call is made against,
                // even though every request below names its own path; an empty list throws here.
                String cfa = firstChange.cfa;

                // The array has exactly one slot per artifact, filled in list order: three
                // artifacts from two components still produce three requests.
                ParmsUndoLocalChangesRequest[] undoLocalChanges = new ParmsUndoLocalChangesRequest[localChangeArtifactList.Count];

                int i = 0;
                foreach (LocalChangeArtifact c in localChangeArtifactList)
                {
                    ParmsUndoLocalChangesRequest parms = new ParmsUndoLocalChangesRequest();
                    parms.sandboxPath = c.cfa;
                    parms.workspace = new ParmsWorkspace();
                    parms.workspace.repositoryUrl = c.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    parms.workspace.workspaceItemId = c.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    parms.componentItemId = c.componentArtifact.component.ComponentItemId;
                    parms.versionableItemIds = new String[] { c.localChange.TargetVersionableItemId };
                    undoLocalChanges[i++] = parms;
                }

                ParmsUndoLocalChanges topLevelParms = new ParmsUndoLocalChanges();
                topLevelParms.undoRequests = undoLocalChanges;
                topLevelParms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                topLevelParms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                topLevelParms.autoReleaseLocks = AutoReleaseLocks;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                this.Result = FilesystemClient.DefaultInstance.UndoLocalChanges(cfa, topLevelParms,
                    new SubProgressMonitor(monitor, 8));

                // A server-side cancel yields false; the monitor is closed in finally either way.
                return !this.Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
		}
	}
}
