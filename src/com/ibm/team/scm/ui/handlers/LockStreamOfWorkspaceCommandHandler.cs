/*
 * Locks the stream that a selected workspace currently flows out to. The constructor stores the
 * workspace from the tree selection, and execution runs a blocking background fetch of the
 * outgoing-flow stream. After the user confirms, a second blocking operation locks it through the
 * base class's LockStream overload. On success it raises a stream-refresh event and a
 * pending-changes sync. The static GetOutgoingFlowStream is also used by the component lock
 * handler to find its target stream.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.locks;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.handlers
{
    public class LockStreamOfWorkspaceCommandHandler : AbstractLockStreamCommandHandler
    {
        /// <summary>
        /// Stays null when the selected tree item is not a WorkspaceWorkingCopy.
        /// </summary>
        private WorkspaceWorkingCopy workspace;

        public LockStreamOfWorkspaceCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
            TreeItem treeItem = (TreeItem)parentUI.SelectedItem;
            Object handle = treeItem.Handle;

            if (handle is WorkspaceWorkingCopy)
            {
                workspace = handle as WorkspaceWorkingCopy;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // Used as the title of the warning shown when no stream is found.
                return string.Format(SCMUILibraryResources.LOCK_STREAM_OF_WORKSPACE_FAILED_MESSAGE, workspace.DTO.Name);
            }
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args)
        {
            FetchAndLockStream();
        }

        private void FetchAndLockStream()
        {
            // fetch the stream first
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(ParentControl, SCMUILibraryResources.LOCK_STREAM_TITLE);
            OperationRunner<WorkspaceWorkingCopy, WorkspaceDetailsDTO> operationRunner = new OperationRunner<WorkspaceWorkingCopy, WorkspaceDetailsDTO>(progressDialog);
            operationRunner.IsBlocking = true;
            // The workspace is the runner input, so FetchStreamForWorkspace and
            // StreamForWorkspaceFetched both receive it.
            operationRunner.Run(FetchStreamForWorkspace, workspace, StreamForWorkspaceFetched);
        }

        private WorkspaceDetailsDTO FetchStreamForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LOCK_STREAM_TITLE, 10);
            try
            {
                // The repository URL comes from the workspace's parent connection, and the whole
                // 10-unit budget goes to the lookup.
                return GetOutgoingFlowStream(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Unlike the component handler, the last branch has no cancellation check, so a cancelled
        /// fetch that yields null also shows the no-stream warning.
        /// </summary>
        private void StreamForWorkspaceFetched(WorkspaceWorkingCopy workspace, WorkspaceDetailsDTO streamDTO, bool isCancelled, Exception error)
        {
            try
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(ParentControl, SCMUILibraryResources.LOCK_STREAM_FAILED_TITLE, string.Format(SCMUILibraryResources.ERROR_FETCHING_STREAM_FOR_WORKSPACE, workspace.DTO.Name), error);
                }
                else if (streamDTO != null)
                {
                    if (PromptOkCancel(SCMUILibraryResources.LOCK_STREAM_TITLE, string.Format(SCMUILibraryResources.PROMPT_TO_LOCK_STREAM_OF_WORKSPACE, workspace.DTO.Name, streamDTO.Name)))
                    {
                        LockStream(streamDTO);
                    }
                }
                else
                {
                    MessageDialog.Warn(ParentControl, ErrorMessage, string.Format(SCMUILibraryResources.NO_STREAM_TO_LOCK, workspace.DTO.Name));
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "LockStreamOfWorkspaceCommandHandler::StreamForWorkspaceFetched error " + e);
            }
        }

        private void LockStream(WorkspaceDetailsDTO streamDTO)
        {
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(ParentControl, SCMUILibraryResources.LOCK_STREAM_TITLE);
            OperationRunner<WorkspaceDetailsDTO, LockResourcesResultDTO> operationRunner = new OperationRunner<WorkspaceDetailsDTO, LockResourcesResultDTO>(progressDialog);
            operationRunner.IsBlocking = true;
            // The method group resolves to the two-argument LockStream overload, the one matching
            // the worker delegate.
            operationRunner.Run(LockStream, streamDTO, LockStreamOfWorkspaceComplete);
        }

        private LockResourcesResultDTO LockStream(WorkspaceDetailsDTO streamDTO, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LOCK_STREAM_TITLE, 10);
            try
            {
                // Delegates to the three-argument LockStream overload of the base class, with the
                // stream's own repository URL.
                return LockStream(streamDTO.ItemId, streamDTO.RepositoryURL, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        private void LockStreamOfWorkspaceComplete(WorkspaceDetailsDTO streamDTO, LockResourcesResultDTO result, bool isCancelled, Exception error)
        {
            try
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(ParentControl, SCMUILibraryResources.LOCK_STREAM_FAILED_TITLE, string.Format(SCMUILibraryResources.LOCK_STREAM_FAILED_MESSAGE, streamDTO.Name), error);
                }
                else if (!result.Cancelled)
                {
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(streamDTO.RepositoryURL);
                    LockComplete(repository, streamDTO.ItemId);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "LockStreamOfWorkspaceCommandHandler::LockStreamOfWorkspaceComplete error " + e);
            }
        }

        private bool PromptOkCancel(string title, string message)
        {
            MessageBoxResult result = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.OK);
            return result == MessageBoxResult.OK;
        }

        /// <summary>
        /// Unlike the component handler, only a refresh of the stream and a sync are raised, with
        /// no lock-changed event.
        /// </summary>
        private void LockComplete(ITeamRepository repository, string streamId)
        {
            ScmEventMediator.DefaultInstance.OnStreamRefreshed(repository, streamId);
            PendingChangesSynchronizer.RaiseSyncCacheEvent();
        }

        /// <summary>
        /// Used by both lock handlers, which each hand it a 10-unit sub-monitor; every server call
        /// here takes its own 1-unit slice.
        /// </summary>
        public static WorkspaceDetailsDTO GetOutgoingFlowStream(string repositoryURL, string workspaceId, IProgressMonitor monitor)
        {
            WorkspaceDetailsDTO dto = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryURL, workspaceId, false, true, new SubProgressMonitor(monitor, 1));

            // A null answer, or a workspace with no flow entries, yields null without further
            // calls.
            if (dto == null || dto.FlowEntries == null || dto.FlowEntries.Length == 0)
            {
                return null;
            }

            String streamId = null;

            if (dto.Stream)
            {
                streamId = dto.ItemId;
            }
            else
            {
                // Each entry marked as the current outgoing flow is resolved in its own
                // repository, and the first one that is a stream is returned. For example, with
                // entries A (not current), B (current, a workspace) and C (current, a stream),
                // only B and C are fetched, and C is returned.
                foreach (WorkspaceFlowEntryDTO entry in dto.FlowEntries)
                {
                    if (entry.CurrentOutgoingFlow)
                    {
                        streamId = entry.WorkspaceItemId;
                        String repositoryUrl = entry.RepositoryURL;

                        WorkspaceDetailsDTO networkStream = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, streamId, false, false, new SubProgressMonitor(monitor, 1));
                        if (networkStream != null && networkStream.Stream)
                        {
                            return networkStream;
                        }
                    }
                }
            }
            // Falls through to null when no current outgoing entry resolves to a stream.
            return null;
        }
    }
}
