using System;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Interaction logic for the Items from the search results as a user control
    /// </summary>
    public class SearchResultUserControl : UserControl
    {
        /// <summary>
        /// Base page shown in the lower row of the search view; subclasses override loading and
        /// disposal.
        /// </summary>
        public SearchResultUserControl()
        {
        }

        /// <summary>
        /// The time results fetched now are stamped with.
        /// </summary>
        public DateTime CurrentTime
        {
            get { return DateTime.Now; }
        }

        /// <summary> LoadResults
        /// Display the results based on the input specified
        /// </summary>
        /// <param name="input">ISearchInput</param> 
        public virtual void LoadResults(ISearchInput input)
        {
        }

        /// <summary>
        /// Does nothing by default; the search view calls this on its active page when it is
        /// disposed itself.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
