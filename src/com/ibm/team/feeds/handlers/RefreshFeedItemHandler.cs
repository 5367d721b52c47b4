/*
 * Command handler that refreshes the selected feeds. Execution passes the Channel of every
 * FeedTreeItem among GetSelectedItems to FeedHelper.RefreshFeed. Enablement is judged from the
 * tree's single SelectedItem only.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.feeds.handlers
{
    public class RefreshFeedItemHandler
    {
        private readonly CustomTreeView parent = null;

        public RefreshFeedItemHandler(TreeView parent)
        {
            this.parent = parent as CustomTreeView;
        }

        public void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            if (parent != null)
            {
                List<Object> selectedItems = parent.GetSelectedItems();
                if (selectedItems.Count > 0)
                {
                    Object o;
                    // Each feed in the selection is refreshed separately, in selection order, and
                    // non-feed items are skipped.
                    foreach (Object selectedItem in selectedItems)
                    {
                        o = selectedItem as TreeItem;
                        if (o != null)
                        {
                            if (o is FeedTreeItem)
                            {
                                FeedTreeItem feedTreeItem = o as FeedTreeItem;
                                FeedHelper.RefreshFeed(feedTreeItem.Handle as Channel);
                            }
                        }
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (parent != null)
            {
                Object o = parent.SelectedItem as TreeItem;
                if (o != null)
                {
                    if (o is FeedTreeItem)
                    {
                        e.CanExecute = true;
                        return;
                    }
                }
                // Reached when nothing is selected or the selected item is not a feed.
                e.CanExecute = false;
            }
        }
    }
}
