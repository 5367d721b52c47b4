/*
 * Lists a component's baselines, either every baseline in the repository or the distinct baselines
 * from one workspace's history, and lets the user pick one. FetchBaselines records the search,
 * disables the list and filter buttons, and runs WorkerRun through an operation runner.
 * WorkerCompleted re-enables them and fills the observable list bound to the ListView. The filter
 * button opens a workspace/stream picker and refetches with the chosen workspace; the clear button
 * refetches without one. Both edit the stored search in place. Selection and double-click are
 * reported to the host through optional delegates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Windows.Threading;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.usercontrols.baselinepicker
{
    /// <summary>
    /// Interaction logic for BaselinePicker.xaml
    /// </summary>
    public partial class BaselinePicker : UserControl
    {
        /// <summary>
        /// Container definition used to pass data to the fetching worker.
        /// </summary>
        public class SearchData
        {
            public String RepositoryURL { get; set; }
            public String ComponentID { get; set; }

            /// <summary>
            /// A null WorkspaceID means the whole repository is searched; the filter buttons set or
            /// clear it together with WorkspaceName.
            /// </summary>
            public String WorkspaceID { get; set; }
            public String WorkspaceName { get; set; }
        }
        private DependencyObject parentControl;
        /// <summary>
        /// Bound to the ListView. Only its contents change, never the instance, so the binding set
        /// in the constructor stays valid.
        /// </summary>
        private readonly ObservableCollection<BaselineListDialogData> baselineList;
        /// <summary>
        /// The last search. The filter buttons reuse and zenvonor, so it must be set by a
        /// FetchBaselines call first.
        /// </summary>
        private SearchData searchData;

        /// <summary>
        /// The last baseline selected or double-clicked. Unlike HasValidSelection, it can stay set
        /// after the ListView loses its selection.
        /// </summary>
        public BaselineListDialogData SelectedBaseline { get; private set; }

        public bool HasValidSelection { get { return (ListView_Baselines.SelectedItem != null); } }

        public delegate void SelectionChangedAction();
        public SelectionChangedAction SelectionChangedActionHandler { get; set; }

        public delegate void DoubleClickAction();
        public DoubleClickAction DoubleClickActionHandler { get; set; }

        public BaselinePicker()
        {
            InitializeComponent();

            baselineList = new ObservableCollection<BaselineListDialogData>();
            ListView_Baselines.DataContext = baselineList;

            // A placeholder row built from null, shown until the first successful fetch clears the
            // list.
            BaselineListDialogData dummyEntry = new BaselineListDialogData(null);
            baselineList.Add(dummyEntry);
            SelectedBaseline = null;

            // The filter buttons stay disabled until a fetch completes, so searchData is set
            // before OnFilter or OnClearFilter can run.
            Button_ClearFilter.IsEnabled = false;
            Button_Filter.IsEnabled = false;

            ProgressBar.Visibility = Visibility.Hidden;
        }

        public void Initialize(DependencyObject parent, String operationHeadline)
        {
            parentControl = parent;
            SelectLabel.Content = operationHeadline;
        }

        private void TextBlock_Loaded(Object sender, RoutedEventArgs e)
        {
            ///This code allows the width of the input column to be exactly the width needed by the
            ///text in the cell.
            if (ListView_Baselines.View is GridView gridView && gridView.Columns.Count >= 2)
            {
                TextBlock textBlock = (TextBlock)sender;
                // Measures with unbounded size to get the text's natural width.
                textBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                Double textBlockWidth = textBlock.DesiredSize.Width;

                GridViewColumnCollection columns = gridView.Columns;
                // Column 1 only ever grows: a NaN (auto) width or a narrower column takes the
                // measured width, so the widest row loaded so far decides it.
                if (textBlockWidth > (columns[1].Width) || Double.IsNaN(columns[1].Width))
                {
                    columns[1].Width = textBlockWidth;
                }

                if (VisualTreeHelper.GetParent(textBlock) is ContentPresenter parent)
                    parent.Margin = new Thickness(0);
            }
        }

        public void FetchBaselines(String repositoryURL, String componentID, String workspaceID, String workspaceName)
        {
            searchData = new SearchData()
            {
                ComponentID = componentID,
                RepositoryURL = repositoryURL,
                WorkspaceID = workspaceID,
                WorkspaceName = workspaceName
            };

            FetchBaselines(searchData);
        }

        public void FetchBaselines(SearchData data)
        {
            OperationRunner<SearchData, GetBaselinesDTO> opRunner = new OperationRunner<SearchData, GetBaselinesDTO>(ProgressBar);
            ListView_Baselines.IsEnabled = false;
            Button_ClearFilter.IsEnabled = false;
            Button_Filter.IsEnabled = false;
            ProgressBar.Visibility = Visibility.Visible;
            
            // The all-baselines hint shows if either workspace value is empty, while WorkerRun
            // decides only by whether WorkspaceID is null.
            if (String.IsNullOrEmpty(data.WorkspaceName) || String.IsNullOrEmpty(data.WorkspaceID))
            {
                operationHintLabel.Text = SCMUILibraryResources.ShowingAllBaselines;
            }
            else
            {
                operationHintLabel.Text = String.Format(SCMUILibraryResources.ShowingWorksapceBaselines, data.WorkspaceName);
            }

            // Stores the data argument as the last search so the filter buttons reuse it.
            searchData = data;
            opRunner.Run(WorkerRun, data, WorkerCompleted);
        }

        private GetBaselinesDTO WorkerRun(SearchData data, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingBaselines, 10);
            monitor.Worked(1);
            try
            {
                ParmsGetBaselines parameters = new ParmsGetBaselines();
                parameters.repositoryUrl = data.RepositoryURL;
                parameters.componentItemId = data.ComponentID;
                parameters.workspaceItemId = data.WorkspaceID;

                // Workspace history is capped at 500 entries; a repository-wide query leaves max
                // at its default.
                if (parameters.workspaceItemId != null)
                {
                    parameters.max = 500;
                }

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                GetBaselinesDTO result = FilesystemClient.DefaultInstance.GetBaselines(parameters, new SubProgressMonitor(monitor, 5));
                return result;
            }
            finally
            {
                // Runs even when the server call throws, so the monitor is marked done either way.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        private void WorkerCompleted(SearchData input, GetBaselinesDTO result, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled)
                {
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.FetchingBaselinesTitle, SCMUILibraryResources.ProblemFetchingBaselines, error);
                    return;
                }
                if (result != null)
                {
                    // Results are added only when this runs on the ListView's dispatcher thread.
                    // Otherwise they are not shown, though the finally block still re-enables the
                    // controls.
                    if (ListView_Baselines.Dispatcher.CheckAccess())
                    {
                        AddBaselineInfo(input, result);
                    }
                }
            }
            finally
            {
                ListView_Baselines.IsEnabled = true;
                Button_ClearFilter.IsEnabled = true;
                Button_Filter.IsEnabled = true;
                ProgressBar.Visibility = Visibility.Hidden;
            }
        }

        private void AddBaselineInfo(SearchData input, GetBaselinesDTO result)
        {
            if (input != null && result != null)
            {
                baselineList.Clear();
                // The DTO list that is read follows the input's WorkspaceID. If that list is null,
                // the view is left empty after the Clear above.
                if (input.WorkspaceID == null && result.BaselinesInRepository != null)
                {
                    foreach (BaselineDTO baselineDTO in result.BaselinesInRepository)
                    {
                        baselineList.Add(new BaselineListDialogData(baselineDTO));
                    }
                }
                else if (input.WorkspaceID != null && result.BaselineHistoryEntriesInWorkspace != null)
                {
                    // filter duplicates
                    HashSet<String> uniqueIds = new HashSet<string>();
                    foreach (BaselineHistoryEntryDTO baselineHistoryEntryDTO in result.BaselineHistoryEntriesInWorkspace)
                    {
                        // Keeps the first entry per baseline item id: history entries for A, B, A
                        // give rows A and B, in that order.
                        if (!uniqueIds.Contains(baselineHistoryEntryDTO.Baseline.ItemId))
                        {
                            baselineList.Add(new BaselineListDialogData(baselineHistoryEntryDTO.Baseline));
                            uniqueIds.Add(baselineHistoryEntryDTO.Baseline.ItemId);
                        }
                    }
                }
            }
        }

        private void ListView_Baselines_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marks the event handled so it does not bubble to enclosing controls.
            e.Handled = true;
            SelectedBaseline = ListView_Baselines.SelectedItem as BaselineListDialogData;

            // The handler fires only when the double-click lands on text, but SelectedBaseline is
            // updated for any double-click and may become null when nothing is selected.
            if (e.OriginalSource is TextBlock)
            {
                if (DoubleClickActionHandler != null)
                    DoubleClickActionHandler();
            }
        }

        private void OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // A deselection leaves SelectedBaseline unchanged, but the host is still notified.
            if (ListView_Baselines.SelectedItem is BaselineListDialogData)
                SelectedBaseline = ListView_Baselines.SelectedItem as BaselineListDialogData;

            if (SelectionChangedActionHandler != null)
                SelectionChangedActionHandler();
        }

        private void OnClearFilter(Object sender, RoutedEventArgs e)
        {
            // Dropping the workspace switches WorkerRun to the repository-wide query, without the
            // 500-entry cap.
            searchData.WorkspaceID = null;
            searchData.WorkspaceName = null;
            FetchBaselines(searchData);
        }

        private void OnFilter(Object sender, RoutedEventArgs e)
        {
            // The repository comes from the last search's URL. If it cannot be resolved, only a
            // warning is traced and no dialog opens.
            com.ibm.team.repository.common.ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(searchData.RepositoryURL);
            if (repository == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Cound not get ITeamRepository instance for " + searchData.RepositoryURL);
                return;
            }

            WorkspaceStreamPickerDataContext dataState = new WorkspaceStreamPickerDataContext(repository);
            WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(parentControl, dataState);

            WPFUtil.ShowModalDialogOverridableByChildren(dialog);
            // Only an accepted dialog with a chosen workspace triggers a refetch; cancelling keeps
            // the current filter and list.
            if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue && dialog.SelectedWorkspace != null)
            {
                searchData.WorkspaceID = dialog.SelectedWorkspace.ItemId;
                searchData.WorkspaceName = dialog.SelectedWorkspace.Name;
                FetchBaselines(searchData);
            }

        }
    }
}
