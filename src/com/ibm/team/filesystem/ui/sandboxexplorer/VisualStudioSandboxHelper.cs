/*
 * Connects the sandbox explorer's sandbox actions to Visual Studio. Each Can method asks the user
 * through a dialog and returns the answer, and the matching action method then does the work under
 * a progress monitor. Switching runs CanSwitchSandbox, then SwitchSandbox, then
 * SwitchSandboxCompleted, and deleting runs CanDeleteSandbox, whose closeAll output feeds
 * DeleteSandbox. The solution directory reported by ScmUtil decides both the dialog wording and
 * whether the open solution and file areas are closed or the sandbox is only unset.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    using System;
    using System.IO;
    using System.Windows;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.ui.resources;
    using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.scm.common.preferences;

    public class VisualStudioSandboxHelper : ISandboxHelper
    {
        public bool CanSwitchSandbox(DependencyObject parent, string currentSandbox, string newSandbox)
        {
            // No prompt is shown when there is no current sandbox or when the new path equals it
            // ignoring case, e.g. C:\Work and c:\work count as the same sandbox, so the switch
            // goes ahead silently.
            if ((currentSandbox != null) && !string.Equals(currentSandbox, newSandbox, StringComparison.OrdinalIgnoreCase))
            {
                // Only an empty solution directory selects the cfa wording; any other value, null
                // included, selects the general disconnect wording.
                string message = (ScmUtil.GetSolutionDirectory() == string.Empty) ? SandboxExplorerResources.Disonnect_cfa_dialog_message : SandboxExplorerResources.Disconnect_dialog_message;
                MessageBoxResult result = MessageDialog.OkCancel(parent, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE, message, MessageBoxResult.Cancel);
                // Cancel is the default button, and any result other than OK refuses the switch.
                if (result != MessageBoxResult.OK)
                {
                    return false;
                }
            }

            return true;
        }

        public void SwitchSandbox(string sandbox, bool closeAll, IProgressMonitor monitor)
        {
            try
            {
                // The monitor is replaced by one of 100 units; the sub-monitors below take 20, 50
                // and 2 of them, so 72 units are used when closeAll is set and 52 otherwise.
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.SET_SANDBOX_MESSAGE, sandbox), 100);
                if (closeAll)
                {
                    SandboxUtil_VS.CloseFileAreasAndSolution(new SubProgressMonitor(monitor, 20), SandboxExplorerResources.Operation_disconnecting_sandbox);
                }

                // The sandbox folder and any missing parents are created before the client is
                // pointed at it; a folder that already exists is left as it is.
                Directory.CreateDirectory(sandbox);
                FilesystemClient.DefaultInstance.SetSandboxPath(sandbox, new SubProgressMonitor(monitor, 50));
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                // Done runs in finally so the monitor is finished even when a step throws; the
                // exception still propagates to the caller.
                monitor.Done();
            }
        }

        public void SwitchSandboxCompleted(string sandbox)
        {
            // The prompt is gated by a user preference, and Yes is the default answer.
            if (ScmPreferences.Instance.PromptUserForSolutionOpen)
            {
                string title = SandboxExplorerResources.OPEN_SOLUTION_PROJECT_TITLE;
                string message = SandboxExplorerResources.open_multiple_solution_dialog_message;
                MessageBoxResult result = MessageDialog.YesNo(title, message, MessageBoxResult.Yes);
                if (result == MessageBoxResult.Yes)
                {
                    ScmUtil.OpenSolutionAndProjectDialog(sandbox);
                }
            }
        }

        public bool CanDeleteSandbox(DependencyObject parent, out bool closeAll)
        {
            closeAll = false;
            string message = (ScmUtil.GetSolutionDirectory() == string.Empty) ? SandboxExplorerResources.Remove_cfa_dialog_message : SandboxExplorerResources.Remove_dialog_message;
            MessageBoxResult result = MessageDialog.OkCancel(parent, SandboxExplorerResources.REMOVE_SANDBOX_DIALOG_TITLE, message, MessageBoxResult.Cancel);
            if (result != MessageBoxResult.OK)
            {
                return false;
            }

            // closeAll is set only for a non-empty solution directory; it tells DeleteSandbox to
            // close the file areas and solution instead of only unsetting the sandbox.
            if (!string.IsNullOrEmpty(ScmUtil.GetSolutionDirectory()))
            {
                closeAll = true;
            }

            return true;
        }

        public void DeleteSandbox(bool closeAll, IProgressMonitor monitor)
        {
            try
            {
                // Either branch takes 20 of the 100 units.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.Operation_disconnecting_sandbox, 100);
                if (closeAll)
                {
                    SandboxUtil_VS.CloseFileAreasAndSolution(new SubProgressMonitor(monitor, 20), SandboxExplorerResources.Operation_disconnecting_sandbox);
                }
                else
                {
                    SandboxUtil.UnsetSandbox(new SubProgressMonitor(monitor, 20), SandboxExplorerResources.Operation_disconnecting_sandbox);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Cancel is the default. The message tells whether the open solution is closed too.
        /// </summary>
        public bool CanDisconnectSandbox(DependencyObject parent)
        {
            string message = (ScmUtil.GetSolutionDirectory() == string.Empty) ? SandboxExplorerResources.Disonnect_cfa_dialog_message : SandboxExplorerResources.Disconnect_dialog_message;
            return MessageDialog.OkCancel(parent, FilesystemUILibraryResources.UNSET_SANDBOX_DIALOG_TITLE, message, MessageBoxResult.Cancel) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Disconnects the sandbox; an open solution is closed with it.
        /// </summary>
        public void UnsetSandbox(IProgressMonitor monitor)
        {
            // Delegates to DeleteSandbox: a non-empty solution directory takes the
            // close-everything branch, otherwise the sandbox is only unset.
            DeleteSandbox(!string.IsNullOrEmpty(ScmUtil.GetSolutionDirectory()), monitor);
        }
    }
}
