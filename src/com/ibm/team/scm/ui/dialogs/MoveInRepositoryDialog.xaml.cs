using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.itemssources.filebrowser;

namespace com.ibm.team.scm.ui.dialogs {
    /// <summary>
    /// Picks the new repository location of a shared folder: a component or a folder of the
    /// workspace the folder is shared from.
    /// </summary>
    public partial class MoveInRepositoryDialog  {

        private readonly usercontrols.filebrowser.FileBrowserListViewPage repositoryTreeView;
        private readonly ITeamRepository repository;
        private readonly string workspaceId;

        /// <summary>
        /// The browser is rooted at the workspace, so every component of it can be the target;
        /// the folder being moved is named above the tree.
        /// </summary>
        public MoveInRepositoryDialog(string repositoryUrl, string workspaceId, string componentId, string fullPath){
            InitializeComponent();
            this.repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
            this.workspaceId = workspaceId;
            this.SourcePathText.Text = fullPath;

            this.ButtonPanel.SetActionHandler(this);
            this.ButtonPanel.EnableActionButton = false;
            this.ButtonPanel.EnableCancelButton = true;

            repositoryTreeView = new usercontrols.filebrowser.FileBrowserListViewPage();
            repositoryTreeView.LoadResult(new ParmsRepositoryFileBrowser(repository, workspaceId, null, RepositoryItemType.WORKSPACE, new NullProgressMonitor()));
            ViewDockPanel.Children.Add(repositoryTreeView);

            repositoryTreeView.OnSelectionChanged_RepositoryTreeView += OnSelectionChanged_RepositoryTreeView;
        }

        private void OnSelectionChanged_RepositoryTreeView(object sender, System.EventArgs e)
        {
            // A component (its root folder) or a folder may be the target.
            RepositoryItemViewModel node = repositoryTreeView.SelectedNode;
            this.ButtonPanel.EnableActionButton = node != null &&
                (node.ItemType == RepositoryItemType.FOLDER || node.ItemType == RepositoryItemType.COMPONENT);
        }

        /// <summary>
        /// The chosen component or folder.
        /// </summary>
        public RepositoryItemViewModel Selection{
            get{
                return repositoryTreeView.SelectedNode;
            }
        }

        /// <summary>
        /// The chosen folder; a component has none of its own (see <see cref="getRootfolder"/>).
        /// </summary>
        public Versionable SelectedResource{
            get{
                return repositoryTreeView.SelectedNode.ResourceHandle;
            }
        }

        /// <summary>
        /// Item id of the root folder of the component in the workspace, null when the workspace
        /// holds no such component.
        /// </summary>
        public string getRootfolder(string componentId){
            Component component = ScmClient.DefaultInstance.GetComponentByIdFromWorkspace(repository, workspaceId, componentId, new NullProgressMonitor());
            return component == null || component.RootFolder == null ? null : component.RootFolder.ItemId;
        }
    }
}
