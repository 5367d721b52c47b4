/*
 * Undoes selected checked-in changes by grouping them per change set and sending one request
 * through the filesystem client. Run folds the ChangeArtifact list into ParmsUndoChanges entries,
 * one per distinct change set item id, each holding the versionable item ids to revert. It then
 * adds the out-of-sync, sandbox-update and update dilemma instructions and the lock-release choice
 * read at construction. The server reply is kept in Result, and its Cancelled flag decides the
 * return value.
 */
using System;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.client.operations
{
	public class UndoCheckedInChangesOperation : AbstractOperation
	{
	    private readonly List<ChangeArtifact> changeArtifactList;

	    public UndoCheckedInChangesResultDTO Result { get; set; }
	    public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
	    public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
	    public UpdateDilemma UpdateDilemma { get; set; }

	    public bool? AutoReleaseLocks { get; private set; }

	    public UndoCheckedInChangesOperation(List<ChangeArtifact> changeArtifactList)
	    {
	        this.changeArtifactList = changeArtifactList;
	        OutOfSyncDilemma = new OutOfSyncDilemma();
	        UpdateSandboxDilemma = new UpdateSandboxDilemma();
	        UpdateDilemma = new UpdateDilemma();
	        IAutoLockOptions lockOptions = ScmClient.DefaultInstance.AutoLockOptions;
	        AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(lockOptions.UndoLockedAction, true);
	    }

		public override bool Run(IProgressMonitor monitor)
		{
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UndoCheckedInChangesOperation_progress, 10);
            try
            {
                // Indexing the first element throws ArgumentOutOfRangeException on an empty list,
                // before any request is built.
                ChangeArtifact firstChange = changeArtifactList[0];
                String cfa = firstChange.cfa;

                List<ParmsUndoChanges> changesToUndo = new List<ParmsUndoChanges>();

                foreach (ChangeArtifact c in changeArtifactList)
                {
                    // Scans the groups built so far for this artifact's change set; because each
                    // id is added at most once, at most one entry matches.
                    int index = -1;
                    foreach (ParmsUndoChanges p in changesToUndo)
                    {
                        if (c.changeSetArtifact.changeSet.ChangeSetItemId.Equals(p.changeSetItemId))
                        {
                            index = changesToUndo.IndexOf(p);
                        }
                    }

                    // An existing group grows by one slot and gets the new versionable id at its
                    // end: a group holding [a] becomes [a, b] when a second change from the same
                    // change set arrives.
                    if (index != -1)
                    {
                        Array.Resize(ref changesToUndo[index].versionableItemIds, changesToUndo[index].versionableItemIds.Length + 1);
                        changesToUndo[index].versionableItemIds[changesToUndo[index].versionableItemIds.Length - 1] = c.change.VersionableItemId;
                    }
                    else
                    {
                        ParmsUndoChanges p = new ParmsUndoChanges();
                        p.changeSetItemId = c.changeSetArtifact.changeSet.ChangeSetItemId;
                        p.versionableItemIds = new String[] { c.change.VersionableItemId };
                        changesToUndo.Add(p);
                    }

                    // Overwritten on every pass, so the sandbox path sent with the call is the
                    // last artifact's, while the workspace below still comes from the first
                    // artifact.
                    cfa = c.cfa;
                }

                ParmsUndoCheckedInChanges parms = new ParmsUndoCheckedInChanges();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = firstChange.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = firstChange.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                // Groups keep the order in which each change set first appeared in the input list.
                parms.changesToUndo = changesToUndo.ToArray();
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.updateDilemmaHandler = UpdateDilemma.Instruction;
                parms.autoReleaseLocks = AutoReleaseLocks;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                this.Result = FilesystemClient.DefaultInstance.UndoCheckedInChanges(cfa, parms,
                    new SubProgressMonitor(monitor, 8));

                return !this.Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
		}
	}
}
