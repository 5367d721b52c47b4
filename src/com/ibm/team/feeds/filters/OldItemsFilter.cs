using System;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds.filters
{
    /// <summary>
    /// Hides the old items: a bin is excluded when its newest item is more than a week old.
    /// </summary>
    public class OldItemsFilter : IFilter
    {
        private static readonly TimeSpan MaximumAge = TimeSpan.FromDays(7);

        public bool Include(object item)
        {
            return !Exclude(item);
        }

        public bool Exclude(object item)
        {
            NewsitemAggregationBin bin = item as NewsitemAggregationBin;
            return bin != null && bin.GetSize() > 0 && bin.GetLatestItemDate() < DateTime.Now - MaximumAge;
        }
    }
}
