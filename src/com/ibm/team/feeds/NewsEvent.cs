/*
 * Holds a channel and the arrays of news items added, changed and removed in it.
 */
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds
{
    public class NewsEvent
    {
        private Channel fChannel;
        private NewsItem[] fAddedNews;
        private NewsItem[] fChangedNews;
        private NewsItem[] fRemovedNews;
        public NewsEvent(Channel channel)
        {
            fChannel = channel;
        }

        public Channel getChannel()
        {
            return fChannel;
        }

        /// <summary>
        /// Each getter returns a fresh empty array while its field is unset, so callers never get
        /// null; an array that was set is returned as is.
        /// </summary>
        public NewsItem[] getAddedNews()
        {
            if (fAddedNews != null)
            {
                return fAddedNews;
            }
            return new NewsItem[0];
        }

        public NewsItem[] getChangedNews()
        {
            if (fChangedNews != null)
            {
                return fChangedNews;
            }
            return new NewsItem[0];
        }

        public NewsItem[] getRemovedNews()
        {
            if (fRemovedNews != null)
            {
                return fRemovedNews;
            }
            return new NewsItem[0];
        }

        public void setChannel(Channel channel)
        {
            fChannel = channel;
        }

        /// <summary>
        /// Setters store the given array reference without copying; passing null makes the matching
        /// getter return an empty array again.
        /// </summary>
        public void setAddedNews(NewsItem[] addedNews)
        {
            fAddedNews = addedNews;
        }

        public void setChangedNews(NewsItem[] changedNews)
        {
            fChangedNews = changedNews;
        }

        public void setRemovedNews(NewsItem[] removedNews)
        {
            fRemovedNews = removedNews;
        }
    }
}
