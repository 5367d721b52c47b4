/*
 * Lets a change set's comment be edited in place in a pending-changes view. Executing the command
 * only asks an AbstractPendingChangesControl parent to begin inline editing. SaveComment takes the
 * edited text and runs it on an operation runner, which finds the change set's sync data on the
 * tree item and sends the comment to the repository only when it has changed. OperationCompleted
 * then refreshes either that one change set or the whole sync view.
 */
namespace com.ibm.team.filesystem.ui.handlers {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Input;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.filesystem.rest.client.sync;
    using client;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.scm.common.events;
    using com.ibm.team.filesystem.ui.resources;
    using com.ibm.team.scm.common.wrappers;
    using foundation.ui;

    public class EditInPlaceChangeSetCommnetHandler : CommandHandler {
        private readonly string repositoryURL;
        private readonly ChangeSetWrapper wrapper;
        private readonly PCTreeItem changeset;
        /// <summary>
        /// Set inside the runner's delegate and read later in OperationCompleted, so it carries the
        /// saved change set's repository and id from the save to the refresh.
        /// </summary>
        private ChangeSetSyncDTO changeSetSyncDTO;
        /// <summary>
        /// This constructor leaves changeset null, so SaveComment on such an instance returns false
        /// without saving and ends in a full tree refresh.
        /// </summary>
        public EditInPlaceChangeSetCommnetHandler (DependencyObject parentControl, string repositoryURL,
                                                   ChangeSetWrapper wrapper)
        : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.EditInPlaceChangeSetCommentCommand) {
            this.repositoryURL = repositoryURL;
            this.wrapper = wrapper;
        }

        public EditInPlaceChangeSetCommnetHandler(DependencyObject parentControl, PCTreeItem changeset) : 
            base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.EditInPlaceChangeSetCommentCommand) {
                this.changeset = changeset;
        }

        public override string ActionTitle {
            get { return FilesystemUILibraryResources.EditCommentTitle; }
        }

        protected override string ErrorMessage { get { return FilesystemUILibraryResources.EditCommentFailed; } }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            // The type test guards the cast; with any other parent, or none, executing does
            // nothing.
            if ((ParentControl != null) && (ParentControl is AbstractPendingChangesControl)) {                
                (ParentControl as AbstractPendingChangesControl).EditCommentInPlace();
            }
        }

        public void SaveComment(string newComment) {
            RTCTrace.Msg(TraceLevel.Info, "Executing EditInPlaceChangeSetCommnetHandler.SaveComment()...");
            // With no parent control, viewer stays null and the runner is built without a status
            // viewer.
            foundation.core.operationrunner.IProgressViewer viewer = null;
            if (ParentControl != null) {
                viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(ParentControl.Dispatcher, FilesystemUILibraryResources.EditCommentTitle);
            }
            var runner = new foundation.core.operationrunner.OperationRunner<string, bool> (viewer);
            runner.Run(delegate (string comment, foundation.core.operationrunner.IProgressMonitor monitor) {
                // Each early false below skips the repository call and makes OperationCompleted
                // fall back to the tree refresh.
                if (changeset == null) {
                    return false;
                }
                changeSetSyncDTO = changeset.FindHandleOfType<ChangeSetSyncDTO>();
                if (changeSetSyncDTO == null) {
                    return false;
                }
                // For example, an old comment of "Fix build" and a new one of "Fix build" return
                // false, so no server call is made.
                if (comment.Equals(changeSetSyncDTO.ChangeSetComment)) {
                    //no need for save if comment has the same value as before
                    return false;
                }                
                // The comment is sent for the change set's own repository URL and item id, taken
                // from the sync data rather than from the constructor fields.
                FilesystemClient.DefaultInstance.SetChangeSetComment(changeSetSyncDTO.RepositoryUrl, changeSetSyncDTO.ChangeSetItemId, comment, monitor);
                return true;                                
            }, newComment, OperationCompleted
            );
        }
        /// <summary>
        /// The finally block runs on cancel and on error as well, so every completion ends in a
        /// refresh of some kind.
        /// </summary>
        private void OperationCompleted(string comment, bool result, bool isCanceled, Exception exception) {
            try {
                if (isCanceled) return;
                if (exception != null) {                    
                    ExceptionHandler.HandleException(ParentControl, FilesystemUILibraryResources.EditCommentTitle, 
                                                     FilesystemUILibraryResources.EditCommentFailed, exception);
                    return;
                }
            } finally {
                if (result) {                    
                    // Only a true result reaches here, after a completed SetChangeSetComment, so
                    // changeSetSyncDTO has been set.
                    ScmEventMediator.DefaultInstance.OnChangeSetsRefreshed(ParentControl, changeSetSyncDTO.RepositoryUrl, new List<string> {changeSetSyncDTO.ChangeSetItemId} );
                } else {          
                    //Otherwise Force tree refresh.
                    SyncCache.Instance.RaiseSyncViewEvent();
                }
            }
        }
        /// <summary>
        /// The command is always enabled.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            return true;
        }
    }    
}
