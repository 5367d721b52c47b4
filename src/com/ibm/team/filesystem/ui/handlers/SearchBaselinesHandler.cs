/*
 * Handles the Search Baselines menu command. CmdCanExecute always keeps the command visible and
 * enables it only when the search provider reports Jazz SCM as active and the team repository
 * client returns at least one repository. CmdExecute opens a modal BaselineSearchDialog. When the
 * dialog is accepted, it creates a baseline result list page in the search view, makes that page
 * active and then shows BaselineSearchData built from the dialog's repository and criteria.
 */
using System;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.ui.handlers {
    using com.ibm.team.filesystem.ui.searchdata;
    using com.ibm.team.filesystem.ui.searchui;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;
    using com.ibm.team.scm.service.rest;
    using com.ibm.team.scm.ui;
    using com.ibm.team.foundation.ui.search;
    using com.ibm.team.foundation.ui.search.handlers;
    using com.ibm.team.foundation.ui.wpf;

    /// <summary>
    /// SCM handler class that it is invoked when executing the 'Search Baselines' command from Team menu
    /// </summary>
    public class SearchBaselinesHandler : AbstractSearchHandler {

        public SearchBaselinesHandler(IJazzScmSearchProvider searchViewProvider) :
            base(searchViewProvider) {
        }

        override public void CmdCanExecute(object sender, EventArgs e) {
            // Senders that are not an OleMenuCommand are ignored, and the command state stays
            // unchanged.
            var cmd = sender as OleMenuCommand;
            if (cmd != null) {
                cmd.Visible = true;
                cmd.Enabled = IsScmActive() && ShouldExecute();
            }
        }

        private static bool ShouldExecute() {
            ITeamRepository[] repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            return repos != null && repos.Length > 0;
        }

        private bool IsScmActive() {
            var jzScmSearchProvider = searchViewProvider as IJazzScmSearchProvider;
            return jzScmSearchProvider != null && jzScmSearchProvider.IsJazzScmActive();
        }

        override public void CmdExecute(object sender, EventArgs args) {

            var dialog = new BaselineSearchDialog(null);
            var result = WPFUtil.ShowModalDialog(dialog);
            // Only a dialog result of true continues; false or null ends here without a search.
            if (result.GetValueOrDefault() && result.HasValue) {
                DisplayResults(dialog.SearchRepository, dialog.SearchCriteria);
            }
        }

        private void DisplayResults(ITeamRepository repository, ParmsBaselineSearchCriteria searchCriteria) {

            var searchView = SearchView;
            // When no search view is available, the chosen repository and criteria are dropped
            // without showing anything.
            if (searchView != null) {
                var baselineSearchResultListView = new BaselineResultListView(searchView);

                searchView.SetActivePage(baselineSearchResultListView);

                // The data carries BaselineResultListView.ID, the page type activated just above,
                // together with the criteria and repository from the dialog.
                var baselineSearchData = new BaselineSearchData(BaselineResultListView.ID, searchCriteria, repository);

                searchView.ShowResults(baselineSearchData);
            }
        }
    }
}
