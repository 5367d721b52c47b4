/*
 * Routed-command handler that marks every news item of the selected feeds as read. Enablement
 * checks only the tree's current SelectedItem for a FeedTreeItem. Execution goes through all items
 * from GetSelectedItems and calls FeedHelper.MarkAllNewsRead on each feed's channel. A tree that
 * is not a CustomTreeView leaves the handler permanently disabled.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;


namespace com.ibm.team.feeds.handlers
{
    public class MarkFeedReadCommandHandler
    {
        private readonly CustomTreeView parent;

        public MarkFeedReadCommandHandler(TreeView parent)
        {
            // The as-cast gives null for any other TreeView type, and both methods test for that
            // null.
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
                    // Items that are not FeedTreeItem are skipped, so a mixed selection affects
                    // only the feeds.
                    foreach (Object selectedItem in selectedItems)
                    {
                        o = selectedItem as TreeItem;
                        if (o != null)
                        {
                            if (o is FeedTreeItem)
                            {
                                Channel channel = (o as TreeItem).Handle as Channel;
                                FeedHelper.MarkAllNewsRead(channel);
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
            }
            e.CanExecute = false;
        }
    }
}
