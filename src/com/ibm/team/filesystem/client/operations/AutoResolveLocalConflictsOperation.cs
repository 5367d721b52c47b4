/*
 * Asks the filesystem client to auto-resolve a batch of local conflicts in one request and keeps
 * the reply in Result. The constructor stores the artifacts and creates a fresh
 * UpdateSandboxDilemma. Callers may replace that dilemma before Run, because Run reads its
 * Instruction only while building the request. Run turns each artifact into a component and
 * versionable id pair. It adds the workspace, sandbox path and external tool settings taken from
 * the first artifact, then passes the request to
 * FilesystemClient.DefaultInstance.AutoResolveLocalConflicts.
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
    public class AutoResolveLocalConflictsOperation : AbstractOperation
    {
        private readonly List<LocalConflictArtifact> localConflictArtifactList;
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
        public AutoResolveLocalConflictsResultDTO Result { get; set; }
        public AutoResolveLocalConflictsOperation(List<LocalConflictArtifact> localConflictArtifactList)
        {
            this.localConflictArtifactList = localConflictArtifactList;
            this.UpdateSandboxDilemma = new UpdateSandboxDilemma();
        }
        override public bool Run(IProgressMonitor monitor)
        {
            // Progress is split into 10 units: 2 are reported once the request is built, and 8 go
            // to the sub-monitor for the client call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.AutoResolveOperation_progress, 10);
            try
            {
                // The list must hold at least one item, since index 0 on an empty list throws
                // ArgumentOutOfRangeException before any request is made. Only this first artifact
                // supplies the cfa, workspace and sandbox path, so the other artifacts' values for
                // these are never read.
                LocalConflictArtifact localConflictArtifact = localConflictArtifactList[0];
                String cfa = localConflictArtifact.componentArtifact.workspaceArtifact.cfa;
                String sandboxPath = localConflictArtifact.conflict.SandboxPath;
                ParmsLocalConflictToResolve[] parmsLocalConflictsToResolve = new ParmsLocalConflictToResolve[localConflictArtifactList.Count];
                int i = 0;
                foreach (LocalConflictArtifact artifact in localConflictArtifactList)
                {
                    ParmsLocalConflictToResolve parmsLocalConflictToResolve = new ParmsLocalConflictToResolve();
                    parmsLocalConflictToResolve.componentItemId = artifact.componentArtifact.component.ComponentItemId;
                    parmsLocalConflictToResolve.versionableItemId = artifact.conflict.VersionableItemId;
                    parmsLocalConflictsToResolve[i++] = parmsLocalConflictToResolve;
                }
                ParmsResolveLocalConflicts parmsResolveLocalConflicts = new ParmsResolveLocalConflicts();
                parmsResolveLocalConflicts.workspace = new ParmsWorkspace();
                parmsResolveLocalConflicts.workspace.repositoryUrl = localConflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parmsResolveLocalConflicts.workspace.workspaceItemId = localConflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parmsResolveLocalConflicts.sandboxPath = sandboxPath;
                parmsResolveLocalConflicts.localConflictsToResolve = parmsLocalConflictsToResolve;
                parmsResolveLocalConflicts.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parmsResolveLocalConflicts.externalTool = OpenCompareEditor.getExternalAutoResolveParms();
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.AutoResolveLocalConflicts(cfa, parmsResolveLocalConflicts, new SubProgressMonitor(monitor, 8));
                // Returns false when the reply is marked cancelled and true otherwise; Result
                // keeps the full reply either way.
                return !Result.Cancelled;
            }
            finally
            {
                // Done runs in finally, so the monitor is closed even when building the request or
                // the client call throws.
                monitor.Done();
            }
        }
    }
}
