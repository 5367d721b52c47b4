/*
 * Lets the user pick a sandbox and switch the client to it. SetASandbox shows NewSandboxDialog,
 * and ChooseASandbox stores the accepted path in chosenSandbox. The method then asks the current
 * sandbox helper whether the switch is allowed. If the choice differs from the current sandbox, it
 * runs RunOperation and then RunCompleted through a blocking operation runner with a progress
 * dialog. The chosenSandbox and closeFileAreasAndSolution fields carry state from SetASandbox into
 * those two callbacks, so both must be set before Run is called. Titles and messages use work-area
 * wording in BASIC mode and sandbox wording otherwise.
 */
using System;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.dialogs;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.ui.util
{
    public class NewSandboxUtil
    {
        /// <summary>
        /// Owner for the dialogs and for the helper's can-switch check.
        /// </summary>
        private readonly DependencyObject parent;
		/// <summary>
		/// Set to true when a sandbox is already current, and passed to SwitchSandbox on each
		/// attempt.
		/// </summary>
		private bool closeFileAreasAndSolution;
		private String chosenSandbox;
        /// <summary>
        /// Initial path offered in the dialog; the one-argument constructor sets it to null.
        /// </summary>
        private readonly String _givenSandbox;

        public NewSandboxUtil(DependencyObject parent) : this(parent, null)
        {
        }

        public NewSandboxUtil(DependencyObject parent, String sandboxPath)
        {
            this.parent = parent;
            _givenSandbox = sandboxPath;
        }

        /// <summary>
        /// Returns chosenSandbox. If no dialog on this instance has ever been accepted, this is
        /// null.
        /// </summary>
        public String SetASandbox()
        {
            Boolean chosen = ChooseASandbox();
            Boolean isNewSandbox = false;

            if (chosen)
            {
                String currentSandbox = SyncCache.Instance.GetCopyFileArea();
                var canSwitchDelegate = FilesystemClientUIEnvironment.CurrentSandboxHelper;
                // If the helper refuses the switch, the chosen path is still returned, but nothing
                // is switched.
                if (!canSwitchDelegate.CanSwitchSandbox(parent, currentSandbox, chosenSandbox))
                {
                    return chosenSandbox;
                }

                // The comparison ignores case. For example, a current "C:\Box" and a chosen
                // "c:\box" count as the same sandbox, so no operation runs. A null current sandbox
                // makes any choice new.
                if (currentSandbox == null || !String.Equals(currentSandbox, chosenSandbox, StringComparison.OrdinalIgnoreCase))
                {
                    isNewSandbox = true;
                }

                if (currentSandbox != null)
                {
                    closeFileAreasAndSolution = true;
                }

                if (isNewSandbox)
                {
                    string operationName = IsBasicModeOfOperation() ? FilesystemUILibraryResources.SET_WORKAREA_DIALOG_TITLE
                        : FilesystemUILibraryResources.SET_SANDBOX_DIALOG_TITLE;
                    OperationRunner<object, object> operation = new OperationRunner<object, object>(new ProgressMonitorDialog(parent, operationName));
                    operation.IsBlocking = true;
                    operation.Run(RunOperation, null, RunCompleted);
                }
            }

            return chosenSandbox;
        }

        private bool ChooseASandbox()
        {
            NewSandboxDialog dialog = new NewSandboxDialog(parent, _givenSandbox);

            WPFUtil.ShowModalDialog(dialog);

            // DialogResult is nullable, so only an explicit true counts as a choice.
            if (true == dialog.DialogResult)
            {
                chosenSandbox = dialog.SelectedPath;
                return true;
            }
            else
            {
                return false;
            }
        }

        protected object RunOperation(object arg, IProgressMonitor monitor)
        {
            try
            {
                string operationName = IsBasicModeOfOperation() ? FilesystemUILibraryResources.SET_WORKAREA_MESSAGE
                        : FilesystemUILibraryResources.SET_SANDBOX_MESSAGE;
                // Starts 100 units of work, labelled with the chosen path.
                monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(operationName, chosenSandbox), 100);

                FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandbox(chosenSandbox, closeFileAreasAndSolution, monitor);
                return null;
            }
            catch (TeamRepositoryException)
            {
                // TeamRepositoryException and FSDaemonConnectionException pass through unchanged.
                // A TargetInvocationException triggers one retry of the same switch; a failure on
                // the retry is only traced, and the method still returns normally.
                throw;
            }
            catch (TargetInvocationException e)
            {
                RTCTrace.Msg(TraceLevel.Error, "error is " + e);
                try
                {
                    FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandbox(chosenSandbox, closeFileAreasAndSolution, monitor);
                }
                catch (Exception)
                {
                    RTCTrace.Msg(TraceLevel.Error, "error on retry new sandbox is " + e);
                }
                return null;
            }
            catch (FSDaemonConnectionException)
            {
                throw;
            }
            catch (Exception error)
            {
                // Any other exception is wrapped in a CoreException with an error status, which
                // RunCompleted reports to the user.
                string operationName = IsBasicModeOfOperation() ? FilesystemUILibraryResources.Error_Setting_WorkArea : FilesystemUILibraryResources.Error_Setting_Sandbox;
                throw new CoreException(new Status(Severity.Error, operationName), error);
            }
            finally
            {
                // Runs on every exit, including rethrows, so the monitor is always finished.
                monitor.Done();
            }
        }

        protected void RunCompleted(object arg, object result, Boolean isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }
            // Only these two exception types produce a user-facing dialog. Any other error, such
            // as a passed-through TeamRepositoryException, is only traced, and
            // SwitchSandboxCompleted is still called, as it is when there is no error.
            if ((error is CoreException) || (error is FSDaemonConnectionException))
            {
                string setErrorTitle = IsBasicModeOfOperation() ? FilesystemUILibraryResources.SET_WORKAREA_FAILED_TITLE
                    : FilesystemUILibraryResources.SET_SANDBOX_FAILED_TITLE;
                ExceptionHandler.Handle(setErrorTitle, error.Message, error);
            }
            else
            {
                if (error != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, error);
                }

                FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandboxCompleted(chosenSandbox);
            }
        }

        private bool IsBasicModeOfOperation()
        {
            return ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.BASIC);
        }
    }
}
