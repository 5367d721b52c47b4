using com.ibm.team.explorer.notification.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;

using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.threading;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using AboutHelpApplication;
using System.Diagnostics;


namespace com.ibm.team.explorer.notification {
    /// <summary>
    /// Entrypoint and initialization of the WinRTC shell extension
    /// </summary>
    public class ShellNotificationHandler : INotificationProvider {

        private static ShellNotificationHandler _instance;
        private ShellNotificationData _notificationData;
        private RTCNotify _notifier;


        /// <summary>
        /// Order matters: the data object exists before the icon that receives it, and the icon is
        /// created synchronously before the event subscriptions, whose handlers call _notifier.
        /// </summary>
        private ShellNotificationHandler()
            :base() {

            _notificationData = new ShellNotificationData();

            CreateRTCNotifyIcon();

            CreateStartupDialog();

            RTCTrace.Msg(TraceLevel.Error, "ShellNotificationHandler : Registering with Repository events");
            TeamRepositoryEventMediator.DefaultInstance.RepositoryLoggedIn += RepositoryLoggedIn;
            TeamRepositoryEventMediator.DefaultInstance.RepositoryLoggedOut += RepositoryLoggedOut;
            RTCTrace.Msg(TraceLevel.Error, "ShellNotificationHandler : Done registering with Repository events");

            RTCTrace.Msg(TraceLevel.Error, "ShellNotificationHandler : Registering with Filesystem Events");
            FilesystemEventMediator.DefaultInstance.SandboxConnected += SandboxConnected;
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += SandboxDisconnected;
            RTCTrace.Msg(TraceLevel.Error, "ShellNotificationHandler : Done registering with Filesystem Events");
        }


        // This will create the necessary startup notifications that would normally be provided by the ExplorerApplication
        private static void CreateStartupDialog() {
            // Non-blocking and not cancellable, so the constructor returns without waiting for the
            // dialog; the hidden viewer shows no progress.
            HiddenProgressViewer viewer = new HiddenProgressViewer();
            OperationRunner<object, object> runner = new OperationRunner<object, object>(viewer);
            runner.IsBlocking = false;
            runner.CanCancel = false;

            runner.Run(
                // Operation to be run
                delegate(object inparms, IProgressMonitor monitor) {
                    // Wait for while for the Eclispe platform to completely start
                    // The notifications are getting lost because of a timing issue between when they were registered in the Eclipse plugin. 
                    System.Threading.Thread.Sleep(1000);

                    // The dialog is built on the EXPLORER UI thread; errors there are traced
                    // instead of propagating on that thread.
                    UIOperation operation = new UIOperation(
                                                    delegate(DependencyObject shell) {
                                                        try {
                                                            StartupDialog startupDialog = new StartupDialog();
                                                            startupDialog.Show();
                                                        }
                                                        catch (Exception e) {
                                                            RTCTrace.Exception(e);
                                                        }
                                                    });

                    // Posted asynchronously, so the background operation ends without waiting for
                    // the dialog.
                    UIThreadManager.DefaultInstance.RunAsyncOperationInUIThread(ThreadKeys.EXPLORER, operation, new SubProgressMonitor(monitor, 100));

                    return inparms;
                },
                new Object(), // in parameter
                // Operation to be called when the operation finishes
                delegate(object inparm, object outparm, bool isCancelled, Exception exp) {
                    // Completion only traces a failure of the background delegate; nothing depends
                    // on its result.
                    if (exp != null) {
                        RTCTrace.Exception(exp);
                    }
                }
            );
        }


