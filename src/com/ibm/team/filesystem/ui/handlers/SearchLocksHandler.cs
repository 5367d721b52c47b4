using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.scm.service.rest;
using ParmsLockSearchCriteria = com.ibm.team.scm.common.rest.ParmsLockSearchCriteria;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Handles the "Search Locks" command in Visaul Studio
    /// </summary>
    public class SearchLocksHandler : AbstractSearchHandler
    {
        // The view provider necessary for instantiateing basic search resuls in the search view 
        private static ISearchViewProvider SearchViewProvider { get; set; }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="searchViewProvider"></param>
        public SearchLocksHandler(ISearchViewProvider searchViewProvider)
            : base(searchViewProvider)
        {
            // This static copy lets DisplayFlowTargetLocks create a handler later without a
            // provider of its own. Each new instance overwrites it, so the most recently built
            // handler's provider wins.
            SearchViewProvider = searchViewProvider;
        }

        /// <summary>
        /// Update teh UI based on the state of the command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void CmdCanExecute(object sender, System.EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;

            if (command != null)
            {
                command.Visible = true;
                // Unlike the file search, enabling does not depend on any repository being known,
                // only on the SCM provider being active.
                command.Enabled = IsScmActive();
            }
        }

        /// <summary>
        /// Shows the search dialog and displays the results of the query.
        /// </summary>
        /// <param name="sender">sender object, will be the MenuCommand object</param>
        /// <param name="args">args will be null</param>
        public override void CmdExecute(object sender, System.EventArgs args)
        {
            LocksSearchDialog searchDialog = new LocksSearchDialog(null);
            // Only an explicit true from the modal dialog leads to a search, so a null or false
            // result does nothing.
            Nullable<bool> resultOK = WPFUtil.ShowModalDialog(searchDialog);

            // display the results if the query was good
            if (resultOK.GetValueOrDefault() == true && resultOK.HasValue)
            {
                DisplayResults(searchDialog.SearchRepository, searchDialog.SearchCriteria);
            }
        }

        /// <summary>
        /// Display the results in the search view
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="searchCriteria"></param>
        private void DisplayResults(ITeamRepository repository, ParmsLockSearchCriteria searchCriteria)
        {
            SearchView searchView = SearchView;

            if (searchView != null)
            {
                // now create the resultView.
                LocksResultsListView resultView = new LocksResultsListView(searchView);

                // The page is activated before results are shown, so the locks data lands on the
                // locks list.
                searchView.SetActivePage(resultView);

                searchView.ShowResults(new LocksSearchData(LocksResultsListView.ID, searchCriteria, repository));
            }
        }

        /// <summary>
        /// Display the result of flow targets in related repositories
        /// </summary>
        /// <param name="streamRepoMap"></param>
        public static void DisplayFlowTargetLocks(IDictionary<string, string> streamRepoMap)
        {
            //We need to initialize the search content
            if (SearchViewProvider != null)
            {
                // Nothing happens when no handler has ever been constructed, because the static
                // provider is still null.
                SearchLocksHandler searchLocksHandler = new SearchLocksHandler(SearchViewProvider);
                // Display reuses the same page activation order as DisplayResults, but it builds
                // the search data from the stream-to-repository map instead of from criteria.
                searchLocksHandler.Display(streamRepoMap);
            }
        }

        /// <summary>
        /// Display the results in the search view
        /// </summary>
        /// <param name="streamRepoMap"></param>
        private void Display(IDictionary<string, string> streamRepoMap)
        {
            SearchView searchView = SearchView;

            if (searchView != null)
            {
                // now create the resultView.
                LocksResultsListView resultView = new LocksResultsListView(searchView);

                searchView.SetActivePage(resultView);

                // This overload of the search data takes the stream map and has no repository or
                // criteria.
                searchView.ShowResults(new LocksSearchData(LocksResultsListView.ID, streamRepoMap));
            }
        }

        /// <summary>
        /// Checks if the scm plugin is active or not
        /// </summary>
        /// <returns></returns>
        private bool IsScmActive()
        {
            var provider = searchViewProvider as IJazzScmSearchProvider;
            return provider != null && provider.IsJazzScmActive();
        }

    }
} /* end of file */
