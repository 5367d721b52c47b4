/*
 * Handles the add-feed command. It shows a modal subscription dialog built with the tree view, and
 * when the user confirms it fills an empty URL or title with defaults from FeedsResources, adds
 * the feed and refreshes it at once. The command is always enabled, and nothing happens when the
 * tree view is null.
 */
using System;
using System.Windows.Controls;
using com.ibm.team.feeds.handlers;
using System.Windows.Input;
using com.ibm.team.feeds.view;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using System.Windows;

namespace com.ibm.team.feeds.handlers
{
    class AddFeedSubscriptionHandler
    {
        private readonly TreeView parent;

        public AddFeedSubscriptionHandler(TreeView parent)
        {
            this.parent = parent;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (parent != null)
            {
                NewSubscriptionDialog newSubsDialog = new NewSubscriptionDialog(parent);
                WPFUtil.ShowModalDialog(newSubsDialog);
                // DialogResult is a nullable bool. Only an explicit true counts as OK, so
                // cancelling or closing the dialog adds no feed.
                if (newSubsDialog.DialogResult.HasValue && newSubsDialog.DialogResult.Value)
                {
                    //Handle OK
                    Channel inputFeed = newSubsDialog.GetNewSubscriptionFeed();
                    if (String.IsNullOrEmpty(inputFeed.getUrl()))
                    {
                        inputFeed.setUrl(FeedsResources.FeedDefaultProtocol);
                    }
                    if (String.IsNullOrEmpty(inputFeed.getTitle()))
                    {
                        inputFeed.setTitle(FeedsResources.FeedDefaultName);
                    }
                    FeedHelper.AddFeed(inputFeed);
                    FeedHelper.RefreshFeed(inputFeed);
                }
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // No condition is checked, so the command stays enabled even when there is no tree
            // view.
            e.CanExecute = true;
        }
    }
}
