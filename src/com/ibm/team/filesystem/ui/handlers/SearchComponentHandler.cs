/*
 * Adds a search command that collects component search options in a modal dialog and shows
 * matching components in the shared search view. The command is enabled only while the provider
 * reports Jazz SCM as active and the client knows at least one team repository. The same
 * repository check runs again when the command executes. The dialog's repository, owner, owner
 * type, name prefix and case flag are passed unchanged to a new ComponentResultListView page
 * through a ComponentSearchData object.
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
using System.Collections.Generic;
using com.ibm.team.repository.client;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.RTC.NET.diagnostic;
using System.Collections;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class SearchComponentHandler : AbstractSearchHandler {

        public SearchComponentHandler(IJazzScmSearchProvider searchViewProvider) : base(searchViewProvider) {

        }

        /// <summary>
        /// A sender that is not an OleMenuCommand is ignored; otherwise the item stays visible and
        /// is merely greyed out when a check fails.
        /// </summary>
        public override void CmdCanExecute(object sender, EventArgs e) {
            OleMenuCommand menu = sender as OleMenuCommand;
            if (menu != null) {
                menu.Visible = true;
                menu.Enabled = IsScmActive() && ShouldExecute();
            }
        }

        private bool IsScmActive() {
            IJazzScmSearchProvider provider = searchViewProvider as IJazzScmSearchProvider;
            return provider != null && provider.IsJazzScmActive();

        }

        /// <summary>
        /// Reads the repository list fresh on each call; a null or empty array disables and blocks
        /// the search.
        /// </summary>
        private static bool ShouldExecute() {
            ITeamRepository[] repositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            return repositories != null && repositories.Length > 0;
        }

        public override void CmdExecute(Object sender, EventArgs args) {
            if (ShouldExecute()) {
                ComponentSearchDialog searchDialog = new ComponentSearchDialog(null);

                bool? result = WPFUtil.ShowModalDialog(searchDialog);
                // Only a confirmed dialog (true) runs the search. OwnedUserType is cast to the
                // OwnerType alias from the searchdata namespace, which the using alias selects
                // over any other type of that name.
                if (result == true && result.HasValue) {
                    DisplayResults(searchDialog.SearchRepository, searchDialog.OwnedUser, (OwnerType)searchDialog.OwnedUserType, searchDialog.PrefixToSearch, searchDialog.IgnoreCase);
                }
            }
        }

        private void DisplayResults(ITeamRepository repository, string ownedUser, OwnerType ownerType, string prefix, bool ignoreCase) {
            // Nothing is shown when no search view exists. The new page is activated before
            // ShowResults gets data carrying ComponentResultListView.ID.
            SearchView searchView = this.SearchView;
            if (searchView != null) {
                ComponentResultListView resultView = new ComponentResultListView(searchView);
                searchView.SetActivePage(resultView);

                searchView.ShowResults(new ComponentSearchData(ComponentResultListView.ID, repository, ownedUser, ownerType, prefix, ignoreCase));
            }
        }   

        /// <summary>
        /// Maps each contributor's ItemId to its Name. A repeated ItemId keeps the last name seen,
        /// since the Hashtable indexer overwrites, and an empty list gives an empty map.
        /// </summary>
        private Hashtable CreateUserMap(List<ContributorDTO> userList) {
            Hashtable userMap = new Hashtable();
            foreach (ContributorDTO aUser in userList) {
                userMap[aUser.ItemId] = aUser.Name;
            }
            return userMap;
        }
    }
}
