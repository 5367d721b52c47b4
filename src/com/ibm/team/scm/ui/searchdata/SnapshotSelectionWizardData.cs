using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.scm.ui.searchdata {

    /// <summary>
    /// State shared by the wizard pages, together with the caller's result: IsFinished and
    /// SelectedSnapshots.
    /// </summary>
    public class SnapshotSelectionWizardData {
        
        private BasicWorkspaceDetails selectedWorkspace;
        private readonly WorkspaceSyncDTO workspaceSyncDTO;

        public string RepositoryURL { get; private set; } // used so we can set the repositoryURL in the constructor without invoking the invoking setter for selectedWorkspace
        public string searchPattern { get; set; }
        public SnapshotSelectionWizardData(WorkspaceSyncDTO workspaceSyncDTO) {
            this.workspaceSyncDTO = workspaceSyncDTO;
            // workspaceSyncDTO must not be null, because its URL is read here.
            this.RepositoryURL = workspaceSyncDTO.RepositoryUrl;
        }
        public SnapshotSelectionWizardData(string repositoryURL) {
            this.RepositoryURL = repositoryURL;
        }
        public WorkspaceSyncDTO SourceWorkspace {
            get { return this.workspaceSyncDTO; }
        }
        public WorkspaceStreamPickerDataContext WorkspaceStreamPickerData { // allows setting the the view for the workspace pciker
            get;
            set;
        }
        public BasicWorkspaceDetails SelectedWorkspace {
            get {
                return this.selectedWorkspace;
            }
            // Choosing a workspace also switches RepositoryURL to that workspace's repository.
            // Setting it to null keeps the previous URL.
            set {
                this.selectedWorkspace = value;
                if (this.selectedWorkspace != null) {
                    this.RepositoryURL = selectedWorkspace.repositoryUrl; // sets the repository url if the workspace is not null
                }
            }
        }
        public ObservableCollection<SnapshotListDialogData> SnapshotListForSelectedWorkspace { // snapshot data structure to hold the list of snapshots that have been returned from the server
            get;
            set;
        }
        public List<SnapshotListDialogData> SelectedSnapshots { get; set; } // for setting the list of snapshots which were selected in the dialog
        /// <summary>
        /// First selected snapshot, for single-selection callers. Returns null when there is no
        /// list or the list is empty.
        /// </summary>
        public SnapshotListDialogData SelectedSnapshot {
            get {
                if(this.SelectedSnapshots == null || this.SelectedSnapshots.Count == 0) {
                    return null;
                }
                return this.SelectedSnapshots[0];
            }
        }

        public bool IsFinished { get; set; }
    }
}
