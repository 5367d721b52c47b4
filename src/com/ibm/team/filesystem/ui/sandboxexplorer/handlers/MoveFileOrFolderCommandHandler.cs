/*
 * Moves the selected sandbox items by collecting their full paths from the tree passed as the
 * command parameter and handing them, with the current copy file area, to MoveFilesUtility. Unlike
 * the delete handler, the paths are passed as absolute paths rather than relative to the sandbox.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.dialogs;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
	class MoveFileOrFolderCommandHandler : SandboxAbstractCommandHandler
	{

		string moveDestination = string.Empty;

		TreeView parent;
		SandboxItemWrapper wrapper;
		String sandbox;
		String fileOrFolderName;
		String fileOrFolderFullName;

		public MoveFileOrFolderCommandHandler(TreeView parentUI) : base(parentUI, SandboxExplorerCommands.MoveInRepository)
		{
			parent = parentUI;
			TreeItem treeItem = (TreeItem)this.parent.SelectedItem;

			// The copy file area is captured once at construction and reused for every execution.
			sandbox = SyncCache.Instance.GetCopyFileArea();
		}

		protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{

            CustomTreeView treeView = (CustomTreeView)e.Parameter;
            List<Object> selectedObjects = treeView.GetSelectedItems();

            List<String> resourcesToMove = new List<string>();

            foreach (object obj in selectedObjects)
            {
                // Entries that are not sandbox tree items with a SandboxItemWrapper handle are
                // skipped, so a selection with none of them yields an empty list for the utility.
                if (obj is SandboxTreeItem)
                {
                    SandboxTreeItem item = obj as SandboxTreeItem;
                    Object handle = item.Handle;
                    if (handle is SandboxItemWrapper)
                    {
                        SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                        // This local shadows the field of the same name, which is left unchanged.
                        String fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
                        resourcesToMove.Add(fileOrFolderFullName);
                    }
                }
            }
            MoveFilesUtility.MoveFilesOrFolders(sandbox, resourcesToMove);
		}


		/// <summary>
		/// Same title string that MoveInRepositoryCommandHandler uses.
		/// </summary>
		public override string ActionTitle
		{
			get
			{
				return "MoveSandboxFileOrFolder";
			}
		}

		protected override string ErrorMessage
		{
			get
			{
				return string.Format(SandboxExplorerResources.MOVE_IN_REPOSITORY_FAILED_MESSAGE, fileOrFolderFullName, moveDestination);
			}
		}

	}
}
