/*
 * Tool window content that shows one channel's news items. LoadChannel records the channel,
 * creates the items page once and reuses it, and has it load the feed. It then replaces the grid's
 * children with that page in row 1.
 */
using com.ibm.team.repository.common;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.feeds.view.javascript;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.impl;

namespace com.ibm.team.feeds.view
{
    /// <summary>
    /// Interaction logic for FeedsView.xaml
    /// </summary>
    public partial class FeedsView : UserControl
    {
        public ToolWindowPane ParentToolWindowPane { get; set; }
        private NewsItemsViewPage newsItemsPage = null;

        public Channel CurrentChannel { get; set; }

        public FeedsView()
        {
            InitializeComponent();
        }

        public void LoadChannel(Channel channel)
        {
            this.CurrentChannel = channel;

            // A null channel still clears CurrentChannel, but the page and grid shown before are
            // left as they are.
            if (channel == null)
            {
                return;
            }
            
            if (newsItemsPage == null)
            {
                newsItemsPage = new NewsItemsViewPage();
            }

            newsItemsPage.LoadFeed(channel);
                
            // Clearing first keeps the single reused page from being added to the grid twice.
            feedsViewGrid.Children.Clear();
            feedsViewGrid.Children.Add(newsItemsPage);
            Grid.SetRow(newsItemsPage, 1);
        }
    }
}
