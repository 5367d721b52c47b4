/*
 * Collects a snapshot name, a description, a force-baseline flag and, optionally, components to
 * leave out, and exposes them as read-only properties for the caller after the dialog closes. The
 * component panel is filled on the first Advanced1 click, either directly from the workspace's
 * describing DTO or by a background fetch whose completion handler adds the rows. The name box,
 * the check list and the fetch all report through ShowError and HideError, which also decide
 * whether OK is enabled. Whether the panel is visible decides whether exclusions are reported at
 * all.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.wrappers;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace com.ibm.team.filesystem.ui.uiutil
{
    /// <summary>
    /// Interaction logic for CreateSnapshotDialog.xaml
    /// </summary>
    public partial class CreateSnapshotDialog : RTCWindow
    {
        public string SnapshotName
        {
            get { return TextBox_Name.Text; }
        }

        public string Description
        {
            get { return TextBox_Description.Text; }
        }

        /// <summary>
        /// A null IsChecked, which is the indeterminate state of a three-state box, counts as not
        /// forcing.
        /// </summary>
        public bool ForceBaselineCreation
        {
            get
            {
                if ( CheckBox_ForceBaselineCreation.IsChecked.HasValue )
                {
                    return CheckBox_ForceBaselineCreation.IsChecked.Value;
                }
                return false;
            }
        }

        /// <summary>
        /// Null while the panel is hidden, so closing the panel discards exclusions. Otherwise it
        /// holds the ids of the unticked rows, and is empty when all rows are ticked. Example: with
        /// rows A, B and C and only B unticked, it holds one element, B's ComponentId.
        /// </summary>
        public string[] ExcludedComponents
        {
            get
            {
                string[] excludedComponents = null;
                if ( StackPanel_Components.Visibility == Visibility.Visible )
                {
                    var deselectedComponents = CheckedListBoxControl.GetDeselectedItems();
                    excludedComponents = new string[deselectedComponents.Count];
                    int index = 0;
                    foreach (object component in deselectedComponents)
                    {
                        excludedComponents[index++] = (component as ComponentListData).ComponentId;
                    }
                }
                return excludedComponents;
            }
        }

        /// <summary>
        /// True only when the panel is shown and no row is ticked. While the panel is hidden, the
        /// check list is ignored.
        /// </summary>
        public bool ShowErrorOnAllDeselected
        {
            get
            {
                return StackPanel_Components.Visibility == Visibility.Visible &&
                       CheckedListBoxControl.GetSelectedItemsCount() == 0;
            }
        }

        private readonly WorkspaceWrapper workspace;
        /// <summary>
        /// This is bound as the check list's DataContext, so rows added here appear in the list.
        /// </summary>
        private readonly ObservableCollection<ComponentListData> componentList;
        /// <summary>
        /// Set on the first Advanced1 click whichever branch ran, including a branch that only
        /// starts a background fetch, so later clicks never fill the list again.
        /// </summary>
        private bool ComponentListFetched;

        /// <summary>
        /// Argument 0 is the component name, 1 the baseline id, 2 the baseline name and 3 the Lrm
        /// mark. The dirty form puts an asterisk before the id.
        /// </summary>
        private const string Component_Baseline_Format_Dirty = "{0} {3}(*{1}: {2})";
        private const string Component_Baseline_Format_Non_Dirty = "{0} {3}({1}: {2})";
        /// <summary>
        /// Unicode left-to-right mark, placed before the parenthesis so that the baseline suffix is
        /// laid out after the name in bidirectional text.
        /// </summary>
        private const char Lrm = '\u200E';

        private class ComponentListData
        {
            public ComponentListData(string componentId, string componentName, ImageSource image)
            {
                ComponentId = componentId;
                DisplayName = componentName;
                Image       = image;
            }

            public string      ComponentId      {get; private set;}
            public string      DisplayName      {get; private set;}
            public ImageSource Image            {get; private set;}
        }

        /// <param name="parent">Object for using the RTC "Owner" concept of UI dialogs</param>
        /// <param name="title">default title if empty</param>
        /// <param name="initialSnapshotName">Initial text in the input box</param>
        public CreateSnapshotDialog(DependencyObject parent, string title, WorkspaceWrapper workspaceWrapper, string initialSnapshotName)
        {
            // Standard begin of code for WPF Window
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            // Sandbox for whole solution
            workspace = workspaceWrapper;

            CheckedListBoxControl.OnSelectionChanged_CheckedListBox += CheckedListBoxControl_OnSelectionChanged;

            // Init dialog title. Keep resource default if none provided by caller
            if (!String.IsNullOrEmpty(title))
            {
                Title = title;
            }

            // Workspace context information is not shown for streams
            if (workspace.IsStream)
            {
                Info_WorkspaceContext.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Components are reset first..
            componentList = new ObservableCollection<ComponentListData>();
            CheckedListBoxControl.DataContext = componentList;

            // ..suggested name..
            TextBox_Name.Text = initialSnapshotName;

            // ..hide errors..
            StackPanel_Error.Visibility = System.Windows.Visibility.Hidden;
            // No Ok until something happen
            Button_OK.IsEnabled = false;

            // ..first advanced button is shown..
            Button_Advanced1.Visibility = System.Windows.Visibility.Visible;
            // ..not the second..
            Button_Advanced2.Visibility = System.Windows.Visibility.Collapsed;
            // ..and hide progress bar..
            ProgressBar.Visibility = System.Windows.Visibility.Collapsed;
            // ..and always components panel
            StackPanel_Components.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// The constructor disables OK, so a preset name turns OK on here once the box has loaded.
        /// With an empty initial name, OK stays off until OnTextChanged_TextBox_Name calls
        /// HideError.
        /// </summary>
        private void OnLoaded_TextBox_Name(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(TextBox_Name.Text))
            {
                TextBox_Name.SelectAll();
                TextBox_Name.Focus();
                Button_OK.IsEnabled = true;
            }
        }

        /// <summary>
        /// An empty name takes precedence over a fully unticked list, so only one message shows at
        /// a time. The same order is used when the ticked rows change.
        /// </summary>
        private void OnTextChanged_TextBox_Name(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(TextBox_Name.Text))
            {
                ShowError(FilesystemUILibraryResources.NewSnapshot_Error_Name);
            }
            else if (ShowErrorOnAllDeselected)
            {
                ShowError(FilesystemUILibraryResources.NewSnapshot_Error_NoComponents);
            }
            else
            {
                HideError();
            }
        }

        private void CheckedListBoxControl_OnSelectionChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(TextBox_Name.Text))
            {
                ShowError(FilesystemUILibraryResources.NewSnapshot_Error_Name);
            }
            else if ( ShowErrorOnAllDeselected )
            {
                ShowError(FilesystemUILibraryResources.NewSnapshot_Error_NoComponents);
            }
            else
            {
                HideError();
            }
        }

        private void OnClick_Button_OK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnClick_Button_Cancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Fills the list once, choosing the source by the runtime type of the describing DTO, then
        /// shows the panel with every row ticked. A DTO of none of the listed types adds no rows
        /// but still marks the list as fetched.
        /// </summary>
        private void OnClick_Button_Advanced1(object sender, RoutedEventArgs e)
        {
            if ( ! ComponentListFetched )
            {
                if (workspace.DescribingDTO != null)
                {
                    // Sync
                    if ( workspace.DescribingDTO is WorkspaceSyncDTO )
                    {
                        var sync = workspace.DescribingDTO as WorkspaceSyncDTO;
                        if ( sync.Components != null )
                        {
                            foreach (ComponentSyncDTO component in sync.Components)
                            {
                                // Only components that count as local are listed, and loaded ones
                                // get a different icon from unloaded ones. The local baseline goes
                                // through GetComponentName's sync-DTO argument.
                                if (!TreeItemsUtil.IsComponentNotLocal(component))
                                {
                                    if (component.Loaded)
                                    {
                                        componentList.Add(new ComponentListData(component.ComponentItemId, GetComponentName(component.ComponentName, component.AtLocalBaseline, null, component.LocalBaseline), FilesystemImageCollection.GetImageSource("images\\compont_obj.gif")));
                                    }
                                    else
                                    {
                                        componentList.Add(new ComponentListData(component.ComponentItemId, GetComponentName(component.ComponentName, component.AtLocalBaseline, null, component.LocalBaseline), FilesystemImageCollection.GetImageSource("images\\compont_unld_obj.gif")));
                                    }
                                }
                            }
                        }
                    }
                    // Repo
                    else if (workspace.DescribingDTO is com.ibm.team.scm.rest.dto.WorkspaceDTO)
                    {
                        var repo = workspace.DescribingDTO as com.ibm.team.scm.rest.dto.WorkspaceDTO;
                        if ( repo.Components != null )
                        {
                            foreach (com.ibm.team.scm.Component component in repo.Components)
                            {
                                // Rows from a repository workspace DTO show the plain name with no
                                // baseline suffix and use the unloaded icon.
                                componentList.Add(new ComponentListData((component as com.ibm.team.repository.Item).ItemId, component.Name, FilesystemImageCollection.GetImageSource("images\\compont_unld_obj.gif")));
                            }
                        }
                    }
                    // Repo with one component only
                    else if (workspace.DescribingDTO is com.ibm.team.scm.rest.dto.WorkspaceListItemDTO || workspace.DescribingDTO is com.ibm.team.scm.rich.rest.dto.ScmWorkspace)
                    {
                        // For these DTO types, and for a null DTO below, rows are not added here.
                        // WorkerCompleted adds them when the fetch finishes.
                        FetchComponents();
                    }
                }
                else
                {
                    FetchComponents();
                }

                ComponentListFetched = true;
            }

            // Ticks the rows that exist now. While a fetch is pending this list may still be
            // empty, and WorkerCompleted ticks the new rows itself.
            CheckedListBoxControl.SelectAll();

            StackPanel_Components.Visibility = System.Windows.Visibility.Visible;
            Button_Advanced1.Visibility      = System.Windows.Visibility.Collapsed;
            Button_Advanced2.Visibility      = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Hiding the panel makes ExcludedComponents null again. Re-ticking every row means the
        /// panel starts from a full selection when it is reopened. HideError also turns OK on.
        /// </summary>
        private void OnClick_Button_Advanced2(object sender, RoutedEventArgs e)
        {
            StackPanel_Components.Visibility = System.Windows.Visibility.Collapsed;
            Button_Advanced2.Visibility      = System.Windows.Visibility.Collapsed;
            Button_Advanced1.Visibility      = System.Windows.Visibility.Visible;

            HideError();

            CheckedListBoxControl.SelectAll();
        }

        private void ShowError(string message)
        {
            Button_OK.IsEnabled = false;

            TextBlock_Error.Text = message;

            StackPanel_Error.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the layout space of the error area. WorkerCompleted
        /// treats any state other than Visible as no error.
        /// </summary>
        private void HideError()
        {
            StackPanel_Error.Visibility = System.Windows.Visibility.Hidden;

            TextBlock_Error.Text = string.Empty;

            Button_OK.IsEnabled = true;
        }

        /// <summary>
        /// Starts the fetch through an OperationRunner tied to ProgressBar. WorkerRun receives the
        /// workspace and returns its components; WorkerCompleted then receives that list, the
        /// cancel flag and any exception.
        /// </summary>
        public void FetchComponents()
        {
            var fetchRunner = new OperationRunner<WorkspaceWrapper, System.Collections.Generic.List<WorkspaceComponentDTO>>(ProgressBar);

            // Advanced and OK stay disabled until WorkerCompleted's finally block, which turns
            // Advanced back on whatever the outcome, and OK only with no error and a name.
            Button_Advanced1.IsEnabled = false;
            Button_OK.IsEnabled = false;
            ProgressBar.Visibility = System.Windows.Visibility.Visible;

            fetchRunner.Run(new OperationRunner<WorkspaceWrapper,
                                                 System.Collections.Generic.List<WorkspaceComponentDTO>>.RunWithProgress(WorkerRun),
                                      workspace,
                                      new OperationRunner<WorkspaceWrapper,
                                                          System.Collections.Generic.List<WorkspaceComponentDTO>>.RunCompleted(WorkerCompleted));
        }

        /// <summary>
        /// Reports progress on a ten-unit scale: 1 at the start, 2 after the repository lookup, 5
        /// through the sub-monitor during the query, and 1 in finally. The finally block also calls
        /// Done when the lookup or the query throws.
        /// </summary>
        private System.Collections.Generic.List<WorkspaceComponentDTO> WorkerRun(WorkspaceWrapper wrapper, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingComponents, 10);
            monitor.Worked(1);
            try
            {
                var repoConnection = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);

                monitor.Worked(2);

                // Cancellation is checked once, between the repository lookup and the component
                // query.
                ProgressMonitorUtil.CheckCancel(monitor);

                return com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetComponentsForWorkspace(repoConnection, wrapper.ItemId, new SubProgressMonitor(monitor, 5));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// A cancel or an error adds no rows. An error puts its message in the error area, and the
        /// finally block reads that state to keep OK disabled.
        /// </summary>
        private void WorkerCompleted(WorkspaceWrapper input, System.Collections.Generic.List<WorkspaceComponentDTO> result, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled)
                {
                    return;
                }

                if (error != null)
                {
                    ShowError(FilesystemUILibraryResources.NewSnapshot_Error_NoComponentInformation);
                    return;
                }

                // Server rows take the baseline from GetComponentName's baseline-DTO argument and
                // use the unloaded icon. The panel is then shown as Advanced1 shows it.
                if (result != null)
                {
                    foreach (WorkspaceComponentDTO component in result)
                    {
                        componentList.Add(new ComponentListData(component.ItemId, GetComponentName(component.Name, component.AtBaseline, component.Baseline, null), FilesystemImageCollection.GetImageSource("images\\compont_unld_obj.gif")));
                    }

                    CheckedListBoxControl.SelectAll();

                    StackPanel_Components.Visibility = System.Windows.Visibility.Visible;
                    Button_Advanced1.Visibility      = System.Windows.Visibility.Collapsed;
                    Button_Advanced2.Visibility      = System.Windows.Visibility.Visible;
                }
            }
            finally
            {
                ProgressBar.Visibility = System.Windows.Visibility.Collapsed;
                Button_Advanced1.IsEnabled = true;
                // OK is enabled only when no error is shown and a snapshot name is present.
                Button_OK.IsEnabled = StackPanel_Error.Visibility != System.Windows.Visibility.Visible &&
                                      !String.IsNullOrEmpty(TextBox_Name.Text);
            }
        }

        /// <summary>
        /// Builds the text of a row. The baseline DTO wins over the sync DTO, and without a
        /// baseline name the bare name is returned, which also covers both being null. Example:
        /// name Core, id 7 and baseline B1 give Core, a space, the mark, then (7: B1) when
        /// atBaseline is true, or (*7: B1) when it is false.
        /// </summary>
        private static string GetComponentName(string name, bool atBaseline, BaselineDTO baselineDto, BaselineSyncDTO baselineSyncDto)
        {
            int baselineId = 0;
            string baselineName = null;

            if ( baselineDto != null )
            {
                baselineId   = baselineDto.Id;
                baselineName = baselineDto.Name;
            }
            else if ( baselineSyncDto != null )
            {
                baselineId   = baselineSyncDto.Id;
                baselineName = baselineSyncDto.BaselineName;
            }
            if ( String.IsNullOrEmpty(baselineName) )
            {
               return name;
            }
            return String.Format(atBaseline ? Component_Baseline_Format_Non_Dirty : Component_Baseline_Format_Dirty, name, baselineId, baselineName, Lrm);
        }
    }
}
