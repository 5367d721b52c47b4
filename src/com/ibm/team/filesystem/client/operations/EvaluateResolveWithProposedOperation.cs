/*
 * Builds a resolve-with-proposed request for a list of conflicts and passes it to the client's
 * EvaluateResolveWithProposed call. Run takes the cfa, workspace id and repository URL from the
 * first conflict artifact. It turns each artifact into an entry with component, versionable, kind
 * and conflict type, and attaches a sandbox update dilemma instruction. The request and the
 * server's answer stay in the public members Conflicts and Result, next to Cfa, RepositoryUrl and
 * WorkspaceId, so a caller can read them after Run.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.rest.client.conflict;

namespace com.ibm.team.filesystem.client.operations
{
    public class EvaluateResolveWithProposedOperation : AbstractOperation
    {
        private readonly List<ConflictArtifact> conflictArtifactList;
        /// <summary>
        /// Run fills this with the exact request that is sent; it stays null until Run reaches the
        /// request-building step.
        /// </summary>
        public ParmsResolveWithProposed Conflicts;
        /// <summary>
        /// This is set only when the client call returns; it keeps its earlier value if Run throws
        /// first.
        /// </summary>
        public ResolveWithProposedEvaluationDTO Result { get; set; }
        public string Cfa;
        public string RepositoryUrl;
        public string WorkspaceId;

        public EvaluateResolveWithProposedOperation(List<ConflictArtifact> conflictArtifactList) : base()
        {
            this.conflictArtifactList = conflictArtifactList;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResolveWithProposedOperation_progress, 10);

            // The list must be non-empty: index 0 is read before anything else, so an empty list
            // throws here. All workspace details come from this first artifact.
            ConflictArtifact conflictArtifactExample = conflictArtifactList[0];
            Cfa = conflictArtifactExample.componentArtifact.workspaceArtifact.cfa;
            WorkspaceId = conflictArtifactExample.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
            RepositoryUrl = conflictArtifactExample.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
            
            // There is one entry per artifact, in list order. The component id comes from each
            // artifact's own component, so the entries may name different components while sharing
            // the first artifact's workspace.
            ParmsConflictsToResolveWithProposed[] conflictsNew = new ParmsConflictsToResolveWithProposed[conflictArtifactList.Count];
            {
                int index = 0;

                try
                {
                    foreach (ConflictArtifact conflictArtifact in conflictArtifactList)
                    {
                        ParmsConflictsToResolveWithProposed conflict = new ParmsConflictsToResolveWithProposed();
                        conflict.componentItemId = conflictArtifact.componentArtifact.component.ComponentItemId;
                        conflict.versionableItemId = conflictArtifact.conflict.VersionableItemId;
                        conflict.kind = conflictArtifact.conflict.Kind;
                        conflict.conflictType = conflictArtifact.conflict.ConflictType;
                        conflictsNew[index++] = conflict;
                    }

                    Conflicts = new ParmsResolveWithProposed();
                    Conflicts.workspace = new ParmsWorkspace();
                    Conflicts.workspace.repositoryUrl = conflictArtifactExample.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    Conflicts.workspace.workspaceItemId = conflictArtifactExample.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    Conflicts.conflictsToResolve = conflictsNew;

                    // dilemma instructions
                    Conflicts.sandboxUpdateDilemmaHandler = new dilemma.UpdateSandboxDilemma().Instruction;

                    // Of the 10 units, 2 mark the request as built and the other 8 go to the
                    // client call.
                    monitor.Worked(2);

                    ProgressMonitorUtil.CheckCancel(monitor);

                    Result = FilesystemClient.DefaultInstance.EvaluateResolveWithProposed(Cfa, Conflicts, new SubProgressMonitor(monitor, 8));
                    
                    return true;
                }
                finally
                {
                    monitor.Done();
                }
            }
        }
    }
}
