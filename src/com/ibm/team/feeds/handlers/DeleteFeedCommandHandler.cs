/*
 * Routed-command handler that deletes the feeds selected in a tree view. CmdCanExecute enables the
 * command only when the tree's current SelectedItem is a FeedTreeItem. CmdExecuted walks every
 * item returned by GetSelectedItems, asks for OK/Cancel confirmation for each feed item, and calls
 * FeedHelper.DeleteFeed on its channel. Neither method does anything useful unless the tree given
 * to the constructor is a CustomTreeView.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;


namespace com.ibm.team.feeds.handlers
{
    public class DeleteFeedCommandHandler
    {
        readonly CustomTreeView parent = null;

        public DeleteFeedCommandHandler(TreeView parent)
        {
            // A tree that is not a CustomTreeView leaves parent null, which makes CmdCanExecute
            // report false and CmdExecuted do nothing.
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
                    // Each selected feed gets its own dialog, so deleting three feeds asks three
                    // times; non-feed items in the selection are skipped.
                    foreach (Object selectedItem in selectedItems)
                    {
                        o = selectedItem as TreeItem;
                        if (o != null)
                        {
                            if (o is FeedTreeItem)
                            {
                                Channel channel = (o as TreeItem).Handle as Channel;

                                String feedname = String.Format(FeedsResourceProvider.Delete_Feed_Dialog_Box_Msg, channel.getTitle());
                                // Cancel is the dialog's default result, so dismissing the dialog
                                // keeps the feed.
                                MessageBoxResult result = com.ibm.team.foundation.ui.MessageDialog.OkCancel(parent,
                                    FeedsResourceProvider.Delete_Feed,
                                    feedname,
                                    MessageBoxResult.Cancel);
                                if (result == MessageBoxResult.OK)
                                {
                                    FeedHelper.DeleteFeed(channel);
                                }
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
                // Only the single SelectedItem is checked here, although execution acts on the
                // whole multi-selection.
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
