/*
 * Abstract predicate over aggregation bins; subclasses decide Select and Exclude, and the enabled
 * flag is only stored here.
 */
using System;
using com.ibm.team.feeds.aggregator;

namespace com.ibm.team.feeds.model
{
    public abstract class Filter
    {
        bool isFilterEnabled;

        public abstract Boolean Select(NewsitemAggregationBin item);

        public abstract Boolean Exclude(NewsitemAggregationBin item);

        public Boolean IsFilterEnabled { get { return isFilterEnabled; } set { isFilterEnabled = value; } }
    }
}
