/*
 * Builds and opens the context menu for the feeds folder node of a tree. It first lets registered
 * contributors add items for a folder wrapper selection. It then appends New Team Event
 * Subscription, Add Feed Subscription, a separator and Refresh, each tied to the tree through its
 * own command binding. The finished menu is attached to the TreeViewItem stored in the tree's Tag,
 * opened at once, and the event is marked handled.
 */
using System.Windows.Controls;
using com.ibm.team.feeds.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.feeds.commands;
using com.ibm.team.feeds.resources;

namespace com.ibm.team.feeds.menu
{
    class FeedFolderContextMenu
    {
        internal static void CreateFeedFolderContextMenu( System.Windows.Controls.ContextMenuEventArgs e, TreeView selectedTreeView)
        {
            FeedFolderObjectWrapper fWrapper = new FeedFolderObjectWrapper();
            CreateContextMenu(e, selectedTreeView, fWrapper);
        }

        
        private static void CreateContextMenu( System.Windows.Controls.ContextMenuEventArgs e, 
            TreeView selectedTreeView, FeedFolderObjectWrapper fWrapper)
        {
            // A new ContextMenu is built on every request and replaces whatever menu the source
            // item held before.
            ContextMenu contextMenu = new ContextMenu();

            // Contributed items are added first, so the fixed entries below always come after
            // them.
            ContextMenuHelper.ContributeItemsToContextMenu(
                Selection.CreateFromSingle(selectedTreeView, fWrapper), contextMenu);

            MenuItem newTeamEventSubscriptionItem = new MenuItem();
            newTeamEventSubscriptionItem.Command = com.ibm.team.feeds.commands.FeedsCommands.NewTeamEventSubscription;
            newTeamEventSubscriptionItem.Header = FeedsResources.New_Team_Event_Subscription;
            // The tree view serves both as the command parameter and as the object the binding's
            // handler acts on.
            newTeamEventSubscriptionItem.CommandParameter = selectedTreeView;
            // The binding is put on the menu item itself, so the command is handled at the element
            // where routing starts.
            newTeamEventSubscriptionItem.CommandBindings.Add(FeedsCommandHandler.CreateNewTeamSubscriptionCommandBinding(selectedTreeView));
            contextMenu.Items.Add(newTeamEventSubscriptionItem);

            MenuItem newFeedSubscriptionItem = new MenuItem();
            newFeedSubscriptionItem.Command = com.ibm.team.feeds.commands.FeedsCommands.AddNewFeedSubscription;
            newFeedSubscriptionItem.Header = FeedsResources.AddFeedSubscription_contextmenu;
            newFeedSubscriptionItem.CommandParameter = selectedTreeView;
            newFeedSubscriptionItem.CommandBindings.Add(FeedsCommandHandler.NewFeedSubscription(selectedTreeView));
            contextMenu.Items.Add(newFeedSubscriptionItem);

            // Separator
            contextMenu.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.Edit));

            MenuItem refreshAllItem = new MenuItem();
            refreshAllItem.Command = com.ibm.team.feeds.commands.FeedsCommands.RefreshFeedsFolder;
            refreshAllItem.Header = FeedsResources.Title_Refresh;
            refreshAllItem.CommandParameter = selectedTreeView;
            refreshAllItem.Icon = FeedImagePool.GetIconImage("refresh.gif"); ;

            refreshAllItem.CommandBindings.Add(FeedsCommandHandler.CreateRefreshCommandBinding(selectedTreeView));
            contextMenu.Items.Add(refreshAllItem);

            // attach context menu to origin tree view item
            TreeViewItem sourceItem = (TreeViewItem)selectedTreeView.Tag;
            // The tree's Tag must hold the TreeViewItem the menu belongs to, because the direct
            // cast throws for anything else.
            sourceItem.ContextMenu = contextMenu;

            sourceItem.ContextMenu.IsOpen = true;
            sourceItem.ContextMenu.IsEnabled = true;

            // Marking the event handled stops WPF from also processing the original context-menu
            // request.
            e.Handled = true;
        }
    }
}
