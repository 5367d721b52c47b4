/*
 * Sends a batch of incoming merge conflicts to FilesystemClient.DefaultInstance.AutoResolve in one
 * request and keeps the reply in Result. The constructor sets a default answer for each dilemma
 * the request can raise. Pending changes continue with a fresh commit handler, missing required
 * changes cancel, storage mergers use MissingStorageMergerDilemma.DefaultInstance, and out-of-sync
 * and sandbox updates use new instances. Callers may change any of these public properties before
 * Run, which reads them only while building ParmsAutoMerge.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System;
    using System.Collections.Generic;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.rest.client.conflict;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.repository.common;
    using com.ibm.team.scm.common;
    public class AutoResolveOperation : AbstractOperation
    {
        public bool flagMissingRequiredChanges = false;
        public bool flagMissingStorageMergers = false;
        private readonly List<ConflictArtifact> conflictArtifactList;
        public ResolveAutoMergeResultDTO Result { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public String MissingRequiredChangesDilemmaHandler { get; set; }
        public ParmsMissingStorageMergerDilemmaHandler MissingStorageMergerDilemmaHandler { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
        public AutoResolveOperation(List<ConflictArtifact> conflictArtifactList)
        {
            this.conflictArtifactList = conflictArtifactList;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            MissingRequiredChangesDilemmaHandler = "cancel";
            MissingStorageMergerDilemmaHandler = MissingStorageMergerDilemma.DefaultInstance;
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            // This must come after the new PendingChangesDilemma is created, because it writes
            // into that object's Instruction. The commit handler from a separate CommitDilemma is
            // attached the same way on the next lines.
            PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
            CommitDilemma commitDilemma = new CommitDilemma();
            PendingChangesDilemma.Instruction.commitDilemmaHandler = commitDilemma.Instruction;
        }
        override public bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.AutoResolveOperation_progress, 10);
            try
            {
                // The list must be non-empty, since an empty one throws
                // ArgumentOutOfRangeException here. Only this first artifact supplies the cfa and
                // workspace; the other artifacts add only their per-conflict ids.
                ConflictArtifact conflictArtifact = conflictArtifactList[0];
                String cfa = conflictArtifact.componentArtifact.workspaceArtifact.cfa;
                // The array has one slot per artifact, and i fills the slots in list order, so
                // entry n of the request matches item n of the list.
                ParmsConflictsToResolve[] conflictsToResolve = new ParmsConflictsToResolve[conflictArtifactList.Count];
                int i = 0;
                foreach (ConflictArtifact artifact in conflictArtifactList)
                {
                    ParmsConflictsToResolve conflictToResolve = new ParmsConflictsToResolve();
                    conflictToResolve.componentItemId = artifact.componentArtifact.component.ComponentItemId;
                    conflictToResolve.versionableItemId = artifact.conflict.VersionableItemId;
                    // Kind and conflict type are sent along with the two ids, so each conflict is
                    // described by four values.
                    conflictToResolve.kind = artifact.conflict.Kind;
                    conflictToResolve.conflictType = artifact.conflict.ConflictType;
                    conflictsToResolve[i++] = conflictToResolve;
                }
                ParmsAutoMerge parmsAutoMerge = new ParmsAutoMerge();
                parmsAutoMerge.workspace = new ParmsWorkspace();
                parmsAutoMerge.workspace.repositoryUrl = conflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parmsAutoMerge.workspace.workspaceItemId = conflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parmsAutoMerge.conflictsToResolve = conflictsToResolve;
                parmsAutoMerge.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parmsAutoMerge.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parmsAutoMerge.missingRequiredChangesDilemmaHandler = MissingRequiredChangesDilemmaHandler;
                parmsAutoMerge.missingStorageMergerDilemmaHandler = MissingStorageMergerDilemmaHandler;
                parmsAutoMerge.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parmsAutoMerge.externalTool = OpenCompareEditor.getExternalAutoResolveParms();
                // Of the 10 progress units, 2 count for building the request and 8 go to the
                // client call's sub-monitor.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.AutoResolve(cfa, parmsAutoMerge, new SubProgressMonitor(monitor, 8));
                // Returns true unless the reply is marked cancelled; the reply itself stays in
                // Result for the caller.
                return !Result.Cancelled;
            }
            finally
            {
                // Done is in finally, so the monitor closes even when the client call throws.
                monitor.Done();
            }
        }
    }
}
