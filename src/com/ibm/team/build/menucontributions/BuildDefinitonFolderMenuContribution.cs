/*
 * Builds and opens a one-item context menu for a build definition folder node: a Refresh entry
 * whose command gets the whole tree view and whose handler is bound on the item. The menu replaces
 * any earlier one on the tree item stored in the tree view's Tag and opens immediately.
 */
using com.ibm.team.build.commands;
using com.ibm.team.build.resources;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{
     public  class BuildDefinitonFolderMenuContribution : IBuildItemContributions
    {
        public  void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView,  object handle)
        {
            ContextMenu contextMenu1 = new ContextMenu();
            ContributedMenuItem contributedMenuItem1 = new ContributedMenuItem
            {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.RefreshBuildDefinitionFolder,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.Refresh_Menu,
                Icon = com.ibm.team.build.util.BuildImageCollection.GetImage("refresh.gif")
            };
            contributedMenuItem1.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildsDefFolderCommandBinding());
            contributedMenuItem1.MenuGroup = StandardMenuGroup.Refresh;
            contextMenu1.Items.Add(contributedMenuItem1);

            TreeViewItem treeViewItem = (TreeViewItem)selectedTreeView.Tag;
            // Assigning a new ContextMenu on each call drops the previous menu, so items never
            // pile up across right-clicks.
            treeViewItem.ContextMenu = contextMenu1;          

           
            treeViewItem.ContextMenu.IsOpen = true;
            treeViewItem.ContextMenu.IsEnabled = true;
        }
    }
}
