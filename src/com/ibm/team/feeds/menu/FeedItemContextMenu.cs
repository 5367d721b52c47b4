/*
 * Builds and opens the context menu for a single feed node, in this order: Open, a separator, Mark
 * Read, Delete, Refresh and Properties. Each entry gets the tree as its command parameter and a
 * command binding that FeedsCommandHandler creates for that tree, so the enabled state of each
 * entry comes from that binding's CanExecute. The menu is then attached to the TreeViewItem held
 * in the tree's Tag and opened right away.
 */
using System.Windows.Controls;
using com.ibm.team.feeds.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.feeds.commands;
using com.ibm.team.feeds.resources;

namespace com.ibm.team.feeds.menu
{
    internal class FeedItemContextMenu
    {
        internal static void CreateFeedItemContextMenu(object sender, System.Windows.Controls.ContextMenuEventArgs e, TreeView selectedTreeView)
        {
            FeedItemObjectWrapper fWrapper = new FeedItemObjectWrapper();
            CreateContextMenu(sender, e, selectedTreeView, fWrapper);
        }
        
        private static void CreateContextMenu(object sender, System.Windows.Controls.ContextMenuEventArgs e, 
            TreeView selectedTreeView, FeedItemObjectWrapper fWrapper)
        {
            // A fresh menu is created on every request and replaces any menu the source item held
            // before.
            ContextMenu contextMenu = new ContextMenu();

            MenuItem openFeedItem = new MenuItem();
            openFeedItem.Command = com.ibm.team.feeds.commands.FeedsCommands.OpenFeed;
            openFeedItem.Header = FeedsResources.Open_Feed_ContextMenu;
            openFeedItem.CommandParameter = selectedTreeView;
            // Only the Open binding also receives the original sender, which the open handler can
            // use as its tool-window provider.
            openFeedItem.CommandBindings.Add(FeedsCommandHandler.OpenFeedCommandBinding(sender, selectedTreeView));
            contextMenu.Items.Add(openFeedItem);

            // Separator
            contextMenu.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.Edit));

            MenuItem markFeedReadItem = new MenuItem();
            markFeedReadItem.Command = com.ibm.team.feeds.commands.FeedsCommands.MarkFeedRead;
            markFeedReadItem.Header = FeedsResources.Mark_Read;
            markFeedReadItem.CommandParameter = selectedTreeView;
            markFeedReadItem.CommandBindings.Add(FeedsCommandHandler.MarkFeedReadCommandBinding(selectedTreeView));
            contextMenu.Items.Add(markFeedReadItem);

            MenuItem deleteFeedItem = new MenuItem();
            deleteFeedItem.Command = com.ibm.team.feeds.commands.FeedsCommands.DeleteFeed;
            deleteFeedItem.Header = FeedsResources.Delete_Feed_ContextMenu;
            deleteFeedItem.CommandParameter = selectedTreeView;
            deleteFeedItem.CommandBindings.Add(FeedsCommandHandler.DeleteFeedCommandBinding(selectedTreeView));
            deleteFeedItem.Icon = FeedImagePool.GetIconImage("delete.gif");
            contextMenu.Items.Add(deleteFeedItem);

            MenuItem refreshItem = new MenuItem();
            refreshItem.Command = com.ibm.team.feeds.commands.FeedsCommands.RefreshFeed;
            refreshItem.Header = FeedsResources.Title_Refresh;
            refreshItem.CommandParameter = selectedTreeView;
            refreshItem.Icon =  FeedImagePool.GetIconImage("refresh.gif");
            refreshItem.CommandBindings.Add(FeedsCommandHandler.RefreshFeedCommandBinding(selectedTreeView));
            contextMenu.Items.Add(refreshItem);

            MenuItem propertiesItem = new MenuItem();
            propertiesItem.Command = com.ibm.team.feeds.commands.FeedsCommands.OpenFeedProperties;
            propertiesItem.Header = FeedsResources.PROPERTIES_ContextMenu;
            propertiesItem.CommandParameter = selectedTreeView;
            propertiesItem.CommandBindings.Add(FeedsCommandHandler.OpenFeedPropertiesCommandBinding(selectedTreeView));
            contextMenu.Items.Add(propertiesItem);

            // attach context menu to origin tree view item
            TreeViewItem sourceItem = (TreeViewItem)selectedTreeView.Tag;
            // The tree's Tag must hold the TreeViewItem that was right-clicked, because the direct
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
