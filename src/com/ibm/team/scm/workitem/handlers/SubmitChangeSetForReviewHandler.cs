/*
 * Runs the submit-for-review command on a set of selected change sets. EvaluateCanExecute enables
 * it only for a non-empty list and, when there are several change sets, only if they share one
 * workspace and one target stream. CreateOperation gathers the change set and work item IDs, shows
 * the deliver/resolve/review wizard and builds a SubmitChangeSetForReviewOperation from the
 * answers. When that operation fails, HandleOperationFailure reads its result, asks the user about
 * unchecked-in changes, out-of-sync shares or unreachable work items, and may rerun the same
 * operation. Flags on the operation keep the unchecked-in and unreachable questions from being
 * asked twice.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.handlers {

    public class SubmitChangeSetForReviewHandler : OperationCommandHandler {
        /// <summary>
        /// Parent UI element, passed to the wizard controller.
        /// </summary>
        private readonly DependencyObject control;
        /// <summary>
        /// Selected change sets; the first one supplies the repository, workspace and stream for
        /// the whole operation.
        /// </summary>
        private readonly List<ChangeSetWrapper> changeSetWrappers;

        /// <summary>
        /// general constructor
        /// </summary>
        public SubmitChangeSetForReviewHandler(DependencyObject parentControl, List<ChangeSetWrapper> changeSetWrappers)
            : base(parentControl, ScmWorkItemCommands.DeliverAndResolveWorkItem) {
            this.control = parentControl;
            this.changeSetWrappers = changeSetWrappers;
        }

        public override string ActionTitle {
            get { return FilesystemUIResourceUtil.SubmitForReviewTitleStr; }
        }

        protected override string ErrorMessage {
            get { return FilesystemUIResourceUtil.SubmitForReviewFailed; }
        }


        protected override com.ibm.team.foundation.core.operations.AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {

            // Reading index 0 needs at least one wrapper, and EvaluateCanExecute returns false for
            // an empty list. The first wrapper's values stand for all of them, and
            // EvaluateCanExecute only enables the command when several wrappers share a workspace
            // and stream.
            string repositoryUrl = changeSetWrappers[0].RepositoryURL;
            string workspaceId = changeSetWrappers[0].WorkspaceId;
            com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentWrapper = changeSetWrappers[0].ComponentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
            // The target stream stays null when the component's describing DTO is not a
            // ComponentSyncDTO.
            string currentStream = componentWrapper == null ? null : componentWrapper.TargetOutgoingWorkspaceItemId;

            string[] changeSetIds = new string[changeSetWrappers.Count];
            HashSet<string> workItemIds = new HashSet<string>();
            bool areThereAnyAssociatedWorkItems = false;
            int changesetIndex = 0;

            // Change set IDs keep list order. Work item IDs go into a set, so a work item linked
            // to several change sets appears once.
            foreach (ChangeSetWrapper cs in changeSetWrappers) {
                changeSetIds[changesetIndex++] = cs.ChangeSetId;

                if (cs.WorkItems != null) {
                    foreach (WorkItemDataInChangeset wi in cs.WorkItems) {
                        workItemIds.Add(wi.WorkItemItemId);
                    }
                }

                // Turns true as soon as the running work item set is still empty after a change
                // set, and is never reset. For example, if the first change set has no work items
                // it becomes true, even if the second one has some.
                if (workItemIds.Count == 0) {
                    areThereAnyAssociatedWorkItems = true;
                }


            }

            DeliverResolveOrSubmitReviewWizardController wizardController = new DeliverResolveOrSubmitReviewWizardController(
                false, this.control, ActionTitle, repositoryUrl, currentStream, changeSetWrappers, areThereAnyAssociatedWorkItems);
            // WizardData is read after Show returns. An operation is built only when the wizard
            // reports IsFinished; otherwise null is returned.
            wizardController.Show();
            DeliverResolveOrSubmitReviewWizardData wizardData = wizardController.WizardData as DeliverResolveOrSubmitReviewWizardData;
            if (wizardData != null && wizardData.IsFinished) {

                // Work items picked in the wizard are merged with those already linked, and
                // duplicates collapse in the set.
                if (wizardData.WorkItems != null && wizardData.WorkItems.Count > 0) {

                    foreach (WorkItemSummary workItem in wizardData.WorkItems) {
                        workItemIds.Add(workItem.ItemId);
                    }
                }
                // No operation is created without at least one work item, e.g. when no change set
                // had links and none were picked.
                if (workItemIds.Count == 0) {
                    return null;
                }

                return new SubmitChangeSetForReviewOperation(repositoryUrl, workspaceId, changeSetIds, workItemIds, wizardData.WorkItemComment, wizardData.ShouldResolveDeliveredOrSuspendReviewed,
                                           wizardData.ReviewerItemIds, wizardData.ApprovalSubject, wizardData.IsDueDateSet, wizardData.DueDate, wizardData.CodeReviewTargetStreamId);
            }
            return null;
        }

        protected override bool HandleOperationFailure(AbstractOperation operation) {

            // Failures of other operation types, or failures with no result DTO, fall back to the
            // base handling.
            SubmitChangeSetForReviewOperation submitForReviewOperation = operation as SubmitChangeSetForReviewOperation;
            if (submitForReviewOperation == null) {
                return base.HandleOperationFailure(operation);
            }
            com.ibm.team.filesystem.workitems.rest.SubmitForReviewResultDTO resultDTO = submitForReviewOperation.Result;
            if (resultDTO == null) {
                return base.HandleOperationFailure(operation);
            }

            // Asked only once per operation. The flag is set before the answer is checked, so a
            // rerun that fails the same way moves on to the later checks or to the base handling.
            if (!submitForReviewOperation.flagConfigurationsWithUnCheckedInChanges &&
                resultDTO.ConfigurationsWithUncheckedInChanges != null) {

                string[] buttonLabels = {FilesystemUIResourceUtil.SubmitForReviewCheckinAndSubmit,
                                                 FilesystemUIResourceUtil.SubmitChangeSetForReview, FilesystemUIResourceUtil.CancelButtonLabel };
                // Handle returns true when the user cancels. The three buttons are check in and
                // submit, submit, and cancel.
                bool isCanceledPendingChanges = submitForReviewOperation.PendingChangesDilemma.Handle
                (ParentControl, FilesystemUIResourceUtil.SubmitForReviewSuspendCheckInChanges, FilesystemUIResourceUtil.SubmitForReviewSuspendWarningCheckIn, buttonLabels);

                submitForReviewOperation.flagConfigurationsWithUnCheckedInChanges = true;

                if (isCanceledPendingChanges) {
                    return false;
                }
                // Reruns the same operation object, which keeps its flags and dilemma choices, and
                // reports true; a cancel reports false.
                RunOperationWithProgressViewer(submitForReviewOperation);
                return true;
            }

            // Out-of-sync shares are only reported to the user; the operation is not retried and
            // false is returned.
            if (resultDTO.OutOfSyncShares != null) {

                submitForReviewOperation.OutOfSyncDilemma.Handle(ParentControl, ActionTitle, resultDTO.OutOfSyncShares);
                return false;
            }

            // Handles unreachable work items once per operation, when the result gives a non-zero
            // count of them.
            if (!submitForReviewOperation.flagMissingWorkItems && resultDTO is com.ibm.team.filesystem.workitems.rest.SubmitForReviewResultDTO &&
                ((com.ibm.team.filesystem.workitems.rest.SubmitForReviewResultDTO)resultDTO).WorkItemResult != null &&
                ((com.ibm.team.filesystem.workitems.rest.SubmitForReviewResultDTO)resultDTO).WorkItemResult.NumberOfUnreachableWorkItems != 0) {


                VerifySubmitForReview(submitForReviewOperation, ((com.ibm.team.filesystem.workitems.rest.SubmitForReviewResultDTO)resultDTO).WorkItemResult.
                    NumberOfUnreachableWorkItems, ((com.ibm.team.filesystem.workitems.rest.SubmitForReviewResultDTO)resultDTO).WorkItemResult.TotalWorkItems);

                // Cancel stops here. Continue and fail both rerun the operation, with the
                // instruction stored on its dilemma handler.
                if (submitForReviewOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction.Equals("cancel")) {
                    return false;
                }
                RunOperationWithProgressViewer(submitForReviewOperation);
                return true;
            }

            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        /// Asks whether to go on when some linked work items cannot be reached (e.g. 2 of 5) and
        /// stores the answer on the operation for the rerun.
        /// </summary>
        private void VerifySubmitForReview(SubmitChangeSetForReviewOperation submitForReviewOperation, int unreachable, int total) {
            string msg = string.Format(FilesystemUIResourceUtil.MissingWorkItemForReview, unreachable, total);

            // Yes maps to continue, No to fail and Cancel to cancel; Yes is the default button.
            MessageBoxResult result = MessageDialog.YesNoCancel(ActionTitle, msg, MessageBoxResult.Yes);
            if (result == MessageBoxResult.Yes) {
                submitForReviewOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "continue";

            } else if (result == MessageBoxResult.No) {
                submitForReviewOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "fail";
            } else if (result == MessageBoxResult.Cancel) {
                submitForReviewOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "cancel";
            }
            // Set after any answer, so the unreachable work item question is not shown again for
            // this operation.
            submitForReviewOperation.flagMissingWorkItems = true;

        }


        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            // A null or empty list disables the command, which also protects the index 0 reads in
            // CreateOperation.
            if (changeSetWrappers == null || changeSetWrappers.Count == 0) {
                return false;
            }

            // description property should be false when it encounters different workspaces or streams
            // streams means OutgoingWorkspace of the associated component in the change set

            if (changeSetWrappers.Count > 1) {

                // The first change set sets the reference workspace and stream, and any later
                // mismatch disables the command. A single change set skips this loop and is always
                // enabled.
                string onlyWorkspaceId = null;
                string onlyStreamId = null;
                foreach (ChangeSetWrapper cs in changeSetWrappers) {

                    string currWS = cs.WorkspaceId;
                    if (onlyWorkspaceId == null) {
                        onlyWorkspaceId = currWS;
                    } else if (!onlyWorkspaceId.Equals(currWS)) {
                        return false;
                    }
                    com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentWrapper = cs.ComponentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
                    // Change sets without a ComponentSyncDTO are not compared by stream. A null
                    // target stream leaves the reference unset, so the next change set's stream
                    // becomes the reference.
                    if (componentWrapper != null) {
                        string currentStream = componentWrapper.TargetOutgoingWorkspaceItemId;
                        if (onlyStreamId == null) {
                            onlyStreamId = currentStream;
                        } else if (!onlyStreamId.Equals(currentStream)) {
                            return false;
                        }
                    }

                }

            }
            return true;
        }
    }

}
