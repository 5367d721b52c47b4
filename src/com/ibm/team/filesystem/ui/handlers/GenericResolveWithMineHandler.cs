/*
 * Gives the resolve-with-mine command its title, its error text and its failure handling, using
 * ResolveAsMergedOperation. HandleOperationFailure inspects the result stored on the failed
 * operation in order. Missing required changes prompt once and lead to a rerun unless cancelled.
 * Unmerged changes are accepted by setting that dilemma answer and rerunning. Out-of-sync shares
 * go to the operation's dilemma with no rerun, and anything else falls to the base class. Each
 * rerun reuses the same operation object, so answers set on it carry into the next run.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Web;


using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client;

using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.conflict;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Base for resolve-with-mine. It uses the merged-resolve operation type and accepts unmerged
    /// changes without asking.
    /// </summary>
    public abstract class GenericResolveWithMineHandler : OperationCommandHandler
    {
        public GenericResolveWithMineHandler(DependencyObject parentControl, RoutedUICommand command)
            : base(parentControl, command)
        {
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.ResolveWithMine; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemResolvingConflictsWithMine; }
        }

        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            // Mine runs through ResolveAsMergedOperation. Any other operation type goes to the
            // base handling.
            ResolveAsMergedOperation rOp = operation as ResolveAsMergedOperation;
            if (rOp == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // A failure with no result gives nothing to inspect, so the base class reports it.
            ResolveAsMergedResultDTO result = rOp.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }
            else if (!rOp.flagMissingRequiredChanges && result.MissingRequiredChanges != null)
            {
                // The prompt sets flagMissingRequiredChanges, which the condition above checks, so
                // this branch runs at most once per operation.
                VerifyMissingRequiredChanges(rOp);

                // Only the cancel answer stops here. Any other stored answer falls through to the
                // rerun.
                if (rOp.MissingRequiredChangesDilemmaHandler.Equals("cancel")) // can happen if user clicked cancel in upper dialog
                {
                    return false;
                }
                // Returning true after the rerun keeps the base class from reporting this failure.
                RunOperationWithProgressViewer(rOp);
                return true;
            }
            else if (result.UnmergedChanges != null)
            {
                // Unlike the merged handler, which only reports unmerged files, this branch
                // answers continue without asking the user and reruns the same operation.
                rOp.UnmergedChangesDilemmaHandler = "continue";
                RunOperationWithProgressViewer(rOp);
                return true;
            }
            else if (result.OutOfSyncShares != null)
            {
                // The shares are passed with this control and title, and returning false ends the
                // command with no rerun.
                rOp.OutOfSyncDilemma.Handle(ParentControl, this.ActionTitle, result.OutOfSyncShares);
                return false;
            }
            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        /// Sets "continue" or "cancel" from the dialog and marks the prompt as done so reruns do
        /// not ask again.
        /// </summary>
        protected void VerifyMissingRequiredChanges(ResolveAsMergedOperation operation)
        {
            // The dialog's default result is Cancel.
            MessageBoxResult result = MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.ResolveWithMineRequiresOtherResolved, MessageBoxResult.Cancel);
            if (result == MessageBoxResult.OK)
            {
                operation.MissingRequiredChangesDilemmaHandler = "continue";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.MissingRequiredChangesDilemmaHandler = "cancel";
            }
            // Set after any dialog result, not only after OK or Cancel.
            operation.flagMissingRequiredChanges = true;
        }

        /// <summary>
        /// Returns true only if the user accepts overwriting with their own version. Cancel is the
        /// default.
        /// </summary>
        protected bool ConfirmResolveOnce()
        {
            if (MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.ResolveWithMineWarningOverwrite, MessageBoxResult.Cancel) == System.Windows.MessageBoxResult.OK)
            {
                return true;
            }
            return false;
        }
    }
}
