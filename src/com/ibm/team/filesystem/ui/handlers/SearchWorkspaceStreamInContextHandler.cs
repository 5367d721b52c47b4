/*
 * Opens the workspace and stream search dialog for a team area or a contributor and shows the
 * results in the search view. The constructor used picks the command: stream search for a team
 * area, workspace and stream search for a contributor. PerformExecute dispatches on the stored
 * wrapper's runtime type. Each search pre-fills the dialog with the owner and two flags. After the
 * dialog is accepted, DisplayResults creates a WorkspaceStreamResultListView page and passes the
 * dialog's choices in WorkspaceStreamSearchData. Exceptions in either search are reported through
 * ExceptionHandler instead of propagating.
 */
using System;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.filesystem.ui.searchdata;
using OwnerType = com.ibm.team.filesystem.ui.searchdata.OwnerType;


namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Searches workspaces and streams
    /// </summary>
    class SearchWorkspaceStreamInContextHandler : CommandHandler
    {
        /// <summary>
        /// Held as the base Wrapper type so one field serves both constructors; its RepositoryURL
        /// selects the repository in both searches.
        /// </summary>
        private readonly Wrapper wrapper;
        private readonly ISearchViewProvider searchViewProvider;

        public SearchWorkspaceStreamInContextHandler(TeamAreaWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(null, SearchCommands.SearchStreams)
        {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }

        public SearchWorkspaceStreamInContextHandler(ContributorWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(null, SearchCommands.SearchWorkspaceStreams)
        {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.SearchStreams; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUIResources.ErrorFetchingStreams; }
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args)
        {
            // A wrapper of any other type does nothing.
            if (wrapper is TeamAreaWrapper)
            {
                this.SearchStreams(wrapper as TeamAreaWrapper);
            }
            else if (wrapper is ContributorWrapper)
            {
                this.SearchWorkspaces(wrapper as ContributorWrapper);
            }
        }

        public void SearchStreams(TeamAreaWrapper teamAreaWrapper)
        {
            try
            {
                // The repository comes from the stored field, not the parameter. When called
                // through PerformExecute, both are the same object.
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                WorkspaceStreamSearchDialog searchUserControl = new WorkspaceStreamSearchDialog(null);
                // The team area's item id fills both id positions, its name fills the name
                // position, and OwnerType.TEAM_AREA marks the owner kind. The final flags are
                // true, false, the reverse of the contributor search.
                searchUserControl.SetInitialInput(repository, teamAreaWrapper.ItemId, teamAreaWrapper.Name, teamAreaWrapper.ItemId, OwnerType.TEAM_AREA, true, false);

               if (WPFUtil.ShowModalDialog(searchUserControl) == true)
               {
                    this.DisplayResults(searchUserControl.SearchRepository, searchUserControl.OwnedUser, searchUserControl.OwnedUserName, searchUserControl.OwnedUserType,
                        searchUserControl.NamePattern, searchUserControl.SearchWorkspaces, searchUserControl.SearchStreams, searchUserControl.MaxResults);
               }
            }
            catch (Exception e)
            {
                // Errors are shown with the search title and the exception's own message rather
                // than ErrorMessage.
                ExceptionHandler.Handle(this.ParentControl, FilesystemUIResources.SearchStreams, e.Message, e);
            }
        }

        public void SearchWorkspaces(ContributorWrapper contributorWrapper)
        {
            try
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                WorkspaceStreamSearchDialog searchUserControl = new WorkspaceStreamSearchDialog(null);
                // A contributor supplies its item id, user name and user id, with
                // OwnerType.CONTRIBUTOR and the flags false, true.
                searchUserControl.SetInitialInput(repository, contributorWrapper.ItemId, contributorWrapper.UserName, contributorWrapper.UserId, OwnerType.CONTRIBUTOR, false, true);
                if (WPFUtil.ShowModalDialog(searchUserControl) == true)
                {
                    this.DisplayResults(searchUserControl.SearchRepository, searchUserControl.OwnedUser, searchUserControl.OwnedUserName, searchUserControl.OwnedUserType,
                        searchUserControl.NamePattern, searchUserControl.SearchWorkspaces, searchUserControl.SearchStreams, searchUserControl.MaxResults);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(this.ParentControl, FilesystemUIResources.SearchWorkspaceStreamCaption, e.Message, e);
            }
      }

        private void DisplayResults(ITeamRepository repository, string ownedUser, string ownedUserName, OwnerType ownedUserType, string namePattern, bool searchWorksapce, bool searchStream, int maxResults)
        {
            // If the provider returns no search view, the results are dropped without notice.
            SearchView view = searchViewProvider.GetSearchView();
            if (view != null)
            {
                WorkspaceStreamResultListView workspaceStreamListview = new WorkspaceStreamResultListView(view);
                view.SetActivePage(workspaceStreamListview);
                // Owner, name pattern, both search-kind flags and the result limit are taken as
                // the user left them in the dialog.
                view.ShowResults(new WorkspaceStreamSearchData(WorkspaceStreamResultListView.ID,
                repository, ownedUser, ownedUserName, ownedUserType, namePattern, searchWorksapce, searchStream, maxResults));
            }
        }

        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            // Enabled whenever a wrapper was passed in, whatever its type.
            return wrapper != null;
        }

    }
    
}
