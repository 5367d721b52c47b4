/*
 * Shows a tree rooted at a project area's build definitions folder so the user can pick a folder,
 * or the root, as a target. The constructor keeps the existing selection, sets the title from its
 * type and starts a background fetch of the project area. The tree stays disabled until
 * PostGetProjectAreaDetails gets the result, builds a BuildTreeViewDataProvider, hooks on-demand
 * child loading to node expansion and binds the root item. If the fetch fails, the error is
 * reported and the window closes. On OK, SelectedFolderItem holds the chosen item only when it is
 * the root or a build folder.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.process.common;
using com.ibm.team.process.client.internalimpl;

using com.ibm.team.repository.client;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Interaction logic for BuildFolderSelectionControl.xaml
    /// </summary>
    public partial class BuildFolderSelectionControl : RTCWindow
    {
        /// <summary>
        /// Null until the project area fetch completes; it is created in PostGetProjectAreaDetails.
        /// </summary>
        private BuildTreeViewDataProvider _buildTreeViewDataProvider;
        private PendingChildrenComputer _pendingChildrenComputer;
        /// <summary>
        /// May be null; when it is a build folder, its wrapper also feeds the tree provider's
        /// predicate.
        /// </summary>
        private readonly BuildTreeViewItem _existingSelection;
        /// <summary>
        /// Stays null unless OK is clicked while the root or a build folder is selected.
        /// </summary>
        private BuildTreeViewItem _selectedFolderItem;

        public BuildTreeViewItem SelectedFolderItem
        {
            get { return _selectedFolderItem; }
        }

        /// <summary>
        /// Chains to the main constructor with all nulls, which gives the generic title because
        /// there is no existing selection.
        /// </summary>
        private BuildFolderSelectionControl()
            : this(null, null, null)
        {
        }

        public BuildFolderSelectionControl(string repositoryUrl, string projectAreaUuid, BuildTreeViewItem existingSelection)
        {
            InitializeComponent();

            // Assigned before SetTitle and before the fetch's callback can run, since both read
            // it.
            _existingSelection = existingSelection;
            GetProjectAreaDetails(repositoryUrl, projectAreaUuid);
            
            // Set title
            SetTitle();
        }

        private void SetTitle()
        {
            if (_existingSelection == null)
            {
                Title = BuildUIResources.MoveBuildArtifact;
            }
            else
            {
                switch (_existingSelection.Type)
                {
                    case BuildTreeItemType.BUILD_FOLDER:
                        Title = BuildUIResources.MoveBuildFolder;
                        break;
                    case BuildTreeItemType.BUILD_DEFINITION:
                        Title = BuildUIResources.MoveBuildDefinition;
                        break;
                    default:
                        Title = BuildUIResources.MoveBuildArtifact;
                        break;
                }
            }
        }

        private void GetProjectAreaDetails(string repositoryUrl, string projectAreaUuid)
        {
            TreeViewBuildFolderSelector.IsEnabled = false;
            var progressViewer = new VsStatusbarProgressViewer(this, BuildUIResourceUtil.FetchingBuildData);
            // Runs the fetch without blocking the UI and without a cancel option; the result or
            // the exception is handed to PostGetProjectAreaDetails.
            var runner = new OperationRunner<object, ProjectAreaWorkingCopy>(progressViewer) { IsBlocking = false, CanCancel = false };
            
            runner.Run(delegate(object obj, IProgressMonitor monitor)
                           {
                               try
                               {
                                   // Progress is counted in 100 units: 10 once the repository is
                                   // looked up, and 90 handed to the sub-monitor for the project
                                   // area fetch.
                                   monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingProjectAreaDetails, 100);
                                   
                                   // Fetch the project area
                                   var repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
                                   monitor.Worked(10);
                                   return ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, projectAreaUuid, new SubProgressMonitor(monitor, 90));
                               }
                               finally
                               {
                                   // Done runs even when the lookup or the fetch throws.
                                   monitor.Done();
                               }
                           }, new object(), PostGetProjectAreaDetails);
        }

        private void PostGetProjectAreaDetails(
            object inparms,
            ProjectAreaWorkingCopy projectAreaWorkingCopy, 
            bool isCancelled, 
            System.Exception exp)
        {
            // After an error the dialog closes and nothing below runs.
            if (exp != null)
            {
                ExceptionHandler.HandleException(BuildUIResourceUtil.FetchingBuildData, BuildUIResources.ErrorFetchingProjectAreaDetails, exp);
                Close();
                return;
            }
            
            // Only an existing build folder is passed on; with a build definition or no existing
            // selection, the predicate below matches no folder.
            var buildFolderWrapper = _existingSelection != null && _existingSelection.Type == BuildTreeItemType.BUILD_FOLDER ?
                _existingSelection.Handle as BuildFolderWrapper : null;

            // Set the data provider
            _buildTreeViewDataProvider = new BuildTreeViewDataProvider(projectAreaWorkingCopy, new BuildTreeViewDataProviderParms(false, new System.Predicate<BuildFolderWrapper>(delegate(BuildFolderWrapper wrapper)
                                                                                                                                {
                                                                                                                                    return buildFolderWrapper != null && buildFolderWrapper.Equals(wrapper);
                                                                                                                                })));
            // Add support for on demand loading of child nodes
            _pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            // Registered on the window, this catches Expanded events bubbling up from every
            // TreeViewItem in the tree, so a node's children are loaded when it opens.
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(_pendingChildrenComputer.OnNodeExpanded));
            
            // Get the root build folder
            BuildTreeViewItem root = _buildTreeViewDataProvider.GetRootItem(BuildUIResources.BuildDefinitions, BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER);
            
            // A one-element list makes the tree show a single root node.
            TreeViewBuildFolderSelector.DataContext= new List<TreeItem> { root };
            TreeViewBuildFolderSelector.IsEnabled = true;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedItem = TreeViewBuildFolderSelector.SelectedItem as BuildTreeViewItem;
            // Cleared first so that an earlier choice does not survive this click.
            _selectedFolderItem = null;
            if (selectedItem != null)
            {
                switch (selectedItem.Type)
                {
                    // Example: with a build definition selected, SelectedFolderItem stays null
                    // while DialogResult is still true, so callers must check for null.
                    case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                    case BuildTreeItemType.BUILD_FOLDER:
                        _selectedFolderItem = selectedItem;
                        break;
                }
            }
            
            DialogResult = true;
        }

        private void TreeViewBuildFolderSelector_OnSelected(object sender, RoutedEventArgs e)
        {
            // This handler only enables OK; nothing here disables it again.
            OkButton.IsEnabled = true;
        }
    }
}
