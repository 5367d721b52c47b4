/*
 * Releases a fixed list of locks by running an UnlockLocksOperation on the current dispatcher. If
 * a failed run comes back cancelled and lists locks the current user does not own, an OK/Cancel
 * dialog asks whether to force the unlock. On OK the same operation is marked to continue and
 * rerun. The command is always enabled.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class UnlockLocksHandler : OperationCommandHandler
    {
        /// <summary>
        /// Locks to release, captured at construction and passed unchanged to every operation this
        /// handler creates.
        /// </summary>
        private readonly List<LockWrapper> lockWrappers;

        public UnlockLocksHandler(DependencyObject parent, List<LockWrapper> lockWrappers)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UnlockResourcesCommand)
        {
            this.lockWrappers = lockWrappers;
        }

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.UnlockResourcesTitle; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.UnlockResourcesFailed; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The operation gets the dispatcher of the thread that runs CreateOperation.
            return new UnlockLocksOperation(System.Windows.Threading.Dispatcher.CurrentDispatcher, lockWrappers);
        }

        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            UnlockLocksOperation unlockoperation = operation as UnlockLocksOperation;
            if (unlockoperation == null)
            {
                return base.HandleOperationFailure(operation);
            }

            var results = unlockoperation.Result;
            if (results != null)
            {
                // The force prompt applies only when the run was cancelled and at least one lock
                // belongs to someone else.
                if (results.Cancelled && results.CurrentUserDoesntOwnLocks != null && results.CurrentUserDoesntOwnLocks.Length > 0)
                {
                    if (MessageDialog.OkCancel(ParentControl, FilesystemUILibraryResources.ForceUnlock_TITLE, FilesystemUILibraryResources.ForceUnlockMessage, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                    {
                        // Marks the user's answer on the operation before the same object is
                        // rerun.
                        unlockoperation.currentUserDoesntOwnLockDilemma = "continue";

                        // rerun this operation with the override flags set
                        this.RunOperationWithProgressViewer(unlockoperation);
                        return true;
                    }
                }
            }

            // Reached when there is no result, no such lock or a Cancel answer.
            return base.HandleOperationFailure(operation);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return true;
        }
    }
}
