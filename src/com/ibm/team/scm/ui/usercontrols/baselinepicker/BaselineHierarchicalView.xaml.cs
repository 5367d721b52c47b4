/*
 * Loads one baseline's hierarchy from a repository on a worker thread and shows it as an
 * expandable tree. FetchBaselineHierarchy shows the progress bar and passes a small input object
 * to an operation runner. WorkerRun calls the filesystem client off the UI thread. WorkerCompleted
 * reports errors, builds the tree on success and hides the progress bar in every case. The tree is
 * built recursively from the hierarchical working copy, and only the root goes into the bound
 * collection. Results accumulate across fetches until ClearResultSection empties the collection.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace com.ibm.team.scm.ui.usercontrols.baselinepicker
{
    /// <summary>
    /// Interaction logic for BaselineHierarchicalView.xaml
    /// </summary>
    public partial class BaselineHierarchicalView : UserControl
    {
        /// <summary>
        /// Backs the tree view's ItemsSource and holds only root items; descendants are held by
        /// their parent items.
        /// </summary>
        private readonly WorkerThreadObservableCollection<TreeItem> collection = new WorkerThreadObservableCollection<TreeItem>();

        public BaselineHierarchicalView()
        {
            InitializeComponent();

            treeview_baselineTree.ItemsSource = collection;
        }

        internal void FetchBaselineHierarchy(String repositoryUrl, String baselineId)
        {
            OperationRunner<BaselineHierarchyInput, BaselineDTO> opRunner = new OperationRunner<BaselineHierarchyInput, BaselineDTO>(ProgressBar);
            ProgressBar.Visibility = Visibility.Visible;
            BaselineHierarchyInput input = new BaselineHierarchyInput
            {
                RepositoryUrl = repositoryUrl,
                BaselineId = baselineId
            };

            opRunner.Run(WorkerRun, input, WorkerCompleted);
        }

        internal void ClearResultSection()
        {
            collection.Clear();
        }

        private BaselineDTO WorkerRun(BaselineHierarchyInput data, IProgressMonitor monitor)
        {
            // Ten units are reserved: 1 is reported now, 2 before the cancel check, 5 through the
            // sub-monitor for the server call and 1 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingBaselines, 10);
            monitor.Worked(1);
            try
            {
                ParmsBaseline parameters = new ParmsBaseline();
                parameters.repositoryUrl = data.RepositoryUrl;
                parameters.baselineItemId = data.BaselineId;

                monitor.Worked(2);
                // Gives cancellation a chance to stop the work before the server call.
                ProgressMonitorUtil.CheckCancel(monitor);

                BaselineDTO baselineDto = FilesystemClient.DefaultInstance.GetBaselineHierarchy(parameters,
                                                     new SubProgressMonitor(monitor, 5));
                return baselineDto;
            }
            finally
            {
				monitor.Worked(1);
                monitor.Done();
            }
        }

        private void WorkerCompleted(BaselineHierarchyInput input, BaselineDTO result, bool isCancelled, Exception error)
        {
            try
            {
                // A cancelled run shows nothing, but the finally block still hides the progress
                // bar.
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.FetchingBaselinesTitle,
                                            SCMUILibraryResources.ProblemFetchingBaselineHierarchy, error);
                    return;
                }

                if (result != null)
                {
                    ShowBaselineHierarchy(input, result);
                }
            }
            finally
            {
                ProgressBar.Visibility = Visibility.Hidden;
            }
        }

        private void ShowBaselineHierarchy(BaselineHierarchyInput input, BaselineDTO baselineDto)
        {
            String repositoryUrl = input.RepositoryUrl;
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);
            // If no repository can be resolved for the URL, the tree is left unchanged.
            if (repository != null && baselineDto != null)
            {
                HierarchicalBaselineWorkingCopy rootBaseline = BaselineHierarchyUtil.CreateBaselineHierarchy(repository, baselineDto);
                ScmTreeItem rootTreeItem = CreateBaselineDisplayTree(rootBaseline, null);
                // The root is appended rather than replacing existing items, so callers clear
                // first to avoid a second root.
                collection.Add(rootTreeItem);
                // Container 0 is the first root, which is the new item only when the collection
                // was empty. If WPF has not generated that container yet, the cast yields null and
                // the tree stays collapsed.
                TreeViewItem containerItem = (treeview_baselineTree.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem);
                if (containerItem != null)
                {
                    containerItem.ExpandSubtree();
                }
            }
        }

        private ScmTreeItem CreateBaselineDisplayTree(HierarchicalBaselineWorkingCopy baselineWorkingCopy, TreeItem parent)
        {
            String displayName = CreateBaselineDisplayName(baselineWorkingCopy);
            Uri displayImage = SCMImageCollection.GetImageUri("baseline_obj.gif");
            ScmTreeItem rootTreeItem = new ScmTreeItem(displayName, ScmTreeItemType.DEFAULT, parent, baselineWorkingCopy)
            {
                Icon = displayImage
            };
            // Inaccessible baselines get an offline overlay and gray text; accessible ones are
            // drawn in opaque black (ARGB FF000000).
            if (!baselineWorkingCopy.Accessible)
            {
                rootTreeItem.Overlay4 = ScmTreeItemUtil.GetIconUri("presence_offline_ovr.gif");
                rootTreeItem.DisplayNameColor = ScmTreeItem.GrayOutColor;
            }
            else
            {
                rootTreeItem.DisplayNameColor = "FF000000";
            }

            if (parent != null)
            {
                // Children are placed by the parent's sort rule rather than arrival order. The
                // root has no parent and is returned to the caller instead.
                parent.InsertBySortAttribute(rootTreeItem);
            }

            if (baselineWorkingCopy.HasChildBaselines)
            {
                foreach (HierarchicalBaselineWorkingCopy subBaseline in baselineWorkingCopy.SubBaselines)
                {
                    CreateBaselineDisplayTree(subBaseline, rootTreeItem);
                }
            }
            return rootTreeItem;
        }

        /// <summary>
        /// The Unicode left-to-right mark, placed between the component name and the opening
        /// parenthesis.
        /// </summary>
        private const char LRM = '\u200E';
        private const String BASELINE_NAME_FORMAT = "{0} {3}({1}: {2})";
        private String CreateBaselineDisplayName(HierarchicalBaselineWorkingCopy baseline)
        {
            // Inaccessible baselines show only their name. Otherwise component "Comp", id "7" and
            // name "B1" format as "Comp " followed by the mark and "(7: B1)".
            if (!baseline.Accessible)
                return baseline.BaselineName;
            return String.Format(BASELINE_NAME_FORMAT, baseline.ComponentName, baseline.Id, baseline.BaselineName, LRM);
        }

        private class BaselineHierarchyInput
        {
            public String RepositoryUrl { get; set; }
            public String BaselineId { get; set; }
        }
    }
}
