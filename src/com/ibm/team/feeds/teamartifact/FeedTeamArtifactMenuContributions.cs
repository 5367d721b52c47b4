/*
 * Hooks feed handling into the team artifacts tree through the shared ProcessUIEventMediator. On a
 * right-click it builds a context menu for either a single feed or the news root folder. On a
 * double-click it opens the selected feed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.feeds.teamartifact;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.internalimpl;

namespace com.ibm.team.feeds.teamartifact
{
    public class FeedTeamArtifactMenuContributions
    {

        /// <summary>
        /// Each new instance adds another pair of handlers to the shared mediator, and nothing here
        /// removes them.
        /// </summary>
        public FeedTeamArtifactMenuContributions()
        {
            // hook up menu contributions and events
            ProcessUIEventMediator.DefaultInstance.ContextMenuOpening += FeedContextMenuOpening;
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += FeedDoubleClicked;
        }

        private void FeedContextMenuOpening(object sender, ContextMenuEventArgs args)
        {

            // A direct cast is used, so a source that is not a TreeView throws instead of reaching
            // the null check.
            TreeView tv = (TreeView)args.Source;
            if (tv != null)
            {
                TreeItem ti = tv.SelectedItem as TreeItem;
                if (ti == null)
                {
                    return;
                }

                // The lock on the selected item keeps the menu building here from overlapping with
                // other code that locks the same item.
                lock (ti)
                {

                    if (ti is FeedTreeItem)
                    {
                        com.ibm.team.feeds.menu.FeedItemContextMenu.CreateFeedItemContextMenu(sender, args, tv);

                    }
                    else if (ti is TATreeItem)
                    {

                        TATreeItemType taType = ((TATreeItem)ti).Type;

                        // Only the news root node gets a menu here; every other artifact type is
                        // left to other handlers.
                        switch (taType)
                        {
                            case TATreeItemType.ROOT_NEWS:
                                com.ibm.team.feeds.menu.FeedFolderContextMenu.CreateFeedFolderContextMenu(args, tv);
                                break;
                        }
                    }
                }
            }
        }

        private void FeedDoubleClicked(Object sender, RoutedEventArgs e)
        {

            TreeView view = (TreeView)e.Source;
            TreeItem item = view.SelectedItem as TreeItem;

            IFeedsToolWindowProvider feedtoolprovider = null;

            // A sender that is not a feeds tool window provider leaves this null and is still
            // passed on to OpenSelectedFeed.
            if (sender is IFeedsToolWindowProvider)
            {
                feedtoolprovider = sender as IFeedsToolWindowProvider;
            }

            VisualStudioFeedsHelper.OpenSelectedFeed(item, feedtoolprovider);


            // The event is marked handled only for feed items, so double-clicks on other nodes
            // still reach later handlers.
            if ((item != null) && (item is FeedTreeItem))
            {
                e.Handled = true;
            }
        }
    }
}
