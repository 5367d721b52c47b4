/*
 * Supplies a search input that fetches the snapshots for a repository, name prefix and workspace
 * id, and exposes them as an observable list of search results. It can be built from a raw
 * repository URL, workspace id and name, or from an existing WorkspaceWrapper. Either way it keeps
 * the URL, id and prefix used later as fetch arguments. Compute opens a 60-unit progress task,
 * marks 10 units done and hands the other 50 to GetSnapshots through a sub-monitor. When a list
 * comes back, GetSnapshots clears the shared result collection and refills it with one
 * SnapshotViewObject per snapshot.
 */
using System.Collections.ObjectModel;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.client;
using com.ibm.team.repository.dtos;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.scm.ui.searchdata {
    public class SnapshotSearchData : ISearchInput {

        #region fields

        private readonly string repositoryURL;
        private readonly string id;
        private readonly ObservableCollection<ISearchResultObject> resultCollection;
        private readonly string workspaceID;
        private readonly string prefix;
        private readonly WorkspaceWrapper workspaceWrapper;
        #endregion

        #region constructor

        public SnapshotSearchData(string id, string repositoryURL, string workspaceID, string workspaceName, string prefix, bool parentIsStream) {
            this.id = id;
            this.repositoryURL = repositoryURL;
            this.workspaceID = workspaceID;
            this.prefix = prefix;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
            // A wrapper is built only when both id and name are given; otherwise it stays null and
            // GetWorkspaceName falls back to an empty string.
            if ( workspaceID != null && workspaceName != null ) {
                this.workspaceWrapper = new WorkspaceWrapper( repositoryURL, workspaceID, workspaceName, null, null, parentIsStream );
            } else {
                this.workspaceWrapper = null;
            }
        }
        public SnapshotSearchData(string id, string prefix, WorkspaceWrapper workspaceWrapper) {
            this.id = id;
            this.prefix = prefix;
            // The wrapper is dereferenced here, so this constructor needs a non-null wrapper.
            this.repositoryURL = workspaceWrapper.RepositoryURL;
            this.workspaceID = workspaceWrapper.ItemId;
            this.workspaceWrapper = workspaceWrapper;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
        }
        #endregion

        #region interface methods

        public string Description {
            get {
                return id;
            }
        }

        public ObservableCollection<ISearchResultObject> SearchEntries {
            get {
                return this.resultCollection;
            }
        }

        // use this for snapshots.  This is where a lot of the magic happens and where snapshots are read in
        public void Compute(IProgressMonitor topMonitor) {

            // 60 units in all: 10 are reported at once and the remaining 50 go to the fetch.
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, SCMUILibraryResources.FetchingSnapshots, 60);
            monitor.Worked(10);

            GetSnapshots(new SubProgressMonitor(monitor, 50));

            // Cancellation is checked only once the fetch has returned.
            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }

        #endregion

        public string GetWorkspaceName() { // get the workspace name
            if (this.workspaceWrapper != null) {
                // Never returns null: a missing wrapper or missing name both give an empty string.
                return workspaceWrapper.Name != null ? workspaceWrapper.Name : string.Empty;
            }
            return string.Empty;
        }

        #region helper methods

        private void GetSnapshots(IProgressMonitor monitor) { // fetch snapshot
            // The sub-monitor is re-scoped to 100 units of its own, which map onto the 50 units
            // the caller gave it.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingSnapshots, 100);
            try {
                ITeamRepository teamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(this.repositoryURL); // get the team repository
                ScmSnapshotList snapshotList = ScmClient.DefaultInstance.GetSnapshots(teamRepo, this.prefix, this.workspaceID, monitor); // get snapshots

                if (snapshotList != null) {
                    // The clear sits inside the null check, so if the client returns no list, the
                    // earlier results stay in the collection.
                    this.resultCollection.Clear();
                    if (snapshotList.Snapshots != null) { // if snapshots isn't null, create a new workspace wrapper with the snapshot's owner
                        foreach (ScmSnapshot snapshot in snapshotList.Snapshots) {
                            // The parent wrapper comes from each snapshot's owner, not from this
                            // object's workspace, and the owner's Stream flag fills the same slot
                            // as parentIsStream in the first constructor.
                            WorkspaceWrapper workspaceParent = new WorkspaceWrapper(this.repositoryURL, snapshot.Owner.ItemId, snapshot.Owner.Name, null, null, snapshot.Owner.Stream);

                            SnapshotViewObject snapshotComponent = new SnapshotViewObject(snapshot, workspaceParent, this.repositoryURL) { // create a new SnapshotViewObject
                                Name = snapshot.Name, // with the snapshot's name, creation date, and comment
                                Description = snapshot.Comment,
                                DateCreated = DateUtils.GetTotalMilliseconds(snapshot.CreationDate)
                            };
                            this.resultCollection.Add(snapshotComponent);
                        }
                    }
                }
                ProgressMonitorUtil.CheckCancel(monitor);
            } finally {
                monitor.Done();
            }
        }

        #endregion
    }
}
