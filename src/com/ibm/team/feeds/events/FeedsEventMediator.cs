using System;
using System.Diagnostics;
using com.ibm.team.process.common.events;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds.events
{
    /// <summary>
    /// Process-wide singleton that relays the events of the feeds library: channels added,
    /// removed, edited or changing their loading status, news arriving or changing its read
    /// state, refresh requests, and the repositories and project areas seen for the first time.
    /// </summary>
    public class FeedsEventMediator
    {
        private static FeedsEventMediator instance = null;
        private static readonly object lockInstance = new object();

        private FeedsEventMediator()
        {
        }

        public static FeedsEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FeedsEventMediator();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// A channel was subscribed to; the feed model stores it (and its read items) in the
        /// preferences.
        /// </summary>
        public event EventHandler<ChannelEventArgs> ChannelAdded;

        /// <summary>
        /// A channel was unsubscribed.
        /// </summary>
        public event EventHandler<ChannelEventArgs> ChannelRemoved;

        /// <summary>
        /// The settings or the title of a channel changed.
        /// </summary>
        public event EventHandler<ChannelEventArgs> ChannelEdited;

        /// <summary>
        /// A channel started or finished loading.
        /// </summary>
        public event EventHandler<ChannelEventArgs> ChannelStatusChanged;

        /// <summary>
        /// News of a channel arrived, went away, or was marked read or unread.
        /// </summary>
        public event EventHandler<NewsEventArgs> NewsStatusChanged;

        /// <summary>
        /// All news of a channel was marked read at once.
        /// </summary>
        public event EventHandler<NewsEventArgs> AllNewsReadStateChanged;

        /// <summary>
        /// The views showing a channel should redraw it.
        /// </summary>
        public event EventHandler<FeedsEventArgs> RefreshFeedsView;

        /// <summary>
        /// Every feed should be loaded again.
        /// </summary>
        public event EventHandler<EventArgs> RefreshFeeds;

        /// <summary>
        /// The feeds library is ready; contributors register their filters now.
        /// </summary>
        public event EventHandler<EventArgs> FeedsInitialized;

        /// <summary>
        /// A repository connection was added that has no feeds in the preferences yet.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> NewRepositoryAdded;

        /// <summary>
        /// Project areas were connected that have no feeds in the preferences yet.
        /// </summary>
        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaConnected;

        public void OnChannelAdded(ChannelEventArgs args)
        {
            Fire("ChannelAdded", ChannelAdded, args);
        }

        public void OnChannelRemoved(ChannelEventArgs args)
        {
            Fire("ChannelRemoved", ChannelRemoved, args);
        }

        public void OnChannelEdited(ChannelEventArgs args)
        {
            Fire("ChannelEdited", ChannelEdited, args);
        }

        public void OnChannelStatusChanged(ChannelEventArgs args)
        {
            Fire("ChannelStatusChanged", ChannelStatusChanged, args);
        }

        public void OnNewsStatusChanged(NewsEventArgs args)
        {
            Fire("NewsStatusChanged", NewsStatusChanged, args);
        }

        public void OnAllNewsReadStateChanged(NewsEventArgs args)
        {
            Fire("AllNewsReadStateChanged", AllNewsReadStateChanged, args);
        }

        public void OnRefreshFeedsView(FeedsEventArgs args)
        {
            Fire("RefreshFeedsView", RefreshFeedsView, args);
        }

        public void OnRefreshFeeds(EventArgs args)
        {
            Fire("RefreshFeeds", RefreshFeeds, args);
        }

        public void OnFeedsInitialized(EventArgs args)
        {
            Fire("FeedsInitialized", FeedsInitialized, args);
        }

        public void OnNewRepositoryAdded(RepositoryOperationEventArgs args)
        {
            Fire("NewRepositoryAdded", NewRepositoryAdded, args);
        }

        public void OnProjectAreaConnected(ProjectAreaOperationEventArgs args)
        {
            Fire("ProjectAreaConnected", ProjectAreaConnected, args);
        }

        /// <summary>
        /// Each handler is called on its own, so one that throws is traced and the rest still run;
        /// nothing is passed back to the caller.
        /// </summary>
        private void Fire<T>(string name, EventHandler<T> handlers, T args) where T : EventArgs
        {
            if (handlers == null)
            {
                RTCTrace.Msg(TraceLevel.Verbose, name + " - No delegates exist");
                return;
            }
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    ((EventHandler<T>)handler)(this, args);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Info, "FeedsEventMediator: Error invoking " + name + " event: " + ex);
                }
            }
        }
    }
}
