/*
 * Holds the state shared by the pages of the remote file selection wizard. This includes the
 * component and source item identifiers given at construction, the repository resolved from the
 * URL, the user's source choice, the selected workspace, baseline or snapshot, and the lists the
 * pages fill. Pages read and write these properties in turn; for example, the snapshot page fills
 * AllSnapshotsFromWS and later sets SelectedBaseline and SelectBaselineAsSource. TargetStateId
 * derives the remote state from RemoteItemData once that is assigned.
 */
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    /// <summary>
    /// Data model.
    /// </summary>
    public class RemoteFileSelectionData
    {
        /// <summary>
        /// Resolved once in the constructor from the repository URL and exposed read-only through
        /// Repository.
        /// </summary>
        private ITeamRepository repository;

        /// <summary>
        /// Gets or sets the component ID.
        /// </summary>
        /// <value>
        /// Component Id.
        /// </value>
        public string ComponentId { get; private set; }

        /// <summary>
        /// Gets or sets the source versionable item Id.
        /// </summary>
        /// <value>
        /// Source versionable item Id.
        /// </value>
        public string SourceVersionableItemId { get; private set; }

        /// <summary>
        /// Gets or sets the source state ID.
        /// </summary>
        /// <value>
        /// Source state ID.
        /// </value>
        public string SourceStateId { get; private set; }

        public ScmVersionablePathList RemoteItemData { get; set; }

        public string TargetRepoURL { get; set; }

        public RemoteFileSelectionData(string repoUrl,string componentId, string sourceVersionableItemId, string sourceStateId)
        {
            this.ComponentId = componentId;
            this.SourceVersionableItemId = sourceVersionableItemId;
            this.SourceStateId = sourceStateId;
            // The repository is looked up from repoUrl here, and the workspace/stream picker
            // context is built on it, so the picker works against that repository.
            repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUrl);
            this.WorkspaceStreamPickerData = new WorkspaceStreamPickerDataContext(repository, true);
            // RemoteItemData starts null, so TargetStateId returns null until it is assigned.
            RemoteItemData = null;
        }
        /// <summary>
        /// The two flags encode the chosen source: baseline sets only the first, snapshot only the
        /// second, and workspace or stream neither. The snapshot page also sets
        /// SelectBaselineAsSource once it resolves a baseline.
        /// </summary>
        public bool SelectBaselineAsSource { get; set; }
        public bool SelectBaselineSetAsSource { get; set; }

        public ListBox_ComponentWithOwnerItem SelectedComponentForBaseline { get; set; }
        public ListBox_BaselineItem SelectedBaseline { get; set; }
        public ListBox_BaselineSetItem SelectedBaselineSet { get; set; } 

        /// <summary>
        /// The bound lists have no setters; pages only clear and refill them, so bindings to the
        /// getters keep pointing at the same collections.
        /// </summary>
        private WorkerThreadObservableCollection<ListBox_BaselineItem> allBaselinesForComponent = new WorkerThreadObservableCollection<ListBox_BaselineItem>();
        public WorkerThreadObservableCollection<ListBox_BaselineItem> AllBaselinesForComponent
        {
            get { return allBaselinesForComponent; }
        }

        private  WorkerThreadObservableCollection<ListBox_BaselineSetItem> allSnapshotsFromWS = new WorkerThreadObservableCollection<ListBox_BaselineSetItem>();

        public WorkerThreadObservableCollection<ListBox_BaselineSetItem> AllSnapshotsFromWS
        {
            get { return allSnapshotsFromWS; }
        }

        public ITeamRepository Repository
        {
            get { return repository; }
        }

        public BasicWorkspaceDetails SelectedWorkspace { get; set; }
        public WorkspaceStreamPickerDataContext WorkspaceStreamPickerData { get; set; }

        public string TargetStateId
        {
            get
            {
                // Each link of the chain is checked, so a missing path list, an empty array, a
                // null first path or a null versionable all give null. Only the first path counts:
                // with two paths, the second path's state ID is ignored.
                if ((RemoteItemData != null) && (RemoteItemData.Paths != null) && (RemoteItemData.Paths.Length > 0) &&
                    (RemoteItemData.Paths[0] != null) && (RemoteItemData.Paths[0].Versionable != null))
                {
                    return RemoteItemData.Paths[0].Versionable.StateId;
                }

                return null;
            }
        }
    }
}
