/*
 * Chooses the list colour for build news items in the feed viewer.
 */
using System;
using System.Drawing;

using com.ibm.team.feeds;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.feeds.utils;

namespace com.ibm.team.build.feeds
{
    class BuildItemViewerLabelProvider : DefaultItemViewerLabelProvider
    {
        private readonly Color BUILD_ERROR_COLOR = Color.FromArgb(128, 0, 0); //Dark Red
        private readonly Color MYCOLOR = Color.FromArgb(0,0,128);  //Dark Navy Blue
        private const string BUILD_TYPE_NAMESPACE = "http://www.ibm.com/jazz/0.1.0/syndication";
        private const string BUILD_RESULT_STATUS = "build.IBuildResult.status";
        private const string STATUS_FAILED = "ERROR";

        /// <summary>
        /// Checks in a fixed order and returns the first match. Items whose subject relation is
        /// owner get navy, then items with build status ERROR (ignoring case) get dark red, then
        /// the channel's colour applies, and Color.Empty is returned when the item has no channel.
        /// An owner's failed build is therefore shown in navy, not red.
        /// </summary>
        public override Color GetLabelColor(NewsItemWrapper newsItemWrapper)
        {
            NewsItem newsItem = newsItemWrapper.Handle;
            string relation = ClientFeedUtils.INSTANCE.getRelation(newsItem);

            if (FeedsConstants.SUBJREL_OWNER.Equals(relation))
            { 
                return MYCOLOR;
            }

            string status = newsItem.getCustomAttribute(BUILD_TYPE_NAMESPACE, BUILD_RESULT_STATUS);
            if (status != null && status.Equals(STATUS_FAILED, StringComparison.CurrentCultureIgnoreCase))
            {
                return BUILD_ERROR_COLOR;
            }

            if (newsItem.getChannel() != null)
            {
                return newsItem.getChannel().getColor();
            }

            return Color.Empty;
        }
    }
}
