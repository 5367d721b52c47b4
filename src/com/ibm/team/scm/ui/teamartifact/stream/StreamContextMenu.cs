/*
 * Adds stream actions to context menus in a custom tree view. ExportWorkspaceContextMenu wraps
 * each selected tree item that holds a stream working copy in a workspace wrapper marked with the
 * Repository view hint, then passes those wrappers to ContextMenuHelper as a selection.
 * CreateMenuItems adds items only when the parent view is a CustomTreeView and every element is a
 * wrapper that is a stream with that hint. Delete, lock, unlock and rename are offered for exactly
 * one selected stream, and refresh for any nonempty selection. Each item gets the tree view as its
 * command parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Controls;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.stream;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.teamartifact.stream
{
	public class StreamContextMenu : MenuContribution
	{
		internal static void ExportWorkspaceContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
		{
			List<Object> selectedItems = selectedTreeView.GetSelectedItems();
			ContextMenu menu = new ContextMenu();
			// The menu is opened before it has any items and is filled afterwards by
			// ContextMenuHelper.
			menu.IsOpen = true;
			menu.IsEnabled = true;
			AutomationProperties.SetAutomationId(menu, "RtcNetSCM_StreamContextMenu");
			List<WorkspaceWrapper> wsWrappers = new List<WorkspaceWrapper>();
			// Items that are not an ScmTreeItem with a StreamWorkingCopy handle are skipped, so a
			// mixed selection gives wrappers only for the streams. An empty list is still passed
			// on.
			foreach (Object obj in selectedItems)
			{
				ScmTreeItem item = obj as ScmTreeItem;
				if (item != null && item.Handle is StreamWorkingCopy)
				{
					StreamWorkingCopy wc = item.Handle as StreamWorkingCopy;
					WorkspaceWrapper obj1 = new WorkspaceWrapper(
						wc.Repository.ConnectionInfo.RepositoryURI,
						wc.DTO.ItemId, wc.DTO.Name, wc.DTO, null, true);
					// AllAreTanStreamObjects requires this Repository hint, together with
					// IsStream, before it lets stream items be offered.
					obj1.ViewHint = WrapperViewContext.Repository;
					wsWrappers.Add(obj1);
				}
			}
			ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<WorkspaceWrapper>(selectedTreeView, wsWrappers), menu);
			// Marking the event handled stops it from being processed further once this menu is
			// shown.
			e.Handled = true;
		}
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			// SelectedElements must be a WorkspaceWrapper array. Any other collection type makes
			// the as cast return null, AllAreTanStreamObjects then returns false, and nothing is
			// added.
			if (selection.ParentView is CustomTreeView &&
				selection.AreAllOfType(typeof(common.wrappers.WorkspaceWrapper)) &&
				AllAreTanStreamObjects(selection.SelectedElements as common.wrappers.WorkspaceWrapper[]))
			{
				CreateStreamContextMenu(selection, selection.SelectedElements as common.wrappers.WorkspaceWrapper[], result);
			}
		}

		private static bool AllAreTanStreamObjects(ICollection<common.wrappers.WorkspaceWrapper> wrappers)
		{
			if (wrappers == null || wrappers.Count == 0)
			{
				return false;
			}
			// Starts at true and ANDs in each wrapper's check, so a single non-stream or a wrapper
			// with a non-Repository hint makes the result false. For example, stream, stream,
			// non-stream gives true && true && false = false.
			bool anyNotGood = true;
			foreach (common.wrappers.WorkspaceWrapper wrapper in wrappers)
			{
				anyNotGood &= (wrapper.IsStream && wrapper.ViewHint.Equals(
					WrapperViewContext.Repository));
			}
			return anyNotGood;
		}

		private static void CreateStreamContextMenu(Selection selection,
													ICollection<common.wrappers.WorkspaceWrapper> wrappers,
													ICollection<ContributedMenuItem> result)
		{
			// An empty selection returns here, before the parent view is read.
			if (wrappers.Count == 0)
			{
				return;
			}
			// With three streams selected only refresh is added. With one, delete, lock, unlock,
			// refresh and rename are all added.
			bool isOneSelected = wrappers.Count == 1;
			CustomTreeView ctv = selection.ParentView as CustomTreeView;
			if (isOneSelected)
			{
				ContributedMenuItem deleteStreamMenu = new ContributedMenuItem();
				deleteStreamMenu.Command = SCMUILibraryCommands.DeleteStream;
				deleteStreamMenu.Header = ScmUIResources.DELETE_MENU;
				deleteStreamMenu.CommandParameter = ctv;
				deleteStreamMenu.Icon = SCMImageCollection.GetImage("delete_edit.gif");
				deleteStreamMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateDeleteStreamCommandBinding(ctv));
				deleteStreamMenu.MenuGroup = MenuGroup.DALETE_EXTENSION;
				// Delete, lock and unlock have relevance 90, 89 and 88. Delete is in its own
				// group, and lock and unlock share SCM_ACTION.
				deleteStreamMenu.Relevance = 90;
				AutomationProperties.SetAutomationId(deleteStreamMenu, "RtcNetSCM_StreamDeleteStreamMenu");
				result.Add(deleteStreamMenu);

				ContributedMenuItem lockStreamMenu = new ContributedMenuItem();
				lockStreamMenu.Command = SCMUILibraryCommands.LockStream;
				lockStreamMenu.Header = ScmUIResources.LOCK_MENU;
				lockStreamMenu.CommandParameter = ctv;
				lockStreamMenu.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
				lockStreamMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateLockStreamCommandBinding(ctv));
				lockStreamMenu.MenuGroup = MenuGroup.SCM_ACTION;
				lockStreamMenu.Relevance = 89;
				AutomationProperties.SetAutomationId(lockStreamMenu, "RtcNetSCM_StreamLockStreamMenu");
				result.Add(lockStreamMenu);

				ContributedMenuItem unlockStreamMenu = new ContributedMenuItem();
				unlockStreamMenu.Command = SCMUILibraryCommands.UnlockStream;
				unlockStreamMenu.Header = ScmUIResources.UNLOCK_MENU;
				unlockStreamMenu.CommandParameter = ctv;
				unlockStreamMenu.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
				unlockStreamMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateUnlockStreamCommandBinding(ctv));
				unlockStreamMenu.MenuGroup = MenuGroup.SCM_ACTION;
				unlockStreamMenu.Relevance = 88;
				AutomationProperties.SetAutomationId(unlockStreamMenu, "RtcNetSCM_StreamUnlockStreamMenu");
				result.Add(unlockStreamMenu);
			}


			ContributedMenuItem refreshStreamMenu = new ContributedMenuItem();
			refreshStreamMenu.Command = SCMUILibraryCommands.RefreshStream;
			refreshStreamMenu.CommandParameter = ctv;
			refreshStreamMenu.Header = ScmUIResources.REFRESH_MENU;
			refreshStreamMenu.Icon = SCMImageCollection.GetImage("refresh_co.gif");
			// Unlike the other bindings, the refresh binding is created without the tree view, so
			// the view reaches the command only through CommandParameter.
			refreshStreamMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshStreamCommandBinding());
			refreshStreamMenu.MenuGroup = MenuGroup.REFRESH_TOOLS;
			refreshStreamMenu.Relevance = 100;
			AutomationProperties.SetAutomationId(refreshStreamMenu, "RtcNetSCM_StreamRefreshStreamMenu");
			result.Add(refreshStreamMenu);

			// Rename is added after refresh and in the SCM_TOOLS group, so it needs a second
			// single-selection check.
			if (isOneSelected)
			{
				ContributedMenuItem renameStreamMenu = new ContributedMenuItem();
				renameStreamMenu.Command = SCMUILibraryCommands.RenameStream;
				renameStreamMenu.Header = ScmUIResources.RENAME_MENU;
				renameStreamMenu.CommandParameter = ctv;
				renameStreamMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRenameStreamCommandBinding(ctv));
				renameStreamMenu.MenuGroup = MenuGroup.SCM_TOOLS;
				renameStreamMenu.Relevance = 100;
				AutomationProperties.SetAutomationId(renameStreamMenu, "RtcNetSCM_StreamRenameStreamMenu");
				result.Add(renameStreamMenu);
			}
		}
	}
}
