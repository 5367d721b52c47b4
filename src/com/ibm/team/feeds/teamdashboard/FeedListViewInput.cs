/*
 * Wraps one news item and its viewer label as a row for a feed list. The constructor takes the
 * repository id from the channel and the link from the label, and sets the font weight and text
 * color. Items whose relation to the subject is owner are drawn dark blue. All other items use the
 * window text color. MarkRead updates the label's read flag and then recomputes the weight, which
 * is currently always regular.
 */
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.view.javascript;
using Microsoft.VisualStudio.Shell;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;


namespace com.ibm.team.feeds.teamdashboard
{
    #region Helper classes
    public class FeedListViewInput
    {
        private NewsItemWrapper newsItemWrapper;
        private ItemViewerLabel viewerLabel;

        /// <summary>
        /// GetLabelColor is virtual and is called here, so a subclass override runs before the
        /// subclass constructor body does.
        /// </summary>
        public FeedListViewInput(ItemViewerLabel itemLabel, bool showRelationship, NewsItemWrapper newsItem, Channel channel)
        {
            viewerLabel = itemLabel;
            newsItemWrapper = newsItem;
            RepositoryId = channel.Info.RepositoryId;
            ShowRelation = showRelationship;
            UpdateFontWeight();
            FeedLink = viewerLabel.Link;
            FontsColor = GetLabelColor(newsItem);
        }

        public string DateLabel { get; set; }
        public FontWeight FontWeight { get; private set; }
        public System.Windows.Media.Brush FontsColor { get; private set; }
        public string FeedLink { get; set; }
        public bool ShowRelation { get; set; }
        public string RepositoryId { get; private set; }
        public NewsItem NewsItemObject { get { return newsItemWrapper.Handle; } }
        public ItemViewerLabel ItemViewer { get { return viewerLabel; } }

        private void UpdateFontWeight()
        {
            // The weight is regular whether or not the label is marked read.
            FontWeight = FontWeights.Regular;
        }

        public virtual System.Windows.Media.SolidColorBrush GetLabelColor(NewsItemWrapper newsItemWrapper)
        {
            NewsItem newsItem = newsItemWrapper.Handle;
            // The relation is compared with FeedsConstants.SUBJREL_OWNER by Equals, so a null
            // relation falls through to the window text color.
            String relation = ClientFeedUtils.INSTANCE.getRelation(newsItem);

            if (FeedsConstants.SUBJREL_OWNER.Equals(relation))
            {
                return FeedListSectionView.FontDarkBlue;
            }

            return FeedListSectionView.FontWindowText;
        }

        public void MarkRead(bool isTrue)
        {
            viewerLabel.IsRead = isTrue;
            UpdateFontWeight();
        }
    }
    #endregion

    
}
