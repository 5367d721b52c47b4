/*
 * Sends a set of conflicts to FilesystemClient.DefaultInstance.CreateCurrentPatch and keeps the
 * reply in Result. Unlike the auto-resolve operations, the workspace and component come from the
 * constructor rather than from the artifacts, and no cfa is passed. The constructor sets pending
 * changes to continue with a fresh commit handler and creates new out-of-sync and sandbox update
 * dilemmas. Callers may replace any public property before Run reads them.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System.Collections.Generic;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.rest.client.conflict;
    using com.ibm.team.filesystem.rest.client.patch;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.repository.common;
    public class MoveConflictsOperation : AbstractOperation
    {
        private readonly List<ConflictArtifact> conflictArtifactList;
        public bool flagMissingRequiredChanges = false;
        public UpdateCurrentPatchResultDTO Result { get; set; }
        /// <summary>
        /// Workspace and Component can be set after construction. Run reads them only when building
        /// the request, so the last values set before Run are the ones used.
        /// </summary>
        public ComponentSyncDTO Component { get; set; }
        public WorkspaceSyncDTO Workspace { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
        public MoveConflictsOperation(List<ConflictArtifact> conflictArtifactList, WorkspaceSyncDTO workspace, ComponentSyncDTO component)
        {
            this.conflictArtifactList = conflictArtifactList;
            this.Workspace = workspace;
            this.Component = component;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
            CommitDilemma commitDilemma = new CommitDilemma();
            PendingChangesDilemma.Instruction.commitDilemmaHandler = commitDilemma.Instruction;
        }
        override public bool Run(IProgressMonitor monitor)
        {
            // There are 10 progress units: 2 once the request is built and 8 for the client call.
            // BeginWork is outside try, but Done in finally closes the monitor if anything after
            // it throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResolveAsMergedOperation_progress, 10);
            try
            {
                // An empty list gives an empty conflicts array without error, because this method
                // never indexes the list directly.
                ParmsConflictsToResolve[] conflictsToResolve = new ParmsConflictsToResolve[conflictArtifactList.Count];
                int i = 0;
                foreach (ConflictArtifact artifact in conflictArtifactList)
                {
                    ParmsConflictsToResolve conflictToResolve = new ParmsConflictsToResolve();
                    // Each conflict carries its own component id from its artifact. Nothing here
                    // requires it to equal the Component property sent as componentItemId below.
                    conflictToResolve.componentItemId = artifact.componentArtifact.component.ComponentItemId;
                    conflictToResolve.versionableItemId = artifact.conflict.VersionableItemId;
                    conflictToResolve.kind = artifact.conflict.Kind;
                    conflictToResolve.conflictType = artifact.conflict.ConflictType;
                    conflictsToResolve[i++] = conflictToResolve;
                }
                ParmsCreateCurrentPatch parmsCreateCurrentPatch = new ParmsCreateCurrentPatch();
                parmsCreateCurrentPatch.workspace = new ParmsWorkspace();
                parmsCreateCurrentPatch.workspace.repositoryUrl = Workspace.RepositoryUrl;
                parmsCreateCurrentPatch.workspace.workspaceItemId = Workspace.WorkspaceItemId;
                parmsCreateCurrentPatch.componentItemId = Component.ComponentItemId;
                parmsCreateCurrentPatch.conflicts = conflictsToResolve;
                parmsCreateCurrentPatch.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parmsCreateCurrentPatch.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parmsCreateCurrentPatch.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parmsCreateCurrentPatch.externalTool = OpenCompareEditor.getExternalAutoResolveParms();
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.CreateCurrentPatch(parmsCreateCurrentPatch, new SubProgressMonitor(monitor, 8));
                // Returns true unless the reply reports cancellation; Result holds the full reply.
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
