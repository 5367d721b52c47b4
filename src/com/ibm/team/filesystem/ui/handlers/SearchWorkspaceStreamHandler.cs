/*
 * Adds a search command for workspaces and streams that gathers options in a modal dialog and
 * shows the results in the shared search view. CmdCanExecute keeps the menu item visible but
 * enables it only when the provider reports Jazz SCM as active and at least one team repository is
 * known. CmdExecute repeats the repository check, shows the dialog, and on confirmation hands
 * every dialog setting to DisplayResults. DisplayResults packs those settings into a
 * WorkspaceStreamSearchData object for a new result page.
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
using OwnerType = com.ibm.team.filesystem.ui.searchdata.OwnerType;
using com.ibm.team.repository.client;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class SearchWorkspaceStreamHandler : AbstractSearchHandler {

        public SearchWorkspaceStreamHandler(IJazzScmSearchProvider searchViewProvider) : base(searchViewProvider) 
        {

        }

        /// <summary>
        /// Leaves any sender other than an OleMenuCommand unchanged; both checks must pass for the
        /// item to be enabled.
        /// </summary>
        public override void CmdCanExecute(object sender, EventArgs e) {
            OleMenuCommand menu = sender as OleMenuCommand;
            if (menu != null) {
                menu.Visible = true;
                menu.Enabled = IsScmActive() && ShouldExecute();
            }
        }

        /// <summary>
        /// A missing provider, or one of another type, is treated as SCM not being active.
        /// </summary>
        private bool IsScmActive() {
            IJazzScmSearchProvider provider = searchViewProvider as IJazzScmSearchProvider;
            return provider != null && provider.IsJazzScmActive();

        }

        /// <summary>
        /// Queries the repository client on each call and accepts only a non-null array with at
        /// least one repository.
        /// </summary>
        private static bool ShouldExecute() {
            ITeamRepository[] repositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            return repositories != null && repositories.Length > 0;
        }

        public override void CmdExecute(Object sender, EventArgs args) {
            if (ShouldExecute()) {
                WorkspaceStreamSearchDialog searchDialog = new WorkspaceStreamSearchDialog(null);

                bool? result = WPFUtil.ShowModalDialog(searchDialog);

                // A true result means the dialog was confirmed; false or null end the command
                // without a search.
                if (result == true && result.HasValue) {
                    // The owner is passed both as OwnedUser and as OwnedUserName. The workspace
                    // and stream flags choose which kinds are searched, and MaxResults caps how
                    // many results are returned.
                    DisplayResults(searchDialog.SearchRepository, 
                        searchDialog.OwnedUser, searchDialog.OwnedUserName, searchDialog.OwnedUserType,
                        searchDialog.NamePattern, searchDialog.SearchWorkspaces, searchDialog.SearchStreams, searchDialog.MaxResults);
                }
            }
        }

        private void DisplayResults(ITeamRepository repository, string ownedUser, string ownedUserName, OwnerType ownedUserType, 
            string namePattern, bool searchWorksapce, bool searchStream, int maxResults) {

            // If no search view is available, the settings are discarded. Otherwise the page is
            // activated before ShowResults receives data tagged with
            // WorkspaceStreamResultListView.ID.
            SearchView searchView = this.SearchView;
            if (searchView != null) {
                WorkspaceStreamResultListView resultView = new WorkspaceStreamResultListView(searchView);
                searchView.SetActivePage(resultView);

                searchView.ShowResults(new WorkspaceStreamSearchData(WorkspaceStreamResultListView.ID, repository,
                    ownedUser, ownedUserName, ownedUserType, namePattern, searchWorksapce, searchStream, maxResults));
            }
        }   
    }
}
