using System;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds.filters
{
    /// <summary>
    /// Shows the items that no display filter of their own covers: a bin is included when the
    /// category of its newest item is not one of the known categories of the filter registry.
    /// </summary>
    public class OtherItemsFilter : IFilter
    {
        public bool Include(object item)
        {
            NewsitemAggregationBin bin = item as NewsitemAggregationBin;
            if (bin == null)
            {
                return false;
            }
            NewsItemWrapper wrapper = bin.GetMostRecent();
            if (wrapper == null)
            {
                return false;
            }
            string category = wrapper.Handle.getCategory();
            return String.IsNullOrEmpty(category) || !FeedsFilterRegistry.INSTANCE.KnownCategories.Contains(category);
        }

        public bool Exclude(object item)
        {
            return !Include(item);
        }
    }
}
