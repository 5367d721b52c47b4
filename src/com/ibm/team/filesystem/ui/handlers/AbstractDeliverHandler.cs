/*
 * Handles the end of a deliver run and recovers from deliver failures by asking the user what to
 * do. On a run that was neither cancelled nor failed, RunCompleted can call RunPostDeliverCheck,
 * which prompts about locks the result lists for release, saves a changed lock action and starts
 * an unlock operation. On failure, HandleOperationFailure reads the operation's DeliverResultDTO
 * against a fixed sequence of conditions. For each condition it asks through a dialog, records the
 * answer on the operation's dilemma handler, and then either reruns the same operation or stops.
 * Most branches also set a flag on the operation so the same question is not asked again on the
 * rerun.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Subclasses can replace HandleDeliverCancellationOrErrors and GetFailingComponentName; the
    /// base GetFailingComponentName returns empty, which keeps the history-reordering dialog from
    /// ever showing.
    /// </summary>
    public abstract class AbstractDeliverHandler : OperationCommandHandler
    {
        public AbstractDeliverHandler(DependencyObject control, ICommand command)
            : base(control, command)
        {
        }
        
        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.DeliverChanges; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemDeliveringChanges; }
        }

        /// <summary>
        /// Override this method if you want to add more postrun logic.
        /// By default it just calls the super class.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="result">result of the operation</param>
        /// <param name="cancelled">whether the operation was cancelled.</param>
        /// <param name="error">the exception or null.</param>
        protected virtual void HandleDeliverCancellationOrErrors(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Passing straight to the base RunCompleted means a cancelled or failed deliver gets
            // neither the lock check nor the advice cleanup.
            base.RunCompleted(operation, result, cancelled, error);
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Cancellation or an error goes only to the overridable hook. The base RunCompleted is
            // then reached only if the hook calls it, as its default body does.
            if (cancelled || error != null)
            {
                HandleDeliverCancellationOrErrors(operation, result, cancelled, error);
                return;
            }

            try
            {
                // The as cast yields null for an operation that is not a deliver. In that case,
                // and when result is false, only the base completion below runs.
                AbstractDeliverOperation deliverOperation = operation as AbstractDeliverOperation;
                if (result && deliverOperation != null)
                {
                    // The lock prompt appears only when AutoReleaseLocks is null. Advice cleanup
                    // runs either way.
                    if (deliverOperation.AutoReleaseLocks == null)
                    {
                        RunPostDeliverCheck(deliverOperation.Result);
                    }
                    AdviseUtil.CleanupAdvice(operation);
                }
            }
            catch (Exception e)
            {
                // An exception from the lock check or cleanup is shown to the user, but the base
                // completion below still runs.
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, e);
            }
            base.RunCompleted(operation, result, cancelled, error);
        }

        /// <summary>
        /// Returns false only when there is nothing to release, and true otherwise, even if the
        /// user picks no locks. The stored deliver-locked action goes to the prompt by ref, and it
        /// is written back and saved only if the prompt changed it.
        /// </summary>
        public bool RunPostDeliverCheck(DeliverResultDTO resultDTO)
        {
            // A null result, a null array and an empty array all count as no locks to release.
            if (resultDTO == null || resultDTO.LocksToRelease == null || resultDTO.LocksToRelease.Length == 0)
            {
                return false;
            }

            IAutoLockOptions options = ScmClient.DefaultInstance.AutoLockOptions;
            string action = options.DeliverLockedAction;

            List<LockWrapper> locksList = AutoLockUtil.PromptForLocks(ParentControl, resultDTO.LocksToRelease, true, FilesystemUILibraryResources.Locks_Deliver, ref action);

            if (options.DeliverLockedAction != action)
            {
                options.DeliverLockedAction = action;
                options.Save();
            }

            // A null list from the prompt means no unlock operation is started.
            if (locksList != null)
            {
                RunOperationWithProgressViewer(new UnlockLocksOperation(Dispatcher.CurrentDispatcher, locksList));
            }

            return true;
        }

        /// <summary>
        /// Returns true after it reruns the operation and false when it stops. Conditions are
        /// checked in order and only the first match is handled. For example, a result with both
        /// out-of-sync shares and held locks shows only the out-of-sync dilemma. A non-deliver
        /// operation or a missing result falls back to the base handling.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            AbstractDeliverOperation op = operation as AbstractDeliverOperation;
            if (op == null)
            {
                return base.HandleOperationFailure(operation);
            }

            DeliverResultDTO result = op.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }

            //If component deliver to non-default components, we need verify the target for deliver
            if (!op.flagFlowToNonDefaultTarget && result.FlowToNonDefaultTarget)
            {
                VerifyFlowToNonDefaultComponent(op);
                // Any answer other than cancel reruns the same operation. The flag set inside the
                // dialog method keeps this branch from matching again on that rerun.
                if (op.DeliverDilemmaHandler.flowToNonDefault.Equals("cancel"))
                {
                    return false;
                }
                RunOperationWithProgressViewer(op);
                return true;
            }

            // Only Yes reruns; No and Cancel both stop. No flag is set, so a rerun that again
            // reports such components asks again.
            if (!(result.ComponentsWithMultipleParticipants == null || result.ComponentsWithMultipleParticipants.Length == 0))
            {
                VerifyMultipleParticipants(op, result);
                if (op.DeliverDilemmaHandler.multipleParticipantsDirection.Equals("continue"))
                {
                    RunOperationWithProgressViewer(op);
                    return true;
                }
                else return false;
            }

            //If we have added/deleted components & flow has been unchecked, throw confirmation dialog
            //Not going to use MessageCode here because I can't use space in the token
            if (!op.flagComponentsToFlow && result.ComponentsToFlow)
            {
                VerifyComponentAddDelete(op);
                // No reruns just as Yes does, and only Cancel stops. The operation learns which
                // answer was given through its dilemma handler.
                if (op.DeliverDilemmaHandler.flowComponents.Equals("cancel"))
                {
                    return false;
                }
                RunOperationWithProgressViewer(op);
                return true;
            }

            //If we have uncheckedin changes in the workspace. Prompts the user to ask for a check in and then
            //submit their deliver request
            if (!op.flagConfigurationsWithUnCheckedInChanges && result.ConfigurationsWithUncheckedInChanges != null)
            {
                // The per-configuration change counts are summed. For example, counts of 3 and 0
                // give 3 and choose the counted message, while a total of 0 uses the general
                // check-in warning.
                int numUncheckedInFiles = 0;
                foreach (ConfigurationWithUncheckedInChangesDTO uCICFG in result.ConfigurationsWithUncheckedInChanges)
                {
                    numUncheckedInFiles += uCICFG.ChangeCount;
                }
                string[] buttonIds = new string[]{FilesystemUILibraryResources.CheckInAndDeliverButtonText,
                                                  FilesystemUILibraryResources.DeliverButtonText,
                                                  FilesystemUILibraryResources.CancelButtonText };
                string msg;
                if (numUncheckedInFiles > 0)
                {
                    msg = String.Format(FilesystemUILibraryResources.DeliverWarningNUncheckedInFiles, numUncheckedInFiles); 
                }
                else
                {
                    msg = FilesystemUILibraryResources.DeliverWarningCheckIn;
                }
                // A true return from Handle ends here without a rerun, and false reruns. The flag
                // is set before either path so the rerun does not prompt again.
                bool userGaveResponse = op.PendingChangesDilemma.Handle(ParentControl, FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE, msg, buttonIds);
                op.flagConfigurationsWithUnCheckedInChanges = true;
                if (userGaveResponse)
                {
                    return false;
                }
                RunOperationWithProgressViewer(op);
                return true;
            }

            //If flag is false and the operation failed for history reordering
            if (!op.flagHistoryReorderingRequired
                && result.Cancelled
                && result.DeliveryRequiresHistoryReordering != null && result.DeliveryRequiresHistoryReordering.Length != 0)
            {
                // This branch applies only to a result marked cancelled that has a non-empty
                // reordering list.
                VerifyHistoryReordering(op);
                //If flag has been set for the operation, we will cancel the operation so that the client could do the required actions
                //like restructure history
                if (op.HistoryDilemmaHandler.deliveryRequiresHistoryReordering.Equals("cancel"))
                {
                    return false;
                }
                RunOperationWithProgressViewer(op);
                return true;
            }

            // Out-of-sync shares and held locks are reported to the user and always stop without a
            // rerun.
            if (result.OutOfSyncShares != null)
            {
                op.OutOfSyncDilemma.Handle(ParentControl, ActionTitle, result.OutOfSyncShares);
                return false;
            }

            if (result.LocksWereHeld != null && result.LocksWereHeld.Length != 0)
            {
                LocksHeldDialog dialog = new LocksHeldDialog(ParentControl, result.LocksWereHeld, true);
                dialog.ShowLocksHeldDialog();
                return false;
            }

            // No reruns just as Yes does, and only Cancel stops. No flag is set for this case.
            if (result.ComponentsWithIncomingReplace != null && result.ComponentsWithIncomingReplace.Length != 0)
            {
                VerifyComponentsWithIncomingReplace(op, result);
                if (op.DeliverDilemmaHandler.flowWithIncomingReplace.Equals("cancel"))
                {
                    return false;
                }
                RunOperationWithProgressViewer(op);
                return true;
            }

            // None of the known conditions matched, so the base failure handling applies.
            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        /// Maps Yes, No and Cancel to "continue", "no" and "cancel", with Cancel as the default
        /// button. resultDTO is not read.
        /// </summary>
        private void VerifyMultipleParticipants(AbstractDeliverOperation deliverOperation, DeliverResultDTO resultDTO)
        {
            MessageBoxResult result = MessageDialog.YesNoCancel(FilesystemUILibraryResources.DeliverHierarchyVerifyDialog_Title,
                FilesystemUILibraryResources.DeliverHierarchyVerifyDialog_Message,
                MessageBoxResult.Cancel);

            if (result == MessageBoxResult.Yes)
            {
                deliverOperation.DeliverDilemmaHandler.multipleParticipantsDirection = "continue";
            }
            else if (result == MessageBoxResult.No)
            {
                deliverOperation.DeliverDilemmaHandler.multipleParticipantsDirection = "no";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                deliverOperation.DeliverDilemmaHandler.multipleParticipantsDirection = "cancel";
            }
        }

        /// <summary>
        /// Maps Yes, No and Cancel to "continue", "no" and "cancel", with Cancel as the default
        /// button. The flag below is set whichever button is chosen.
        /// </summary>
        private void VerifyComponentAddDelete(AbstractDeliverOperation operation)
        {
            MessageBoxResult result = MessageDialog.YesNoCancel(FilesystemUILibraryResources.ComponentAddtionDeletion,
                FilesystemUILibraryResources.DeliverWarningComponentAdditionDeletion,
                MessageBoxResult.Cancel);

            if (result == MessageBoxResult.Yes)
            {
                operation.DeliverDilemmaHandler.flowComponents = "continue";
            }
            else if (result == MessageBoxResult.No)
            {
                operation.DeliverDilemmaHandler.flowComponents = "no";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.DeliverDilemmaHandler.flowComponents = "cancel";
            }
            //Since we already throw a dialog, reset flag so that there is no infinite loop
            operation.flagComponentsToFlow = true;
        }

        /// <summary>
        /// Maps Yes, No and Cancel to "continue", "no" and "cancel", with Cancel as the default. No
        /// operation flag is touched, and resultDTO is not read.
        /// </summary>
        private void VerifyComponentsWithIncomingReplace(AbstractDeliverOperation operation, DeliverResultDTO resultDTO)
        {
            MessageBoxResult result = MessageDialog.YesNoCancel(FilesystemUILibraryResources.ComponentWithIncomingReplace,
                FilesystemUILibraryResources.DeliverWarningComponentWithIncomingReplace,
                MessageBoxResult.Cancel);

            if (result == MessageBoxResult.Yes)
            {
                operation.DeliverDilemmaHandler.flowWithIncomingReplace = "continue";
            }
            else if (result == MessageBoxResult.No)
            {
                operation.DeliverDilemmaHandler.flowWithIncomingReplace = "no";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.DeliverDilemmaHandler.flowWithIncomingReplace = "cancel";
            }
        }

        /// <summary>
        /// Verifies with the user if they would like to flow components to a non- default target or not
        /// </summary>
        /// <param name="operation"></param>
        private void VerifyFlowToNonDefaultComponent(AbstractDeliverOperation operation)
        {
            MessageBoxResult result = MessageDialog.OkCancel(
                FilesystemUILibraryResources.ComponentFlowTarget, 
                FilesystemUILibraryResources.DeliverNonDefaultFlowTarget, 
                MessageBoxResult.Cancel);
            // OK records "continue" and Cancel records "cancel". Cancel is the default button.
            if (result == MessageBoxResult.OK)
            {
                operation.DeliverDilemmaHandler.flowToNonDefault = "continue";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.DeliverDilemmaHandler.flowToNonDefault = "cancel";
            }
            //Since we already throw a dialog, reset flag so that there is no infinite loop, no matter which button user clicked
            operation.flagFlowToNonDefaultTarget = true;
        }

        /// <summary>
        /// Collects failing component names through GetFailingComponentName and shows the dialog
        /// only if at least one name is non-empty. Otherwise neither the answer nor the flag is
        /// set.
        /// </summary>
        private void VerifyHistoryReordering(AbstractDeliverOperation operation)
        {
            if (operation == null)
            {
                return;
            }
            string componentNames = string.Empty;
            foreach (DeliveryRequiresHistoryReorderingDTO component in operation.Result.DeliveryRequiresHistoryReordering)
            {
                string componentName = GetFailingComponentName(operation, component.ComponentItemId);
                // Each name is prefixed with ", ". For names A and B this builds ", A, B", and the
                // comma trim below turns it into " A, B", keeping the leading space.
                if (!string.IsNullOrEmpty(componentName)) componentNames = componentNames + ", " + componentName;
            }
            if (!string.IsNullOrEmpty(componentNames))
            {
                MessageBoxResult result = MessageDialog.OkCancel(FilesystemUILibraryResources.TitleReorderingRequired,
                string.Format(FilesystemUILibraryResources.RestructureHistory, componentNames.TrimStart(new char[] { ',' })),
                MessageBoxResult.OK);
                // Only OK records "continue"; Cancel leaves the stored answer unchanged. OK is the
                // default button here.
                if (result == MessageBoxResult.OK)
                {
                    operation.HistoryDilemmaHandler.deliveryRequiresHistoryReordering = "continue";
                }
                operation.flagHistoryReorderingRequired = true;
            }
        }

        /// <summary>
        /// Returns empty here, so unless a subclass overrides it, no name is collected and the
        /// reordering dialog is skipped.
        /// </summary>
        protected virtual String GetFailingComponentName(AbstractDeliverOperation operation, String componentId)
        {
            return string.Empty;
        }
    }
}
