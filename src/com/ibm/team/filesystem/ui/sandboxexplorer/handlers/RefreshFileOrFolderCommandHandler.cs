/*
 * Refreshes local changes for either the whole current sandbox or a set of selected files and
 * folders. EvaluateCanExecute disables the toolbar button while no copy file area is set.
 * PerformExecute turns the command parameter into either the isSandboxIncludedInRefresh flag or a
 * merged path list built by AddPathToRefreshList, and passes that list as an array to RunOperation
 * in the background. RunOperation refreshes through FilesystemClient, then tells the explorer to
 * reload the whole sandbox or only the refreshed folders. The flag is a field read by the
 * background operation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
	class RefreshFileOrFolderCommandHandler : SandboxAbstractCommandHandler
	{

		String sandbox;

		/// <summary>
		/// Set in PerformExecute and read by RunOperation; when true, the path list is ignored and
		/// everything is refreshed.
		/// </summary>
		Boolean isSandboxIncludedInRefresh;

        private TreeView parentTreeView;

		public RefreshFileOrFolderCommandHandler(TreeView parentUI) : base(parentUI, SandboxExplorerCommands.Refresh)
		{
			sandbox = SyncCache.Instance.GetCopyFileArea();
            this.parentTreeView = parentUI;
		}

        protected override Boolean EvaluateCanExecute(Object sender, System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            Object parameter = args.Parameter;
            // Only the button source is gated; every other parameter is always allowed to execute.
            if (parameter != null && parameter is CommandSource && (CommandSource)parameter == CommandSource.BUTTON)
            {
                // Only execute if the button is clicked and a singleCFA is set
                String sandbox = SyncCache.Instance.GetCopyFileArea();
                if (string.IsNullOrEmpty(sandbox))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Called to excute the command. If source is Button then the
        /// selected sandbox is refreshed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Object parameter = e.Parameter;
            // Re-read on each execution, so RunOperation, the mediator calls and ErrorMessage use
            // the copy file area current at that moment instead of the one from construction.
            sandbox = SyncCache.Instance.GetCopyFileArea();
            isSandboxIncludedInRefresh = false;

            List<String> resourcesToRefresh = new List<string>();
            if (parameter != null && parameter is CommandSource && (CommandSource)parameter == CommandSource.BUTTON)
            {
                // This flag is reset at the start of each execution, so only this refresh
                // covers the whole sandbox.
                isSandboxIncludedInRefresh = true;
            }
            else if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                List<Object> selectedObjects = treeView.GetSelectedItems();


                foreach (object obj in selectedObjects)
                {
                    if (obj is SandboxTreeItem)
                    {
                        SandboxTreeItem item = obj as SandboxTreeItem;
                        Object handle = item.Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            FileSystemInfo itemFileSystemInfo = wrapper.Handle;
                            String fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);

                            // Selecting the sandbox root widens the refresh to the whole sandbox,
                            // and the loop stops because no further path matters; RunOperation
                            // discards any paths gathered before this point.
                            if (string.Equals(sandbox, fileOrFolderFullName, StringComparison.OrdinalIgnoreCase))
                            {
                                isSandboxIncludedInRefresh = true;
                                break;
                            }
                            else
                            {
                                AddPathToRefreshList(ref resourcesToRefresh, fileOrFolderFullName);
                            }
                        }
                    }
                }
            }

            IProgressViewer viewer = new ProgressMonitorDialog(ParentControl, ActionTitle);
            OperationRunner<string[], Object> runner = new OperationRunner<string[], Object>(viewer);
            runner.Run(RunOperation, resourcesToRefresh.ToArray(), RunCompleted);
        }

        /// <summary>
        /// Merges a path into the list while avoiding nested duplicates, using case-insensitive
        /// ancestor tests. For example, with the list ["C:\a\b"] and path "C:\a", the result is
        /// ["C:\a"]. With the list ["C:\a"] and path "C:\a\b", the result stays ["C:\a"].
        /// </summary>
        private void AddPathToRefreshList(ref List<String> refreshList, String path)
        {
            int count = 0;
            Boolean parentCheck = false;
            List<String> refreshListCopy = new List<string>();

            foreach (String refreshedPath in refreshList)
            {
                // An existing entry lies under the new path, so the new path is treated as its
                // ancestor. It is added only once, and the existing entry is dropped.
                if (ResilientPath.IsSameOrChildOf(refreshedPath, path))
                {
                    if (!parentCheck)
                    {
                        parentCheck = true;
                        refreshListCopy.Add(path);
                    }
                }
                else
                {

                    // The new path and this entry are unrelated, so the entry is kept as it is.
                    if (!ResilientPath.IsSameOrChildOf(path, refreshedPath))
                    {
                        refreshListCopy.Add(refreshedPath);
                    }
                    else
                    {
                        // The new path lies inside this entry, which already covers it, so the
                        // entry is kept and the new path is not appended.
                        refreshListCopy.Add(refreshedPath);
                        parentCheck = true;
                    }
                }

                count++;
            }

            // Appended only when it neither replaced an entry nor fell under one. Example: list
            // ["C:\a\b", "C:\a\c"] with path "C:\a" becomes ["C:\a"], because the first match adds
            // "C:\a" once and the second entry is dropped; list ["C:\a"] with path "C:\d" becomes
            // ["C:\a", "C:\d"].
            if (!parentCheck)
            {
                refreshListCopy.Add(path);
            }

            // The same list object is cleared and refilled, so the caller sees the merged result.
            refreshList.Clear();
            refreshList.AddRange(refreshListCopy);
        }

        protected Object RunOperation(String[] resourcesToRefresh, IProgressMonitor monitor)
		{
			// Reports 1 unit at the start, 4 for the client refresh, 4 for the explorer update and
			// 1 in finally.
			monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.REFRESH_LOCAL_CHANGES_MESSAGE), 100);
			try
			{
                monitor.Worked(1);

                if (isSandboxIncludedInRefresh == true) {
                    // A null list is passed for a whole-sandbox refresh, which also drops any
                    // paths collected before the root was found.
                    resourcesToRefresh = null;
                }

                FilesystemClient.DefaultInstance.RefreshResources(sandbox, resourcesToRefresh, new SubProgressMonitor(monitor, 4));

                if (isSandboxIncludedInRefresh == true)
                {
                    // A whole-sandbox refresh reloads the explorer through OnExploreSandbox, while
                    // a partial one only refreshes the listed folders.
                    SandboxExplorerEventMediator.DefaultInstance.OnExploreSandbox(parentTreeView, SyncCache.Instance.CurrentSandbox, new SubProgressMonitor(monitor, 4));
                }
                else
                {
                    List<String> refreshedResources = new List<String>();
                    // The array is non-null here because the flag is false, so it still holds the
                    // paths built in PerformExecute.
                    refreshedResources.AddRange(resourcesToRefresh);

                    SandboxExplorerEventMediator.DefaultInstance.OnRefreshFolders(parentTreeView, SyncCache.Instance.CurrentSandbox, refreshedResources, new SubProgressMonitor(monitor, 4));
                }

                return null;
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		protected void RunCompleted(Object arg, Object result, Boolean isCancelled, Exception error)
		{
			if (isCancelled || error != null)
			{
				// The message names the sandbox path read at the latest execution.
				ExceptionHandler.Handle(ParentControl, SandboxExplorerResources.REFRESH_LOCAL_CHANGES_FAILED_TITLE, ErrorMessage, error);
			}
		}


		public override string ActionTitle
		{
			get
			{
				return "RefreshFileOrFolder";
			}
		}

		protected override string ErrorMessage
		{
			get
			{
				return string.Format(SandboxExplorerResources.REFRESH_SANDBOX_FAILED_MESSAGE, sandbox);
			}
		}

		public enum CommandSource
		{
			/// <summary>
			/// Only BUTTON is ever compared; a CustomTreeView parameter drives the per-item refresh
			/// instead.
			/// </summary>
			CONTEXTMENU, BUTTON
		};
	}
}
