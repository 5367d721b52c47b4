using System;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds.filters
{
    /// <summary>
    /// Keeps the items whose newest entry has the search text in its title or description (case
    /// ignored); an empty search text keeps everything.
    /// </summary>
    public class TextToSearchFilter : IFilter
    {
        public string SearchText { get; set; }

        public bool Include(object item)
        {
            return !Exclude(item);
        }

        public bool Exclude(object item)
        {
            if (String.IsNullOrEmpty(SearchText))
            {
                return false;
            }
            NewsitemAggregationBin bin = item as NewsitemAggregationBin;
            if (bin == null)
            {
                return false;
            }
            NewsItemWrapper wrapper = bin.GetMostRecent();
            if (wrapper == null)
            {
                return true;
            }
            return !Contains(wrapper.Handle.getTitle()) && !Contains(wrapper.Handle.getDescription());
        }

        private bool Contains(string text)
        {
            return text != null && text.IndexOf(SearchText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}
