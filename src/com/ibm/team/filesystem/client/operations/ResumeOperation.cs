/*
 * Resumes one or more change sets into the workspace of the first selected change set through the
 * filesystem client. The request carries dilemma instructions that tell the server how to handle
 * out-of-sync, pending-change, sandbox-update and resume conflicts. The constructor creates
 * default dilemma objects and reads the lock-acquisition choice from the client's auto-lock
 * options. Callers may replace or adjust the dilemma properties before Run, which reads their
 * Instruction values only then. Run sends a single request and stores the server's answer in
 * Result.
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
using com.ibm.team.scm.common.preferences;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.client.operations
{
	public class ResumeOperation : AbstractOperation
	{
	    private readonly List<ChangeSetArtifact> changeSetArtifactList;
	    public bool flagActiveChangeSetsOverlap;
	    public bool flagConfigurationsWithUnCheckedInChanges;
	    public bool flagMergeInGapEditor;
	    public bool flagResumeGapFillers;
	    public bool flagPortInProgress;
	    public bool autoOpenPortEditor;
	
	    /// <summary>
	    /// Set by Run from the server response; its Cancelled flag decides Run's return value.
	    /// </summary>
	    public ResumeResultDTO Result { get; set; }
	    public PendingChangesDilemma PendingChangesDilemma { get; set; }
	    public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
	    public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
	    public ResumeChangesDilemma ResumeChangesDilemma { get; set; }
	
	    public List<ChangeSetArtifact> SelectedChangeSetArtifacts
	    {
	        get { return changeSetArtifactList; }
	    }
	
	    public bool ScheduleToOpenGapEditor { get; set; }
	    public List<ComponentArtifact> ComponentArtifactsForGapEditor { get; set; }
	    public String ActiveChangeSetsOverlapDirection { get; set; }
	
	    /// <summary>
	    /// Computed once at construction from the resume-locked action; the false passed here
	    /// differs from the true used by the suspend and undo operations.
	    /// </summary>
	    public bool? AutoAcquireLocks { get; private set; }
	
	    public ResumeOperation(List<ChangeSetArtifact> changeSetArtifactList)
		{
            this.changeSetArtifactList = changeSetArtifactList;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            ResumeChangesDilemma = new ResumeChangesDilemma();
            ActiveChangeSetsOverlapDirection = "cancel";
            IAutoLockOptions lockOptions = ScmClient.DefaultInstance.AutoLockOptions;
            AutoAcquireLocks = AutoLockDilemma.GetAutoLockAction(lockOptions.ResumeLockedAction, false);
		}

		public override bool Run(IProgressMonitor monitor)
		{
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResumeOperation_progress, 10);
            try
            {
                // The sandbox path and the workspace are taken from the first artifact only, so
                // the request targets that workspace for all selected change sets; an empty list
                // throws ArgumentOutOfRangeException here.
                ChangeSetArtifact firstChangeSet = changeSetArtifactList[0];
                String cfa = firstChangeSet.componentArtifact.workspaceArtifact.cfa;

                // Item ids keep the list order; for example, three artifacts give a three-element
                // array with the first artifact's id at index 0.
                String[] changeSetItemIds = new String[changeSetArtifactList.Count];
                int i = 0;
                foreach (ChangeSetArtifact cs in changeSetArtifactList)
                {
                    changeSetItemIds[i++] = cs.changeSet.ChangeSetItemId;
                }

                com.ibm.team.filesystem.client.rest.parameters.ParmsResumeChangeSets parms = 
                    new com.ibm.team.filesystem.client.rest.parameters.ParmsResumeChangeSets();
                parms.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                parms.workspace.repositoryUrl = firstChangeSet.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = firstChangeSet.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parms.changeSetItemIds = changeSetItemIds;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.resumeDilemmaHandler = ResumeChangesDilemma.Instruction;
                parms.autoAcquireLocks = AutoAcquireLocks;
                // Auto-resolve comes from the current preference at Run time, not at construction,
                // and the external-tool parameters are fetched fresh as well.
                parms.autoResolve = new bool?(ScmPreferences.Instance.GetAutoResolveOnAccept());
                parms.externalTool = OpenCompareEditor.getExternalAutoResolveParms();
                
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                this.Result = FilesystemClient.DefaultInstance.ResumeChangeSets(cfa, parms,
                    new SubProgressMonitor(monitor, 8));

                // A cancelled server result makes Run return false; the monitor is closed in
                // finally on every path, including exceptions.
                return !this.Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
		}
	}
}
