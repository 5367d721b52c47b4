using System;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.feeds.impl;

namespace com.ibm.team.feeds.filters
{
    /// <summary>
    /// Filter created by the client to filter unsupported categories. Thus only categories for which an image is implemented are shown.
    /// Uses a list of strings to filter the feeds.
    /// </summary>
    class DisplayFilter : IFilter
    {
        /// <summary>
        /// Categories to show, compared exactly and case-sensitively.
        /// </summary>
        string[] categories;

        /// <summary>
        /// Constructor of a display filter.
        /// </summary>
        /// <param name="categories">categories to filter</param>
        public DisplayFilter(string[] categories)
        {
            this.categories = categories;
        }

        /// <summary>
        /// Check whether given element is not filtered.
        /// Filter only element which are subinstances of NewsItemAggregationBin and returns true if at least one item in the bin has a supported category.
        /// </summary>
        /// <param name="item">the element to be checked</param>
        /// <returns>true if the element is not filtered, something more determined in derived classes</returns>
        public bool Include(object item)
        {
            // Only the bin's most recent item decides. Elements that are not bins, and bins
            // without a most recent item, are never included.
            if (item is NewsitemAggregationBin)
            {
                NewsitemAggregationBin bin = (NewsitemAggregationBin)item;
                NewsItemWrapper wrapper = bin.GetMostRecent();

                if (wrapper != null)
                {
                    string referenceCategory = wrapper.Handle.getCategory();

                    foreach (String category in categories)
                    {
                        if (category.Equals(referenceCategory))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether the given element is excluded by the filter.
        /// </summary>
        /// <param name="element">the element to be checked</param>
        /// <returns>false if the filter isn't an exclusion filter, something more determined in derived classes</returns>
        public bool Exclude(object item)
        {
            // Always the negation of Include, so anything that is not a bin is excluded.
            return !Include(item);
        }
    }
}
