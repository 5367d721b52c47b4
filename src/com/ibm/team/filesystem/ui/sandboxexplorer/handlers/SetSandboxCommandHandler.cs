/*
 * Makes a chosen sandbox the current one. Each constructor takes a SandboxWorkingCopy from the
 * selected tree item's Handle. PerformExecute compares that sandbox's display name with
 * SyncCache's current copy file area and asks CurrentSandboxHelper whether switching is allowed.
 * It then runs RunOperation under a blocking progress dialog, with RunCompleted as the completion
 * callback. The two flags set in PerformExecute carry its decisions into both later methods:
 * needToChangeSandbox chooses between a real switch and a reconnect event, and
 * closeFileAreasAndSolution is passed to SwitchSandbox.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    public class SetSandboxCommandHandler : CommandHandler
    {
        public SetSandboxCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
            parent = parentUI;
            // A TreeItem must be selected: with no selection tiSel is null and reading Handle
            // throws. A handle that is not a SandboxWorkingCopy leaves sandbox null, and every
            // later member reads sandbox.DisplayName.
            TreeItem tiSel = (TreeItem)parent.SelectedItem;
            if (tiSel.Handle is SandboxWorkingCopy)
            {
                sandbox = tiSel.Handle as SandboxWorkingCopy;
            }
        }

        /// <summary>
        /// Used without a tree, so parent stays null and CanSwitchSandbox and the progress dialog
        /// get a null owner.
        /// </summary>
        public SetSandboxCommandHandler(TreeItem selectedItem, ICommand command)
            : base(null, command)
        {

            TreeItem tiSel = selectedItem;
            if (tiSel.Handle is SandboxWorkingCopy)
            {
                sandbox = tiSel.Handle as SandboxWorkingCopy;
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            string currentArea = SyncCache.Instance.GetCopyFileArea();
            // The comparison ignores case, so "Sandbox" and "sandbox" count as the same area; with
            // no current area a change is always needed.
            if (currentArea == null || !string.Equals(currentArea, sandbox.DisplayName, StringComparison.OrdinalIgnoreCase))
                needToChangeSandbox = true;

            // A refusal returns before any work, so neither RunOperation nor RunCompleted runs.
            if (!FilesystemClientUIEnvironment.CurrentSandboxHelper.CanSwitchSandbox(parent, currentArea, sandbox.DisplayName))
                return;

            // Example: current area A and target B set both flags true. No current area means a
            // change with nothing to close. The same area sets neither flag, and RunCompleted then
            // only raises the reconnect event.
            if (currentArea != null && needToChangeSandbox)
                closeFileAreasAndSolution = true;

            // RunOperation receives null as its argument, and RunCompleted is called when it ends.
            new com.ibm.team.foundation.core.operationrunner.OperationRunner<object, object>(new ProgressMonitorDialog(parent, FilesystemUILibraryResources.SET_SANDBOX_DIALOG_TITLE)) { IsBlocking = true }.Run(this.RunOperation, null, this.RunCompleted);
        }

        protected object RunOperation(object arg, IProgressMonitor monitor)
        {
            // With no change needed, nothing is switched and null is returned without touching the
            // monitor.
            if (needToChangeSandbox)
            {
                try
                {
                    FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandbox(sandbox.DisplayName, closeFileAreasAndSolution, monitor);

                    return null;
                }
                catch (com.ibm.team.repository.TeamRepositoryException)
                {
                    // Repository exceptions are rethrown as they are rather than wrapped, so they
                    // are not CoreExceptions when they reach RunCompleted.
                    throw;
                }
                catch (TargetInvocationException e)
                {
                    // A TargetInvocationException is logged and the switch is tried once more. A
                    // failure on that retry is wrapped in a CoreException, which RunCompleted shows
                    // to the user.
                    RTCTrace.Msg(TraceLevel.Error, ErrorMessage + ":" + e);
                    try
                    {
                        FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandbox(sandbox.DisplayName, closeFileAreasAndSolution, monitor);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "error on retry set sandbox is " + ex);
                        throw new CoreException(new Status(Severity.ERROR, FilesystemUILibraryResources.Error_Setting_Sandbox), ex);
                    }
                }
                catch (Exception e)
                {
                    // Any other failure is wrapped in a CoreException, which RunCompleted shows to
                    // the user.
                    throw new CoreException(new Status(Severity.ERROR, FilesystemUILibraryResources.Error_Setting_Sandbox), e);
                }
                finally
                {
                    // Runs on every path out of the switch, including rethrows and the retry.
                    monitor.Done();
                }
            }
            return null;
        }

        protected void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            // Only repository and core errors stop completion. Cancellation and other errors
            // still reach SwitchSandboxCompleted.
            if (isCancelled || null != error)
            {
                // A CoreException is shown through ExceptionHandler and returns before
                // SwitchSandboxCompleted. Any other error is only traced, and a cancel with no
                // error falls straight through.
                if (error is CoreException)
                {
                    com.ibm.team.foundation.ui.ExceptionHandler.Handle(ParentControl, FilesystemUILibraryResources.SET_SANDBOX_FAILED_TITLE, this.ErrorMessage, error);
                    return;
                }
                else if (null != error)
                    RTCTrace.Msg(TraceLevel.Error, ErrorMessage + ":" + error);
            }

            // Reached after success, after cancellation, or after a non-CoreException error.
            FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandboxCompleted(sandbox.DisplayName);
            if (!needToChangeSandbox)
            {
                // The sandbox was already current, so no switch ran; a reconnect event is raised
                // for a new working copy with the same name instead.
                FilesystemEventMediator.DefaultInstance.OnSandboxReconnected(new SandboxWorkingCopy(sandbox.DisplayName));
            }
        }

        private TreeView parent;
        private SandboxWorkingCopy sandbox;

        /// <summary>
        /// Both flags start false and are only ever set to true, so once set they stay true for
        /// later executions of the same handler.
        /// </summary>
        private bool closeFileAreasAndSolution = false;
        private bool needToChangeSandbox = false;

        public override string ActionTitle
        {
            get
            {
                // A fixed identifier, not a localised string.
                return "SetCurrentSandbox";
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // Reads sandbox.DisplayName, so sandbox must be set.
                return string.Format(FilesystemUILibraryResources.SET_SANDBOX_FAILED_MESSAGE, sandbox.DisplayName);
            }
        }
    }
}
