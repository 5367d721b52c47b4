/*
 * Switches the current copy file area to the sandbox working copy that was selected when the
 * handler was built, then opens it in the sandbox explorer tool window. PerformExecute decides on
 * the UI thread whether a switch is needed and confirms any disconnect with the user. It then runs
 * RunOperation behind a progress dialog. The fields needToChangeSandbox and
 * closeFileAreasAndSolution carry those decisions into RunOperation. RunCompleted either reports
 * the failure or asks the tool window for the sandbox's user control.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
	class ExploreSandboxCommandHandler : SandboxAbstractCommandHandler
	{
		SandboxWorkingCopy sandbox;

		TreeView parent;

		private Boolean needToChangeSandbox;
		
		Boolean closeFileAreasAndSolution = false;

		public ExploreSandboxCommandHandler(TreeView parentUI) : base(parentUI, SandboxHistoryCommands.ExploreCurrentSandbox)
		{
			parent = parentUI;
			TreeItem treeItem = (TreeItem)parent.SelectedItem;

			// Only a SandboxWorkingCopy handle is kept, and the selection is read here rather than
			// at execute time.
			if (treeItem.Handle is SandboxWorkingCopy)
			{
				sandbox = treeItem.Handle as SandboxWorkingCopy;
			}
		}

		protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
		{
			String currentSandboxPath = SyncCache.Instance.GetCopyFileArea();

			// The comparison ignores case, so "C:\Sb" and "c:\sb" count as the same sandbox and
			// need no switch; a null current path always needs one.
			if (currentSandboxPath == null || !string.Equals(currentSandboxPath, sandbox.DisplayName, StringComparison.OrdinalIgnoreCase))
			{
				needToChangeSandbox = true;
			}

			// The dialog appears only when a different sandbox is active; any answer but OK
			// returns before closeFileAreasAndSolution is set or any work starts.
			if (currentSandboxPath != null && !string.Equals(currentSandboxPath, sandbox.DisplayName, StringComparison.OrdinalIgnoreCase))
			{
				string disconnectMessage = ScmUtil.GetSolutionDirectory() == string.Empty ? SandboxExplorerResources.Disonnect_cfa_dialog_message : SandboxExplorerResources.Disconnect_dialog_message;
				MessageBoxResult result = MessageDialog.OkCancel(parent, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE, disconnectMessage, MessageBoxResult.Cancel);
                if (result != MessageBoxResult.OK)
				{
					return;
				}
			}

			if (currentSandboxPath != null && needToChangeSandbox)
			{
				closeFileAreasAndSolution = true;
			}

			IProgressViewer viewer = new ProgressMonitorDialog(parent, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE);
			OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(viewer);
			runner.IsBlocking = true;
            runner.Run(RunOperation, null, RunCompleted);
		}

		protected Object RunOperation(Object arg, IProgressMonitor monitor)
		{
			if (needToChangeSandbox)
			{
				try
				{
					// Of the 100 units, sub-monitors take 20 for closing, 30 for setting the path
					// and 10 for updating the cache; when nothing is closed, only the last 40 are
					// used.
					monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.SET_SANDBOX_MESSAGE, sandbox.DisplayName), 100);

                    if (closeFileAreasAndSolution)
                    {
						SandboxUtil_VS.CloseFileAreasAndSolution(new SubProgressMonitor(monitor, 20), SandboxExplorerResources.Operation_disconnecting_sandbox);

                    }

					// CreateDirectory does nothing if the folder already exists, so this only
					// makes sure it is present before the client is pointed at it.
					Directory.CreateDirectory(sandbox.DisplayName);

                    FilesystemClient.DefaultInstance.SetSandboxPath(sandbox.DisplayName, new SubProgressMonitor(monitor, 30));

                    SandboxExplorerEventMediator.DefaultInstance.OnUserInitiatedExplore(ParentControl, sandbox.DisplayName);

					SyncCache.Instance.SetCurrentCopyFileArea(sandbox.DisplayName, new SubProgressMonitor(monitor, 10));

					return null;
				}
				catch (Exception e)
				{
					// Any failure is traced and rethrown as a CoreException with the daemon start
					// error status, keeping the original exception as its cause; finally still
					// completes the monitor.
					RTCTrace.Msg(TraceLevel.Error, "Error exploring sandbox " + e);
					throw new CoreException(new com.ibm.team.foundation.core.status.Status(com.ibm.team.foundation.core.status.Severity.ERROR, SandboxExplorerResources.Error_can_not_start_daemon), e);
				}
				finally
				{
					monitor.Done();
				}
			}

			return null;
		}

		protected void RunCompleted(Object arg, Object result, Boolean isCancelled, Exception error)
		{
			if (isCancelled || error != null)
			{
				ExceptionHandler.Handle(ParentControl, SandboxExplorerResources.EXPLORE_SANDBOX_FAILED_TITLE, ErrorMessage, error);
				return;
			}

			// The provider is looked up through the Visual Studio global service; if none is
			// returned, a successful switch opens no window.
			ISandboxToolWindowProvider provider = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SSandboxToolWindowProvider)) as ISandboxToolWindowProvider;
			if (provider != null)
			{
				SandboxExplorerToolWindow window = provider.GetSandboxExplorerToolWindow();
				window.GetSandboxExplorerUserControl(sandbox);
			}
		}

		public override string ActionTitle
		{
			get
			{
				return "ExploreCurrentSandbox";
			}
		}

		protected override string ErrorMessage
		{
			get
			{
                return string.Format(SandboxExplorerResources.EXPLORE_SANDBOX_FAILED_MESSAGE, sandbox.DisplayName);
			}
		}

	}
}
