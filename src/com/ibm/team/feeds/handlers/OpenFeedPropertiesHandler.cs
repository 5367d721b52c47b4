/*
 * Command handler that opens the preference dialog for one feed. CmdCanExecute enables it only
 * when exactly one item is selected and that item is a FeedTreeItem. CmdExecuted then takes the
 * tree's SelectedItem, reads its Channel and launches FeedsPreferenceDialog with the command
 * sender as owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.feeds.model;
using System.Collections.Generic;
using com.ibm.team.foundation.ui;
using com.ibm.team.feeds.view;

namespace com.ibm.team.feeds.handlers
{
    public class OpenFeedPropertiesHandler
    {
        readonly CustomTreeView parent = null;


        public OpenFeedPropertiesHandler(TreeView parent)
        {
            this.parent = parent as CustomTreeView;
        }

        public void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            if (parent != null || !(sender is DependencyObject))
            {
                Object o = parent.SelectedItem as TreeItem;
                if (o != null)
                {
                    if (o is FeedTreeItem)
                    {
                        // A FeedTreeItem whose Handle is not a Channel gives null and is ignored.
                        Channel channel = (o as FeedTreeItem).Handle as Channel;
                        if (channel != null)
                        {
                            // The sender is passed as the dialog owner, or null if it is not a
                            // DependencyObject.
                            FeedsPreferenceDialog.LaunchFeedPreferenceDialog(sender as DependencyObject, channel);
                        }
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (parent != null)
            {
                List<Object> lstSelectedItems = parent.GetSelectedItems();
                // For example, two selected feeds give Count 2, so Properties stays disabled even
                // though both are feeds.
                if (lstSelectedItems.Count == 1 && lstSelectedItems[0] is FeedTreeItem)
                {
                    e.CanExecute = true;
                    return;
                }
            }

            e.CanExecute = false;
        }

    }
}
