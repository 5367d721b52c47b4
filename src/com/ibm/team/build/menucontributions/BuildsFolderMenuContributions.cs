/*
 * Builds and opens a one-item context menu for a builds folder node, holding only a Refresh entry
 * whose command receives the tree view and whose handler is bound on the item itself. The menu is
 * set on the TreeViewItem stored in the tree view's Tag, replacing any earlier menu, and opened
 * right away.
 */
using com.ibm.team.build.commands;
using com.ibm.team.build.resources;
using com.ibm.team.build.ui;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{
    public class BuildsFolderMenuContributions : IBuildItemContributions
    {
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView,  object handle)
        {
            ContextMenu contextMenu1 = new ContextMenu();
            ContributedMenuItem contributedMenuItem1 = new ContributedMenuItem
            {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.RefreshBuildsFolder,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.Refresh_Menu,
                Icon = com.ibm.team.build.util.BuildImageCollection.GetImage("refresh.gif")
            };
            contributedMenuItem1.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildsFolderCommandBinding());
            contributedMenuItem1.MenuGroup = StandardMenuGroup.Refresh;
            contextMenu1.Items.Add(contributedMenuItem1);

            TreeViewItem treeViewItem1 = (TreeViewItem)selectedTreeView.Tag;
            treeViewItem1.ContextMenu = contextMenu1;
           
            // Setting IsOpen shows the menu immediately from code instead of waiting for WPF to
            // open it.
            treeViewItem1.ContextMenu.IsOpen = true;
            treeViewItem1.ContextMenu.IsEnabled = true;
        }
    }
}
