using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.filesearch;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.scm.service.rest;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.events;
using com.ibm.team.filesystem.ui.codetools;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.teamadvisor;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Class which will handle the command for search files
    /// </summary>
    public class SearchFilesHandler : AbstractSearchHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="searchViewProvider"></param>
        public SearchFilesHandler(IJazzScmSearchProvider searchViewProvider)
            : base(searchViewProvider)
        {
        }
        /// <summary>
        /// Update teh UI based on the state of the command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void CmdCanExecute(object sender, System.EventArgs e)
        {
            // The sender is cast rather than assumed, so a call from anything other than an
            // OleMenuCommand leaves every command state untouched.
            OleMenuCommand command = sender as OleMenuCommand;
            
            if (command != null)
            {
                command.Visible = true;
                // The command stays visible but is enabled only when the SCM provider is active
                // and at least one team repository is known.
                command.Enabled = IsScmActive() && ShouldExecute();
            }
        }

        /// <summary>
        /// Checks if any team repository is known
        /// </summary>
        /// <returns></returns>
        private static bool ShouldExecute()
        {
            var repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();

            // A null repository array counts the same as an empty one, so the command stays
            // disabled in both cases.
            return repos != null && repos.Length > 0;
        }

        /// <summary>
        /// Checks if the scm plugin is active or not
        /// </summary>
        /// <returns></returns>
        private bool IsScmActive()
        {
            // The base provider is typed only as the search provider passed to the constructor, so
            // the SCM check gives false when it does not implement IJazzScmSearchProvider.
            var provider = searchViewProvider as IJazzScmSearchProvider;
            return provider != null && provider.IsJazzScmActive();
        }

        /// <summary>
        /// Shows the search dialog and displays the results of the query.
        /// </summary>
        /// <param name="sender">sender object, will be the MenuCommand object</param>
        /// <param name="args">args will be null</param>
        public override void CmdExecute(object sender, System.EventArgs args)
        {
            FileSearchDialog fileSearchDialog = new FileSearchDialog(null);
            // ShowModalDialog returns a nullable result, and anything other than true counts as a
            // cancelled or rejected query.
            Nullable<bool> resultOK = WPFUtil.ShowModalDialog(fileSearchDialog);

            // display the results if the query was good
            if (resultOK.GetValueOrDefault() == true && resultOK.HasValue)
            {
                // The repository and criteria are read from the dialog after it closes, so they
                // are only meaningful when the dialog returned true.
                DisplayResults(fileSearchDialog.SearchRepository, fileSearchDialog.SearchCriteria);
            }
        }

        /// <summary>
        /// Display the results in the search view
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="searchCriteria"></param>
        private void DisplayResults(ITeamRepository repository, ParmsFileSearchCriteria searchCriteria)
        {
            // When no search view is available the results are dropped without any message.
            SearchView searchView = SearchView;

            if (searchView != null)
            {
                // now create the resultView.
                FileResultListView resultView = new FileResultListView(searchView);

                // The result page has to be made active before ShowResults, so the data is routed
                // to the file result list rather than to the previous page.
                searchView.SetActivePage(resultView);

                // The page ID passed in the search data must match the page that was just
                // activated.
                searchView.ShowResults(new FileSearchData(FileResultListView.ID, searchCriteria, repository));
            }
        }
    }
} /* end of file */