        /// <summary>
        /// Create and initialize the RTCNotify dialog 
        /// </summary>
        private void CreateRTCNotifyIcon() {
            // Runs synchronously on the desktop shell thread, so _notifier is set before the
            // constructor continues.
            UIOperation createNotify = new UIOperation(
                delegate(DependencyObject shell) {
                        try {
                            _notifier = new RTCNotify(_notificationData);

                            // Must follow the assignment of _notifier, which it updates.
                            InitializeRepositoryInformation();

                            // The sandbox is taken only when one is current and has a non-empty
                            // display name; otherwise it stays unset until a SandboxConnected
                            // event.
                            if (SyncCache.Instance.CurrentSandbox != null && !string.IsNullOrEmpty(SyncCache.Instance.CurrentSandbox.DisplayName)) {
                                _notificationData.SetSandbox(SyncCache.Instance.CurrentSandbox);
                            }

                            _notifier.Activate();
                            _notifier.Hide();

                        } catch (Exception e) {
                                RTCTrace.Msg(TraceLevel.Error, "ShellNotificationHandler: Error creating tray icon " + e);
                        }
                }
            );

            // This needs to be run by the desktop shell thread
            UIThreadManager.DefaultInstance.RunSyncOperationInUIThread(ThreadKeys.DESKTOPSHELL, createNotify, new NullProgressMonitor());
        }

        static readonly object LockObj = new object();
        public static ShellNotificationHandler DefaultInstance {
            get {
                // The check and the construction both happen under LockObj, so only one instance
                // is built; the constructor, including its wait on the desktop shell thread, runs
                // while the lock is held.
                lock (LockObj) {
                    if (_instance == null) {
                        if (_instance == null) {
                            _instance = new ShellNotificationHandler();
                        }
                    }
                    return _instance;
                }
            }
        }
              
        #region Listen to Filesystem events for processing sandbox connected and disconnected events.

        /// <summary>
        /// Any disconnect clears the sandbox, whichever sandbox the event names.
        /// </summary>
        private void SandboxDisconnected(object sender, SandboxEventArgs e) {
            _notificationData.SetSandbox(null);
        }

        private void SandboxConnected(object sender, SandboxEventArgs e) {
            _notificationData.SetSandbox(e.sandbox);
        }

        #endregion
        #region Handle Repository events to intialize and cleanup as RTCNotify icon as necessary.

        /// <summary>
        /// Initialize the repository information with which repositories the user is currently logged into.
        /// </summary>
        private void InitializeRepositoryInformation() {
            RTCTrace.Msg(TraceLevel.Error, "RTCShellNotificationHandler : Initializing Repository Information");

            _notificationData.InitializeRepositoryInformation();
            _notifier.RecalculateNotifyTooltip();

            RTCTrace.Msg(TraceLevel.Error, "RTCShellNotificationHandler : Done initializing Repository Information");
        }

        /// <summary>
        /// Repository logged in event handler. 
        /// Adds repository to the list of logged in repositories and updated RTCNotify.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e) {
            RTCTrace.Msg(TraceLevel.Info, "ShellNotificationHandler: Entering RepositoryLoggedIn event handler");

            // Every login or logout updates the data first and then recomputes the tooltip from
            // it.
            _notificationData.AddRepository(e.repository);
            _notifier.RecalculateNotifyTooltip();
            RTCTrace.Msg(TraceLevel.Info, "ShellNotificationHandler: Exiting RepositoryLoggedIn event handler");
        }

        /// <summary>
        /// Repository logged out event handler. 
        /// Removes repository from the list of logged in repositories and updated RTCNotify.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RepositoryLoggedOut(object sender, RepositoryOperationEventArgs e) {
            RTCTrace.Msg(TraceLevel.Info, "ShellNotificationHandler: Entering RepositoryLoggedOut event handler");

            _notificationData.RemoveRepository(e.repository);
            _notifier.RecalculateNotifyTooltip();

            RTCTrace.Msg(TraceLevel.Info, "ShellNotificationHandler: Exiting RepositoryLoggedOut event handler");
        }

        #endregion
        #region Process notification events from other products.

        /// <summary>
        /// Notify user with a notification on the RTCShell
        /// </summary>
        /// <param name="data">Notification object.</param>
        public void SetNotification(NotificationData data) {
            // Uses _notifier directly, so it depends on the icon having been created.
            _notifier.ShowMessageInBallon(data);
        }

        #endregion

        /// <summary>
        /// Destructor
        /// </summary>
        ~ShellNotificationHandler() 
        {
            // Only writes a trace; nothing is unsubscribed or released here.
            RTCTrace.Msg(TraceLevel.Info, "~ShellNotificationHandler: Disposing the icon");
        }
    }
}
