/*
 * Lets the user browse a workspace, or one component of it, and pick a folder as a new parent. The
 * constructor loads a file browser rooted at the component when componentId is given, and at the
 * workspace otherwise, and listens for selection changes. The action button is enabled only while
 * a folder node is selected. The Selected properties read the current node directly, so they need
 * a selection.
 */
using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.dialogs {
    public partial class ReparentFolderSelectionDialog  {

        private readonly usercontrols.filebrowser.FileBrowserListViewPage repositoryTreeView;

        public ReparentFolderSelectionDialog(DependencyObject parent, ITeamRepository repository,  string workspaceId, string componentId, IProgressMonitor monitor){
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            this.ButtonPanel.SetActionHandler(this);
            // Disabled until a folder is selected; cancel stays available.
            this.ButtonPanel.EnableActionButton = false;
            this.ButtonPanel.EnableCancelButton = true;


            repositoryTreeView = new usercontrols.filebrowser.FileBrowserListViewPage();

            RepositoryItemType root = RepositoryItemType.WORKSPACE;
            // A non-null componentId narrows the browser root from the whole workspace to that
            // component.
            if (componentId != null){
                root = RepositoryItemType.COMPONENT;
            }

            ParmsRepositoryFileBrowser result = new ParmsRepositoryFileBrowser(repository, workspaceId, componentId, root, monitor);
            repositoryTreeView.LoadResult(result);


            ViewDockPanel.Children.Add(repositoryTreeView);

            repositoryTreeView.OnSelectionChanged_RepositoryTreeView += OnSelectionChanged_RepositoryTreeView;
        }

        private void OnSelectionChanged_RepositoryTreeView(object sender, System.EventArgs e)
        {
            // Any non-folder node, or no selection at all, disables the action button.
            if (repositoryTreeView.SelectedNode != null && repositoryTreeView.SelectedNode.ItemType == RepositoryItemType.FOLDER){
                this.ButtonPanel.EnableActionButton = true;
            }else{
                this.ButtonPanel.EnableActionButton = false;
            }
        }

        public Versionable SelectedResource{
            get{
                return repositoryTreeView.SelectedNode.ResourceHandle; 
            }
        }


        public string SelectedPath{
            get{ 
                return repositoryTreeView.SelectedNode.Path; 
            }
        }

        public string ParentComponentId{
            get{
                return repositoryTreeView.SelectedNode.ComponentId; 
            }
        }
    }
}
