/*
 * Adds a search command that opens a change-set search dialog and shows the accepted search in the
 * shared search view. CmdCanExecute keeps the command visible but enables it only while the
 * provider reports Jazz SCM as active and at least one team repository is known. CmdExecute
 * repeats the repository check before opening the dialog. The repository and criteria chosen in
 * the dialog then flow through DisplayResults into a new result page and a ChangeSetSearchData
 * object.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.search.data;
using System;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.repository.client;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class SearchChangesetsHandler : AbstractSearchHandler {

        public SearchChangesetsHandler(IJazzScmSearchProvider searchViewProvider) : base(searchViewProvider) 
        {

        }

        /// <summary>
        /// Called to refresh the command's state; a sender that is not an OleMenuCommand is left
        /// untouched.
        /// </summary>
        public override void CmdCanExecute(object sender, EventArgs e) {
            OleMenuCommand menu = sender as OleMenuCommand;
            if (menu != null) {
                menu.Visible = true;
                menu.Enabled = IsScmActive() && ShouldExecute();
            }
        }

        /// <summary>
        /// searchViewProvider is inherited from the base class; a null provider, or one that is not
        /// an IJazzScmSearchProvider, counts as inactive.
        /// </summary>
        private bool IsScmActive() {
            IJazzScmSearchProvider provider = searchViewProvider as IJazzScmSearchProvider;
            return provider != null && provider.IsJazzScmActive();

        }

        /// <summary>
        /// True only for a non-null, non-empty repository array, read from the client again on
        /// every call.
        /// </summary>
        private static bool ShouldExecute() {
            ITeamRepository[] repositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            return repositories != null && repositories.Length > 0;
        }

        public override void CmdExecute(Object sender, EventArgs args) {
            if (ShouldExecute()) {
                ChangeSetSearchDialog searchDialog = new ChangeSetSearchDialog(null);

                // Only an explicit true from the modal dialog leads to a search; false or null end
                // the command with nothing shown.
                bool? result = WPFUtil.ShowModalDialog(searchDialog);
                if (result == true && result.HasValue) {
                    DisplayResults(searchDialog.SearchRepository, searchDialog.SearchCriteria);
                }
            }
        }

        private void DisplayResults(ITeamRepository repository, ParmsChangeSetSearchCriteria searchCriteria) {

            // With no search view available, the dialog's input is dropped. Otherwise the result
            // page is made active first, and ShowResults then receives data tagged with that
            // page's ID.
            SearchView searchView = this.SearchView;
            if (searchView != null) {
                ChangeSetResultListView resultView = new ChangeSetResultListView(searchView);
                searchView.SetActivePage(resultView);

                searchView.ShowResults(new ChangeSetSearchData(ChangeSetResultListView.ID, searchCriteria, repository));
            }
        }
    }
}
