/*
 * Collects the selected sandbox items of the tree passed as the command parameter and hands their
 * paths to DeleteTopLevelFolderUtility together with the owning tree view. Each path is made
 * relative to the current copy file area. That area is read once when the handler is built and is
 * used both to resolve each item's full path and as the base for the relative path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
	class DeleteTopLevelFolderCommandHandler : SandboxAbstractCommandHandler
	{

		TreeView parent;
		String sandbox;

		public DeleteTopLevelFolderCommandHandler(TreeView parentUI) : base(parentUI, SandboxExplorerCommands.DeleteFromRepository)
		{
			parent = parentUI;
			// Captured once at construction, so later changes to the copy file area are not seen
			// by this handler.
			sandbox = SyncCache.Instance.GetCopyFileArea();
		}

		protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
		{
			CustomTreeView treeView = (CustomTreeView)args.Parameter;
			List<Object> selectedObjects = treeView.GetSelectedItems();

            List<String> resourcesToRemove = new List<String>();

            foreach (object obj in selectedObjects)
            {
                // Selected entries that are not sandbox tree items, or whose handle is not a
                // SandboxItemWrapper, are skipped silently; if none qualify, the utility receives
                // an empty list.
                if (obj is SandboxTreeItem)
                {
                    SandboxTreeItem item = obj as SandboxTreeItem;
                    Object handle = item.Handle;
                    if (handle is SandboxItemWrapper)
                    {
                        SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                        String fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
                        String fileOrFolderNameRelative = ResilientPath.GetRelativePath(fileOrFolderFullName, sandbox);
                        resourcesToRemove.Add(fileOrFolderNameRelative);
                    }
                }
            }

            // The relative paths are handed over with the same sandbox root they were computed
            // against.
            DeleteTopLevelFolderUtility.DeleteTopLevelFolderFromSandboxWithProgress(this.parent, this.sandbox, resourcesToRemove);
		}


		public override string ActionTitle
		{
			get
			{
				return "DeleteSandboxFileOrFolder";
			}
		}

		protected override string ErrorMessage
		{
			get
			{
				return string.Format(SandboxExplorerResources.DELETE_FROM_REPOSITORY_FAILED_MESSAGE);
			}
		}
	}
}
