/*
 * Builds a one-entry context menu ("Show Build Queue") for a tree view and opens it straight away.
 * It does not return items through a Selection. Instead, it attaches the menu to the TreeViewItem
 * stored in the tree view's Tag.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.build.commands;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.registry;


namespace com.ibm.team.build.menucontributions
{
    /// <summary>
    /// Implements IBuildItemContributions directly rather than deriving from MenuContribution, so
    /// it takes context menu event arguments and a tree view instead of a Selection.
    /// </summary>
    class BuildQueueMenuContribution : IBuildItemContributions
    {
       
        /// <summary>
        /// The e and handle arguments are not read by this method.
        /// </summary>
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, object handle)
        {          
                ContextMenu contextMenu = new ContextMenu();
                #region Show Build Queue
                    
                ContributedMenuItem showBuildQueueMenuItem = new ContributedMenuItem();
                showBuildQueueMenuItem.SnapsToDevicePixels = true;
                showBuildQueueMenuItem.Command = BuildUICommands.ShowBuildQueue;
                // The command receives the whole tree view as its parameter, not a selected
                // element.
                showBuildQueueMenuItem.CommandParameter = selectedTreeView;
                showBuildQueueMenuItem.Header = BuildUIResources.ShowBuildQueue_Menu;
                showBuildQueueMenuItem.MenuGroup = MenuGroup.Open;
                showBuildQueueMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateShowBuildQueueCommandBinding());
                contextMenu.Items.Add(showBuildQueueMenuItem);
                #endregion
                // Requires the tree view's Tag to hold a TreeViewItem. Any other object makes the
                // cast throw InvalidCastException, and a null Tag leads to a
                // NullReferenceException on the next line.
                TreeViewItem treeViewItem = (TreeViewItem)selectedTreeView.Tag;
                treeViewItem.ContextMenu = contextMenu;
                // Setting IsOpen shows the menu immediately. Each call replaces the item's
                // previous ContextMenu with a new one.
                treeViewItem.ContextMenu.IsOpen = true;
                treeViewItem.ContextMenu.IsEnabled = true;
        }


        
    }
}
