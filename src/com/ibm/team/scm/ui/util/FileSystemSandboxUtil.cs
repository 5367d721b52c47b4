/*
 * Runs sandbox operations (or work-area operations, in basic mode) behind progress dialogs:
 * setting the current copy file area, refreshing local changes, refreshing remote changes and
 * disconnecting. Each dialog method builds a ProgressMonitorDialog and an OperationRunner. The
 * work runs in a run delegate that starts a 100-unit monitor and hands the units to a
 * SubProgressMonitor. The outcome is handled in a completion delegate that returns on cancel and
 * reports errors. Setting a sandbox chains into a local refresh, and the remote refresh runs only
 * after a login operation over the sandbox's top-level folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using CommonMessages = com.ibm.team.foundation.ui.util.CommonMessages;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util {
    public static class FilesystemSandboxUtil {

        /// <summary>
        /// The shorter overloads fill in a null parent, the default set-sandbox title, or both, and
        /// forward to the four-argument form.
        /// </summary>
        public static void SetSandboxWithRefresh(string sandboxPath) {
            SetSandboxWithRefresh(null, sandboxPath, SCMUILibraryResources.Set_Sandbox_Dialog_title);
        }
        
        public static void SetSandboxWithRefresh(DependencyObject parent, string sandboxPath) {
            SetSandboxWithRefresh(parent, sandboxPath, SCMUILibraryResources.Set_Sandbox_Dialog_title);
        }

        public static void SetSandboxWithRefresh(string sandboxPath, string dialogTitle) {
            SetSandboxWithRefresh(null, sandboxPath, dialogTitle);
        }

        /// <summary>
        /// The dialog blocks and can be cancelled. Only a successful set starts the local and
        /// remote refresh. A failure is reported under the given title, and a cancel without an
        /// error ends without a refresh.
        /// </summary>
        public static void SetSandboxWithRefresh(DependencyObject parent, string sandboxPath, string dialogTitle) {
            // The parent may be null, as the two overloads without a parent pass it.
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(parent, dialogTitle);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(dialog) { IsBlocking = true, CanCancel = true };
            
            operationRunner.Run(delegate(object inparms, IProgressMonitor monitor) {
                // The progress text uses work-area wording in basic mode and sandbox wording
                // otherwise, and is formatted with the path.
                string message = IsBasicModeOfOperation() ? SCMUILibraryResources.Set_Workarea_Message : SCMUILibraryResources.Set_Sandbox_Message;
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(message, sandboxPath), 100);
                // The set call receives all 100 started units through the sub-monitor.
                SyncCache.Instance.SetCurrentCopyFileArea(sandboxPath, new SubProgressMonitor(monitor, 100));
                return null;
            }, new object(), delegate(object inparms, object outparms, bool isCancelled, Exception e)
            {
                // The error is tested before the cancel flag, so a failed run is reported even if
                // it was also cancelled.
                if (e != null)
                {
                    string message = IsBasicModeOfOperation() ?
                        string.Format(SCMUILibraryResources.SET_WORKAREA_FAILED_MESSAGE, sandboxPath) :
                        string.Format(SCMUILibraryResources.SET_SANDBOX_FAILED_MESSAGE, sandboxPath);
                    ExceptionHandler.HandleException(dialogTitle, message, e);
                }
                else if (!isCancelled) {
                    // This opens a second progress dialog for the refresh, only after the set
                    // dialog has completed without error or cancel.
                    RefreshSandboxAndRemoteChangesWithProgress(sandboxPath);
                }
            });
        }

        /// <summary>
        /// Forwards with a null parent, so the refresh dialog has no owner.
        /// </summary>
        public static void RefreshSandboxAndRemoteChangesWithProgress(string sandbox) {
            RefreshSandboxAndRemoteChangesWithProgress(null, sandbox);
        }

        /// <summary>
        /// Refreshes only the given paths, and only locally; no remote refresh or login follows.
        /// Unlike the other entry points, it does not check the sandbox for null or empty.
        /// </summary>
        public static void RefreshSandboxChangesWithProgress(string sandbox, string[] paths) {
            string dialogTitle = IsBasicModeOfOperation() ? SCMUILibraryResources.REFRESH_WORKAREA : SCMUILibraryResources.REFRESH_SANDBOX;

            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, dialogTitle);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(dialog) { IsBlocking = true, CanCancel = true };

            operationRunner.Run(delegate(Object refreshNullObj, IProgressMonitor refreshMonitor) {
                refreshMonitor = ProgressMonitorUtil.BeginWork(refreshMonitor, SCMUILibraryResources.REFRESHING_LOCAL_CHANGES, 100);
                try {
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    client.RefreshResources(sandbox, paths, new SubProgressMonitor(refreshMonitor, 100));
                    return null;
                }
                finally {
                    // Done is in the finally block, so the monitor is closed even when
                    // RefreshResources throws.
                    refreshMonitor.Done();
                }
            }, null, delegate(Object refreshNullObj, Object nullResult, bool refreshIsCancelled, Exception refreshError) {
                if (refreshIsCancelled)
                    return;

                if (refreshError != null) {
                    // On success nothing further happens; only an error produces output.
                    ExceptionHandler.Handle(dialogTitle, SCMUILibraryResources.REFRESH_ERROR, refreshError);
                }
                 
                return;

            });
        }

        /// <summary>
        /// A null or empty sandbox returns before the monitor is started or marked done.
        /// </summary>
        public static void RefreshSandboxChanges(string sandbox, IProgressMonitor monitor) {
            if (String.IsNullOrEmpty(sandbox))
                return;

            RefreshSandboxChanges(sandbox, null, monitor);
        }

        /// <summary>
        /// A null paths list is forwarded as null, but an empty list becomes an empty array. For
        /// example, paths = [] passes string[0], while paths = null passes null, so the client
        /// still sees the difference.
        /// </summary>
        public static void RefreshSandboxChanges(string sandbox, IList<string> paths, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_LOCAL_CHANGES, 100);
                List<string> localList = new List<string>();
                if (paths != null) {
                    localList.AddRange(paths);
                }

                FilesystemClient client = FilesystemClient.DefaultInstance;
                client.RefreshResources(sandbox, paths == null ? null: localList.ToArray(), new SubProgressMonitor(monitor, 100));
            }
            finally {
                // The monitor is closed on every exit, including when the refresh throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Used only as the callback of the login operation in the combined refresh, so it runs
        /// after local changes have been refreshed.
        /// </summary>
        private static void RefreshRemoteChangesWithProgress(string sandbox) {
            if (String.IsNullOrEmpty(sandbox))
                return;

            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.REFRESH_REMOTE_CHANGES);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(dialog) { IsBlocking = true, CanCancel = true };
            operationRunner.Run(delegate(Object refreshNullObj, IProgressMonitor refreshMonitor) {
                try {
                    refreshMonitor = ProgressMonitorUtil.BeginWork(refreshMonitor, SCMUILibraryResources.REFRESH_REMOTE_CHANGES_INPROG, 100);
                    RefreshRemoteChanges(sandbox, new SubProgressMonitor(refreshMonitor, 100));
                    return null;
                }
                finally {
                    refreshMonitor.Done();
                }
            }, null, delegate(Object refreshNullObj, Object refreshReturnVal, bool isCancelled, Exception exp)
            {
                // A cancel returns before the error check, so a cancelled run shows no error even
                // if one was set.
                if(isCancelled)
                    return;
                if (exp != null)
                {
                    ExceptionHandler.HandleException(SCMUILibraryResources.REFRESH_REMOTE_CHANGES, SCMUILibraryResources.REFRESH_REMOTE_CHANGES_ERROR, exp);
                }
            });
        }

        /// <summary>
        /// Unlike RefreshSandboxChanges, this has no guard against a null or empty sandbox. All 100
        /// units go to the sync-view refresh.
        /// </summary>
        public static void RefreshRemoteChanges(string sandbox, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESH_REMOTE_CHANGES_INPROG, 100);
                FilesystemClient client = FilesystemClient.DefaultInstance;
                client.GetRefreshSyncView(sandbox, new SubProgressMonitor(monitor, 100));
            }
            finally {
                monitor.Done();
            }

        }

        public static void RefreshSandboxAndRemoteChangesWithProgress(DependencyObject w, string sandbox) {
            // Only null stops here. An empty string passes on, and the local refresh then returns
            // without work.
            if (sandbox == null)
                return;

            string dialogTitle = IsBasicModeOfOperation() ? SCMUILibraryResources.REFRESH_WORKAREA : SCMUILibraryResources.REFRESH_SANDBOX;
           
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(w, dialogTitle);
            // The runner's result type carries the top-level folder list from the run delegate to
            // the completion delegate.
            OperationRunner<object, IList<string>> operationRunner = new OperationRunner<object, IList<string>>(dialog) { IsBlocking = true, CanCancel = true };
            operationRunner.Run(delegate(Object refreshNullObj, IProgressMonitor refreshMonitor) {
                try {
                    refreshMonitor = ProgressMonitorUtil.BeginWork(refreshMonitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                    // Only 50 of the 100 units are given to the local refresh, and the rest stay
                    // unused until Done.
                    RefreshSandboxChanges(sandbox, new SubProgressMonitor(refreshMonitor, 50));
                    // The folder list is computed after the local refresh and becomes the
                    // completion delegate's topLevelFolders argument.
                    return SandboxUtil.GetTopLevelFoldersInTheSandbox(sandbox);
                }
                finally {
                    refreshMonitor.Done();
                }

            }, null, delegate(Object refreshNullObj, IList<string> topLevelFolders, bool refreshIsCancelled, Exception refreshError) {
                if (refreshIsCancelled)
                    return;

                if (refreshError != null) {
                    ExceptionHandler.Handle(dialogTitle, SCMUILibraryResources.REFRESH_ERROR, refreshError);
                    // After an error, the remote step is skipped.
                    return;

                }

                // A sandbox with no top-level folders ends here. For example, a count of 0 means
                // no login and no remote refresh.
                if (topLevelFolders.Count == 0)
                    return;

                // The remote refresh is passed as a ThreadStart, so it runs as the callback of the
                // login operation over these folders, not directly.
                FilesystemUtil.DoLoginOperation(sandbox, topLevelFolders, SCMUILibraryResources.REFRESH_REMOTE_CHANGES, (System.Threading.ThreadStart)delegate() {
                    RefreshRemoteChangesWithProgress(sandbox);
                },
                false);

            });
        }

        public static void DisconnectSandbox(string sandbox) {
            string dialogTitle = IsBasicModeOfOperation() ? SCMUILibraryResources.DISCONNECT_WORKAREA : SCMUILibraryResources.DISCONNECT_SANDBOX;
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, dialogTitle);
            // Unlike the other dialogs here, IsBlocking and CanCancel are left at the runner's
            // defaults.
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(dialog);
            operationRunner.Run(delegate(object nullParm, IProgressMonitor disconnectMonitor) {
                string message = IsBasicModeOfOperation() ? SCMUILibraryResources.DISCONNECTING_WORKAREA : SCMUILibraryResources.DISCONNECTING_SANDBOX;
                disconnectMonitor = ProgressMonitorUtil.BeginWork(disconnectMonitor, message, 100);
                try {
                    // All 100 units go to unsetting the copy file area, and Done in the finally
                    // block closes the monitor even if the unset throws.
                    SyncCache.Instance.UnsetCurrentCopyFileArea(new SubProgressMonitor(disconnectMonitor, 100));
                    return null;
                }
                finally {
                    disconnectMonitor.Done();
                }
            }, null, delegate(object nullParm, object nullResult, bool disconnectCancelled, Exception disconnectError) {
                if (disconnectCancelled)
                    return;

                if (disconnectError != null) {
                    string message = IsBasicModeOfOperation() ? SCMUILibraryResources.DISCONNECT_WORKAREA_ERROR : SCMUILibraryResources.DISCONNECT_SANDBOX_ERROR;
                    ExceptionHandler.Handle(dialogTitle, message, disconnectError);
                }
            });
            return;
        }

        /// <summary>
        /// Chooses between work-area and sandbox wording; it is read again each time, so the
        /// wording follows the current mode.
        /// </summary>
        private static bool IsBasicModeOfOperation() {
            return ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic);
        }

    }

}
