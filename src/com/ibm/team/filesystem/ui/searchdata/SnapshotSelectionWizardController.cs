/*
 * Runs a two-page wizard for choosing a snapshot and carries the choice back to the caller. Each
 * controller constructor creates a SnapshotSelectionWizardData, starting either from a workspace
 * sync DTO or from a repository URL, and publishes it as WizardData so both pages share it.
 * CreateFirstPage builds the workspace/stream picker from the current RepositoryURL. Choosing a
 * workspace on the first page sets SelectedWorkspace, which also updates RepositoryURL.
 * CreateNextPage then gives page two a fresh, empty snapshot list. OnReturn settles IsFinished and
 * SelectedSnapshot, which the caller reads once the wizard closes.
 */
using System.Collections.ObjectModel;
using System.Windows;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.searchdata
{
    public class SnapshotSelectionWizardController : WizardController
    {
        private readonly string windowTitle;
        private readonly string panelSummary;
        /// <summary>
        /// Passed to the picker context as its second argument. The DTO constructor always sets it
        /// to false.
        /// </summary>
        private readonly bool showRepoPicker;
        private SnapshotSelectionWizardData data;

        /// <summary>
        /// Starts from an existing workspace, whose repository URL becomes the initial
        /// RepositoryURL. The DTO itself is kept as SourceWorkspace.
        /// </summary>
        public SnapshotSelectionWizardController(DependencyObject parentControl, string title, string windowTitle, string panelTitle, WorkspaceSyncDTO workspaceSyncDTO):
            base(parentControl, title) {

            data = new SnapshotSelectionWizardData(workspaceSyncDTO);
            WizardData = data;

            this.windowTitle = windowTitle;
            this.panelSummary = panelTitle;
            this.showRepoPicker = false;
        }

        /// <summary>
        /// Chains to the six-argument form with showRepoPicker set to false.
        /// </summary>
        public SnapshotSelectionWizardController(DependencyObject parentControl, string title, string windowTitle, string panelTitle, string repositoryURL):
            this(parentControl, title, windowTitle, panelTitle, repositoryURL, false)
        {
        }

        /// <summary>
        /// Starts from a repository URL alone, so SourceWorkspace stays null.
        /// </summary>
        public SnapshotSelectionWizardController(DependencyObject parentControl, string title, string windowTitle, string panelTitle, string repositoryURL, bool showRepoPicker):
			base(parentControl, title) {

            data = new SnapshotSelectionWizardData(repositoryURL);

            this.windowTitle = windowTitle;
            this.panelSummary = panelTitle;
            WizardData = data;
            this.showRepoPicker = showRepoPicker;
        }

        /// <summary>
        /// The repository comes from RepositoryURL as it stands when the first page is built.
        /// </summary>
        public override Page CreateFirstPage() {
            // Read from data.RepositoryURL each time the page is built. A workspace already chosen
            // from another repository therefore changes which repository the picker opens with.
            com.ibm.team.repository.common.ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.RepositoryURL);

            // Stored on the shared data so the first page can bind to it. The two trailing false
            // flags are passed unchanged.
            data.WorkspaceStreamPickerData = new WorkspaceStreamPickerDataContext(repo, showRepoPicker, false, false);

            return new SnapshotSelectionWizard_Page1(windowTitle, this);
        }

        /// <summary>
        /// Each move forward replaces the snapshot list with a new empty collection, dropping
        /// anything an earlier visit to page two loaded.
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {

            // Page two binds this collection in its constructor and fills it when its fetch
            // completes, so it must be assigned before the page is created.
            ObservableCollection<SnapshotListDialogData> snapshotObservables = new ObservableCollection<SnapshotListDialogData>();
            data.SnapshotListForSelectedWorkspace = snapshotObservables;

            return new SnapshotSelectionWizard_Page2(windowTitle, this, panelSummary);
        }


        /// <summary>
        /// Finishing without a chosen snapshot counts as cancelled, and the selection is cleared so
        /// callers only ever see a snapshot when IsFinished is true.
        /// </summary>
        public override void OnReturn(object sender, WizardReturnEventArgs e)
        {
            if (e.Result == WizardResult.Finished && data.SelectedSnapshot != null) {
                data.IsFinished = true;
            }
            else {
                data.IsFinished = false;
                data.SelectedSnapshot = null;
            }
            // The base handler runs only after IsFinished and SelectedSnapshot have been settled.
            base.OnReturn(sender, e);
        }

    }

    public class SnapshotSelectionWizardData
    {
        /// <summary>
        /// Null when the data was built from a repository URL.
        /// </summary>
        private readonly WorkspaceSyncDTO workspaceSyncDTO;
        private com.ibm.team.scm.common.BasicWorkspaceDetails selectedWorkspace;

        /// <summary>
        /// The private setter means RepositoryURL changes only in the constructors and when
        /// SelectedWorkspace is set.
        /// </summary>
        public string RepositoryURL { get; private set; }

        /// <summary>
        /// The DTO must be non-null because its repository URL is read at once.
        /// </summary>
        public SnapshotSelectionWizardData(WorkspaceSyncDTO workspaceSyncDTO)
        {
            this.workspaceSyncDTO = workspaceSyncDTO;
            this.RepositoryURL = workspaceSyncDTO.RepositoryUrl;
        }

        public SnapshotSelectionWizardData(string repositoryURL)
        {
            this.RepositoryURL = repositoryURL;
        }

        public WorkspaceSyncDTO SourceWorkspace
        {
            get { return workspaceSyncDTO; }
        }

        /// <summary>
        /// Assigned by CreateFirstPage and null until the first page is built.
        /// </summary>
        public WorkspaceStreamPickerDataContext WorkspaceStreamPickerData
        {
            get;
            set;
        }

        /// <summary>
        /// Choosing a workspace moves RepositoryURL to that workspace's repository. A null
        /// selection keeps the old URL.
        /// </summary>
        public com.ibm.team.scm.common.BasicWorkspaceDetails SelectedWorkspace {
            get {
                return selectedWorkspace;
            }
            set {
                selectedWorkspace = value;
                if (selectedWorkspace != null) {
                    RepositoryURL = selectedWorkspace.repositoryUrl;
                }
            }
        }

        /// <summary>
        /// CreateNextPage replaces this with a new empty collection. It is null before page two is
        /// first reached.
        /// </summary>
        public ObservableCollection<SnapshotListDialogData> SnapshotListForSelectedWorkspace
        {
            get;
            set;
        }

        /// <summary>
        /// Page two sets this from the list selection. OnReturn resets it to null unless the wizard
        /// finishes with a choice.
        /// </summary>
        public SnapshotListDialogData SelectedSnapshot
        {
            get;
            set;
        }
        
        /// <summary>
        /// False until OnReturn runs. Callers should check it before reading SelectedSnapshot.
        /// </summary>
        public bool IsFinished
        {
            get;
            set;
        }
    }
}
