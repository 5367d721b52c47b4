/*
 * Unlocks a fixed list of file items by running an UnlockResourcesOperation on the current
 * dispatcher. It handles failures the same way as the lock handler: a cancelled run that lists
 * locks the current user does not own leads to an OK/Cancel dialog, and on OK the same operation
 * is marked to continue and rerun. The command is enabled only when every item belongs to a
 * workspace.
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
    public class UnlockResourcesHandler : OperationCommandHandler
    {
        /// <summary>
        /// File items to unlock, captured at construction and used both to enable the command and
        /// to build the operation.
        /// </summary>
        private readonly List<FileItemWrapper> fileItemWrappers;

        public UnlockResourcesHandler(DependencyObject parent, List<FileItemWrapper> fileItemWrappers)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UnlockResourcesCommand)
        {
            this.fileItemWrappers = fileItemWrappers;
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
            return new UnlockResourcesOperation(System.Windows.Threading.Dispatcher.CurrentDispatcher , fileItemWrappers);
        }

        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            UnlockResourcesOperation unlockoperation = operation as UnlockResourcesOperation;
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

        /// <summary>
        /// An empty or null list disables the command.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (fileItemWrappers == null || fileItemWrappers.Count == 0)
            {
                return false;
            }

            // A single item with a null or empty WorkspaceId disables the command. For example,
            // three items where only the second lacks an id give false.
            foreach (FileItemWrapper currentItem in fileItemWrappers)
            {
                if (string.IsNullOrEmpty(currentItem.WorkspaceId))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
