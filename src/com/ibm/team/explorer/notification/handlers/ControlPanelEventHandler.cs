/*
 * Static handlers for control-panel events. One opens a shell control panel by a fixed identifier.
 * The other logs in to each known repository that is not yet logged in. The connect handler runs a
 * blocking, cancellable operation under a progress dialog: the worker fetches the repositories,
 * then queues the login loop through UIThreadManager. Errors are shown through the dialog's
 * dispatcher.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.threading;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;
using com.ibm.team.foundation.ui;
using com.ibm.team.explorer.notification.resources;
using com.ibm.team.explorer.notification.data;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils.interop;

namespace com.ibm.team.explorer.notification.handlers
{
    internal static class ControlPanelEventHandler {

        public static void OnOpenRTCShellEvent(object sender, EventArgs eventArgs) {
            ShellBrowserUtils.OpenShellControlPanel("{1632EAAE-5B6A-4861-AE2E-90BA389AF9BC}");
        }

        public static void OnConnectRTCShellEvent(object sender, EventArgs eventArgs) {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, RTCShellNotificationResources.CONNECT);
            var runner = new OperationRunner<object, object>(viewer);
            // These settings apply before Run. On cancel, the completion callback returns without
            // reporting anything.
            runner.IsBlocking = true;
            runner.CanCancel = true;

            runner.Run((inparm, monitor) => {
                try {
                    // Progress totals 100 units: 5 after starting, 15 more after fetching
                    // repositories, and the remaining 80 go to a sub-monitor for the logins.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, RTCShellNotificationResources.GettingRepositoryInformation, 100);
                    monitor.Worked(5);
                    IList<ITeamRepository> repos = RepositoryDataProvider.DefaultInstance.GetRepositories();
                    monitor.Worked(15);

                    // Repositories already logged in are skipped, so a repeated connect prompts
                    // only for the rest; an empty list does nothing.
                    var okClicked = new UIOperation((w) => {
                        foreach (ITeamRepository oo in repos) {
                            if (!CommonLoginUtils.IsRepoLoggedIn(oo)) {
                                CommonLoginUtils.Login(w, oo);
                            }
                        }
                    });
                    UIThreadManager.DefaultInstance.RunAsyncOperationInUIThread(ThreadKey.TK_USER, okClicked, new SubProgressMonitor(monitor, 80));
                } finally {
                    // Runs even if fetching repositories throws, so the monitor is closed before
                    // the exception leaves the worker.
                    monitor.Done();
                }
                // Returns the input object unchanged; the completion callback does not use the
                // result.
                return inparm;
            }, new object(),

            // run completed 
            (inparm, outparm, isCancelled, e) => {
                // operation was cancelled 
                if (isCancelled) {
                    return;
                } else if (e != null) {
                    // The error dialog is posted to the progress dialog's dispatcher, so it runs
                    // on that dialog's thread instead of the callback's thread.
                    viewer.Dispatcher.BeginInvoke(new ThreadStart(delegate () {
                        ExceptionHandler.HandleException(RTCShellNotificationResources.CONNECT, RTCShellNotificationResources.ERROR_CONNECTING, e);
                    }));
                }
            });
        }
    }
}
