/*
 * Supplies new FeedsToolWindow instances to callers that open feed channels.
 */
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui;
using com.ibm.team.feeds.view;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.feeds
{
    class VisualStudioFeedsHelper
    {
        public static void OpenSelectedFeed(TreeItem selectedTreeItem, IFeedsToolWindowProvider provider)
        {
            if (selectedTreeItem != null && selectedTreeItem is FeedTreeItem)
            {
                FeedTreeItem feedTreeItem = (FeedTreeItem)selectedTreeItem;
                Channel channel = feedTreeItem.Handle as Channel;
                if (channel == null)
                    return;

                FeedsToolWindowCache feedCache = FeedsToolWindowCache.DefaultInstance;

                FeedsToolWindow feed = null;
                // The existence check comes first, so GetToolWindow is only asked for URLs the
                // cache already holds.
                if (feedCache.ExistsToolWindow(channel.getUrl()))
                {
                    feed = feedCache.GetToolWindow(channel.getUrl());
                }
                if (feed == null || feed.GetFeedsView() == null)
                {
                    CreateFeedsToolWindow(provider, channel);
                }

                if (feed != null && feed.Frame != null && feed.Frame is IVsWindowFrame)
                {
                    (feed.Frame as IVsWindowFrame).Show();
                }
            }
        }

        private static FeedsToolWindow CreateFeedsToolWindow(IFeedsToolWindowProvider provider, Channel channel)
        {
            FeedsToolWindow window = null;
            // With a null provider nothing is created or cached, and null is returned.
            if (provider != null)
            {
                window = provider.CreateFeedsToolWindow();
                window.Caption = channel.getTitle();
                FeedsToolWindowCache.DefaultInstance.AddToolWindow(channel.getUrl(), window);
                FeedsView feedsView = window.GetFeedsView();
                if (feedsView != null)
                {
                    feedsView.LoadChannel(channel);
                }
            }
            return window;
        }
    }
}
