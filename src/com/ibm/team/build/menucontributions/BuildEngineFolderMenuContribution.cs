/*
 * Builds and opens a one-item context menu for a build engine folder node, offering only Refresh,
 * with the tree view passed as the command parameter. The menu is set on the TreeViewItem held in
 * the tree view's Tag and opened at once. The Tag must hold a TreeViewItem, or the cast throws.
 */
using com.ibm.team.build.resources;
using com.ibm.team.build.commands;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{
    public class BuildEngineFolderMenuContribution : IBuildItemContributions
    {
        public void AddContextMenu( ContextMenuEventArgs e, TreeView selectedTreeView, object handle)
        {
          
                ContextMenu contextMenu1 = new ContextMenu();
                ContributedMenuItem contributedMenuItem1 = new ContributedMenuItem
                {
                    SnapsToDevicePixels = true,
                    Command = BuildUICommands.RefreshBuildEngineFolder,
                    CommandParameter = selectedTreeView,
                    Header = BuildUIResources.Refresh_Menu,
                    Icon = com.ibm.team.build.util.BuildImageCollection.GetImage("refresh.gif")
                    
                };
                // Binding the refresh handler on the item itself keeps the command tied to this
                // menu item rather than to a binding elsewhere in the tree.
                contributedMenuItem1.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildsEngFolderCommandBinding());
                contributedMenuItem1.MenuGroup = StandardMenuGroup.Refresh;
                contextMenu1.Items.Add(contributedMenuItem1);

               
                TreeViewItem treeViewItem = (TreeViewItem)selectedTreeView.Tag;
                treeViewItem.ContextMenu = contextMenu1;         
                 

                treeViewItem.ContextMenu.IsOpen = true;
                treeViewItem.ContextMenu.IsEnabled = true;
           
        }
    }
}
