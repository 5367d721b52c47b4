/*
 * Builds and opens the context menu for a single build engine node. Two RunActions entries come
 * first: build results for the engine and build activity. A Refresh-group separator and a Refresh
 * entry with the shared refresh icon follow. Every command receives the tree view itself as its
 * parameter, and each item carries its own command binding. The finished menu replaces the one on
 * the TreeViewItem held in the tree view's Tag and opens immediately.
 */
using com.ibm.team.build.commands;
using com.ibm.team.build.resources;
using global::System.Windows.Controls;


using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{
    class BuildEngineMenuContribution : IBuildItemContributions
    {
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, object handle)
        {
            ContextMenu contextMenu1 = new ContextMenu();
            ContributedMenuItem contributedMenuItem1 = new ContributedMenuItem
            {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.ShowBuildResultsForEngine,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.ShowBuildResultsForEngine_Menu,
                MenuGroup = StandardMenuGroup.RunActions
            };
            contributedMenuItem1.CommandBindings.Add(BuildUICommandHandlers.CreateShowBuildResultsForEngineCommandBinding());
            contextMenu1.Items.Add(contributedMenuItem1);
            ContributedMenuItem contributedMenuItem2 = new ContributedMenuItem
            {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.ShowBuildActivity,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.ShowBuildActivity_Menu,
                MenuGroup = StandardMenuGroup.RunActions
            };
            contributedMenuItem2.CommandBindings.Add(BuildUICommandHandlers.CreateShowBuildActivityCommandBinding());
            contextMenu1.Items.Add(contributedMenuItem2);
            // The separator is tagged with the Refresh group, so it sits with the refresh item and
            // divides it from the two RunActions entries added above.
            contextMenu1.Items.Add(ContextMenuHelper.CreateSeparator(StandardMenuGroup.Refresh));

            ContributedMenuItem contributedMenuItem3 = new ContributedMenuItem
            {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.RefreshBuildEngine,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.Refresh_Menu,
                Icon = com.ibm.team.build.util.BuildImageCollection.GetImage("refresh.gif")
            };
            contributedMenuItem3.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildEngineCommandBinding());
            contributedMenuItem3.MenuGroup = StandardMenuGroup.Refresh;
            contextMenu1.Items.Add(contributedMenuItem3);

            // A null Tag makes the assignment below throw, and a Tag of any other type makes this
            // cast throw InvalidCastException.
            TreeViewItem treeViewItem1 = (TreeViewItem)selectedTreeView.Tag;
            treeViewItem1.ContextMenu = contextMenu1;
            treeViewItem1.ContextMenu.IsOpen = true;
            treeViewItem1.ContextMenu.IsEnabled = true;
        }
    }
}
