/*
 * Event arguments naming a channel and the news items added, removed, changed, read or unread in
 * it, plus a mark-all-read flag and a WPF Dispatcher.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds
{
    public class NewsEventArgs : EventArgs
    {
        private Channel fChannel;
        private NewsItem[] fAddedNews;
        private NewsItem[] fChangedNews;
        private NewsItem[] fRemovedNews;
        private NewsItem[] fReadNews;
        private NewsItem[] fUnreadNews;
        private bool isMarkedAllRead;
        public NewsEventArgs(Channel channel)
        {
            fChannel = channel;
        }

        /// <summary>
        /// Only stored here; whoever raises the event sets it.
        /// </summary>
        public Dispatcher Dispatcher { get; set; }

        public Channel Channel
        {
            get { return fChannel; }
            set { fChannel = value; }
        }

        /// <summary>
        /// Unlike NewsEvent, these getters return null when nothing was set, so handlers must check
        /// before iterating.
        /// </summary>
        public NewsItem[] AddedNews
        {
            get { return fAddedNews; }
            set { fAddedNews = value; }
        }
        public NewsItem[] RemovedNews
        {
            get { return fRemovedNews; }
            set { fRemovedNews = value; }
        }

        public NewsItem[] ChangedNews
        {
            get { return fChangedNews; }
            set { fChangedNews = value; }
        }

        public NewsItem[] ReadNews
        {
            get { return fReadNews; }
            set { fReadNews = value; }
        }

        public NewsItem[] UnreadNews
        {
            get { return fUnreadNews; }
            set { fUnreadNews = value; }
        }

        public bool IsMarkedAllRead
        {
            get { return isMarkedAllRead;  }
            set { isMarkedAllRead = value;  }
        }
    }
}
