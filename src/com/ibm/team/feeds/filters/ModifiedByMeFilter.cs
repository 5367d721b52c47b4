/*
 * Hides news aggregation bins whose most recent item was modified by the current contributor.
 * Include is simply the negation of Exclude. Anything that is not a bin, has no recent item, or
 * has no resolvable contributor id is kept.
 */
using System;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.impl;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.feeds.utils;

namespace com.ibm.team.feeds.filters
{
    /// <summary>
    /// OOTB filter.
    /// </summary>
    public class ModifiedByMeFilter : IFilter
    {
        public bool Include(object item)
        {
            // Because of this negation, non-bin elements are always included here.
            return !Exclude(item);
        }

        public bool Exclude(object element)
        {
            if (element is NewsitemAggregationBin)
            {
                NewsItemWrapper wrapper = ((NewsitemAggregationBin)element).GetMostRecent();
                if (wrapper != null)
                {
                     NewsItem item = wrapper.Handle;

                    // check whether the contributor is set
                    // at the moment only workitem news items contain the contributors as a tag.
                    string contributorId = ClientFeedUtils.INSTANCE.GetCurrentContributorId(item);
                    // Without a current contributor id there is nothing to compare against, so the
                    // item stays visible.
                    if (contributorId == null)
                    {
                        return false;
                    }

                    String contributor = item.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_MODIFIER);
                    // Equals is called on the non-null id, so a missing modifier attribute yields
                    // false rather than an exception.
                    if (contributorId.Equals(contributor))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
