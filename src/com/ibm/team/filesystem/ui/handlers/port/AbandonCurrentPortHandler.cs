/*
 * Abandons the current port of a workspace component and then acts on the server's answer.
 * CreateOperation asks whether to discard the port or requeue it, and turns the choice into an
 * instruction for an AbandonCurrentPortOperation. If that run fails, RunCompleted reports any
 * out-of-sync shares, or asks whether to check in unchecked-in changes and reruns the same
 * operation object with the answer written into its pending-changes instruction. After a
 * successful discard, PostRun offers to start a pending port when no port is current. The command
 * is enabled only while the component has a current port.
 */
using System;
using System.Drawing;
using System.Windows;
using com.ibm.team.filesystem.client.operations.port;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.rest.client.patch;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.handlers.port
{

    public class AbandonCurrentPortHandler : AbstractPortOperationHandler
    {
        /// <summary>
        /// A null selection goes to the base, so this handler's Selection stays null and the port
        /// is found from the repository, workspace and component ids alone.
        /// </summary>
        public AbandonCurrentPortHandler(DependencyObject parent, RoutedUICommand command, String repositoryUrl, String workspaceId, String componentId) :
            base(parent, command, null, repositoryUrl, workspaceId, componentId)
        {

        }

        public override ContributedMenuItem GetContributedMenuItem()
        {
            // Starts from the base menu item, which carries the command, its text and binding, and
            // then sets only the group and the sort relevance.
            ContributedMenuItem menuItem = base.GetContributedMenuItem();
            menuItem.MenuGroup = MenuGroup.NEW_OR_REMOVE;
            menuItem.Relevance = 7;
            return menuItem;
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.PortAction_AbandonCurrentPort; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.PortErrorMessage_AbandonCurrentPort; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            String instruction;

            BasicMessageDialog dialog;

            // Yes_No_Cancel buttons take the three labels in order, so Yes is Discard, No is
            // Requeue and Cancel is Cancel; Cancel is the default button.
            dialog = new BasicMessageDialog(Parent, FilesystemUILibraryResources.AbandonPortDialogTitle, FilesystemUILibraryResources.AbandonCurrentPortMessage,
                SystemIcons.Exclamation,
                BasicMessageDialog.Yes_No_Cancel, MessageBoxResult.Cancel,
                FilesystemUILibraryResources.AbandonPortButtonLabel_Discard, FilesystemUILibraryResources.AbandonPortButtonLabel_Requeue,
                FilesystemUILibraryResources.AbandonPortButtonLabel_Cancel);

            WPFUtil.ShowModalDialog(dialog);

            // Discard maps to "discard_current" and Requeue to "make_pending"; Cancel or any other
            // result returns null instead of an operation.
            if (dialog.Result == MessageBoxResult.Yes)
            {
                instruction = "discard_current";
            }
            else if (dialog.Result == MessageBoxResult.No)
            {
                instruction = "make_pending";
            }
            else
            {
                return null;
            }

            return new AbandonCurrentPortOperation(RepositoryUrl, WorkspaceId, ComponentId, instruction);
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {

            // Cancelled or failed runs get the base class's standard handling.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            // Only an AbandonCurrentPortOperation carries the result DTO and the pending-changes
            // dilemma read below; any other operation gets base handling.
            AbandonCurrentPortOperation opWithDilemma = operation as AbandonCurrentPortOperation;
            if (opWithDilemma == null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            AbortCurrentPatchResultDTO patchResult = opWithDilemma.Result;
            // Special handling applies only when the run reported failure and still returned a
            // result DTO. Success, or failure without a DTO, falls through to base handling at the
            // end.
            if (!result && patchResult != null)
            {

                // Out-of-sync shares are checked first; when present, the user sees only the
                // warning and nothing is rerun.
                if (IsOutOfSync(patchResult))
                {
                    String message = OutOfSyncDilemma.CreateMessageDetails(FilesystemUILibraryResources.CompleteCurrentPort_OutOfSyncMessage, patchResult.OutOfSyncShares);
                    ShowMessageForOutOfSync(patchResult.OutOfSyncShares, FilesystemUILibraryResources.AbandonPortDialogTitle, message);
                }
                else
                {
                    
                    // An instruction of "continue" or "no" was set by an earlier pass through this
                    // method. Treating it as already answered stops the rerun from prompting again
                    // and looping.
                    String instruction = opWithDilemma.PendingChangesDilemma.Instruction.pendingChangesInstruction;

                    bool dontAskBefore = instruction.Equals("continue") ||
                        instruction.Equals("no");

                    // The check-in prompt appears only when some configurations hold unchecked-in
                    // changes and no earlier answer exists; otherwise this failure ends here
                    // without base handling.
                    if (patchResult.ConfigurationsWithUncheckedInChanges != null && patchResult.ConfigurationsWithUncheckedInChanges.Length != 0 && !dontAskBefore)
                    {

                        // Check in and discard (Yes) becomes "continue" and discard only (No)
                        // becomes "no". Cancel returns without rerunning.
                        MessageBoxResult dialogResult = ShowCheckinConfirmationDialog();
                        String instr = null;
                        if (dialogResult == MessageBoxResult.Yes)
                        {
                            instr = "continue";
                        }
                        else if (dialogResult == MessageBoxResult.No)
                        {
                            instr = "no";
                        }
                        else
                        {
                            return;
                        }

                        if (opWithDilemma.PendingChangesDilemma != null && opWithDilemma.PendingChangesDilemma.Instruction != null && instr != null)
                        {
                            opWithDilemma.PendingChangesDilemma.Instruction.pendingChangesInstruction = instr;
                        }

                        // The same operation object runs again with the new instruction, so its
                        // completion comes back into this method, where dontAskBefore is now true.
                        base.RunOperationWithProgressViewer(opWithDilemma);                        
                    }                    
                }
            }
            else
            {
                base.RunCompleted(operation, result, cancelled, error);
            }
        }

        private bool IsOutOfSync(AbortCurrentPatchResultDTO result)
        {
            // A null or empty share array both count as in sync.
            return (result.OutOfSyncShares != null && result.OutOfSyncShares.Length != 0);            
        }

        private MessageBoxResult ShowCheckinConfirmationDialog()
        {
            String title = FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE;
            String message = FilesystemUILibraryResources.AbandonCurrentPort_ConfirmCheckinMessage;
            // Labels are in Yes, No, Cancel order: check in and discard, discard, cancel.
            String[] labels = new String[] {FilesystemUILibraryResources.AbandonCurrentPort_CheckinAndDiscardButtonLabel,
                 FilesystemUILibraryResources.AbandonPortButtonLabel_Discard,FilesystemUILibraryResources.AbandonPortButtonLabel_Cancel};

            BasicMessageDialog dialog = new BasicMessageDialog(Parent, title, message,
              SystemIcons.Warning, BasicMessageDialog.Yes_No_Cancel, MessageBoxResult.Cancel,
             labels);

            WPFUtil.ShowModalDialog(dialog);

            return dialog.Result;
        }

        /// <summary>
        /// Returns false only for an AbandonCurrentPortOperation whose action is not
        /// "discard_current" (a requeue), which skips the follow-up prompt. A cancelled or failed
        /// run returns true without prompting.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            if (!exceptionOrCancelled)
            {
                if (operation is AbandonCurrentPortOperation)
                {
                    AbandonCurrentPortOperation op = operation as AbandonCurrentPortOperation;
                    if (!"discard_current".Equals(op.action))
                    {
                        return false;
                    }
                }

                // Once the discard leaves no current port but pending ports remain, the user is
                // asked (default Yes) whether to start the first pending port through a new
                // StartPortOperationHandler.
                if (!PortsUtil.HasCurrentPort(RepositoryUrl, WorkspaceId, ComponentId) && PortsUtil.HasPendingPorts(RepositoryUrl, WorkspaceId, ComponentId))
                {
                    BasicMessageDialog dialog = new BasicMessageDialog(Parent, FilesystemUILibraryResources.AcceptPendingPortDialogTitle,
                        FilesystemUILibraryResources.AcceptPendingPortConfirmationMessage,
                        SystemIcons.Question,
                        BasicMessageDialog.Yes_No, MessageBoxResult.Yes, MessageBoxResult.No);

                    WPFUtil.ShowModalDialog(dialog);

                    if (dialog.Result == MessageBoxResult.Yes)
                    {
                        //offer to start the first pending port.
                        new StartPortOperationHandler(Parent, RepositoryUrl, WorkspaceId, ComponentId).ExecuteCommandExplicitly(this);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Enablement depends only on the stored ids, not on the event arguments.
        /// </summary>
        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            return ValidateOperation(RepositoryUrl, WorkspaceId, ComponentId);
        }

        /// <summary>
        /// The selection argument plays no part, since this command acts on the component's current
        /// port.
        /// </summary>
        internal override bool ValidateSelection(System.Collections.Generic.List<PCTreeItem> selection)
        {            
            return ValidateOperation(RepositoryUrl, WorkspaceId, ComponentId);          
        }

        /// <summary>
        /// Static so other code can test enablement without building a handler; true exactly when
        /// PortsUtil reports a current port.
        /// </summary>
        public static bool ValidateOperation(String repositoryUrl, String workspaceId, String componentId)
        {
            return (PortsUtil.HasCurrentPort(repositoryUrl, workspaceId, componentId));
        }      

    }// end class AbandonCurrentPortHandler

}
