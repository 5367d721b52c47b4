using System;
using System.IO;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
	/// <summary>
	/// Handles renaming the selected file or folder. The target is read from the current selection
	/// of the command parameter when the command executes.
	/// </summary>
	class RenameFileOrFolderCommandHandler : SandboxAbstractCommandHandler
	{

		string newFileOrFolderName = string.Empty;

		TreeView parent;
		SandboxItemWrapper wrapper;
		String sandbox;
		FileSystemInfo fileSystemInfo;

		public RenameFileOrFolderCommandHandler(TreeView parentUI) : base(parentUI, SandboxExplorerCommands.RenameInRepository)
		{
			parent = parentUI;
			TreeItem treeItem = (TreeItem)this.parent.SelectedItem;

			// get selected item
			if (treeItem != null && treeItem.Handle is SandboxItemWrapper)
			{
				wrapper = treeItem.Handle as SandboxItemWrapper;
				// If the selection is not a sandbox item, this field stays null until PerformExecute
				// reads the current selection.
				fileSystemInfo = wrapper.Handle;
			}
			sandbox = SyncCache.Instance.GetCopyFileArea();
		}

		protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			Object parameter = e.Parameter;
			if (parameter is CustomTreeView)
			{
				CustomTreeView treeView = (CustomTreeView)parameter;
				SandboxTreeItem item = ((TreeView)(treeView)).SelectedItem as SandboxTreeItem;
				if (item != null)
				{
					Object handle = item.Handle;
					if (handle is SandboxItemWrapper)
					{
                        // The directory flag is derived from the FileSystemInfo type of the item
                        // in the current selection.
                        fileSystemInfo = ((SandboxItemWrapper)handle).Handle;
                        RenameFilesUtility_VS.RenameFileOrFolder(sandbox, fileSystemInfo.FullName, fileSystemInfo is DirectoryInfo);
					}
				}
			}
		}

		public override string ActionTitle
		{
			get
			{
				return "RenameSandboxFileOrFolder";
			}
		}

		protected override string ErrorMessage
		{
			get
			{
				return string.Format(SandboxExplorerResources.RENAME_IN_REPOSITORY_FAILED_MESSAGE, fileSystemInfo.Name, newFileOrFolderName);
			}
		}
	}
}
