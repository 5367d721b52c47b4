/*
 * Sends one CreateSnapshot call for a whole workspace or stream, naming the components to leave
 * out and asking for new baselines. The four dilemma handlers go with it. As with baselines, the
 * dilemma objects are made once and sent on each run, so answers set between runs go with the
 * rerun. Result is replaced by each reply, and Run returns false when the reply is marked
 * cancelled.
 */
using System;

using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Creates a snapshot (baseline set) of a workspace or stream, with new baselines for its
    /// components except the excluded ones. The caller's answers to the dilemmas the server
    /// reports are sent with each run; the flags record which questions were already asked.
    /// </summary>
    public class CreateSnapshotOperation : AbstractOperation
    {
        /// <summary>
        /// The workspace or stream, sent by its repository URL and item id rather than through an
        /// artifact.
        /// </summary>
        private readonly WorkspaceWrapper workspace;
        /// <summary>
        /// Item ids of the components left out, sent as given.
        /// </summary>
        private readonly String[] excludedComponents;
        private readonly String name;
        private readonly String description;
        /// <summary>
        /// Sent unchanged as forceBaselineCreation on every run.
        /// </summary>
        private readonly bool forceBaselineCreation;

        public bool flagInaccessibleConfigurationsInSubcomponents;
        public bool flagConfigurationsWithUnCheckedInChanges;
        public bool flagConfigurationsWithUncheckedInChangesInSubcomponents;
        public bool flagActiveChangeSetsInConfigurations;
        public bool flagActiveChangeSetsInSubcomponents;
        public bool flagNotFoundConfigurationsInSubcomponents;
        public bool flagEntireHierarchyNotIncludedInSnapshot;

        public CreateBaselineSetResultDTO Result { get; private set; }
        public PendingChangesDilemma PendingChangesDilemma { get; private set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; private set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; private set; }
        public ParmsCreateBaselineSetDilemmaHandler CreateBaselineSetDilemmaHandler { get; private set; }

        public CreateSnapshotOperation(WorkspaceWrapper workspace, String[] excludedComponents, String name, String description, bool forceBaselineCreation)
        {
            this.workspace = workspace;
            this.excludedComponents = excludedComponents;
            this.name = name;
            this.description = description;
            this.forceBaselineCreation = forceBaselineCreation;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            // Unlike the other three, this handler starts with no answer set here; it carries its
            // type's defaults until a caller sets them.
            CreateBaselineSetDilemmaHandler = new ParmsCreateBaselineSetDilemmaHandler();
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.CreateSnapshotOperation_progress, 10);
            try
            {
                ParmsCreateBaselineSet parms = new ParmsCreateBaselineSet();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = workspace.RepositoryURL;
                parms.workspace.workspaceItemId = workspace.ItemId;
                parms.excludedComponentItemIds = excludedComponents;
                parms.name = name;
                // The description travels as the snapshot's comment.
                parms.comment = description;
                // Always set, so each run asks for new baselines for the included components.
                parms.createNewBaselines = true;
                parms.forceBaselineCreation = forceBaselineCreation;
                // The same instruction objects are assigned on each run, so changes made to them
                // before a rerun are sent.
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.createBaselineSetDilemmaHandler = CreateBaselineSetDilemmaHandler;

                // Two of ten units for the built request; a cancel here stops before the server
                // call.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // The remaining eight units go to the server call.
                Result = FilesystemClient.DefaultInstance.CreateSnapshot(parms, new SubProgressMonitor(monitor, 8));
                // False when the reply is marked cancelled; Result then holds what the server
                // reported.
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
