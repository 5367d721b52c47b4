/*
 * Drives the snapshot search menu command. For an OleMenuCommand sender it makes the command
 * visible, and enabled only while the search provider reports the SCM active and at least one team
 * repository is known. Executing it opens a snapshot search dialog. When the dialog is accepted, a
 * SnapshotResultListView page is shown in the search view, filled with SnapshotSearchData built
 * from the dialog's choices.
 */
using System;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.searchdata;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.filesystem.ui.searchui;


namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Searches Snapshots
    /// </summary>
    public class SearchSnapshotsHandler : AbstractSearchHandler
    {

        public SearchSnapshotsHandler(IJazzScmSearchProvider searchViewProvider)
            : base(searchViewProvider)
        { }

        public override void CmdCanExecute(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (command != null)
            {
                command.Visible = true;
                // The repository list is queried again each time the menu state is evaluated.
                command.Enabled = this.IsScmActive() && ShouldExecute();
            }
        }

        private bool IsScmActive()
        {
            // A provider that is not an IJazzScmSearchProvider counts as inactive, which disables
            // the command.
            IJazzScmSearchProvider scmSearchProvider = this.searchViewProvider as IJazzScmSearchProvider;
            if (scmSearchProvider == null)
            {
                return false;
            }
            return scmSearchProvider.IsJazzScmActive();
        }


        public override void CmdExecute(object sender, EventArgs args)
        {
            // Execution rechecks that a repository is known, so no dialog opens without one.
            if (ShouldExecute())
            {
                SnapshotSearchDialog snapshotSearchDialog = new SnapshotSearchDialog(null);

                  if (WPFUtil.ShowModalDialog(snapshotSearchDialog) == true)
                  {
                      this.DisplayResults(snapshotSearchDialog.SearchRepository, snapshotSearchDialog.OwningRepoObject, snapshotSearchDialog.OwningRepoObjectName,
                          snapshotSearchDialog.PrefixToSearch, snapshotSearchDialog.IsOwningRepoObjectStream);
                  }

            }
        }

        private void DisplayResults(ITeamRepository repo, String worksapceId, string workspaceName, string namePrefix, bool isStream)
        {
            SearchView view = this.SearchView;
            // If there is no search view, the results are dropped without notice.
            if (view != null)
            {
                SnapshotResultListView snapshotResultListview = new SnapshotResultListView(view);
                view.SetActivePage(snapshotResultListview);
                // The selected repository's URI from its connection info goes into the search
                // data, along with the owner id, owner name, name prefix and stream flag.
                view.ShowResults(new SnapshotSearchData(SnapshotResultListView.ID,
                repo.ConnectionInfo.RepositoryURI,  worksapceId, workspaceName, namePrefix, isStream));
            }
        }

        private static bool ShouldExecute()
        {
            ITeamRepository[] teamRepositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            // A null array and an empty array both mean no repository, giving false.
            return teamRepositories != null && teamRepositories.Length > 0;
        }
    }
}
