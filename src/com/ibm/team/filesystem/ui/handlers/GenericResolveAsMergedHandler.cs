/*
 * Gives the resolve-as-merged command its title, its error text and its failure handling. When a
 * run fails, HandleOperationFailure reads the ResolveAsMergedResultDTO stored on the failed
 * operation and checks its fields in a fixed order: missing required changes, then unmerged
 * changes, then out-of-sync shares, and last the base class. Only the missing-required-changes
 * branch reruns the operation, after VerifyMissingRequiredChanges has recorded the user's answer
 * on it, and flagMissingRequiredChanges keeps that prompt to one per operation object.
 * ConfirmResolveOnce is a separate OK/Cancel check that stands apart from the failure path.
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
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.rest.client.conflict;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Base for resolve-as-merged. It handles retries after missing required changes and reports
    /// files that are still unmerged.
    /// </summary>
    public abstract class GenericResolveAsMergedHandler : OperationCommandHandler
    {
        public GenericResolveAsMergedHandler(DependencyObject parent, RoutedUICommand command)
            : base(parent, command)
        {
        }


        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.ResolveAsMerged; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemResolvingConflictsWithMerged; }
        }


        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            // Any other operation type goes to the base handling unchanged, and so does a null
            // operation, because as yields null for it.
            ResolveAsMergedOperation rOp = operation as ResolveAsMergedOperation;
            if (rOp == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // The result is read from the failed operation itself. Without one there is nothing to
            // inspect, so the base class reports the error.
            ResolveAsMergedResultDTO result = rOp.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }
            else if (!rOp.flagMissingRequiredChanges && result.MissingRequiredChanges != null)
            {
                // The flag test above means a rerun that fails for the same reason skips this
                // branch and goes on to the later checks instead of prompting again.
                VerifyMissingRequiredChanges(rOp);

                // The handler is set only for OK or Cancel. A null earlier value would make this
                // Equals call throw.
                if (rOp.MissingRequiredChangesDilemmaHandler.Equals("cancel")) // can happen if user clicked cancel in upper dialog
                {
                    return false;
                }
                // Reruns the same operation object, which now carries the continue answer and the
                // set flag. Returning true tells the base class not to report this failure.
                RunOperationWithProgressViewer(rOp);
                return true;
            }
            else if (result.UnmergedChanges != null)
            {
                // Picks the text by count. Two or more unmerged entries give the multiple-file
                // message and exactly one gives the single-file message. An empty but non-null
                // array also gets the single-file text.
                String subStr = result.UnmergedChanges.Length > 1 ? FilesystemUILibraryResources.ItemsNotMergedMultipleFile : FilesystemUILibraryResources.ItemsNotMergedSingleFile;
                // The error is shown with no owner control, and returning false ends the command
                // without a rerun.
                MessageDialog.SimpleErrorMessage(null, FilesystemUILibraryResources.ItemsNotMergedHeader, subStr);
                return false;
            }
            else if (result.OutOfSyncShares != null)
            {
                // The shares go to the operation's own dilemma together with this control and
                // title, and the command then ends without a rerun.
                rOp.OutOfSyncDilemma.Handle(ParentControl, this.ActionTitle, result.OutOfSyncShares);
                return false;
            }
            return base.HandleOperationFailure(operation);
        }

        protected void VerifyMissingRequiredChanges(ResolveAsMergedOperation operation)
        {
            // Cancel is passed as the dialog's default result.
            MessageBoxResult result = MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.ResolveAsMergedRequiresOtherResolved, MessageBoxResult.Cancel);
            if (result == MessageBoxResult.OK)
            {
                operation.MissingRequiredChangesDilemmaHandler = "continue";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.MissingRequiredChangesDilemmaHandler = "cancel";
            }
            // Set after any dialog result, so the next failure of this operation does not come
            // back to this prompt.
            operation.flagMissingRequiredChanges = true;
        }

        /// <summary>
        /// Returns true only when the user accepts the overwrite warning. Closing the dialog counts
        /// as cancel, because Cancel is the default result.
        /// </summary>
        protected bool ConfirmResolveOnce() {
            if (MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.ResolveAsMergedConfirmOverwrite, MessageBoxResult.Cancel) == System.Windows.MessageBoxResult.OK)
            {
                return true;
            }
            return false;
        }
    }
}
