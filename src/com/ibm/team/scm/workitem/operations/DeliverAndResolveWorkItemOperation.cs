/*
 * Delivers change sets from a source workspace to a target workspace and, in the same server
 * request, associates work items, adds a comment, optionally resolves the work items and
 * optionally requests approval. The constructor captures every argument in read-only fields. Run
 * copies them into a ParmsPostDeliverAndResolve request together with the dilemma instructions. It
 * then calls FilesystemWorkItemClient.DeliverAndResolve and stores the result in the inherited
 * Result. Run returns false when the server reports the request as cancelled or reports held
 * locks.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.workitems.rest.parameters;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.client.rest;

namespace com.ibm.team.scm.workitem.operations
{
    public class DeliverAndResolveWorkItemOperation : AbstractDeliverOperation
    {
        private readonly String repositoryUrl;
        private readonly String targetRepositoryUrl;
        private readonly String sourceId;
        private readonly String targetId;
        private readonly string[] changeSetIds;
        /// <summary>
        /// Item ids of the work items to link. A set, so no id is sent twice.
        /// </summary>
        private readonly HashSet<String> workItemItemIds;
        private readonly String workItemComment;
        private readonly bool shouldResolve;
        private readonly String[] reviewerItemIds;
        private readonly String approvalSubject;
        private readonly bool isDueDateSet;
        private readonly long dueDate;

        /// <summary>
        /// Tells the server how to treat work item problems. It defaults to cancelling on
        /// unreachable work items, and callers may replace it before Run.
        /// </summary>
        public ParmsWorkItemDilemmaHandler WorkItemDilemmaHandler { get; set; }
        /**
         * A flag to deliver WorkItems even if Change Sets are missing from Repository 
         */
        public bool flagDeliverMissingWorkItems = false;

        public DeliverAndResolveWorkItemOperation(String repositoryUrl, String targetRepositoryUrl,
                                                    String sourceId, String targetId,
                                                    String[] changeSetIds, HashSet<String> workItemItemIds,
                                                    String workItemComment, bool shouldResolve,
                                                    String[] reviewerItemIds, String approvalSubject,
                                                    bool isDueDateSet, long dueDate)
            : base()
        {
            this.repositoryUrl = repositoryUrl;
            this.targetRepositoryUrl = targetRepositoryUrl;
            this.sourceId = sourceId;
            this.targetId = targetId;
            this.changeSetIds = changeSetIds;
            this.workItemItemIds = workItemItemIds;
            this.workItemComment = workItemComment;
            this.shouldResolve = shouldResolve;
            this.reviewerItemIds = reviewerItemIds;
            this.approvalSubject = approvalSubject;
            this.isDueDateSet = isDueDateSet;
            this.dueDate = dueDate;
            this.WorkItemDilemmaHandler = new ParmsWorkItemDilemmaHandler();
            // By default, an unreachable work item cancels the whole delivery rather than being
            // skipped.
            this.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "cancel";
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Ten units in total: 2 for building the request and 8 for the server call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);

            try
            {
                ParmsPostDeliverAndResolve parms = new ParmsPostDeliverAndResolve();
                parms.source = new ParmsWorkspace();
                parms.source.repositoryUrl = repositoryUrl;
                parms.source.workspaceItemId = sourceId;
                parms.target = new ParmsWorkspace();
                parms.target.repositoryUrl = targetRepositoryUrl;
                parms.target.workspaceItemId = targetId;
                parms.changeSets = changeSetIds;

                // The array is sized from the set, so workItemItemIds must not be null. Every work
                // item is tagged with the source repositoryUrl, not the target one.
                parms.workItemIds = new ParmsWorkItem[workItemItemIds.Count];
                int workItemIndex = 0;
                foreach (String workItemID in workItemItemIds)
                {
                    ParmsWorkItem parmWorkItem = new ParmsWorkItem();
                    parmWorkItem.repositoryUri = repositoryUrl;
                    parmWorkItem.workItemId = workItemID;
                    parms.workItemIds[workItemIndex++] = parmWorkItem;
                }

                parms.workItemComment = workItemComment;
                // Reviewers and the approval subject are sent only when at least one reviewer is
                // given. With no reviewers, approvalSubject is dropped.
                if (reviewerItemIds != null && reviewerItemIds.Length > 0)
                {
                    parms.reviewers = new ParmsContributorList();
                    parms.reviewers.repositoryUrl = repositoryUrl;
                    parms.reviewers.contributorItemIds = reviewerItemIds;
                    parms.approvalSubject = approvalSubject;

                }
                parms.shouldResolve = shouldResolve;
                // The delivery dilemma handler is inherited from the AbstractDeliverOperation
                // base.
                parms.deliverHandler = this.DeliverDilemmaHandler;
                parms.pendingChangesHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncHandler = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.workItemHandler = WorkItemDilemmaHandler;

                // Without isDueDateSet, the request carries no due date and the dueDate argument
                // is ignored.
                if (isDueDateSet)
                {
                    parms.dueDate = dueDate;
                }
                monitor.Worked(2);

                // This is the last point at which cancellation is checked before the irreversible
                // server call.
                ProgressMonitorUtil.CheckCancel(monitor);

                // The inherited Result is cast to DeliverResultDTO here, so the client's return
                // value must be of that type.
                this.Result = (DeliverResultDTO)FilesystemWorkItemClient.DefaultInstance
                    .DeliverAndResolve(parms, new SubProgressMonitor(monitor, 8));

                // Locks held by others are treated as a cancellation, so Run reports failure. The
                // caller can still read LocksWereHeld from Result.
                if (this.Result.LocksWereHeld != null && this.Result.LocksWereHeld.Length > 0)
                {
                    this.Result.Cancelled = true;
                }

                return !this.Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
