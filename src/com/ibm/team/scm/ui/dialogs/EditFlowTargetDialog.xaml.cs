/*
 * Dialog for choosing which components of a stream or workspace flow target take part in flow. The
 * constructor uses the target's scoped component ids only to pick the starting radio button, and
 * an empty id list means all components flow. When the dialog loads, the target's components are
 * fetched in the background into ComponentListSource, which feeds a list box sorted by name.
 * WorkerComplete then applies the radio choice and reselects the scoped components. The radio,
 * select-all and deselect handlers keep FlowAllComponents and the button states in step, and on OK
 * PerformAction copies the chosen ids into SelectedComponents, which stays empty when all
 * components flow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.Specialized;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for EditFlowTargetDialog.xaml
    /// </summary>
    public partial class EditFlowTargetDialog : RTCDialog
    {
        private ITeamRepository repository;
        /// <summary>
        /// Filled from the fetch in OnDialogLoaded; each addition raises CollectionChanged, which
        /// refreshes the list box.
        /// </summary>
        private WorkerThreadObservableCollection<ListBox_ComponentDetailItem> ComponentListSource = new WorkerThreadObservableCollection<ListBox_ComponentDetailItem>();
        /// <summary>
        /// Result read after OK: the component ids of the selected list items, left empty when all
        /// components flow.
        /// </summary>
        internal List<String> SelectedComponents = new List<String>();
        private FlowTargetWorkingCopy flowTarget;
        private bool initialized = false;

        /// <summary>
        /// True when every component flows. It is set from the scoped id count in the constructor
        /// and changed by the two radio handlers, and it decides both how WorkerComplete sets up
        /// the list and whether PerformAction collects ids.
        /// </summary>
        private bool FlowAllComponents { get; set; }

        public EditFlowTargetDialog(DependencyObject parent, ITeamRepository repository, FlowTargetWorkingCopy flowTarget) 
            : base()
        {
            InitializeComponent();

            ComponentListSource.CollectionChanged += ComponentListSource_CollectionChanged;
            
            WPFUtil.ParentToWin32Window(parent, this);
            ButtonPanel.SetActionHandler(this);

            // Label put into the prompt text: stream, unless the target is a workspace.
            String scopeString = ScmUILibrary_VSResources.STREAM;
            if (!flowTarget.IsStream)
                scopeString = ScmUILibrary_VSResources.WORKSPACE;

            TextBlockChooseComponents.Text = string.Format(ScmUILibrary_VSResources.COMPONENT_FLOW_SELECTION_MESSAGE, flowTarget.Name, scopeString);
            DataContext = this;

            ListBox_Components.ItemsSource = ComponentListSource;
            // Sorting by Name is done in the view, so items show in alphabetical order whatever
            // order the fetch adds them in.
            ListBox_Components.Items.SortDescriptions.Add(
                   new System.ComponentModel.SortDescription("Name",
                       System.ComponentModel.ListSortDirection.Ascending));

            this.repository = repository;
            this.flowTarget = flowTarget;
            // An empty scoped id list stands for flowing all components. Only the radio button is
            // set here, because the list is still empty until the fetch completes.
            if (flowTarget.ScopedComponentItemIds.Count == 0)
            {
                FlowAllComponents = true;
                RadioButton_FlowAll.IsChecked = true;
            }
            else
            {
                FlowAllComponents = false;
                RadioButton_FlowSelected.IsChecked = true;
            }
        }

        private void ComponentListSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Refresh makes the sorted view pick up items added to the source collection.
            ListBox_Components.Items.Refresh();
        }

        public override void PerformAction() // clicked on Ok
        {
            base.PerformAction();
            // Cleared first so that only the current selection is reported.
            SelectedComponents.Clear();
            if (!FlowAllComponents)
            {
                // Walks Items, which is the sorted view, so ids come out in name order: selected
                // items named Core and Api give Api's id, then Core's.
                foreach (var item in ListBox_Components.Items)
                {
                    ListBox_ComponentDetailItem componentDetailItem = item as ListBox_ComponentDetailItem;
                    if (componentDetailItem != null && ListBox_Components.SelectedItems.Contains(item))
                    {
                        SelectedComponents.Add(componentDetailItem.ComponentId);
                    }
                }
            }
            
        }

        private void OnComponentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSelectionInformation();
        }

        /// <summary>
        /// OK and Deselect All are enabled only while at least one component is selected, so
        /// flowing selected components cannot be confirmed with an empty selection.
        /// </summary>
        private void UpdateSelectionInformation()
        {
            var numOfSelectedComponents = ListBox_Components.SelectedItems.Count;
            if (numOfSelectedComponents > 0)
            {
                Button_DeSelectAll.IsEnabled = true;
                ButtonPanel.EnableActionButton = true;
            }
            else
            {
                Button_DeSelectAll.IsEnabled = false;
                ButtonPanel.EnableActionButton = false;
            }
        }

        private void OnDialogLoaded(object sender, RoutedEventArgs e)
        {

            // Progress is shown inside Block_Progress, and IsBlocking false keeps the dialog
            // usable while components are fetched.
            EmbeddedProgressViewer epv = new EmbeddedProgressViewer(Block_Progress, true, null);
            OperationRunner<FlowTargetWorkingCopy, Object> opr
                                = new OperationRunner<FlowTargetWorkingCopy, Object>(epv);
            opr.IsBlocking = false;
            opr.Run(delegate(FlowTargetWorkingCopy workspace, IProgressMonitor monitor)
            {
                // Out of 100 work units, 5 go to the component fetch and 10 are reported at the
                // end.
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(ScmUILibrary_VSResources.FETCHING_FLOW_COMPONENTS, workspace.Name), 100);

                try
                {
                    // Fetches the flow target's components by its item id; the result is cast to a
                    // List of WorkspaceComponentDTO.
                    List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO> componentDtos
                    = (List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO>)com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance
                            .GetComponentsForWorkspace(repository, workspace.ItemId, new SubProgressMonitor(monitor, 5));

                    foreach (var componentDto in componentDtos)
                    {
                        bool ownedBySelf = false;
                        bool createdBySelf = false;
                        // ownedBySelf is set whenever the owner is a contributor handle.
                        // createdBySelf is set when the owner's item id matches the logged-in
                        // contributor's.
                        if (componentDto.Owner is com.ibm.team.repository.IContributorHandle) ownedBySelf = true;
                        if(TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repository).ItemId.Equals(componentDto.Owner.ItemId))
                            createdBySelf = true;

                        ListBox_ComponentDetailItem item = new ListBox_ComponentDetailItem(componentDto.Name
                                                                    , componentDto.ItemId, ownedBySelf, createdBySelf);
                        ComponentListSource.Add(item);

                    }
                }
                finally
                {
                    // Runs in finally, so the progress monitor is closed even when the fetch
                    // throws.
                    monitor.Worked(10);
                    monitor.Done();
                }

                return null;
            }, flowTarget, WorkerComplete);
        }

        /// <summary>
        /// Runs after the fetch. A cancelled fetch leaves the dialog as it was; a failed one is
        /// reported with the target name and returns before any selection is applied.
        /// </summary>
        private void WorkerComplete(FlowTargetWorkingCopy workspace, object returnValue, bool isCancelled, Exception error)
        {
            if (isCancelled) return;
            if (error != null)
            {
                ExceptionHandler.Handle(
                    ScmUILibrary_VSResources.ERROR_FETCHING_FLOW_TARGET_COMPONENTS_TITLE,
                    string.Format(ScmUILibrary_VSResources.ERROR_FETCHING_FLOW_TARGET_COMPONENTS_MESSAGE,
                    workspace.Name), error);
                return;
            }

            // Flow all: every item is selected so the list shows that all of them flow, the list
            // and its buttons are locked, and OK is enabled.
            if (FlowAllComponents)
            {
                ListBox_Components.SelectAll();
                ListBox_Components.IsEnabled = false;
                Button_DeSelectAll.IsEnabled = false;
                Button_SelectAll.IsEnabled = false;
                ButtonPanel.EnableActionButton = true;
                RadioButton_FlowAll.IsChecked = true;
            }
            else
            {
                Button_DeSelectAll.IsEnabled = true;
                Button_SelectAll.IsEnabled = true;
                ListBox_Components.IsEnabled = true;
                RadioButton_FlowSelected.IsChecked = true;
                // Reselects the items whose ComponentId is among the target's scoped ids. Example:
                // with scoped ids for A and C and listed components A, B and C, A and C are
                // selected, the count is 2, and OK is enabled.
                int numOfSelectedItems = 0;
                foreach (var item in ListBox_Components.Items)
                {
                    bool isScopedItem = false;
                    foreach (String scopedItemId in flowTarget.ScopedComponentItemIds)
                    {
                        ListBox_ComponentDetailItem componentDetailItem = item as ListBox_ComponentDetailItem;
                        if (componentDetailItem != null && componentDetailItem.ComponentId.Equals(scopedItemId))
                        {
                            isScopedItem = true;
                            break;
                        }
                    }
                    if (isScopedItem)
                    {
                        ListBox_Components.SelectedItems.Add(item);
                        numOfSelectedItems += 1;
                    }
                }
                // Scoped ids that match no listed component are not counted. If none match, OK
                // stays disabled until the user selects something.
                if (numOfSelectedItems > 0)
                {
                    ButtonPanel.EnableActionButton = true;
                    Button_DeSelectAll.IsEnabled = true;
                } else
                {
                    ButtonPanel.EnableActionButton = false;
                    Button_DeSelectAll.IsEnabled = false;
                }
            }
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            ListBox_Components.SelectAll();
        }

        private void UnselectAll_Click(object sender, RoutedEventArgs e)
        {
            ListBox_Components.UnselectAll();
        }

        private void OnFlowAllClicked(object sender, RoutedEventArgs e)
        {
            // The list is locked but keeps its selection; PerformAction ignores that selection
            // while FlowAllComponents is true.
            ListBox_Components.IsEnabled = false;
            FlowAllComponents = true;
            Button_DeSelectAll.IsEnabled = false;
            Button_SelectAll.IsEnabled = false;
            ButtonPanel.EnableActionButton = true;
        }

        private void OnFlowCheckedComponentsClicked(object sender, RoutedEventArgs e)
        {
            ListBox_Components.IsEnabled = true;
            // Deselect All and OK are set from the current selection through
            // UpdateSelectionInformation rather than here.
            FlowAllComponents = false;
            Button_SelectAll.IsEnabled = true;
            UpdateSelectionInformation();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list box takes up the whole change in window height: growing the window from 400
            // to 450 adds 50 to the list box. A previous height of 0, as on the first layout, is
            // skipped so the initial size is not added on top.
            if (e.HeightChanged)
            {
                var heightOne = e.PreviousSize.Height;
                if (heightOne > 0)
                {
                    ListBox_Components.Height += e.NewSize.Height - e.PreviousSize.Height;
                }
            }
        }
    }
}
