/*
 * Shows the snapshots of one workspace in the search view. Executing the command switches the view
 * to a snapshot result list page and hands it search data built from the workspace wrapper. The
 * command is enabled whenever a wrapper was supplied.
 */
using System;
using System.Windows.Input;
using System.Windows;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class ShowSnapshotsHandler : com.ibm.team.foundation.ui.handlers.CommandHandler
    {
        /// <summary>
        /// Workspace whose snapshots are listed; null disables the command.
        /// </summary>
        private readonly WorkspaceWrapper wrapper;
        /// <summary>
        /// Supplies the search view at execute time rather than at construction.
        /// </summary>
        private readonly ISearchViewProvider searchViewProvider;
        public ShowSnapshotsHandler(WorkspaceWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ShowSnapshotsCommand)
        {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }

        #region OperationCommandHandler

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.FetchingSnapshotsTitle;
            }
        }

        /// <summary>
        /// A general message for presentation when this command fails.
        /// </summary>

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.ErrorFetchingSnapshots;
            }
        }
        #endregion

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            SearchSnapShots();
        }

        /// <summary>
        /// Does nothing when the provider returns no search view; an exception from the view or the
        /// search data is reported through the shared exception handler under the Show Snapshots
        /// menu title instead of propagating.
        /// </summary>
        public void SearchSnapShots()
        {
            try
            {
                // Switch to the Snapshot Fetchin Mode
                SearchView searchView = searchViewProvider.GetSearchView();
                if (searchView != null)
                {
                    SnapshotResultListView snapshotResultListView = new SnapshotResultListView(searchView);
                    // The snapshot page is activated first, then given search data carrying its
                    // own ID, no criteria description and the wrapper.
                    searchView.SetActivePage(snapshotResultListView);

                    // Set up the system to serve Snapshots to the UI for Listing and user Selection.
                    searchView.ShowResults(new SnapshotSearchData(
                                    SnapshotResultListView.ID,
                                    null, // search criteria description
                                    wrapper
                                )
                            );
                }
            }
            catch (Exception e)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(this.ParentControl, FilesystemUILibraryResources.ShowSnapshots_Menu, e.Message, e);
            }

            return;
        }

        protected override bool EvaluateCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            if (wrapper == null)
            {
                return false;
            }
            return true;
        }

    }
}
