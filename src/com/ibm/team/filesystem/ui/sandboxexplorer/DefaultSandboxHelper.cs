/*
 * Confirms sandbox switches, removals and disconnects with OK/Cancel dialogs, then carries them
 * out through the filesystem client, the sync cache and the sandbox utilities. Each dialog's title
 * and text come from the work-area resources in basic mode and from the sandbox resources
 * otherwise. Long operations wrap the caller's progress monitor in a 100-unit task and call Done
 * in a finally block, so it runs even when a step throws.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    using System;
    using System.Windows;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.common.preferences;
    using com.ibm.team.filesystem.ui.resources;
    using com.ibm.team.foundation.core.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;

    // default implementation of ISandboxHelper
    class DefaultSandboxHelper : ISandboxHelper
    {
        public bool CanSwitchSandbox(DependencyObject parent, string currentSandbox, string newSandbox)
        {
            // A dialog appears only when a sandbox is already set and the new path differs from it
            // ignoring case; with no current sandbox, or with C:\Work against c:\work, the method
            // returns true at once.
            if ((currentSandbox != null) && !string.Equals(currentSandbox, newSandbox, StringComparison.OrdinalIgnoreCase))
            {
                var title = IsBasicModeOfOperation() ? FilesystemUILibraryResources.SET_WORKAREA_DIALOG_TITLE : FilesystemUILibraryResources.SET_SANDBOX_DIALOG_TITLE;
                var msg = IsBasicModeOfOperation() ? FilesystemUILibraryResources.Disconnect_Workarea_message : FilesystemUILibraryResources.Disconnect_dialog_message;
                // Cancel is the default button, so any answer other than OK keeps the current
                // sandbox.
                if (MessageDialog.OkCancel(parent, title, msg, MessageBoxResult.Cancel) != MessageBoxResult.OK)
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
                var msg = IsBasicModeOfOperation() ? FilesystemUILibraryResources.SET_WORKAREA_MESSAGE : FilesystemUILibraryResources.SET_SANDBOX_MESSAGE;
                // The monitor returned here is used from now on, both for the sub-monitors and in
                // the finally block.
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(msg, sandbox), 100);
                // create the local root area if it doesn't exist
                System.IO.Directory.CreateDirectory(sandbox);

                // The client path change takes 50 of the 100 units and the cache update takes 2,
                // so the bar reaches 52 before Done closes it.
                FilesystemClient.DefaultInstance.SetSandboxPath(sandbox, new SubProgressMonitor(monitor, 50));
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
        }

        public void SwitchSandboxCompleted(string sandbox)
        {
            // Sandbox history is saved only after a switch has completed.
            SandboxHistoryPersistenceManager.DefaultInstance.Save();
        }

        public bool CanDeleteSandbox(DependencyObject parent, out bool closeAll)
        {
            // closeAll always comes back false; the result is true only when the user picks OK.
            closeAll = false;

            var title = IsBasicModeOfOperation() ? FilesystemUILibraryResources.REMOVE_WORKAREA_DIALOG_TITLE : FilesystemUILibraryResources.REMOVE_SANDBOX_DIALOG_TITLE;
            var msg = IsBasicModeOfOperation() ? FilesystemUILibraryResources.Remove_workarea_dialog_message : FilesystemUILibraryResources.Remove_cfa_dialog_message;
            if (MessageDialog.OkCancel(parent, title, msg, MessageBoxResult.Cancel) != MessageBoxResult.OK)
            {
                return false;
            }
            return true;
        }

        public bool CanDisconnectSandbox(DependencyObject parent)
        {
            var title = IsBasicModeOfOperation() ? FilesystemUILibraryResources.UNSET_WORKAREA_DIALOG_TITLE : FilesystemUILibraryResources.UNSET_SANDBOX_DIALOG_TITLE;
            var msg = IsBasicModeOfOperation() ? FilesystemUILibraryResources.Unset_workarea_dialog_message : FilesystemUILibraryResources.Unset_sandbox_dialog_message;
            return MessageDialog.OkCancel(parent, title, msg, MessageBoxResult.Cancel) == MessageBoxResult.OK;
        }

        public void DeleteSandbox(bool closeAll, IProgressMonitor monitor)
        {
            // Deleting performs the same disconnect as UnsetSandbox, with the same progress
            // reporting.
            UnsetSandbox(monitor);
        }

        public void UnsetSandbox(IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.Operation_disconnecting_sandbox, 100);
                // All 100 units go to SandboxUtil.UnsetSandbox, which also receives the operation
                // label.
                SandboxUtil.UnsetSandbox(new SubProgressMonitor(monitor, 100),
                                         FilesystemUILibraryResources.Operation_disconnecting_sandbox);
            }
            finally
            {
                monitor.Done();
            }
        }

        private bool IsBasicModeOfOperation()
        {
            return ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.BasicMode);
        }
    }

}
