namespace com.ibm.team.filesystem.client.operations {
    using System.Collections.Generic;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.rest.client.conflict;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.operations;
    /// <summary>
    /// Marks the given repository conflicts as merged: the current content of each file is kept
    /// as the result. The workspace and sandbox come from the first conflict, so all conflicts
    /// are expected to share them.
    /// </summary>
    public class ResolveAsMergedOperation : AbstractOperation
    {
        private readonly List<ConflictArtifact> conflictArtifactList;
        /// <summary>
        /// Set once the user has been asked about changes the resolve requires, so that a rerun
        /// does not ask again.
        /// </summary>
        public bool flagMissingRequiredChanges = false;
        /// <summary>
        /// The answer to the missing-required-changes dilemma ("continue" or "cancel"); null until
        /// the user is asked, so the server stops at the dilemma the first time.
        /// </summary>
        public string MissingRequiredChangesDilemmaHandler { get; set; }
        /// <summary>
        /// The answer to the unmerged-changes dilemma ("continue"); null until it is given.
        /// </summary>
        public string UnmergedChangesDilemmaHandler { get; set; }

        public ResolveAsMergedResultDTO Result { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        public ResolveAsMergedOperation(List<ConflictArtifact> conflictArtifactList)
        {
            this.conflictArtifactList = conflictArtifactList;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
        }

        /// <summary>
        /// Returns false when the server cancels, for a dilemma the result names. Progress is 10
        /// units: 2 for building the request and 8 for the server call.
        /// </summary>
        override public bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResolveAsMergedOperation_progress, 10);
            try
            {
                ConflictArtifact firstConflict = conflictArtifactList[0];
                string cfa = firstConflict.componentArtifact.workspaceArtifact.cfa;
                ParmsConflictsToResolve[] conflictsToResolve = new ParmsConflictsToResolve[conflictArtifactList.Count];
                int i = 0;
                foreach (ConflictArtifact artifact in conflictArtifactList)
                {
                    ParmsConflictsToResolve conflictToResolve = new ParmsConflictsToResolve();
                    conflictToResolve.componentItemId = artifact.componentArtifact.component.ComponentItemId;
                    conflictToResolve.versionableItemId = artifact.conflict.VersionableItemId;
                    conflictToResolve.kind = artifact.conflict.Kind;
                    conflictToResolve.conflictType = artifact.conflict.ConflictType;
                    conflictsToResolve[i++] = conflictToResolve;
                }
                ParmsResolveAsMerged parms = new ParmsResolveAsMerged();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = firstConflict.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = firstConflict.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parms.conflictsToResolve = conflictsToResolve;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.missingRequiredChangesDilemmaHandler = MissingRequiredChangesDilemmaHandler;
                parms.unmergedChangesDilemmaHandler = UnmergedChangesDilemmaHandler;
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.ResolveAsMerged(cfa, parms, new SubProgressMonitor(monitor, 8));
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
