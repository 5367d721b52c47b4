/*
 * Builds and opens the context menu for a child folder in the build definitions tree, offering
 * Move and Refresh. Both items pass the tree view as their command parameter, and each adds its
 * own command binding for its command.
 */
using System;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.registry;

using com.ibm.team.build.resources;
using com.ibm.team.build.commands;
using com.ibm.team.build.util;

namespace com.ibm.team.build.menucontributions
{
    class BuildDefinitionChildFolderMenuContribution : IBuildItemContributions
    {

        #region IBuildItemContributions Members

        /// <summary>
        /// The menu is attached to the TreeViewItem held in selectedTreeView.Tag, so Tag must hold
        /// one or the cast throws. The menu is opened right away, and e.Handled is set so that the
        /// routed ContextMenu event goes no further.
        /// </summary>
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, System.Object handle)
        {
            ContextMenu buildFolderMenu = new ContextMenu();
            //Move 
            ContributedMenuItem moveMenu = new ContributedMenuItem();

            moveMenu.SnapsToDevicePixels = true;
            moveMenu.Command = BuildUICommands.MoveBuildFolder;
            moveMenu.CommandParameter = selectedTreeView;
            moveMenu.CommandBindings.Add(BuildUICommandHandlers.CreateMoveBuildFolderCommandBinding());

            moveMenu.Header = BuildUIResources.MoveMenu;
            moveMenu.MenuGroup = MenuGroup.Group1;
            moveMenu.Icon  = null;
            buildFolderMenu.Items.Add(moveMenu);

            //Refresh Build Definition Child Folders
            
            ContributedMenuItem refreshBuildDefinitionChildFolders = new ContributedMenuItem();

            refreshBuildDefinitionChildFolders.SnapsToDevicePixels = true;
            refreshBuildDefinitionChildFolders.Command = BuildUICommands.RefreshBuildDefinitionChildFolder;
            refreshBuildDefinitionChildFolders.CommandParameter = selectedTreeView;
            refreshBuildDefinitionChildFolders.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildDefinitionChildFolderCommandBinding());

            refreshBuildDefinitionChildFolders.Header = BuildUIResources.Refresh_Menu;
            refreshBuildDefinitionChildFolders.MenuGroup = MenuGroup.Group1;
            refreshBuildDefinitionChildFolders.Icon = BuildImageCollection.GetImage("refresh.gif");
            // Both items sit in Group1; only Refresh gets a Relevance value and an icon.
            refreshBuildDefinitionChildFolders.Relevance = 10;
            buildFolderMenu.Items.Add(refreshBuildDefinitionChildFolders);

            TreeViewItem selectedItem = (TreeViewItem)selectedTreeView.Tag;
            selectedItem.ContextMenu = buildFolderMenu;
            selectedItem.ContextMenu.IsOpen = true;
            selectedItem.ContextMenu.IsEnabled = true;
            e.Handled = true;
        }

        #endregion
    }
}
