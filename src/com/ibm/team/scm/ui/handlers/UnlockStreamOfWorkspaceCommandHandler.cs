/*
 * Unlocks the stream that the selected workspace flows out to, in two blocking background steps.
 * The first step fetches that stream; its completion callback reports an error, warns that there
 * is no stream, or asks the user to confirm and then starts the second step. The second step runs
 * the base class unlock with the unlockLockOfOther flag. If the server cancels it because some
 * locks belong to other users, the user is asked once more and the unlock is retried with that
 * flag set. Each run starts with the flag cleared. Exceptions thrown inside either callback are
 * written to the trace log and are not rethrown.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.events;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.locks;

namespace com.ibm.team.scm.ui.handlers
{
    public class UnlockStreamOfWorkspaceCommandHandler : AbstractUnlockStreamCommandHandler
    {
        /// <summary>
        /// Set only when the selected tree item's handle is a workspace working copy; every later
        /// step reads it.
        /// </summary>
        private WorkspaceWorkingCopy workspace;
        /// <summary>
        /// Tells the unlock whether locks owned by other users may be released. It is false for the
        /// first attempt and true only after the user confirms the retry.
        /// </summary>
        private bool unlockLockOfOther;

        public UnlockStreamOfWorkspaceCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
            // The handler is bound to the item selected when it is created, not to whatever is
            // selected when it executes.
            TreeItem selectedTreeItem = (TreeItem)parentUI.SelectedItem;
            Object handle = selectedTreeItem.Handle;

            if (handle is WorkspaceWorkingCopy)
            {
                workspace = handle as WorkspaceWorkingCopy;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return String.Format(SCMUILibraryResources.UNLOCK_STREAM_OF_WORKSPACE_FAILED_MESSAGE, workspace.DTO.Name);
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Reset on every execution, so an earlier confirmed retry does not carry over into
            // this run.
            unlockLockOfOther = false;

            FetchAndUnlockStream();
        }

        private void FetchAndUnlockStream()
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(ParentControl, SCMUILibraryResources.LOCK_STREAM_TITLE);
            OperationRunner<WorkspaceWorkingCopy, WorkspaceDetailsDTO> runner = new OperationRunner<WorkspaceWorkingCopy, WorkspaceDetailsDTO>(monitorDialog);
            runner.IsBlocking = true;
            // Blocking run: FetchStreamForWorkspace does the work, and StreamForWorkspaceFetched
            // receives its result, the cancel flag and any error.
            runner.Run(new OperationRunner<WorkspaceWorkingCopy, WorkspaceDetailsDTO>.RunWithProgress(FetchStreamForWorkspace), workspace,
                new OperationRunner<WorkspaceWorkingCopy, WorkspaceDetailsDTO>.RunCompleted(StreamForWorkspaceFetched));
        }

        /// <summary>
        /// Runs inside the operation runner. It returns the workspace's outgoing flow stream, or
        /// null when there is none.
        /// </summary>
        private WorkspaceDetailsDTO FetchStreamForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor)
        {
            // All 10 work units are handed to the sub-monitor that the stream lookup reports
            // through.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.UNLOCK_STREAM_TITLE, 10);
            try
            {
                return LockStreamOfWorkspaceCommandHandler.GetOutgoingFlowStream(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId,
                    new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                // Runs on success and on exception, so the progress monitor is always closed.
                monitor.Done();
            }
        }

        private void StreamForWorkspaceFetched(WorkspaceWorkingCopy workspace, WorkspaceDetailsDTO streamDTO, bool isCancelled, Exception error)
        {
            try
            {
                // The checks are ordered: an error wins, then a found stream leads to the confirm
                // prompt, and a null stream with no error only raises a warning.
                if (error != null)
                {
                    ExceptionHandler.Handle(ParentControl, SCMUILibraryResources.LOCK_STREAM_FAILED_TITLE,
                        string.Format(SCMUILibraryResources.ERROR_FETCHING_STREAM_FOR_WORKSPACE, workspace.DTO.Name), error);
                }
                else if (streamDTO != null)
                {
                    if (PromptOkCancel(SCMUILibraryResources.UNLOCK_STREAM_TITLE,
                        string.Format(SCMUILibraryResources.PROMPT_TO_UNLOCK_STREAM_OF_WORKSPACE, workspace.DTO.Name, streamDTO.Name)))
                    {
                        // Nothing is unlocked unless the user chooses OK.
                        UnlockStream(streamDTO);
                    }
                }
                else
                {
                    MessageDialog.Warn(ParentControl, ErrorMessage,
                        string.Format(SCMUILibraryResources.NO_STREAM_TO_UNLOCK, workspace.DTO.Name));
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "LockStreamOfWorkspaceCommandHandler::StreamForWorkspaceFetched error " + e);
            }
        }

        /// <summary>
        /// Starts the second blocking operation. It is also called again from the completion
        /// callback for the retry that may release other users' locks.
        /// </summary>
        private void UnlockStream(WorkspaceDetailsDTO streamDTO)
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(ParentControl, SCMUILibraryResources.LOCK_STREAM_TITLE);
            OperationRunner<WorkspaceDetailsDTO, UnlockResourcesResultDTO> runner =
                new OperationRunner<WorkspaceDetailsDTO, UnlockResourcesResultDTO>(monitorDialog);
            runner.IsBlocking = true;
            runner.Run(new OperationRunner<WorkspaceDetailsDTO, UnlockResourcesResultDTO>.RunWithProgress(UnlockStream), streamDTO,
                new OperationRunner<WorkspaceDetailsDTO, UnlockResourcesResultDTO>.RunCompleted(UnlockStreamOfWorkspaceComplete));
        }

        /// <summary>
        /// Runs inside the operation runner. It passes the stream id, the repository URL and the
        /// current unlockLockOfOther value to the base unlock.
        /// </summary>
        private UnlockResourcesResultDTO UnlockStream(WorkspaceDetailsDTO streamDTO, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.UNLOCK_STREAM_TITLE, -1);
            try
            {
                return UnlockStream(streamDTO.ItemId, streamDTO.RepositoryURL, unlockLockOfOther, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion callback for the unlock. It reports an error, or refreshes views on success,
        /// or offers a single retry when the unlock was cancelled because of locks the user does
        /// not own.
        /// </summary>
        private void UnlockStreamOfWorkspaceComplete(WorkspaceDetailsDTO streamDTO, UnlockResourcesResultDTO result, bool isCancelled, Exception error)
        {
            try
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(ParentControl, SCMUILibraryResources.UNLOCK_STREAM_FAILED_TITLE,
                        string.Format(SCMUILibraryResources.UNLOCK_STREAM_FAILED_MESSAGE, streamDTO.Name), error);
                }
                else if (!result.Cancelled)
                {
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(streamDTO.RepositoryURL);
                    UnlockComplete(repository, streamDTO.ItemId);
                }
                else if (!unlockLockOfOther && result.CurrentUserDoesntOwnLocks != null && result.CurrentUserDoesntOwnLocks.Length > 0)
                {
                    if (PromptOkCancel(SCMUILibraryResources.UNLOCK_STREAM_TITLE, SCMUILibraryResources.PROMPT_TO_UNLOCK_LOCK_OWNED_BY_OTHER))
                    {
                        unlockLockOfOther = true;
                        UnlockStream(streamDTO);
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "UnlockStreamCommandHandler::UnlockComplete error " + e);
            }
        }

        /// <summary>
        /// Fires the stream-refreshed event for this repository and stream, then raises the
        /// pending-changes cache sync event.
        /// </summary>
        private void UnlockComplete(ITeamRepository repository, string streamId)
        {
            ScmEventMediator.DefaultInstance.OnStreamRefreshed(repository, streamId);
            PendingChangesSynchronizer.RaiseSyncCacheEvent();
        }
    }
}
