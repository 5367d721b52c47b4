/*
 * Builds and opens a one-item context menu that refreshes the workspaces under a group node, with
 * the tree view as the command parameter.
 */
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;

using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.scm.ui.teamartifact.workspace
{
	class WorkspaceGroupContextMenu
	{
		internal static void CreateWorkspaceGroupContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView)
		{

			ContextMenu contextMenu = new ContextMenu();

            ContributedMenuItem refreshStreamMenuItem; 
            refreshStreamMenuItem = new ContributedMenuItem();

			refreshStreamMenuItem.Command = SCMUILibraryCommands.RefreshWorkspaces;
			refreshStreamMenuItem.CommandParameter = selectedTreeView;
			refreshStreamMenuItem.Header = ScmUIResources.REFRESH_MENU;
			refreshStreamMenuItem.CommandBindings.Add(
				SCMUILibraryCommandHandlers.CreateRefreshWorkspaceGroupCommandBinding());
			refreshStreamMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");
			contextMenu.Items.Add(refreshStreamMenuItem);

			// The cast requires the view's Tag to hold a TreeViewItem. The new menu replaces any
			// menu the item already had.
			TreeViewItem tvi = (TreeViewItem)selectedTreeView.Tag;
			tvi.ContextMenu = contextMenu;
            tvi.ContextMenu.IsOpen = true;
            tvi.ContextMenu.IsEnabled = true;
			e.Handled = true;
		}
	}
}
