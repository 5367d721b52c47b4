using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.Commands;
using com.ibm.team.foundation.ui.resources;
using System.Windows.Input;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Interaction logic for SearchView.xaml
    /// </summary>
    public partial class SearchView : UserControl
    {

        // Note:
        // A user control needs to be created for each result page. When the search is executed 
        // SearchView is the main control which loads this user control which is responsibel for 
        // displaying the found results.

        private SearchResultUserControl activeViewPage;
        private readonly SearchViewInitialPage initialPage;

        private readonly SearchToolBarPage toolbarPage;
        private ISearchInput currentInput;

        public event EventHandler ActivePageChanged;
        public event EventHandler<SearchViewLabelContentArgs> LabelContentSet;

        /// <summary>
        /// The toolbar sits in row 0 and pages in row 1, matching the grid's two row definitions.
        /// </summary>
        public SearchView()
        {
            InitializeComponent();
            currentInput = null;

            // The initial page calls SetLabelContent in its constructor, before any label listener
            // can have subscribed.
            initialPage = new SearchViewInitialPage(this);
            toolbarPage = new SearchToolBarPage(this);
            searchViewGrid.Children.Add(toolbarPage);
            Grid.SetRow(toolbarPage, 0);
            SetActivePage(initialPage);
            
            // Subscribed after the first SetActivePage, so the initial page switch does not
            // trigger a requery.
            ActivePageChanged += delegate {
                // Asks WPF to re-evaluate CanExecute, so the rerun button reflects the new page.
                CommandManager.InvalidateRequerySuggested();
            };
        }

        /// <summary>
        /// Changes the User control displayed based on the type of the search
        /// </summary>
        /// <param name="page"></param>
        public void SetActivePage(SearchResultUserControl page)
        {
             // Only one page may be in row 1; the previous one is detached but not disposed.
             if (activeViewPage != null) {
                searchViewGrid.Children.Remove(activeViewPage);
             }
             activeViewPage = page;
             searchViewGrid.Children.Add(activeViewPage);
             Grid.SetRow(activeViewPage, 1);
             if (ActivePageChanged != null) {
                 ActivePageChanged(this, new EventArgs());
             }
             // A new binding is added on every page switch, so bindings accumulate on the grid.
             AddCommandBindings();
        }

        /// <summary>
        /// A pinned view keeps its results: the host then shows a new search in another search
        /// window. A view starts unpinned.
        /// </summary>
        public bool IsPinned { get; set; }

        /// <summary>
        /// Sets InitialPage to the default message
        /// </summary>
        public void SetInitialPage() 
        {
            SetActivePage(initialPage);
        }

        /// <summary>
        /// The user control on the Search Page
        /// </summary>
        private SearchResultUserControl ActivePage 
        {
            get
            {
                return activeViewPage;
            }
        }

        /// <summary>
        /// Sets Initial page to the message specified
        /// </summary>
        /// <param name="message"></param>
        public void SetInitialPage(string message) {
            // The page is activated first and then its text replaced, so the message shown is
            // always the given one.
            SetActivePage(initialPage);
            initialPage.SetMessage(message);
        }

        /// <summary>
        /// A null input resets the view to the initial page; otherwise the active page loads the
        /// results and is not replaced.
        /// </summary>
        public void ShowResults(ISearchInput searchInput) {
            currentInput = searchInput;
            if (currentInput == null) {
                SetActivePage(initialPage);
            } else {
                activeViewPage.LoadResults(currentInput);
            }
        }

        /// <summary>
        /// Sets the label of the Search Page
        /// </summary>
        /// <param name="message"></param>
        public void SetLabelContent(string message) 
        {
            // An empty or null message gives only the caption; otherwise the result is "caption -
            // message", for example "Search - 12 results".
            if (string.IsNullOrEmpty(message))
            {
                if (LabelContentSet != null)
                {
                    LabelContentSet(this, new SearchViewLabelContentArgs(UiUtilsResources.SearchViewCaption));
                }
            }
            else
            {
                if (LabelContentSet != null)
                {
                    LabelContentSet(this, new SearchViewLabelContentArgs(string.Format("{0} - {1}", UiUtilsResources.SearchViewCaption, message)));
                }
            }
        }

        /// <summary>
        /// Notes on the toolbar when the results shown were fetched.
        /// </summary>
        public void UpdateRefreshTimeStamp(DateTime time)
        {
            toolbarPage.UpdateLastRefreshMessage(DateUtils.FormatTimeToShortTime(time));
        }

        /// <summary>
        /// Removes the refresh note, while no results are shown.
        /// </summary>
        public void ClearRefreshTimeStamp()
        {
            toolbarPage.UpdateLastRefreshMessage(null);
        }

        /// <summary>
        /// This method adds the command bindings to be used for the search page based on the 
        /// required command for the search type
        /// </summary>
        private void AddCommandBindings()
        {
            this.searchViewGrid.CommandBindings.Add(new CommandBinding(SearchCommands.RerunSearch, CmdExecuted, CmdCanExecute));
        }

        #region CommandHandlers

        public void CmdExecuted (object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Reruns with the last stored input.
                ShowResults(currentInput);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(UiUtilsResources.SearchViewCaption, UiUtilsResources.ErrorReRunningSearch, e);
            }
            // Marked handled even after a failure, so the command does not route further.
            args.Handled = true;
        }

        public void CmdCanExecute (object sender, CanExecuteRoutedEventArgs e)
        {
            // Rerun is allowed only with a stored input and while a results page, not the initial
            // page, is showing.
            e.CanExecute = this.currentInput != null && !(this.activeViewPage == initialPage);
        }
        
        /// <summary>
        /// Detaches the label listeners and disposes the active page.
        /// </summary>
        public void Dispose()
        {
            // Listeners are dropped first, so disposing the page cannot raise label updates into a
            // closed view.
            LabelContentSet = null; // the searchView is disposed now, don't listen on label updates              
            if(activeViewPage != null) {
                activeViewPage.Dispose();
            }
        }

        #endregion
    }
}
