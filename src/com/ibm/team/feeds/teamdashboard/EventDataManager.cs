using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>
    /// The channels and filters of one event section of the team dashboard. The channels are the
    /// subscribed feeds, each selected or not for the section; the filters are the ones registered
    /// for the feeds, each with the section's own enabled state. Nothing here changes the channels
    /// themselves, so sections with different choices can show the same feeds.
    /// </summary>
    public class EventDataManager
    {
        private readonly List<ChannelWrapper> channels = new List<ChannelWrapper>();
        private readonly Dictionary<ItemViewerFilter, bool> filterStatus = new Dictionary<ItemViewerFilter, bool>();
        private readonly object lockInstance = new object();
        private List<PersistedFilterOptionsInfo> persistedFilters;
        private bool persistedChannelsApplied;

        /// <summary>
        /// The registered inclusion filters; an item must pass one enabled filter of them.
        /// </summary>
        public List<ItemViewerFilter> ShowFilters
        {
            get { return FeedsFilterRegistry.INSTANCE.InclusionFilters; }
        }

        /// <summary>
        /// The registered exclusion filters; an enabled one that excludes an item hides it.
        /// </summary>
        public List<ItemViewerFilter> HideFilters
        {
            get { return FeedsFilterRegistry.INSTANCE.ExclusionFilters; }
        }

        /// <summary>
        /// The registered scope filters; with any of them enabled, an item must be in the scope of
        /// one of those.
        /// </summary>
        public List<ItemViewerFilter> ScopeFilters
        {
            get { return FeedsFilterRegistry.INSTANCE.ScopeFilters; }
        }

        /// <summary>
        /// The channels of the section in the order they were added; the list itself, not a copy.
        /// </summary>
        public List<ChannelWrapper> GetChannels()
        {
            return channels;
        }

        /// <summary>
        /// Adds every subscribed channel the section does not have yet, and gives every filter
        /// without a state its default state. The added channels are selected when
        /// <paramref name="selectNewChannels"/> is true and no persisted channel choice was applied
        /// to the section; otherwise they are offered unselected.
        /// </summary>
        public void InitializeChannelsAndFilterstoDefault(bool selectNewChannels)
        {
            bool select = selectNewChannels && !persistedChannelsApplied;
            lock (lockInstance)
            {
                foreach (Channel channel in SubscribedChannels())
                {
                    if (FindWrapper(channel.getUrl()) == null)
                    {
                        channels.Add(new ChannelWrapper(channel, select));
                    }
                }
            }
            SetDefaultFilterStates();
        }

        /// <summary>
        /// Selects the subscribed channels a section preference names (by URL and repository).
        /// Channels no longer subscribed are skipped.
        /// </summary>
        /// <returns>true when at least one named channel is still subscribed</returns>
        public bool InitializeChannelStatusonPersistedData(List<PersistedEventChannelInfo> persistedChannels)
        {
            bool isValidChannelFound = false;
            if (persistedChannels == null)
            {
                return false;
            }
            lock (lockInstance)
            {
                List<Channel> subscribed = SubscribedChannels();
                foreach (PersistedEventChannelInfo info in persistedChannels)
                {
                    Channel channel = FindChannel(subscribed, info);
                    if (channel == null)
                    {
                        RTCTrace.Msg(TraceLevel.Verbose, "EventDataManager: persisted channel no longer subscribed: " + info.ChannelId);
                        continue;
                    }
                    ChannelWrapper wrapper = FindWrapper(channel.getUrl());
                    if (wrapper == null)
                    {
                        channels.Add(new ChannelWrapper(channel, true));
                    }
                    else
                    {
                        wrapper.IsSelected = true;
                    }
                    isValidChannelFound = true;
                }
                persistedChannelsApplied = true;
            }
            return isValidChannelFound;
        }

        /// <summary>
        /// Gives the filters a section preference names the state stored with them; the others
        /// get their default state. The list is kept, so UpdateFiltersOnPersistedData can apply it
        /// again to filters registered later.
        /// </summary>
        public void InitializeFiltersOnPersistedData(List<PersistedFilterOptionsInfo> persistedFilterInfos)
        {
            persistedFilters = persistedFilterInfos;
            if (persistedFilterInfos != null)
            {
                foreach (PersistedFilterOptionsInfo info in persistedFilterInfos)
                {
                    ItemViewerFilter filter = FeedsFilterRegistry.INSTANCE.GetFilterById(info.Id, GetFilterGroup(info.Type));
                    if (filter != null)
                    {
                        AddFilterStatus(filter, info.Status);
                    }
                }
            }
            SetDefaultFilterStates();
        }

        /// <summary>
        /// Applies the persisted filter states again, for filters registered since the section
        /// was set up.
        /// </summary>
        public void UpdateFiltersOnPersistedData()
        {
            InitializeFiltersOnPersistedData(persistedFilters);
        }

        /// <summary>
        /// Brings the channels in line with the subscriptions after the project areas changed:
        /// channels no longer subscribed are dropped, new subscriptions are offered unselected.
        /// </summary>
        public void UpdateChannelsOnProjectChange()
        {
            lock (lockInstance)
            {
                List<Channel> subscribed = SubscribedChannels();
                channels.RemoveAll(delegate(ChannelWrapper wrapper)
                {
                    return !subscribed.Exists(delegate(Channel channel) { return channel.getUrl() == wrapper.ChannelInfo.getUrl(); });
                });
                foreach (Channel channel in subscribed)
                {
                    if (FindWrapper(channel.getUrl()) == null)
                    {
                        channels.Add(new ChannelWrapper(channel, false));
                    }
                }
            }
        }

        /// <summary>
        /// The news of the channel that this section shows: the aggregated items in the scope of an
        /// enabled scope filter (when any is enabled), passing an enabled show filter (when any is
        /// registered) and hidden by no enabled hide filter. An item whose filter throws is left out.
        /// </summary>
        public List<NewsitemAggregationBin> ApplyFilter(Channel channel)
        {
            List<NewsitemAggregationBin> result = new List<NewsitemAggregationBin>();
            if (channel == null || channel.AggregatedNewsItems == null)
            {
                return result;
            }
            foreach (NewsitemAggregationBin item in channel.AggregatedNewsItems.GetAllElements())
            {
                try
                {
                    if (InScope(item) && IsShown(item) && !IsHidden(item))
                    {
                        result.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "EventDataManager: applying filter on newsitem threw exception: " + ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the filter's enabled state for this section.
        /// </summary>
        public void AddFilterStatus(ItemViewerFilter filter, bool isEnabled)
        {
            lock (lockInstance)
            {
                filterStatus[filter] = isEnabled;
            }
        }

        /// <summary>
        /// The filter's enabled state for this section; false for a filter the section does not know.
        /// </summary>
        public bool IsFilterEnabled(ItemViewerFilter filter)
        {
            lock (lockInstance)
            {
                bool enabled;
                return filter != null && filterStatus.TryGetValue(filter, out enabled) && enabled;
            }
        }

        private bool InScope(NewsitemAggregationBin item)
        {
            bool anyEnabled = false;
            foreach (ItemViewerFilter filter in ScopeFilters)
            {
                if (IsFilterEnabled(filter))
                {
                    anyEnabled = true;
                    if (filter.Filter.Include(item))
                    {
                        return true;
                    }
                }
            }
            return !anyEnabled;
        }

        private bool IsShown(NewsitemAggregationBin item)
        {
            if (ShowFilters.Count == 0)
            {
                return true;
            }
            foreach (ItemViewerFilter filter in ShowFilters)
            {
                if (IsFilterEnabled(filter) && filter.Filter.Include(item))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsHidden(NewsitemAggregationBin item)
        {
            foreach (ItemViewerFilter filter in HideFilters)
            {
                if (IsFilterEnabled(filter) && filter.Filter.Exclude(item))
                {
                    return true;
                }
            }
            return false;
        }

        private void SetDefaultFilterStates()
        {
            lock (lockInstance)
            {
                foreach (List<ItemViewerFilter> group in new List<ItemViewerFilter>[] { ShowFilters, HideFilters, ScopeFilters })
                {
                    foreach (ItemViewerFilter filter in group)
                    {
                        if (!filterStatus.ContainsKey(filter))
                        {
                            filterStatus[filter] = filter.IsEnabledByDefault;
                        }
                    }
                }
            }
        }

        private static int GetFilterGroup(string filterType)
        {
            if (EventsTeamDashboardContribution.FILTER_TYPE_SCOPE.Equals(filterType))
            {
                return ItemViewerFilter.GROUP_SCOPE;
            }
            if (EventsTeamDashboardContribution.FILTER_TYPE_EXCLUDE.Equals(filterType))
            {
                return ItemViewerFilter.GROUP_HIDE;
            }
            return ItemViewerFilter.GROUP_DISPLAY;
        }

        private ChannelWrapper FindWrapper(string url)
        {
            foreach (ChannelWrapper wrapper in channels)
            {
                if (wrapper.ChannelInfo.getUrl() == url)
                {
                    return wrapper;
                }
            }
            return null;
        }

        private static Channel FindChannel(List<Channel> subscribed, PersistedEventChannelInfo info)
        {
            foreach (Channel channel in subscribed)
            {
                if (channel.getUrl() == info.ChannelId
                    && (String.IsNullOrEmpty(info.RepositoryUrl) || channel.Info == null || channel.Info.RepositoryId == info.RepositoryUrl))
                {
                    return channel;
                }
            }
            return null;
        }

        private static List<Channel> SubscribedChannels()
        {
            Channels subscribed = FeedModel.DefaultInstance.GetChannels();
            return subscribed == null ? new List<Channel>() : new List<Channel>(subscribed.GetInternalContents());
        }
    }
}
