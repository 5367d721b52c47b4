/*
 * Decides which aggregated news item bins of one channel are visible by running the globally
 * registered scope, inclusion and exclusion filters against each bin. Each filter's enabled state
 * is kept per manager in FilterStatus, set through AddFilterStatus and EnableFilter under a lock;
 * a filter that was never recorded counts as disabled. ApplyFilter walks every bin in the
 * channel's aggregated items, decides whether it should be visible, and then syncs the channel's
 * FilteredItems list by removing newly hidden bins and adding newly visible ones.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.ui.filters;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.impl;
using com.ibm.team.RTC.NET.diagnostic;

using System.Diagnostics;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Manages the filter object
    /// And has a cache of filter and it's status i.e. enabled/disabled.
    /// This will be same for all the feeds.
    /// </summary>
    public class FeedFilterManager
    {
        private readonly Channel fChannel;
        /// <summary>
        /// The filter lists are read again from FeedsFilterRegistry for every bin, so they reflect
        /// the registry as it is while ApplyFilter runs.
        /// </summary>
        private List<ItemViewerFilter> InclusionFilters;
        private List<ItemViewerFilter> ExclusionFilters;
        private List<ItemViewerFilter> ScopeFilters;
        /// <summary>
        /// Enabled flag for each filter; a filter missing from this dictionary is treated as
        /// disabled by IsFilterEnabled.
        /// </summary>
        private Dictionary<ItemViewerFilter, bool> FilterStatus;
        /// <summary>
        /// Guards the writes to FilterStatus made by AddFilterStatus and EnableFilter.
        /// </summary>
        private object lockinstance = new object();

        /// <summary>
        /// Filter Manager for the channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public FeedFilterManager(Channel channel)
        {
            this.fChannel = channel;
            this.FilterStatus = new Dictionary<ItemViewerFilter, bool>();
        }

        /// <summary>
        /// Adds the filter status.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        public void AddFilterStatus(ItemViewerFilter filter, bool isEnabled)
        {
            // Adds the flag or overwrites it, so repeated calls for the same filter keep only the
            // last value.
            lock(this.lockinstance)
            {
                if (!FilterStatus.ContainsKey(filter))
                {
                    FilterStatus.Add(filter, isEnabled);
                }
                else
                {
                    FilterStatus[filter] = isEnabled; 
                }
            }
        }

        /// <summary>
        /// Enables the filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        public void EnableFilter(ItemViewerFilter filter, bool isEnabled)
        {
            // Unlike AddFilterStatus, a filter that is not yet recorded is ignored here and stays
            // disabled.
            lock (this.lockinstance)
            {
                if (FilterStatus != null && FilterStatus.ContainsKey(filter))
                {
                    FilterStatus[filter] = isEnabled; 
                }
            }
        }
             
        /// <summary>
        ///  Applys the  filter
        /// </summary>
        public void ApplyFilter()
        {
            List<NewsitemAggregationBin> newlyVisibleItems = new List<NewsitemAggregationBin>();
            List<NewsitemAggregationBin> newlyHiddenItems = new List<NewsitemAggregationBin>();

            bool includes = false;
            foreach (NewsitemAggregationBin item in this.fChannel.AggregatedNewsItems.GetAllElements())
            {
                try
                {
                    // A bin passes when the scope test passes, at least one enabled inclusion
                    // filter includes it, and no enabled exclusion filter excludes it; the chain
                    // stops at the first failing test. If inclusion filters are registered but
                    // none is enabled, every bin is hidden.
                    includes = ApplyScopeFilter(item) && ApplyInclusionFilter(item) && !ApplyExclusionFilter(item); 
                }
                catch (System.Exception ex)
                {
                    // A bin whose filters throw is logged and skipped, leaving its IsVisible and
                    // HasNewItem flags unchanged.
                    RTCTrace.Msg(TraceLevel.Error, "Applying filter on following newsitem threw exception: " + ex);
                    RTCTrace.Msg(TraceLevel.Error, "This element will not be visible on newsitem view");
                    RTCTrace.Msg(TraceLevel.Error, "Element Details:::");
                    RTCTrace.Msg(TraceLevel.Error, "item == null : " +(item == null));
                    if (item != null)
                    {
                        NewsItemWrapper itemWrapper = item.GetMostRecent();
                        RTCTrace.Msg(TraceLevel.Error, "MostRecentElement == null : " + (itemWrapper == null));
                        if (itemWrapper != null)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "Title:::"+ itemWrapper.Handle.getTitle());
                        }
                        RTCTrace.Msg(TraceLevel.Error, "--------***---------");
                    }
                    continue;
                }
           
                // A passing bin is queued as visible when it was hidden or carries new items, so a
                // visible bin with new items is added to FilteredItems again; a failing bin that
                // was visible is hidden.
                if (includes && !item.IsVisible || (includes == true && item.HasNewItem == true))
                {
                    item.IsVisible = true;
                    item.HasNewItem = false;
                    newlyVisibleItems.Add(item);

                }
                else if (!includes && item.IsVisible)
                {
                    item.IsVisible = false;
                    newlyHiddenItems.Add(item);
                }
                // HasNewItem is cleared for every bin that was evaluated without an exception,
                // whether or not its visibility changed.
                item.HasNewItem = false;
            }

            // Verify if there are any leaked items still visible
            foreach (NewsitemAggregationBin item in this.fChannel.FilteredItems)
            {
                // Bins left in FilteredItems after leaving the aggregation are queued for removal
                // without touching their IsVisible flag.
                if (!this.fChannel.AggregatedNewsItems.ContainsBin(item))
                {
                    newlyHiddenItems.Add(item);
                }
            }

            // Removals are applied before additions, and both run after the loops, so
            // FilteredItems is not changed while it is being enumerated.
            if (newlyHiddenItems.Count > 0)
            {
                foreach (NewsitemAggregationBin funItem in newlyHiddenItems)
                {
                    this.fChannel.FilteredItems.Remove(funItem);
                }
            }

            if (newlyVisibleItems.Count > 0 )
            {
                foreach (NewsitemAggregationBin funItem in newlyVisibleItems)
                {
                    this.fChannel.FilteredItems.Add(funItem);
                }
            }
        }

        /// <summary>
        /// Scope filters are optional: with none registered or none enabled every bin passes;
        /// otherwise the bin has to be included by at least one enabled scope filter.
        /// </summary>
        private bool ApplyScopeFilter(NewsitemAggregationBin item)
        {
            ScopeFilters = FeedsFilterRegistry.INSTANCE.ScopeFilters;
            int filterCount = 0;

            foreach (ItemViewerFilter filter in ScopeFilters)
            {
                // Check if filter is enabled.
                if (IsFilterEnabled(filter))
                {
                    filterCount++;
                }
            }

            if ((ScopeFilters.Count == 0) || (filterCount == 0))
            {
                return true;
            }

            foreach (ItemViewerFilter filter in ScopeFilters)
            {
                // Check if filter is enabled.
                if (IsFilterEnabled(filter))
                {
                    if (filter.Filter.Include(item))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only an empty inclusion list lets everything through; registered filters that are all
        /// disabled include nothing.
        /// </summary>
        private bool ApplyInclusionFilter(NewsitemAggregationBin item)
        {
            InclusionFilters = FeedsFilterRegistry.INSTANCE.InclusionFilters;

            if(InclusionFilters.Count == 0)
            {
                return true;
            }

            foreach (ItemViewerFilter filter in InclusionFilters)
            {
                // Check if filter is enabled.
                if (IsFilterEnabled(filter))
                {
                    if (filter.Filter.Include(item))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A single enabled filter that excludes the bin is enough to exclude it; with none
        /// enabled, nothing is excluded.
        /// </summary>
        private bool ApplyExclusionFilter(NewsitemAggregationBin item)
        {
            ExclusionFilters = FeedsFilterRegistry.INSTANCE.ExclusionFilters;

            foreach (ItemViewerFilter filter in ExclusionFilters)
            {
                // Check if filter is enabled.
                if (IsFilterEnabled(filter))
                {
                    if (filter.Filter.Exclude(item))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsFilterEnabled(ItemViewerFilter filter)
        {
            // A null dictionary or a missing key both read as disabled, so only filters explicitly
            // set to true take part.
            return FilterStatus != null && FilterStatus.ContainsKey(filter) && (bool)FilterStatus[filter];
        }
    }
}
