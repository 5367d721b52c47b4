/*
 * Locks the stream selected in a tree view. The constructor keeps the selected StreamWorkingCopy.
 * PerformExecute runs a blocking background operation under a progress dialog and passes that
 * stream in. The background step calls the inherited three-argument LockStream with the stream's
 * id and repository URL. The completion callback then either reports the error or refreshes stream
 * views and pending changes.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

using com.ibm.team.repository.client;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.locks;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Locks the selected stream itself; no stream lookup or confirmation is needed.
    /// </summary>
    public class LockStreamCommandHandler : AbstractLockStreamCommandHandler
    {
        /// <summary>
        /// Captured once at construction, so the lock targets the stream that was selected when the
        /// handler was built, even if the selection changes later.
        /// </summary>
        private StreamWorkingCopy stream;

        /// <summary>
        /// The stream is only set when the selected item is a StreamWorkingCopy; otherwise it stays
        /// null and ErrorMessage and the lock would fail on it.
        /// </summary>
        public LockStreamCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
            // The selection must be a TreeItem; any other selected object makes this cast throw.
            TreeItem treeItem = (TreeItem)parentUI.SelectedItem;
            Object handle = treeItem.Handle;

            if (handle is StreamWorkingCopy)
            {
                stream = handle as StreamWorkingCopy;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return string.Format(SCMUILibraryResources.LOCK_STREAM_FAILED_MESSAGE, stream.DTO.Name);
            }
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args)
        {
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(ParentControl, SCMUILibraryResources.LOCK_STREAM_TITLE);
            OperationRunner<StreamWorkingCopy, LockResourcesResultDTO> operationRunner = new OperationRunner<StreamWorkingCopy, LockResourcesResultDTO>(progressDialog);
            // Blocking run: the dialog stays open until the lock call returns and
            // LockStreamComplete has finished.
            operationRunner.IsBlocking = true;
            // The stream is passed as the runner's input, so the same object comes back as
            // streamWC in the completion callback.
            operationRunner.Run(LockStream, stream, LockStreamComplete);
        }

        private LockResourcesResultDTO LockStream(StreamWorkingCopy streamWorkingCopy, IProgressMonitor monitor)
        {
            // All ten units are handed to the sub-monitor below, so the lock call drives the whole
            // progress bar.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LOCK_STREAM_TITLE, 10);
            try
            {
                // Reads the field rather than the passed argument; both are the same object
                // because PerformExecute passes the field.
                return LockStream(stream.DTO.ItemId, stream.Repository.ConnectionInfo.RepositoryURI, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        private void LockStreamComplete(StreamWorkingCopy streamWC, LockResourcesResultDTO result, bool isCancelled, Exception error)
        {
            try
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(ParentControl, SCMUILibraryResources.LOCK_STREAM_FAILED_TITLE, string.Format(SCMUILibraryResources.LOCK_STREAM_FAILED_MESSAGE, streamWC.DTO.Name), error);
                }
                else if (!result.Cancelled)
                {
                    // This refresh is keyed by the working copy object itself rather than by a
                    // stream id string.
                    ScmEventMediator.DefaultInstance.OnStreamRefreshed(streamWC.Repository, streamWC);
                    // Pending changes resync only after the stream views have refreshed.
                    PendingChangesSynchronizer.RaiseSyncCacheEvent();
                }
            }
            catch (Exception e)
            {
                // Failures while reporting or refreshing are traced as warnings and not rethrown.
                RTCTrace.Msg(TraceLevel.Warning, "LockStreamCommandHandler::LockComplete error " + e);
            }
        }
    }
}
