/*
 * Base for command handlers that run an auto-resolve operation on conflicts and then react to how
 * it ended. When the operation fails, HandleOperationFailure looks at its result. Missing required
 * changes or missing storage mergers bring up an OK/Cancel prompt, the answer is stored on the
 * operation, and the same operation is run again. Out-of-sync shares are passed to the operation's
 * own dilemma. Flags on the operation make each prompt appear at most once. After a successful
 * run, RunCompleted compares the resolved count with numberOfConflictsToResolve and reports when
 * none or only some were resolved.
 */
using System;
using System.Linq;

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
using com.ibm.team.filesystem.client.dilemma;

namespace com.ibm.team.filesystem.ui.handlers
{
    public abstract class GenericAutoResolveHandler : OperationCommandHandler
    {
        /// <summary>
        /// Number of conflicts the run was asked to resolve; RunCompleted subtracts the resolved
        /// count from it. This class reads it but never assigns it, so it stays 0 unless set
        /// elsewhere.
        /// </summary>
        protected int numberOfConflictsToResolve;

        public GenericAutoResolveHandler(DependencyObject parent, RoutedUICommand command)
            : base(parent, command)
        {
        }


        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.AutoResolve; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemAutoResolvingConflicts; }
        }
        /// <summary>
        /// Returns true only after rerunning the operation with the user's answer. Returns false
        /// when the user cancelled or after the out-of-sync dilemma has run. Every other case goes
        /// to the base handler.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            AutoResolveOperation resolveOp = operation as AutoResolveOperation;
            if (resolveOp == null)
            {
                return base.HandleOperationFailure(operation);
            }

            ResolveAutoMergeResultDTO result = resolveOp.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }
            else if (!resolveOp.flagMissingRequiredChanges && result.MissingRequiredChanges != null)
            {
                // The prompt sets the flag, so if the rerun fails again for this reason the branch
                // is skipped and the later checks apply instead.
                VerifyMissingRequiredChanges(resolveOp);

                if (resolveOp.MissingRequiredChangesDilemmaHandler.Equals("cancel")) // can happen if user clicked cancel in upper dialog
                {
                    return false;
                }
                // The same operation instance is rerun, now carrying the continue instruction.
                RunOperationWithProgressViewer(resolveOp);
                return true;
            }
            else if (!resolveOp.flagMissingStorageMergers && result.MissingStorageMergers != null)
            {
                // Checked only after missing required changes, so a result that has both issues
                // prompts about required changes first.
                VerifyMissingStorageMergers(resolveOp);

                if (resolveOp.MissingStorageMergerDilemmaHandler.generalStorageMergerInstruction.Equals("cancel")) // can happen if user clicked cancel in upper dialog
                {
                    return false;
                }
                RunOperationWithProgressViewer(resolveOp);
                return true;
            }
            else if (result.OutOfSyncShares != null)
            {
                // Out-of-sync shares are handled by the operation's dilemma, and the operation is
                // not rerun here.
                resolveOp.OutOfSyncDilemma.Handle(ParentControl, this.ActionTitle, result.OutOfSyncShares);
                return false;
            }
            return base.HandleOperationFailure(operation);

        }

        /// <summary>
        /// The failure modes of the AutoResolve handler all depend on the result of the operation once it has successfully executed.
        /// 
        /// For this reason the RunCompleted message parses the result of the execution and reports, based on the
        /// number of conflicts resolved returned from the operation, whether none or only some of the conflicts were resolved.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // The base completion runs first, before any summary dialog is shown.
            base.RunCompleted(operation, result, cancelled, error);
            if (result && operation is AutoResolveOperation)
            {
                ResolveAutoMergeResultDTO opResult = (operation as AutoResolveOperation).Result;

                if (opResult != null)
                {
                    if (opResult.NumberConflictsResolved == 0)
                    {
                        MessageDialog.Info(this.ActionTitle, FilesystemUILibraryResources.AutoResolvedNone);
                    }
                    else if (opResult.NumberConflictsResolved != numberOfConflictsToResolve)
                    {
                        // Example: 5 conflicts requested and 3 resolved give failedCount 2, and
                        // the message is formatted with 2 and 5. When the resolved count equals
                        // the requested count, no message is shown.
                        int failedCount = numberOfConflictsToResolve - opResult.NumberConflictsResolved;
                        MessageDialog.Info(this.ActionTitle, String.Format(FilesystemUILibraryResources.AutoResolveSomeFailed,  failedCount, numberOfConflictsToResolve));
                    }
                }

            }
        }

        protected void VerifyMissingRequiredChanges(AutoResolveOperation operation)
        {
            // Cancel is passed as the default result. OK maps to continue and Cancel maps to
            // cancel; the flag is set whatever the answer, so this operation asks only once.
            MessageBoxResult result = MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.AutoResolveRequiresOtherResolved, MessageBoxResult.Cancel);
            if (result == MessageBoxResult.OK)
            {
                operation.MissingRequiredChangesDilemmaHandler = "continue";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.MissingRequiredChangesDilemmaHandler = "cancel";
            }
            operation.flagMissingRequiredChanges = true;
        }

        protected void VerifyMissingStorageMergers(AutoResolveOperation operation)
        {
            MessageBoxResult result = MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.AutoResolveDefaultMerger, MessageBoxResult.Cancel);
            if (result == MessageBoxResult.OK)
            {
                operation.MissingStorageMergerDilemmaHandler.generalStorageMergerInstruction = "continue";
                // Continuing also sets a general content type that goes with the continue
                // instruction.
                operation.MissingStorageMergerDilemmaHandler.generalContentType = "org.eclipse.core.runtime.text";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.MissingStorageMergerDilemmaHandler.generalStorageMergerInstruction = "cancel";
            }
            // Set even on cancel, so the next failure of this operation skips this prompt.
            operation.flagMissingStorageMergers = true;
        }
    }
}
