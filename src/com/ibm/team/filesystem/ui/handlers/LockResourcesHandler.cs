/*
 * Handles the lock-resources command for a fixed list of file items given at construction. The
 * command is enabled only when every item belongs to a workspace. Running it builds a
 * LockResourcesOperation over that list. If the operation fails and reports incoming changes to
 * the files being locked, the user is asked whether to go on, and on Yes the same operation is run
 * again with ContinueOnIncoming set.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class LockResourcesHandler : OperationCommandHandler

    {
        private readonly List<FileItemWrapper> fileItemWrappers;
        public LockResourcesHandler(DependencyObject parent, List<FileItemWrapper> fileItemWrappers)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.LockResourcesCommand)
        {
            this.fileItemWrappers = fileItemWrappers;
        }

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.LockResourcesTitle; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.LockResourcesFailed; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new client.operations.LockResourcesOperation(fileItemWrappers);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // A null or empty list disables the command, and so does any item with a null or empty
            // WorkspaceId; for example, two items where only the second lacks an id give false.
            if (fileItemWrappers == null || fileItemWrappers.Count == 0)
            {
                return false;
            }
            foreach (FileItemWrapper item in fileItemWrappers)
            {
                if (string.IsNullOrEmpty(item.WorkspaceId))
                {
                    return false;
                }
            }
            return true;
        }

        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            // For any other operation type _operation is null and the method returns false, so
            // nothing is rerun.
            client.operations.LockResourcesOperation _operation = operation as client.operations.LockResourcesOperation;

            // The dialog appears only when the result lists at least one incoming change, and its
            // default answer is No, so only an explicit Yes leads to a rerun.
            if (_operation != null && _operation.resultDTO.IncomingChangesToLockedFiles != null && _operation.resultDTO.IncomingChangesToLockedFiles.Length > 0 &&
                MessageDialog.YesNo(FilesystemUILibraryResources.LockUnlockAction_IncomingChanges_Title,
                                    FilesystemUILibraryResources.LockUnlockAction_IncomingChanges_Message,
                                    MessageBoxResult.No, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The flag must be set before the rerun, or the second run would fail the same
                // way; returning true marks the failure as handled here.
                _operation.ContinueOnIncoming = true;
                RunOperationWithProgressViewer(_operation);
                return true;
            }

            return false;
        }
    }
}
