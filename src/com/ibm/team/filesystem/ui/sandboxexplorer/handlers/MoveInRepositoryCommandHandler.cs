/*
 * Moves the selected sandbox item to another folder in the repository. The constructor records the
 * selected item's path and whether it is a top-level folder. PerformExecute hands top-level
 * folders to MoveInRepositoryUtility. For other items it asks for a destination through
 * MoveInSandboxDialog and runs RunOperation in the background behind a progress dialog.
 * RunOperation resolves source and destination properties, performs the repository move and
 * refreshes both folders. RunCompleted only reports failures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
	class MoveInRepositoryCommandHandler : SandboxAbstractCommandHandler
	{

		string moveDestination = string.Empty;

		TreeView parent;
		SandboxItemWrapper wrapper;
		String sandbox;
		String fileOrFolderFullName;
		Boolean isTopLevelFolder;

		public MoveInRepositoryCommandHandler(TreeView parentUI) : base(parentUI, SandboxExplorerCommands.MoveTopLevelInRepository)
		{
			parent = parentUI;
			TreeItem treeItem = (TreeItem)this.parent.SelectedItem;
			sandbox = SyncCache.Instance.GetCopyFileArea();

			// get selected item
			if (treeItem.Handle is SandboxItemWrapper)
			{
				wrapper = treeItem.Handle as SandboxItemWrapper;
				fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
				// Both the path and the top-level flag are fixed from the selection at
				// construction time.
				isTopLevelFolder = SandboxUtil.IsTopLevelFolder(wrapper.Handle);
			}
		}

		protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			object parameter = e.Parameter;
			if (parameter is CustomTreeView)
			{
				CustomTreeView treeView = (CustomTreeView)parameter;
				SandboxTreeItem item = ((TreeView)(treeView)).SelectedItem as SandboxTreeItem;
				if (item != null)
				{
					object handle = item.Handle;
					if (handle is SandboxItemWrapper)
					{
						// The top-level branch moves the item selected at execute time, while the
						// dialog branch moves the path captured in the constructor.
						if (isTopLevelFolder)
						{
							MoveInRepositoryUtility.MoveResourcesInRepository(sandbox, ((SandboxItemWrapper)handle).Handle.FullName);
						}
						else
						{
							MoveInSandboxDialog dialog = new MoveInSandboxDialog(ParentControl, sandbox);
							WPFUtil.ShowModalDialog(dialog);
							// DialogResult is a nullable bool; only an explicit true continues, so
							// closing or cancelling the dialog does nothing.
							if (dialog.DialogResult != null && dialog.DialogResult.Equals(true))
							{
								Boolean isDir;
								// The raw dialog value is kept for ErrorMessage, while the
								// operation uses the canonical form; the directory flag from
								// GetCanonicalPath is not used.
								moveDestination = dialog.DestinationFolder;

								String destinatinFolder = SandboxItemUtil.GetCanonicalPath(dialog.DestinationFolder, out isDir);

								IProgressViewer viewer = new ProgressMonitorDialog(parent, ActionTitle);
								OperationRunner<string, ResourcePropertiesDTO> runner = new OperationRunner<string, ResourcePropertiesDTO>(viewer);
								runner.Run(RunOperation, destinatinFolder, RunCompleted);
							}
						}
					}
				}
			}
		}

		protected ResourcePropertiesDTO RunOperation(string destinatinFolder, IProgressMonitor monitor)
		{
			try
			{
				// The units add up to 100: 10 up front, 20 each for the source and destination
				// lookups, 20 for the move, 20 for the refresh, and the last 10 in finally.
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.MOVE_IN_REPOSITORY_MESSAGE, fileOrFolderFullName, destinatinFolder), 100);
				monitor.Worked(10);
				ResourcePropertiesDTO sourceProperties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, fileOrFolderFullName, false, new SubProgressMonitor(monitor, 20));
				// The source is registered before the destination is checked, so it is registered
				// even when the destination then turns out not to be shared and no move happens.
				SandboxInformatonCache.DefaultInstance.AddProspectiveMoveVictims(sourceProperties.ItemId, fileOrFolderFullName);
				ResourcePropertiesDTO destinationProperties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, destinatinFolder, false, new SubProgressMonitor(monitor, 20));
				// A null Share is reported as a destination folder that is not shared; the move is
				// never requested in that case.
				if (destinationProperties.Share != null)
				{
					String destinationComponentId = destinationProperties.Share.ComponentItemId;
					String destinationPathId = destinationProperties.ItemId;
					FilesystemClient.DefaultInstance.MoveInRepository(sandbox, sourceProperties, destinationComponentId, destinationProperties.Share.ComponentName, destinationPathId, new PendingChangesDilemma().Instruction, new OutOfSyncDilemma().Instruction, new UpdateSandboxDilemma().Instruction, new SubProgressMonitor(monitor, 20));

					List<String> refreshFolders = new List<String>();
					refreshFolders.Add(destinatinFolder);
					// Both the destination and the original location are refreshed, because the
					// item leaves one and appears in the other.
					refreshFolders.Add(fileOrFolderFullName);

					SandboxExplorerEventMediator.DefaultInstance.OnRefreshFolders(parent, SyncCache.Instance.CurrentSandbox, refreshFolders, new SubProgressMonitor(monitor, 20));
					return sourceProperties;
				}
				else
				{
					throw new TeamRepositoryException(string.Format(SandboxExplorerResources.MOVE_IN_REPO_FAILED_DEST_FOLDER_NOT_SHARED, destinatinFolder));
				}
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}

		protected void RunCompleted(String destinationFolder, ResourcePropertiesDTO sourceProperties, bool isCancelled, Exception error)
		{
			if (isCancelled || error != null)
			{
				// A cancel arrives with no error, so only real errors are traced; the failure
				// dialog is shown in both cases.
				if (error != null)
				{
					RTCTrace.Msg(TraceLevel.Warning, "Error moving folder " + error);
				}
				ExceptionHandler.HandleException(ParentControl, SandboxExplorerResources.MOVE_IN_REPOSITORY_FAILED_TITLE, ErrorMessage, error);
			}
		}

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
