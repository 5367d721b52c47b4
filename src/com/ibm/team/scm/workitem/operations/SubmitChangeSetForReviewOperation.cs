/*
 * Submits change sets from one source workspace for code review. It links work items, adds a
 * comment and optionally sets reviewers, an approval subject, a due date and a target stream. The
 * constructor stores the arguments and creates default dilemma objects, which callers can replace
 * through the public properties before calling Run. Run puts all of this into a
 * ParmsPostSubmitForReview request with a single source entry. It then calls
 * FilesystemWorkItemClient.SubmitForReview and keeps the response in Result. Run succeeds unless
 * the response is marked cancelled.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.workitems.rest.parameters;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.workitems.rest;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.client.rest;

namespace com.ibm.team.scm.workitem.operations
{
    public class SubmitChangeSetForReviewOperation : AbstractOperation
    {
        private readonly String repositoryUrl;
        private readonly String sourceId;
        private readonly string[] changeSetIds;
        /// <summary>
        /// A set, so each work item is sent once. It must not be null, because Run sizes an array
        /// from its count.
        /// </summary>
        private readonly HashSet<String> workItemItemIds;
        private readonly String workItemComment;
        /// <summary>
        /// Passed through to the request as suspendChangeSets.
        /// </summary>
        private readonly bool suspendChangeSets;
        private readonly String[] reviewerItemIds;
        private readonly String approvalSubject;
        private readonly bool isDueDateSet;
        private readonly long dueDate;
        /// <summary>
        /// Passed to the request as given, including when it is null.
        /// </summary>
        private readonly String codeReviewTargetStreamId;


        /// <summary>
        /// Each handler is created in the constructor and read only in Run, so a replacement must
        /// be assigned before Run.
        /// </summary>
        public ParmsWorkItemDilemmaHandler WorkItemDilemmaHandler { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        /// <summary>
        /// Server response from the last Run. Its Cancelled flag decides what Run returns.
        /// </summary>
        public SubmitForReviewResultDTO Result { get; set; }

        

        /**
         * A flag to submit for review WorkItems even if Change Sets are missing from Repository 
         */
        public bool flagMissingWorkItems = false;

        /**
         * A flag to submit for review WorkItems even if some Change Sets have uncommitted changes 
         */
        public bool flagConfigurationsWithUnCheckedInChanges = false;

        public SubmitChangeSetForReviewOperation(String repositoryUrl,
                                                    String sourceId,
                                                    string[] changeSetIds, HashSet<String> workItemItemIds,
                                                    String workItemComment, bool suspendChangeSets,
                                                    String[] reviewerItemIds, String approvalSubject,
                                                    bool isDueDateSet, long dueDate, String codeReviewTargetStreamId)
            : base()
        {
            this.repositoryUrl = repositoryUrl;
            this.sourceId = sourceId;
            this.changeSetIds = changeSetIds;
            this.workItemItemIds = workItemItemIds;
            this.workItemComment = workItemComment;
            this.suspendChangeSets = suspendChangeSets;
            this.reviewerItemIds = reviewerItemIds;
            this.approvalSubject = approvalSubject;
            this.isDueDateSet = isDueDateSet;
            this.dueDate = dueDate;
            this.PendingChangesDilemma = new PendingChangesDilemma();
            this.OutOfSyncDilemma = new OutOfSyncDilemma();
            this.UpdateSandboxDilemma = new UpdateSandboxDilemma();
            this.WorkItemDilemmaHandler = new ParmsWorkItemDilemmaHandler();
            // By default, an unreachable work item cancels the submission.
            this.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "cancel";
            this.codeReviewTargetStreamId = codeReviewTargetStreamId;

        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FileSystemUILibraryConstants.SubmitChangeSetForReviewTitle, 10);

            try
            {
                ParmsPostSubmitForReview parms = new ParmsPostSubmitForReview();
                // Every change set is submitted from the one source workspace, so the request
                // holds exactly one entry.
                parms.changeSetsToReview = new ParmsChangeSetsToSource[1];
                parms.changeSetsToReview[0] = new ParmsChangeSetsToSource();
                parms.changeSetsToReview[0].source = new ParmsWorkspace();
                parms.changeSetsToReview[0].source.repositoryUrl = repositoryUrl;
                parms.changeSetsToReview[0].source.workspaceItemId = sourceId;
                parms.changeSetsToReview[0].changeSetIds = changeSetIds;

                parms.workItemIds = new ParmsWorkItem[workItemItemIds.Count];
                parms.codeReviewTargetStreamId = codeReviewTargetStreamId;
                int workItemIndex = 0;
                foreach (String workItemID in workItemItemIds)
                {

                    ParmsWorkItem parmWorkItem = new ParmsWorkItem();
                    // Work items are tagged with the same repositoryUrl as the source workspace.
                    parmWorkItem.repositoryUri = repositoryUrl;
                    parmWorkItem.workItemId = workItemID;
                    parms.workItemIds[workItemIndex++] = parmWorkItem;
                }

                parms.workItemComment = workItemComment;
                // Reviewers and the approval subject are sent only when at least one reviewer is
                // given.
                if (reviewerItemIds != null && reviewerItemIds.Length > 0)
                {
                    parms.reviewers = new ParmsContributorList();
                    parms.reviewers.repositoryUrl = repositoryUrl;
                    parms.reviewers.contributorItemIds = reviewerItemIds;
                    parms.approvalSubject = approvalSubject;

                }
                parms.suspendChangeSets = suspendChangeSets;
                parms.pendingChangesHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;

                // The due date is sent only when isDueDateSet is true.
                if (isDueDateSet)
                {
                    parms.dueDate = dueDate;
                }
                parms.workItemHandler = this.WorkItemDilemmaHandler;
                // Ten units in total: 2 for building the request and 8 for the server call.
                monitor.Worked(2);


                ProgressMonitorUtil.CheckCancel(monitor);

                this.Result = FilesystemWorkItemClient.DefaultInstance
                    .SubmitForReview(parms, new SubProgressMonitor(monitor, 8));

                // Unlike delivery, no lock check is made. Only the server's Cancelled flag decides
                // the outcome.
                return !this.Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
