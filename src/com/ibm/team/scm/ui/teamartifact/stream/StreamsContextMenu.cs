/*
 * Builds and opens a context menu with New Stream and Refresh items for a streams node. It passes
 * the tree view to both commands as their parameter and attaches the menu to the TreeViewItem kept
 * in the view's Tag.
 */
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.scm.ui.teamartifact.stream
{
	class StreamsContextMenu
	{
		internal static void CreateStreamsContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView)
		{
			ContextMenu contextMenu = new ContextMenu();
			AutomationProperties.SetAutomationId(contextMenu, "RtcNetSCM_Stream(s)ContextMenu");

			ContributedMenuItem newStreamMenuItem = new ContributedMenuItem();
			newStreamMenuItem.Command = SCMUILibraryCommands.NewStream;
			newStreamMenuItem.Header = ScmUIResources.NEW_STREAM_MENU;
			newStreamMenuItem.CommandParameter = selectedTreeView;
			newStreamMenuItem.Icon = SCMImageCollection.GetImage("new_strm_pal16.gif");
			newStreamMenuItem.CommandBindings.Add(
				SCMUILibraryCommandHandlers.CreateNewStreamCommandBinding());
			AutomationProperties.SetAutomationId(newStreamMenuItem, "RtcNetSCM_newStreamMenu");

			contextMenu.Items.Add(newStreamMenuItem);
			// The helper creates the separator that divides the new-stream item from the refresh
			// item and gives it the SCM_TOOLS group.
			contextMenu.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.SCM_TOOLS));

			ContributedMenuItem refreshStreamsMenuItem = new ContributedMenuItem();
			refreshStreamsMenuItem.Command = SCMUILibraryCommands.RefreshStreams;
			refreshStreamsMenuItem.CommandParameter = selectedTreeView;
			refreshStreamsMenuItem.Header = ScmUIResources.REFRESH_MENU;
			refreshStreamsMenuItem.CommandBindings.Add(
				SCMUILibraryCommandHandlers.CreateRefreshStreamsCommandBinding());
			refreshStreamsMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");
			AutomationProperties.SetAutomationId(refreshStreamsMenuItem, "RtcNetSCM_refreshStreamsMenu");

			contextMenu.Items.Add(refreshStreamsMenuItem);

			// The view's Tag must hold a TreeViewItem. Any other object makes the cast throw, and
			// a null Tag makes the next line throw.
			TreeViewItem tvi = (TreeViewItem)selectedTreeView.Tag;
			tvi.ContextMenu = contextMenu;
            // The menu is opened only after it has been attached to the tree item.
            tvi.ContextMenu.IsOpen = true;
            tvi.ContextMenu.IsEnabled = true;
			e.Handled = true;
		}
	}
}
