/*
 * Builds one create-baseline request per component artifact, each with the same name and comment,
 * and sends them all in a single CreateBaselines call along with the four dilemma handlers. The
 * dilemma objects are made once in the constructor and handed to the request on every run. A
 * caller who changes an answer on them before calling Run again therefore sends the new answer.
 * Result holds the reply of the last run, and Run returns false when that reply is marked
 * cancelled.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Creates a baseline with the same name and comment in each of the given components of their
    /// workspaces, in one server call. The caller's answers to the dilemmas the server reports are
    /// sent with each run; the flags record which questions were already asked.
    /// </summary>
    public class CreateBaselineOperation : AbstractOperation
    {
        /// <summary>
        /// Each artifact brings its own workspace and component; the list order sets the order of
        /// the requests.
        /// </summary>
        private readonly List<ComponentArtifact> componentArtifactList;
        private readonly String name;
        private readonly String comment;

        public bool flagConfigurationsWithUnCheckedInChanges;
        public bool flagConfigurationsWithUncheckedInChangesInSubcomponents;
        public bool flagActiveChangeSetsInSubcomponents;
        public bool flagNotFoundConfigurationsInSubcomponents;

        public CreateBaselineResultDTO Result { get; private set; }
        public PendingChangesDilemma PendingChangesDilemma { get; private set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; private set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; private set; }
        public ParmsCreateBaselineDilemmaHandler CreateBaselineDilemmaHandler { get; private set; }

        public CreateBaselineOperation(List<ComponentArtifact> componentArtifactList, String name, String comment)
        {
            this.componentArtifactList = componentArtifactList;
            this.name = name;
            this.comment = comment;
            // Pending changes and an out-of-sync sandbox stop the run by default, while the
            // sandbox update backs up overwritten files and goes on for deleted content.
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            CreateBaselineDilemmaHandler = CreateBaselineDilemma.DefaultInstance;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.NewBaselineOperation_progress, 10);
            try
            {
                // An empty list gives an empty request array, and the server call is still made.
                ParmsCreateBaselineRequest[] requests = new ParmsCreateBaselineRequest[componentArtifactList.Count];
                for (int i = 0; i < componentArtifactList.Count; i++)
                {
                    ComponentArtifact componentArtifact = componentArtifactList[i];
                    requests[i] = new ParmsCreateBaselineRequest();
                    requests[i].workspace = new ParmsWorkspace();
                    // The workspace comes from each component's own artifact, so components of
                    // different workspaces can share this one call.
                    requests[i].workspace.repositoryUrl = componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    requests[i].workspace.workspaceItemId = componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    requests[i].componentItemId = componentArtifact.component.ComponentItemId;
                    requests[i].name = name;
                    requests[i].comment = comment;
                }

                ParmsCreateBaselines parms = new ParmsCreateBaselines();
                parms.requests = requests;
                // The same instruction objects are assigned, not copies, so answers set on them
                // between runs go with the next run.
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.createBaselineDilemmaHandler = CreateBaselineDilemmaHandler;

                // Two of the ten units mark the requests as built; checking for cancel here stops
                // before anything is sent to the server.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // The remaining eight units go to the server call, and Result is replaced on every
                // run.
                Result = FilesystemClient.DefaultInstance.CreateBaselines(parms, new SubProgressMonitor(monitor, 8));
                // False when the reply is marked cancelled, for example by a dilemma answered with
                // CANCEL; Result then holds what the caller reports before asking and running
                // again.
                return !Result.Cancelled;
            }
            finally
            {
                // Runs whether the call returns, throws or is cancelled.
                monitor.Done();
            }
        }
    }
}
