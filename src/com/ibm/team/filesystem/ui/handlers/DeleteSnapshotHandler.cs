/*
 * Deletes a snapshot after the user confirms it, then refreshes the snapshot search results for
 * the snapshot's workspace. The base handler calls CreateOperation to build the work, and a null
 * return means nothing runs. When a run ends without cancellation or error, RunCompleted reruns
 * the snapshot search. It does this through a ShowSnapshotsHandler built from the snapshot's
 * workspace wrapper and the search view provider. On every path it hands the outcome to the base
 * class last.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.common.wrappers;



namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// A command handler that deletes a snapshot
    /// </summary>
    public class DeleteSnapshotHandler : OperationCommandHandler
    {
        /// <summary>
        /// The snapshot to delete. It may be null, in which case EvaluateCanExecute disables the
        /// command.
        /// </summary>
        private readonly SnapshotWrapper wrapper;
        private readonly ISearchViewProvider searchViewProvider;

        public DeleteSnapshotHandler(DependencyObject parent, SnapshotWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeleteSnapshotCommand)
        {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }
        
        public override string ActionTitle
        {
            get { return FilesystemUIResources.SnapshotDeleteTitle; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUIResources.GeneralFailedMessage; }
        }

        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            // If the user declines, CreateOperation returns null, so no delete operation is
            // created.
            if (ConfirmDeleteOnce())
            {
                return new DeleteSnapshotOperation(wrapper);
            }
            return null;
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // On cancellation or failure the refresh is skipped and only the base completion
            // handling runs.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            // A failure while refreshing the search view is reported through ExceptionHandler with
            // this handler's title and message, and the base completion still runs afterwards.
            try
            {
                if (wrapper != null)
                {
                    ShowSnapshotsHandler handler =new ShowSnapshotsHandler(wrapper.WorkspaceWrapper, this.searchViewProvider);
                    handler.SearchSnapShots();
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, e);
            }
            base.RunCompleted(operation, result, cancelled, error);
        }
        
        /// <summary>
        /// Confirms deletion with the user
        /// </summary>
        /// <returns>True to continue with deletion, otherwise false</returns>
        private bool ConfirmDeleteOnce()
        {
            // The snapshot name fills {0} and its workspace name fills {1} of the warning format,
            // so both wrapper and its WorkspaceWrapper are dereferenced here.
            MessageBoxResult result = MessageDialog.YesNo(ActionTitle, String.Format(FilesystemUIResources.SnapshotDeleteWarningMessage, wrapper.Name, wrapper.WorkspaceWrapper.Name), MessageBoxResult.No);

            // Yes means continue! No means Cancel!
            if (result == MessageBoxResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The command is enabled whenever a snapshot wrapper was supplied.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (wrapper == null)
            {
                return false;
            }
            return true;
        }

    }  

}
