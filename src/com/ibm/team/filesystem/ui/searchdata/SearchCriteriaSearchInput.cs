/*
 * Runs a repository query for workspaces matching a search criteria string and turns each hit into
 * a view object in an observable result list. Compute is the entry point: it reserves 10 of 60
 * progress units up front and hands the other 50 to the fetch. The fetch spends 25 units on the
 * query and 25 on a ProcessInfoProvider, which bulk-loads owner and visibility details for the
 * whole batch. Each hit is then described through local lookups in that provider. Nothing is
 * queried unless the repository is logged in.
 */
using System.Collections.ObjectModel;
using com.ibm.team.filesystem.ui.resources;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.searchdata;

using com.ibm.team.foundation.ui.search.data;


namespace com.ibm.team.filesystem.ui.searchdata
{
    /// <summary>
    /// Base implementation of search input using an Abstract Seach Criteria.
    /// </summary>
    public class SearchCriteriaSearchInput : ISearchInput {
        private readonly AbstractSearchCriteria searchCriteria;
        private readonly string viewId;
        /// <summary>
        /// The collection instance is created once and reused across searches; it is cleared and
        /// refilled rather than replaced, so anything bound to SearchEntries keeps seeing updates.
        /// </summary>
        private readonly ObservableCollection<ISearchResultObject> resultCollection;
        private readonly ITeamRepository repository;
        /// <summary>
        /// Caps the query's result count. The three-argument constructor takes it from the client's
        /// search options.
        /// </summary>
        private readonly int maxResults;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewId"></param>
        /// <param name="repository"></param>
        /// <param name="searchCriteria"></param>
        public SearchCriteriaSearchInput(string viewId, ITeamRepository repository, AbstractSearchCriteria searchCriteria)
            : this(viewId, repository, searchCriteria, ScmClient.DefaultInstance.SearchOptions.EntriesToShow) {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewId"></param>
        /// <param name="repository"></param>
        /// <param name="searchCriteria"></param>
        /// <param name="maxResults"></param>
        public SearchCriteriaSearchInput(string viewId, ITeamRepository repository, AbstractSearchCriteria searchCriteria, int maxResults) {
            this.searchCriteria = searchCriteria;
            this.viewId = viewId;
            this.repository = repository;
            resultCollection = new ObservableCollection<ISearchResultObject>();
            this.maxResults = maxResults;
        }

        /// <summary>
        /// Returns the defintion of the data.
        /// </summary>
        public string Description {
            get {
                return viewId;
            }
        }

        /// <summary>
        /// Gets the collection of Search ResultObjects.
        /// </summary>
        public ObservableCollection<ISearchResultObject> SearchEntries {
            get {
                return resultCollection;
            }
        }

        /// <summary>
        /// Fetches the workspaces.
        /// </summary>
        /// <param name="topMonitor"></param>
        public void Compute(IProgressMonitor topMonitor) {
            // Progress budget of 60 units: 10 are reported at once and 50 go to the fetch, as set
            // up on the lines below.
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUILibraryResources.FetchingRepositoryWorkspaces, 60);

            monitor.Worked(10);

            /// search workspace
            GetWorkspacesAndStreams(new SubProgressMonitor(monitor, 50));

            // Cancellation is checked only after the fetch has returned.
            ProgressMonitorUtil.CheckCancel(monitor);

            monitor.Done();
        }

        /// <summary>
        /// Actually fetches workspaces based on the search criteria.
        /// </summary>
        /// <param name="monitor"></param>
        private void GetWorkspacesAndStreams(IProgressMonitor monitor) {
            // The 50 units given by Compute are split again: 25 for the query and 25 for owner and
            // visibility lookup.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingRepositoryWorkspaces, 50);
            try {
                // When the repository is not logged in, no query is run and the previous results
                // stay as they were.
                if (repository.State == TeamRepositoryState.LOGGED_IN) {
                    ParmsRunQuery parms = new ParmsRunQuery();
                    parms.criteria = searchCriteria.GetCriteriaString();
                    // Only workspace items are requested; streams arrive in the same result type
                    // and are told apart by the Stream flag passed to the view object.
                    parms.resultType = "com.ibm.team.scm.Workspace";
                    parms.maxResultSize = maxResults;

                    // fetch the workspaces
                    ScmItemQueryResult result = ScmClient.DefaultInstance.RunQuery(repository, parms, new SubProgressMonitor(monitor, 25));

                    // The old entries are cleared only when the new query returned at least one
                    // item, so an empty or null result leaves the previous list on screen.
                    if (result != null && result.Items != null && result.Items.Length != 0) {
                        resultCollection.Clear();

                        // fetch owner and visibility info
                        ProcessInfoProvider processInfoProvider = new ProcessInfoProvider(repository, result, new SubProgressMonitor(monitor, 25));

                        // for each item, create a ViewObject.
                        for (int i = 0; i < result.Items.Length; i++) {
                            // Items that are not ScmWorkspace2 are skipped silently.
                            ScmWorkspace2 dto2 = result.Items[i] as ScmWorkspace2;
                            if (dto2 != null) {
                                SourceArtifactVisibility visibility = processInfoProvider.GetVisibility(dto2);
                                // The view object gets an owner-type icon, a visibility display
                                // string and an owner name. GetName falls back to the Unknown
                                // resource when the owner's details were not fetched.
                                WorksapceStreamViewObject viewObject =
                                    new WorksapceStreamViewObject(dto2, repository.ConnectionInfo.RepositoryURI, dto2.Stream, processInfoProvider.GetOwnerType(dto2.Owner.ItemType), visibility) {
                                        Name = dto2.Name, Owner = processInfoProvider.GetName(dto2.Owner),
                                    };
                                resultCollection.Add(viewObject);
                            }
                        }

                    }
                }
            } finally {
                monitor.Done();
            }

        }

    }
}
