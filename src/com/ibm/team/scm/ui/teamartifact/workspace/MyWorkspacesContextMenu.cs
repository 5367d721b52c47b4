/*
 * Builds and opens a context menu with New Repository Workspace and Refresh items for the
 * workspaces node. Both commands get the tree view as their parameter, and a plain separator
 * divides the two items.
 */
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.scm.ui.teamartifact.workspace
{
	class MyWorkspacesContextMenu
	{
		internal static void CreateMyWorkspacesContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView)
		{
			ContextMenu contextMenu = new ContextMenu();
			AutomationProperties.SetAutomationId(contextMenu, "RtcNetSCM_MyWorkspacesContextMenu");

			ContributedMenuItem newWorkspaceMenuItem = new ContributedMenuItem();
			newWorkspaceMenuItem.Command = SCMUILibraryCommands.NewRepositoryWorkspace;
			newWorkspaceMenuItem.Header = ScmUIResources.NEW_REPOSITORY_WORKSPACE_MENU;
			newWorkspaceMenuItem.CommandParameter = selectedTreeView;
			newWorkspaceMenuItem.CommandBindings.Add(
				SCMUILibraryCommandHandlers.CreateNewWorkspaceCommandBinding());
			newWorkspaceMenuItem.Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif");
			AutomationProperties.SetAutomationId(newWorkspaceMenuItem, "RtcNetSCM_CreateNewWorkspaceMenu");
			contextMenu.Items.Add(newWorkspaceMenuItem);
			// This separator is created directly and has no menu group, unlike the one in the
			// streams menu.
			Separator seperator = new Separator();
			contextMenu.Items.Add(seperator);

			ContributedMenuItem refreshWorkspaceMenuItem = new ContributedMenuItem();
			refreshWorkspaceMenuItem.Command = SCMUILibraryCommands.RefreshWorkspaceGroups;
			refreshWorkspaceMenuItem.CommandParameter = selectedTreeView;
			refreshWorkspaceMenuItem.Header = ScmUIResources.REFRESH_MENU;
			refreshWorkspaceMenuItem.CommandBindings.Add(
				SCMUILibraryCommandHandlers.CreateRefreshWorkspaceGroupsCommandBinding());
			refreshWorkspaceMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");
			contextMenu.Items.Add(refreshWorkspaceMenuItem);

			// The view's Tag must hold a TreeViewItem, or the cast throws. The menu is attached to
			// that item and opened there, and the event is marked handled.
			TreeViewItem tvi = (TreeViewItem)selectedTreeView.Tag;
			tvi.ContextMenu = contextMenu;
            tvi.ContextMenu.IsOpen = true;
            tvi.ContextMenu.IsEnabled = true;
			e.Handled = true;
		}
	}
}
