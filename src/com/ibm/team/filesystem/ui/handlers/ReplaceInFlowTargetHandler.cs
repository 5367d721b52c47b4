/*
 * Shared base for replace-in-flow-target commands: it supplies the action title and error text and
 * turns certain failed update results into user dialogs. When the failed operation is a
 * WorkspaceUpdateByReplaceInFlowTargetOperation with a result, HandleOperationFailure checks the
 * result's problem lists in a fixed order. It asks the user about the first one whose flag is not
 * yet set, records the answer and the flag on the operation, and runs the operation again through
 * the progress viewer. If the same operation fails again, the set flags make those branches skip
 * questions already answered.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.process.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.scm.client;

namespace com.ibm.team.filesystem.ui.handlers
{
    public abstract class ReplaceInFlowTargetHandler : OperationCommandHandler
    {
        public ReplaceInFlowTargetHandler(DependencyObject parentControl, ICommand command) : base(parentControl, command)
        {
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.ReplaceInFlowTargetTitle; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.ReplaceInFlowTargetFailed; }
        }

        /// <summary>
        /// Returns true after running the operation again, and false when the user stops it or
        /// out-of-sync shares are reported; each call handles at most one problem.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            WorkspaceUpdateByReplaceInFlowTargetOperation opUpdateByReplaceInFlowTarget = operation as WorkspaceUpdateByReplaceInFlowTargetOperation;

            // Other operation types, and operations without a result, get the generic failure
            // handling.
            if (opUpdateByReplaceInFlowTarget == null)
            {
                return base.HandleOperationFailure(operation);
            }

            WorkspaceUpdateResultDTO resultDto = opUpdateByReplaceInFlowTarget.Result;

            if (resultDto == null)
            {
                return base.HandleOperationFailure(operation);
            }

            if (!opUpdateByReplaceInFlowTarget.flagComponentFlowAdditions &&
                resultDto.ComponentFlowAdditions != null)
            {
                // Start of Verification Dialog
                VerifyComponentAdd(opUpdateByReplaceInFlowTarget);

                // VerifyComponentAdd has just set the direction: both "no" and "continue" lead to
                // another run, and only "cancel" stops it.
                if (opUpdateByReplaceInFlowTarget.WorkspaceUpdateDilemmaHandler.componentFlowDirection.Equals("cancel"))
                {
                    return false;
                }
                else
                {
                    RunOperationWithProgressViewer(opUpdateByReplaceInFlowTarget);
                    return true;
                }
            }
            else if (!opUpdateByReplaceInFlowTarget.flagComponentFlowDeletions &&
                resultDto.ComponentFlowDeletions != null)
            {
                // Start of Verification Dialog
                VerifyComponentDelete(opUpdateByReplaceInFlowTarget);

                if (opUpdateByReplaceInFlowTarget.WorkspaceUpdateDilemmaHandler.componentFlowDirection.Equals("cancel"))
                {
                    return false;
                }
                else
                {
                    RunOperationWithProgressViewer(opUpdateByReplaceInFlowTarget);
                    return true;
                }
            }
            else if (!opUpdateByReplaceInFlowTarget.flagConfigurationsWithUnCheckedInChanges && resultDto.ConfigurationsWithUncheckedInChanges != null)
            {
                // Start of dilemma
                bool cancelled = opUpdateByReplaceInFlowTarget.PendingChangesDilemma.Handle(ParentControl, FilesystemUILibraryResources.ConfirmOverwrite, FilesystemUILibraryResources.ReplaceWarningCheckIn);
                // End of dilemma
                opUpdateByReplaceInFlowTarget.flagConfigurationsWithUnCheckedInChanges = true;
                // The flag is set above whether or not the user cancelled, so this prompt is not
                // shown again for this operation.
                if (cancelled)
                {
                    return false;
                }
                RunOperationWithProgressViewer(opUpdateByReplaceInFlowTarget);
                return true;
            }
            else if (resultDto.OutOfSyncShares != null)
            {
                // Out-of-sync shares are only shown to the user; no flag is set and the operation
                // does not run again, so this branch ends the replace.
                opUpdateByReplaceInFlowTarget.OutOfSyncDilemma.Handle(ParentControl, ActionTitle, resultDto.OutOfSyncShares);
                return false;
            }
            else if (!opUpdateByReplaceInFlowTarget.flagNoBackupBaselinesComponents &&
                resultDto.NoBackupBaselinesComponents != null)
            {
                // Missing backup baselines need no question: the handler answers "continue" for
                // the user and runs the operation again.
                opUpdateByReplaceInFlowTarget.flagNoBackupBaselinesComponents = true;
                opUpdateByReplaceInFlowTarget.WorkspaceUpdateDilemmaHandler.noBackupBaselineDirection = "continue";
                RunOperationWithProgressViewer(opUpdateByReplaceInFlowTarget);
                return true;
            }
            else if (!opUpdateByReplaceInFlowTarget.flagComponentInMultipleHierarchies &&
                    (resultDto.SelectedComponentsInMultipleHierarchies != null || resultDto.SubcomponentsInMultipleHierarchies != null))
            {
                string title = FilesystemUILibraryResources.WorkspaceUpdateDilemma_ComponentsInMultipleHierarchiesDialogTitle;
                string message = FilesystemUILibraryResources.WorkspaceUpdateDilemma_ComponentInMultipleHierarchiesForReplaceDialogDefaultMessage;
                // Cancel is the default, and any answer other than OK stops the replace; the flag
                // is set regardless of the answer, so the question is not asked again.
                MessageBoxResult answer = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.Cancel);
                opUpdateByReplaceInFlowTarget.flagComponentInMultipleHierarchies = true;

                if (answer != MessageBoxResult.OK)
                {
                    return false;
                }

                opUpdateByReplaceInFlowTarget.WorkspaceUpdateDilemmaHandler.componentInMultipleHierarchiesDirection = "continue";
                RunOperationWithProgressViewer(opUpdateByReplaceInFlowTarget);
                return true;
            }
            else if (!opUpdateByReplaceInFlowTarget.flagInaccessibleComponentsNotInSeed &&
                resultDto.InaccessibleComponentsNotInSeed != null)
            {
                string title;
                string message;

                // Example: a single inaccessible component gets the singular title and a message
                // formatted with its ItemId. Two or more components, or an empty non-null array,
                // get the plural title and message, which contain no ids.
                if( resultDto.InaccessibleComponentsNotInSeed.Length == 1)
                {
                    title = FilesystemUILibraryResources.WorkspaceUpdateDilemma_InaccessibleComponentNotInSeedDialogTitle;
                    ComponentDTO dto = resultDto.InaccessibleComponentsNotInSeed[0];
                    message = String.Format(FilesystemUILibraryResources.WorkspaceUpdateDilemma_InaccessibleComponentNotInSeedDialogMessageSingular, dto.ItemId);
                }
                else
                {
                    title = FilesystemUILibraryResources.WorkspaceUpdateDilemma_InaccessibleComponentsNotInSeedDialogTitle;
                    message = FilesystemUILibraryResources.WorkspaceUpdateDilemma_InaccessibleComponentNotInSeedDialogMessagePlural;
                }

                MessageBoxResult answer = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.Cancel);
                opUpdateByReplaceInFlowTarget.flagInaccessibleComponentsNotInSeed = true;

                if (answer != MessageBoxResult.OK)
                {
                    return false;
                }
                
                // Only after OK is the direction set to "continue" for the next run.
                opUpdateByReplaceInFlowTarget.WorkspaceUpdateDilemmaHandler.inaccessibleComponentsNotInSeedDirection = "continue";
                RunOperationWithProgressViewer(opUpdateByReplaceInFlowTarget);
                return true;
            }
            // Reached when the result shows none of these problems, or only ones whose flags are
            // already set.
            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        /// Maps the three-way answer onto the direction string: Yes to "continue", No to "no" and
        /// Cancel to "cancel", while any other result leaves the previous direction in place. The
        /// additions flag is set in every case, so additions are not asked about again.
        /// </summary>
        private void VerifyComponentAdd(WorkspaceUpdateOperation operation)
        {
            MessageBoxResult answer = MessageDialog.YesNoCancel(FilesystemUILibraryResources.ComponentAddtionDeletion,
                FilesystemUILibraryResources.AcceptWarningComponentAddition,
                MessageBoxResult.Cancel);

            if (answer.Equals(MessageBoxResult.Yes))
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "continue";
            }
            else if (answer.Equals(MessageBoxResult.No))
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "no";
            }
            else if (answer.Equals(MessageBoxResult.Cancel))
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "cancel";
            }
            operation.flagComponentFlowAdditions = true;
        }

        /// <summary>
        /// Same mapping as VerifyComponentAdd, but for component deletions, and it sets the
        /// deletions flag instead.
        /// </summary>
        private void VerifyComponentDelete(WorkspaceUpdateOperation operation)
        {
            MessageBoxResult answer = MessageDialog.YesNoCancel(FilesystemUILibraryResources.ComponentAddtionDeletion,
                FilesystemUILibraryResources.AcceptWarningComponentDeletion,
                MessageBoxResult.Cancel);

            if (answer.Equals(MessageBoxResult.Yes))
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "continue";
            }
            else if (answer.Equals(MessageBoxResult.No))
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "no";
            }
            else if (answer.Equals(MessageBoxResult.Cancel))
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "cancel";
            }
            operation.flagComponentFlowDeletions = true;
        }
    }
}
