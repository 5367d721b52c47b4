using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.handlers {

    /// <summary>
    /// Command handler for the RefreshLocalChangesHandler
    /// </summary>
    public class RefreshLocalChangesHandler : CommandHandler {
        private readonly AbstractPendingChangesControl control;
        /// <summary>
        /// Set on every execute and read by ActionTitle and WorkerRun, so it always holds the
        /// sandbox chosen by the most recent execute.
        /// </summary>
        private String sandbox;

        #region constructor

        public RefreshLocalChangesHandler(AbstractPendingChangesControl parentControl)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RefreshLocalChangesCommand) {

            this.control = parentControl;
        }
        #endregion

        #region Properties
        public override string ActionTitle {
            // Shows the sandbox path, which stays null until the first execute.
            get { return String.Format(FilesystemUILibraryResources.RefreshLocalChanges_Title, sandbox); }
        }

        protected override string ErrorMessage {
            get {
                return FilesystemUILibraryResources.RefreshLocalChanges_Failed;
            }
        }
        #endregion

        /// <summary>
        /// Lets the user pick the resources of the current sandbox and refreshes them
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea) {
            // With no sandbox, or a path that no longer exists on disk, the command quietly does
            // nothing.
            sandbox = SyncCache.Instance.GetCopyFileArea();
            if (!String.IsNullOrEmpty(sandbox) && Directory.Exists(sandbox))
            {
                RefreshSandboxDialog dialog = new RefreshSandboxDialog(this.ParentControl, sandbox);
                WPFUtil.ShowModalDialog(dialog);
                // DialogResult is a nullable bool; closing the window without OK leaves it null or
                // false and nothing is refreshed.
                if (dialog.DialogResult != null && dialog.DialogResult == true)
                {
                    String[] resourcesToRefresh = dialog.GetSelectedPathList();
                    IProgressViewer mon = new ProgressMonitorDialog(control, ActionTitle);
                    OperationRunner<String[], Object> refreshRunner = new OperationRunner<String[], Object>(mon);
                    refreshRunner.Run(new OperationRunner<String[], Object>.RunWithProgress(WorkerRun), resourcesToRefresh, new OperationRunner<String[],object>.RunCompleted(WorkerCompleted));
                }
            }
        }

        /// <summary>
        /// Method containing the actual work to do to refresh local changes list
        /// </summary>
        /// <param name="resourcesToRefresh">the paths selected for refresh</param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private Object WorkerRun(String[] resourcesToRefresh, IProgressMonitor monitor) {
            // Ten units in all: 1 before the refresh, 8 handed to the refresh itself and 1 in
            // finally, so the bar reaches the end even if the refresh throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.RefreshLocalChanges_Progress, 10);
            try {
                monitor.Worked(1);
                FilesystemClient.DefaultInstance.RefreshResources(sandbox, resourcesToRefresh, new SubProgressMonitor(monitor, 8));
                return null;
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Handles the result of the refresh
        /// </summary>
        /// <param name="resourcesToRefresh">the paths that were refreshed</param>
        /// <param name="result">has no meaning</param>
        /// <param name="isCancelled">indicates whether the operation was cancelled</param>
        /// <param name="error">error, which would be null if no error occurs</param>
        private void WorkerCompleted(String[] resourcesToRefresh, Object result, bool isCancelled, Exception error) {
            if (isCancelled) {
                return;
            }
            if (error != null) {
                ExceptionHandler.HandleException(control, ActionTitle, this.ErrorMessage, error);  
                return;
            }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            // Always enabled; a missing sandbox is checked only when the command runs.
            return true;
        }
    }
}
