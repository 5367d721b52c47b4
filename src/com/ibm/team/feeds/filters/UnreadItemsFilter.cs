using System;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds.filters
{
    /// <summary>
    /// Hides the read items: a bin is excluded when none of its items is unread.
    /// </summary>
    public class UnreadItemsFilter : IFilter
    {
        public bool Include(object item)
        {
            return !Exclude(item);
        }

        public bool Exclude(object item)
        {
            NewsitemAggregationBin bin = item as NewsitemAggregationBin;
            return bin != null && !bin.containsUnread();
        }
    }
}
