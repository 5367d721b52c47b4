/*
 * Adds a command that completes the current port of a component in a workspace, asking the user to
 * confirm first. CreateOperation builds the operation only when a port is in progress and the user
 * answers Yes. When a run fails, RunCompleted looks at the returned patch result: out-of-sync
 * shares end with a message, while unchecked-in or unresolved changes each lead to a
 * Continue/Cancel prompt that updates the operation's dilemma instructions. If any instruction
 * changed, the same operation is run again. ValidateOperation decides enablement for both the
 * command and tree selections.
 */
using System;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.client.operations.port;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.client.dilemma;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.handlers.port
{
    public class CompleteCurrentPortHandler : AbstractPortOperationHandler
    {
        /// <summary>
        /// Chooses which confirmation text is shown and is passed on to the operation.
        /// </summary>
        private bool createLink;
        /// <summary>
        /// Used only by validation: when set, the change set must hold at least one visible or
        /// hidden change.
        /// </summary>
        private ChangeSetSyncDTO targetChangeSet;

        public CompleteCurrentPortHandler(DependencyObject parent, RoutedUICommand command, string repositoryUrl, string workspaceId, string componentId, bool createLink, ChangeSetSyncDTO targetChangeSet) : base(parent, command, null, repositoryUrl, workspaceId, componentId)
        {
            this.createLink = createLink;
            this.targetChangeSet = targetChangeSet;
        }

        public override ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem ret = base.GetContributedMenuItem();

            ret.MenuGroup = MenuGroup.Commands;
            ret.Relevance = 8;

            return ret;
        }

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.PortAction_CompleteCurrentPort;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.PortErrorMessage_CompleteCurrentPort;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // With no port in progress, no dialog is shown and null is returned.
            if (PortsUtil.HasCurrentPort(RepositoryUrl, WorkspaceId, ComponentId))
            {
                string message = createLink ? FilesystemUILibraryResources.CompleteCurrentPort_WithLink : FilesystemUILibraryResources.CompleteCurrentPort_NoLink;
                BasicMessageDialog dialog = new BasicMessageDialog(Parent, FilesystemUILibraryResources.CompletePortDialogTitle, message, System.Drawing.SystemIcons.Question,
                    BasicMessageDialog.Yes_No, MessageBoxResult.Yes, MessageBoxResult.Cancel);
                WPFUtil.ShowModalDialog(dialog);

                // Only Yes starts the operation; any other answer falls through to return null.
                if (dialog.Result == MessageBoxResult.Yes)
                {
                    return new CompleteCurrentPortOperation(RepositoryUrl, WorkspaceId, ComponentId, createLink);
                }
            }

            return null;
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Cancelled or errored runs are handed to the base handling without inspecting the
            // patch result.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            CompleteCurrentPortOperation currentOperation = operation as CompleteCurrentPortOperation;
            // Operations of any other type are reported by the base class unchanged.
            if (currentOperation == null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            CompleteCurrentPatchResultDTO patchResult = currentOperation.Result;

            // Prompts are only considered for a failed run that still produced a result DTO.
            if (!result && patchResult != null)
            {
                // Out-of-sync shares take precedence and return without calling the base handler,
                // so the later prompts are not reached.
                if (IsOutOfSync(patchResult))
                {
                    string message = OutOfSyncDilemma.CreateMessageDetails(FilesystemUILibraryResources.CompleteCurrentPort_OutOfSyncMessage, patchResult.OutOfSyncShares);
                    ShowMessageForOutOfSync(patchResult.OutOfSyncShares, FilesystemUILibraryResources.CompleteCurrentPort_ConfirmMergeCompletionTitle, message);
                    return;
                }

                // A "no" instruction means the user already agreed to continue past pending
                // changes, so the prompt is skipped. For example, if the first run fails with
                // unchecked-in changes and the user picks Continue, the re-run carries "no"; if it
                // fails the same way again, there is no second prompt and the failure goes to the
                // base handler.
                bool isDilemmaNo = currentOperation.PendingChangesDilemma.Instruction.pendingChangesInstruction
                    == "no";
                // Set when either prompt changes an instruction, so that one re-run covers both
                // answers.
                bool hasChanged = false;
                if (patchResult.ConfigurationsWithUncheckedInChanges != null && patchResult.ConfigurationsWithUncheckedInChanges.Length > 0 && !isDilemmaNo)
                {
                    if (ShowMessageForUncheckedInChange() == MessageBoxResult.OK)
                    {
                        currentOperation.PendingChangesDilemma.Instruction.pendingChangesInstruction = "no";
                        hasChanged = true;
                    }
                }

                // Same pattern as above: "continue" marks that unresolved changes were already
                // accepted.
                bool isDilemmaResolve = currentOperation.CompletePortDilemma.Instruction.unresolvedChangesInstruction
                    == "continue";
                if (patchResult.UnresolvedChanges != null && patchResult.UnresolvedChanges.Length > 0 && !isDilemmaResolve)
                {
                    if (ShowMessageForUnMergedChanges() == MessageBoxResult.OK)
                    {
                        currentOperation.CompletePortDilemma.Instruction.unresolvedChangesInstruction = "continue";
                        hasChanged = true;
                    }
                }

                if (hasChanged)
                {
                    // Re-runs the same operation object, so the updated dilemma instructions are
                    // sent with it.
                    RunOperationWithProgressViewer(currentOperation);
                    return;
                }
            }

            // Reached for success and for a failure handled by the questions above; a re-run
            // returns above and reports its own result when it completes.
            base.RunCompleted(operation, result, cancelled, error);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return ValidateOperation(this.RepositoryUrl, this.WorkspaceId, this.ComponentId, this.targetChangeSet);
        }

        /// <summary>
        /// The selection is ignored; enablement depends only on the current port state and the
        /// target change set.
        /// </summary>
        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            return ValidateOperation(this.RepositoryUrl, this.WorkspaceId, this.ComponentId, this.targetChangeSet);
        }

        public static bool ValidateOperation(string repositoryUrl, string workspaceId, string componentId, ChangeSetSyncDTO targetChangeSet)
        {
            if (!PortsUtil.HasCurrentPort(repositoryUrl, workspaceId, componentId))
            {
                return false;
            }

            CurrentPortWrapper wrapper = PortsUtil.GetCurrentPortWrapper(repositoryUrl, workspaceId, componentId);
            // A null change list disables the command, while an empty list does not.
            if (wrapper == null || wrapper.Changes == null)
            {
                return false;
            }

            // With no target change set this stays false, so the command is enabled once a port
            // with a change list exists.
            bool noChanges = false;
            if (targetChangeSet != null)
            {
                // For example, null Changes with 2 hidden changes gives 0 + 2 = 2, which enables
                // the command; null Changes with 0 hidden disables it.
                int total = targetChangeSet.Changes != null ? targetChangeSet.Changes.Length : 0;
                int hidden = targetChangeSet.HiddenChanges;
                noChanges = (total + hidden) == 0;
            }

            return !noChanges;
        }

        #region UI dialogs
        private bool IsOutOfSync(CompleteCurrentPatchResultDTO result)
        {
            return result.OutOfSyncShares != null && result.OutOfSyncShares.Length > 0;
        }

        /// <summary>
        /// Returns OK when the user picks the button labelled Continue, and RunCompleted treats
        /// that as agreement.
        /// </summary>
        private MessageBoxResult ShowMessageForUncheckedInChange()
        {
            // Cancel is passed as both result arguments, and the buttons are relabelled Continue
            // and Cancel.
            BasicMessageDialog dialog = new BasicMessageDialog(this.Parent, FilesystemUILibraryResources.CompleteCurrentPort_ConfirmMergeCompletionTitle, FilesystemUILibraryResources.CompleteCurrentPort_ConfirmUnresolvedChanges,
                System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK_Cancel, MessageBoxResult.Cancel, MessageBoxResult.Cancel,
                new string[2] { FilesystemUILibraryResources.ContinueButtonLabel, FilesystemUILibraryResources.CancelButtonLabel });
            WPFUtil.ShowModalDialog(dialog);
            return dialog.Result;
        }

        /// <summary>
        /// Protected, unlike the other prompt; its OK result is what sets the unresolved-changes
        /// instruction to "continue".
        /// </summary>
        protected MessageBoxResult ShowMessageForUnMergedChanges()
        {
            BasicMessageDialog dialog = new BasicMessageDialog(this.Parent, FilesystemUILibraryResources.CompleteCurrentPort_ConfirmMergeCompletionTitle, FilesystemUILibraryResources.CompleteCurrentPort_ConfirmMergeCompletionMessage,
                System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK_Cancel, MessageBoxResult.Cancel, new string[2] { FilesystemUILibraryResources.ContinueButtonLabel, FilesystemUILibraryResources.CancelButtonLabel });
            WPFUtil.ShowModalDialog(dialog);
            return dialog.Result;
        }
        #endregion
    }
}
