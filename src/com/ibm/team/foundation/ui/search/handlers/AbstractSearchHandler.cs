using System;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.search.handlers
{
    /// <summary>
    /// Base for search commands; the search view is fetched from the provider on every access
    /// instead of being cached.
    /// </summary>
    public abstract class AbstractSearchHandler
    {
        protected readonly ISearchViewProvider searchViewProvider;

        protected AbstractSearchHandler(ISearchViewProvider searchViewProvider)
        {
            this.searchViewProvider = searchViewProvider;
        }

        /// <summary>
        /// Returns whatever view the provider holds at the moment of the call.
        /// </summary>
        protected SearchView SearchView
        {
            get { return searchViewProvider.GetSearchView(); }
        }

        /// <summary>
        /// CanExecuteRoutedEventHandler
        /// Which handles the CanExecute(object sender, CanExecuteRoutedEventArgs e) event for this class
        /// </summary>
        public abstract void CmdCanExecute(object sender, EventArgs e);

        /// <summary>
        /// ExecutedRoutedEventHandler
        /// Which handles the ExecuteHandler(object sender, ExecutedRoutedEventArgs args) event for this class
        /// </summary>
        public abstract void CmdExecute(object sender, EventArgs args);
    }
}
