/*
 * Filter whose Exclude is false for every bin, so Select, being its negation, is true for every
 * bin.
 */
using System;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.impl
{
    class UpdatedByMeFilter : Filter
    {
        public override Boolean Exclude(NewsitemAggregationBin item)
        {
            return false;
        }

        public override Boolean Select(NewsitemAggregationBin item)
        {
            return !Exclude(item);
        }
        
    }
}
