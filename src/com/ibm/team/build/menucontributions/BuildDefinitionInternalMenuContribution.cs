/*
 * Builds and opens the right-click menu for a build definition node in the build tree. Items that
 * other contributions offer for the selected definition are added first. A Refresh-group separator
 * and fixed Move and Refresh entries follow, and their commands receive the whole tree view as
 * parameter. The menu is attached to the tree item held in the tree view's Tag, opened at once,
 * and the event is marked handled.
 */
using com.ibm.team.build.commands;
using com.ibm.team.build.resources;
using global::System.Windows.Controls;


using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{
    class BuildDefinitionInternalMenuContribution : IBuildItemContributions
    {
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, object handle)
        {
            ContextMenu contextMenu1 = new ContextMenu();
            com.ibm.team.build.data.BuildTreeViewItem buildTreeViewItem1 = selectedTreeView.SelectedItem as com.ibm.team.build.data.BuildTreeViewItem;
            // When the selection is not a build tree item, or its handle is not a definition
            // wrapper, no contributed items are added and the menu holds only the separator, Move
            // and Refresh.
            if (buildTreeViewItem1 != null)
            {
                if (buildTreeViewItem1.Handle is com.ibm.team.build.client.wrappers.BuildDefinitionWrapper)
                {
                    ContextMenuHelper.ContributeItemsToContextMenu(
                        Selection.CreateFromSingle(selectedTreeView, (com.ibm.team.build.client.wrappers.BuildDefinitionWrapper)buildTreeViewItem1.Handle), 
                        contextMenu1);
                }
            }
            // The separator is added even when no contributed items precede it, so it can be the
            // first entry in the menu.
            contextMenu1.Items.Add(ContextMenuHelper.CreateSeparator(StandardMenuGroup.Refresh));

            ContributedMenuItem contributedMenuItem1 = new ContributedMenuItem
            {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.MoveBuildDefinition,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.MoveMenu,
                Icon = null
            };
            contributedMenuItem1.CommandBindings.Add(BuildUICommandHandlers.CreateMoveBuildDefinitionCommandBinding());
            contributedMenuItem1.MenuGroup = StandardMenuGroup.Refresh;
            contextMenu1.Items.Add(contributedMenuItem1);

            ContributedMenuItem contributedMenuItem2 = new ContributedMenuItem
            {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.RefreshBuildDefinition,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.Refresh_Menu,
                Icon = com.ibm.team.build.util.BuildImageCollection.GetImage("refresh.gif")
            };
            contributedMenuItem2.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildDefinitionCommandBinding());
            contributedMenuItem2.MenuGroup = StandardMenuGroup.Refresh;
            contextMenu1.Items.Add(contributedMenuItem2);

            // The Tag must hold a TreeViewItem: a null Tag makes the next line throw
            // NullReferenceException, and any other type makes this cast throw
            // InvalidCastException.
            TreeViewItem treeViewItem1 = (TreeViewItem)selectedTreeView.Tag;
            treeViewItem1.ContextMenu = contextMenu1;
            treeViewItem1.ContextMenu.IsOpen = true;
            treeViewItem1.ContextMenu.IsEnabled = true;
            // Marking the event handled stops WPF from carrying on with its own context-menu
            // processing for this right-click, since the menu was already opened above.
            e.Handled = true;
        }
    }
}
