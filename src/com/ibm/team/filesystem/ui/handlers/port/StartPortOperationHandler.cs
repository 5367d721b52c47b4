/*
 * Starts porting for one component in a workspace and handles what the start reports back. The
 * handler ignores any tree selection: it is enabled only when no current port exists and pending
 * ports do, and it runs a StartPortOperation with a fixed porting intent. RunCompleted then
 * inspects the operation's result. Out-of-sync shares end the run with a message, and unchecked-in
 * changes prompt the user, store the answer on the operation's pending-changes dilemma and re-run
 * the same operation; other results go to the base completion. When the handler is created with a
 * merge editor context, a successful run switches that editor to its current-port page.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations.port;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.filesystem.ui.portui;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.handlers.port
{
    /// <summary>
    /// Starts porting the pending ports when no current port exists, then handles out-of-sync and
    /// unchecked-in results, which may mean re-running once.
    /// </summary>
    class StartPortOperationHandler : AbstractPortOperationHandler
    {
        /// <summary>
        /// Binds the handler to the open-port-editor command supplied by the current
        /// pending-changes command provider.
        /// </summary>
        public StartPortOperationHandler(DependencyObject parentControl, string repositoryUrl, string workspaceId, string componentId) :
            this(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor, repositoryUrl, workspaceId, componentId)
        {
        }

        /// <summary>
        /// Passes no selection to the base; enablement and execution depend only on the three ids.
        /// </summary>
        public StartPortOperationHandler(DependencyObject parentControl, RoutedUICommand command, string repositoryUrl, string workspaceId, string componentId)
            : base(parentControl, command, null, repositoryUrl, workspaceId, componentId)
        {
        }

        public StartPortOperationHandler(DependencyObject parentControl, MergeEditorOperationContext operationContext, RoutedUICommand command, string repositoryUrl, string workspaceId, string componentId)
            : this(parentControl, command, repositoryUrl, workspaceId, componentId)
        {
            // PostRun checks this context; the other constructors leave OperationContext
            // untouched.
            OperationContext = operationContext;
        }

        public override ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = base.GetContributedMenuItem();
            item.MenuGroup = FilesystemUIRegistryConstants.MenuGroup_PortAll;
            item.Relevance = 11;
            return item;
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.PortAction_StartPorting; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.PortErrorMessage_StartPorting; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The intent string is passed unchanged to StartPortOperation along with the three
            // ids.
            String portingIntent = "initiate_auto_patch";
            return new StartPortOperation(RepositoryUrl, WorkspaceId, ComponentId, portingIntent);
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // A cancelled or failed run gets only the base completion handling, with no result
            // checks or prompts.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            StartPortOperation acceptOperation = operation as StartPortOperation;
            // Any other operation type also goes straight to the base completion.
            if (acceptOperation == null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            // In the check below, && binds tighter than ||, so it reads as null, or current patch
            // present, or (not out of sync and no unchecked-in changes); e.g. a result with no
            // current patch, no out-of-sync shares and one configuration with unchecked-in changes
            // falls through to the prompt path.
            ProcessAcceptQueueResultDTO acceptResult = acceptOperation.Result;
            // Finishes normally when there is no result, when a current patch already exists, or
            // when there is nothing out of sync and nothing unchecked in.
            if (acceptResult == null || acceptResult.CurrentPatch != null || !IsOutOfSync(acceptResult) && !HasUnresolvedChanges(acceptResult))
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            else
            {
                // out of sync?
                if (IsOutOfSync(acceptResult))
                {
                    //show error
                    String message = com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma.CreateMessageDetails(FilesystemUILibraryResources.CompleteCurrentPort_OutOfSyncMessage, acceptResult.OutOfSyncShares);
                    // Returns right after the message without calling the base completion, so an
                    // out-of-sync result skips the unchecked-in prompt even when both are
                    // reported.
                    ShowMessageForOutOfSync(acceptResult.OutOfSyncShares, FilesystemUILibraryResources.CompleteCurrentPort_ConfirmMergeCompletionTitle, message);

                    return;
                }

                // there are unresolved changes show warning dialog
                String pendingChangesInstruction = acceptOperation.PendingChangesDilemma.Instruction.pendingChangesInstruction;
                // An earlier answer of "no" or "continue" is already stored on the dilemma, so the
                // user is not asked twice on a re-run.
                bool noUncheckedInChanges = (pendingChangesInstruction.Equals("no") || pendingChangesInstruction.Equals("continue"));
                // Stays false unless the user answers Yes or No, so Cancel, any other answer, or
                // an instruction already set to no or continue ends in the base completion below.
                bool runAgain = false;

                if (acceptResult.ConfigurationsWithUncheckedInChanges != null
                    && acceptResult.ConfigurationsWithUncheckedInChanges.Length > 0 && !noUncheckedInChanges)
                {
                    MessageBoxResult messageResult = ShowMessageForUncheckedInChange();

                    // set pending changes instruction according to the chosen option
                    if (messageResult == MessageBoxResult.Yes)
                    {
                        // Yes stores continue and No stores no; both request a re-run that carries
                        // that answer.
                        acceptOperation.PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
                        runAgain = true;
                    }
                    else if (messageResult == MessageBoxResult.No)
                    {
                        acceptOperation.PendingChangesDilemma.Instruction.pendingChangesInstruction = "no";
                        runAgain = true;
                    }
                }

                if (runAgain)
                {
                    // The re-run comes back through this method, and the stored instruction
                    // prevents another prompt.
                    RunOperationWithProgressViewer(acceptOperation);
                    return;
                }
            }

            base.RunCompleted(operation, result, cancelled, error);
        }

        protected MessageBoxResult ShowMessageForUncheckedInChange()
        {
            String filesChangedMessage = FilesystemUILibraryResources.AcceptWarningCheckIn;
            // Built with the Yes/No/Cancel button set; RunCompleted turns only the Yes and No
            // results into stored instructions.
            BasicMessageDialog yesNoDialog = new BasicMessageDialog(Parent,
                FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE,
                filesChangedMessage,
                System.Drawing.SystemIcons.Warning,
                BasicMessageDialog.Yes_No_Cancel,
                MessageBoxResult.Cancel,
                FilesystemUILibraryResources.CheckinAndAcceptButtonLabel,
                FilesystemUILibraryResources.PortAction_StartPorting,
                FilesystemUILibraryResources.CancelButtonLabel);

            WPFUtil.ShowModalDialog(yesNoDialog);
            return yesNoDialog.Result;
        }

        private static Boolean IsOutOfSync(ProcessAcceptQueueResultDTO result)
        {
            // A null or empty share list counts as in sync.
            return result.OutOfSyncShares != null && result.OutOfSyncShares.Length > 0;
        }

        private static Boolean HasUnresolvedChanges(ProcessAcceptQueueResultDTO result)
        {
            // A null or empty configuration list counts as having no unchecked-in changes.
            return result.ConfigurationsWithUncheckedInChanges != null && result.ConfigurationsWithUncheckedInChanges.Length > 0;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return ValidateSelection(RepositoryUrl, WorkspaceId, ComponentId);
        }

        /// <summary>
        /// When started from the merge editor, switches the editor to the current-port page only if
        /// the run succeeded.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            // The is test fails when OperationContext is null or of another type, so only the
            // merge editor constructor can lead to the page switch, and a cancelled or failed run
            // never switches.
            if (!exceptionOrCancelled && OperationContext is MergeEditorOperationContext)
            {
                TabbedPortEditor tabbedEditor = (OperationContext as MergeEditorOperationContext).PortEditor;
                if (tabbedEditor != null)
                {
                    tabbedEditor.ShowCurrentPortPage();
                }
            }
            // The base result is returned whether or not the page was switched.
            return base.PostRun(operation, exceptionOrCancelled);
        }

        internal override bool ValidateSelection(System.Collections.Generic.List<PCTreeItem> selection)
        {
            return ValidateSelection(RepositoryUrl, WorkspaceId, ComponentId);
        }

        /// <summary>
        /// Porting can start only when no port is in progress and at least one pending port exists.
        /// The selection is ignored.
        /// </summary>
        public static Boolean ValidateSelection(String repositoryUrl, String workspaceId, String componentId)
        {
            // Both queries must agree; e.g. a component with pending ports but a port already in
            // progress returns false.
            return !PortsUtil.HasCurrentPort(repositoryUrl, workspaceId, componentId) &&
                PortsUtil.HasPendingPorts(repositoryUrl, workspaceId, componentId);
        }
    }
}
