/*
 * Asks the user to confirm a switch between the basic and advanced shell modes and, if they agree,
 * applies it in the background behind progress dialogs. On confirmation the new mode is first
 * recorded through the preferences manager. An outer non-blocking operation then hands a deferred
 * UI operation to the UI thread manager. That operation opens its own progress dialog and raises
 * the mode-change event. Errors from the inner run are only traced, while errors from the outer
 * run are shown to the user in a dialog.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.explorer.admin.resources;
using com.ibm.team.explorer.scm;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.explorer.admin
{
    public class ControlPanelViewUtils
    {
        /// <summary>
        /// Does nothing unless the user answers Yes. Both operations it starts are non-blocking and
        /// cannot be cancelled, so the method returns before the mode change has finished.
        /// </summary>
        public static void SwitchMode(DependencyObject parent)
        {
            // rhs holds the label of the current mode and str2 the label of the mode being
            // switched to; in basic mode they read basic and advanced.
            string rhs = ScmWinExplorerUtils.IsBasicMode() ? WinExplorerConsoleResources.RTC_Mode_Basic : WinExplorerConsoleResources.RTC_Mode_Advance;
            string str2 = ScmWinExplorerUtils.IsBasicMode() ? WinExplorerConsoleResources.RTC_Mode_Advance : WinExplorerConsoleResources.RTC_Mode_Basic;
            // No is the default button, so a user who just confirms the default leaves the mode
            // unchanged.
            if (com.ibm.team.foundation.ui.MessageDialog.YesNo(WinExplorerConsoleResources.Switch_RTC_Mode, string.Format(WinExplorerConsoleResources.Swich_Mode_Message1, rhs, str2), MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The argument is the opposite of the mode read just before the call, so this
                // records the target mode before any listener is told about the change.
                RTCShellPreferencesManager.DefaultInstance.HandleShellModeSwitch(!ScmWinExplorerUtils.IsBasicMode());
                // Only defined here; it runs later, when the thread manager invokes it with the
                // dependency object it supplies.
                com.ibm.team.foundation.ui.explorer.threading.UIOperation opr = delegate(DependencyObject w) {
                    // This second progress dialog is owned by the object the thread manager passes
                    // in.
                    OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(new ProgressMonitorDialog(w, WinExplorerConsoleResources.Switch_RTC_Mode)) { IsBlocking = false, CanCancel = false };
                    operationRunner.Run(delegate (object inparms, IProgressMonitor monitor)
                    {
                        try
                        {
                            // monitor is replaced with the one BeginWork returns, so the finally
                            // block calls Done on that returned monitor.
                            monitor = ProgressMonitorUtil.BeginWork(monitor, WinExplorerConsoleResources.Switching_RTC_Mode, 100);
                            // All 100 work units are handed to the mode-change listeners through
                            // the sub-monitor.
                            ShellModeEventsMediator.DefaultInstance.OnModeChange(new SubProgressMonitor(monitor, 100));
                            return inparms;
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }, new object(), delegate(object inparms, object outparms, bool isCancelled, Exception exp)
                    {
                        // Failures in the mode-change event are traced but never shown to the
                        // user.
                        if (exp != null)
                        {
                            RTCTrace.Exception(exp);
                        }
                    });
                };
                // The outer dialog has no owner element; it is also used later to reach a
                // dispatcher for the error dialog.
                ProgressMonitorDialog viewer = new ProgressMonitorDialog((DependencyObject)null, WinExplorerConsoleResources.Switch_RTC_Mode);
                new OperationRunner<object, object>(viewer) { IsBlocking = false, CanCancel = false }.Run(delegate (object inparms, IProgressMonitor monitor)
                {
                    try
                    {
                        // Unlike the inner operation, the monitor returned here is discarded, and
                        // Done is called on the original monitor.
                        ProgressMonitorUtil.BeginWork(monitor, UiUtilsCommonResources.Operation_in_progress, 100);
                        // Queues opr with the thread manager under the BackgroundThread key and
                        // passes it the 100-unit sub-monitor.
                        com.ibm.team.foundation.ui.explorer.threading.UIThreadManager.DefaultInstance.RunAsyncOperationInUIThread(com.ibm.team.foundation.ui.explorer.threading.ThreadKey.BackgroundThread, opr, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                    return inparms;
                }, new object(), delegate(object inparm, object outparm, bool isCancelled, Exception e)
                {
                    if (!isCancelled)
                    {
                        if (e != null)
                        {
                            // The error dialog is posted to the outer progress dialog's dispatcher
                            // rather than shown directly from the completion callback.
                            viewer.Dispatcher.BeginInvoke(new ThreadStart(delegate
                            {
                                ExceptionHandler.HandleException(WinExplorerConsoleResources.Switch_RTC_Mode, WinExplorerConsoleResources.ErrorSwitchingMode, e);
                            }));
                        }
                    }
                });
            }
        }
    }
}
