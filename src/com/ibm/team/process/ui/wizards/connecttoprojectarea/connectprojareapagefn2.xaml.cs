/*
 * Shows a repository's project areas as a checkbox tree and turns the user's checks into connect
 * and disconnect requests for the wizard. The constructor reads the shared wizard data, decides
 * whether archived areas start visible, and calls RepaintTree, which registers
 * PopulateProjectAreas as the PendingChildrenComputer's children provider for root. Check changes
 * and added children queue UpdateSelectionInformation, which refreshes the count text and the
 * Deselect All button. Finish compares each top-level item's check with the area's connection
 * state, then returns the data to the controller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.process.client.internalimpl;


namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    public partial class ConnectProjAreaPageFn2 : RTCPage
    {
        /// <summary>
        /// Only the first Back from a preselected repository opens a new first page; later Back
        /// clicks use the navigation history.
        /// </summary>
        private bool firstTimeBackClick = true;

        /// <summary>
        /// Wizard data shared with the controller and bound as DataContext; it holds the
        /// repository, the archived filter and the connect/disconnect requests.
        /// </summary>
        private ConnectToProjectAreaWizardData data = null;
        
        /// <summary>
        /// Reused by every RepaintTree; its direct children are the project area items that are
        /// counted and then compared in Finish.
        /// </summary>
        private TreeItem root = null;
        private int totalNumOfProjectAreas = 0;

        /// <summary>
        /// One instance is given to every item, so it is created before the first RepaintTree.
        /// </summary>
        private readonly ConnectProjectAreaCheckStrategy allItemsCheckStrategy;
        private PendingChildrenComputer pendingChildrenComputer;

        public ConnectProjAreaPageFn2(WizardController controller):base(controller)
        {
            data = controller.WizardData as ConnectToProjectAreaWizardData;
            DataContext = data;
            InitializeComponent();
            allItemsCheckStrategy = new ConnectProjectAreaCheckStrategy(Dispatcher);

            // Set before the first repaint so PopulateProjectAreas filters with it: if any
            // connected area is archived, archived areas are listed from the start and that area
            // shows as checked.
            data.IncludeArchivedProjects = AreThereArchivedProjectsConnected();
            
            // root is still null here, so the tree is always built during construction.
            if (root == null)
            {
                RepaintTree();
            }

            ButtonPanel.SetNavigationHandler(this);
            String uri = String.Empty;

            // The connection name is shown when it has non-whitespace text; a name of "   " trims
            // to length 0, so the repository URI is shown instead.
            if (!String.IsNullOrEmpty(data.SelectedRepository.Handle.ConnectionInfo.Name) && data.SelectedRepository.Handle.ConnectionInfo.Name.Trim().Length != 0)
            {
                uri = data.SelectedRepository.Handle.ConnectionInfo.Name;
            }
            else
            {
                uri = data.SelectedRepository.Handle.ConnectionInfo.RepositoryURI;
            }

            TextBox_ConnectToPojAreas.Text = String.Format(ProcessUIResources.CONNECT_TO_PA, uri);
            UpdateSelectionInformation();
        }

        /// <summary>
        /// Stops at the first connected archived area; an empty or fully unarchived list gives
        /// false.
        /// </summary>
        private bool AreThereArchivedProjectsConnected()
        {
            List<ProjectAreaWorkingCopy> projAreas = ProcessClient.DefaultInstance.GetConnectedProjectAreas();
            foreach (ProjectAreaWorkingCopy projArea in projAreas)
            {
                if (projArea.DTO.Archived == true)
                    return true;
            }
            return false;
        }

        // this computes all the projectareas in the repository
        private List<TreeItem> PopulateProjectAreas(TreeItem parent, IProgressMonitor monitor)
        {
            // Called through the computer's ChildrenProviders delegate with the node being filled;
            // each item built gets that node as its parent.
            List<TreeItem> items = new List<TreeItem>();
            List<ProjectAreaWorkingCopy> projAreas = new List<ProjectAreaWorkingCopy>();
            // Progress is split into 100 units: 10 before the fetch, 70 to a sub-monitor for
            // GetAllProjectAreas and 20 once the items are built. Done runs in finally even when
            // the fetch throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_PROJECT_AREAS_MESSAGE, 100);

            try
            {
                monitor.Worked(10);
                projAreas = ProcessFactory.GetProcessClient().GetAllProjectAreas(data.SelectedRepository.Handle, false, new SubProgressMonitor(monitor, 70));
                Uri iconUri = ProcessImageCollection.GetImageUri("projectarea_obj.gif");

                // The loop below fills this with every fetched area when archived ones are
                // included, otherwise only those whose Archived is not true; 5 areas with 2
                // archived give 3 items.
                List<ProjectAreaWorkingCopy> projAreasFiltered = new List<ProjectAreaWorkingCopy>();
                
                // filter archived project areas
                if (data.IncludeArchivedProjects == true)
                {
                    foreach (ProjectAreaWorkingCopy projArea in projAreas)
                    {
                        projAreasFiltered.Add(projArea);
                    }
                }
                else
                {
                    foreach (ProjectAreaWorkingCopy projArea in projAreas)
                    {
                        if (projArea.DTO.Archived != true)
                        {
                            projAreasFiltered.Add(projArea);
                        }
                    }
                }
                
                // for each project area, add the UI tree element in static mode, remove the '+'
                foreach (ProjectAreaWorkingCopy projArea in projAreasFiltered)
                {
                    Uri projAreaImageUri = iconUri;
                    // An item starts checked exactly when its area is already connected, so the
                    // tree opens on the current connection set.
                    bool itemState = false;

                    if (ProcessClient.DefaultInstance.IsProjectAreaConnected(projArea) == true)
                    {
                        itemState = true;
                    }

                    // if the project area is archived, change the icon
                    if (projArea.DTO.Archived == true)
                    {
                        projAreaImageUri = ProcessImageCollection.GetImageUri("projectarea_archived_obj.gif");
                    }

                    CheckboxTreeItem junk = new CheckboxTreeItem(projArea.DTO.Name, projAreaImageUri, parent, projArea, itemState, allItemsCheckStrategy);

                    junk.CheckStateChanged += new EventHandler(OnCheckStateChanged);
                    items.Add(junk);
                }
                monitor.Worked(20);
            }
            finally
            {
                monitor.Done();
            }

            return items;
        }

        private void ProjectAreasAdded(object sender, EventArgs e)
        {
            // BeginInvoke returns at once and runs the refresh later on the UI thread at
            // Background priority, after higher-priority dispatcher work.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Threading.ThreadStart(UpdateSelectionInformation));   
        }

        void OnCheckStateChanged(object sender, EventArgs e)
        {
            // Same deferred refresh, run after this handler returns.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Threading.ThreadStart(UpdateSelectionInformation));
        }

        /// <summary>
        /// Shared by every project area item; it differs from AllItemsCheckStrategy only by the
        /// empty UpdateGrayState below.
        /// </summary>
        public class ConnectProjectAreaCheckStrategy : AllItemsCheckStrategy
        {

            public ConnectProjectAreaCheckStrategy(Dispatcher dispatcher)
                : base(dispatcher)
            {
            }

            /// <summary>
            /// Empty override: gray-state updates requested through this strategy do nothing,
            /// whatever flags are passed.
            /// </summary>
            protected override void UpdateGrayState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool isInitialSet)
            {
            }
        }

        private void UpdateSelectionInformation()
        {
            // The total counts every direct child of root of any type, while the checked count
            // below includes only CheckboxTreeItem children.
            totalNumOfProjectAreas = root.Count;
            int checkBoxChecked = GetCheckedElements().Count;

            TextBox_SelectionCount.Text = String.Format(ProcessUIResources.PROJECT_AREA_ITEM_SELECTION, checkBoxChecked, totalNumOfProjectAreas);
            // Enabled only while the checked count is above 0.
            if (checkBoxChecked > 0)
            {
                Button_DeSelectAll.IsEnabled = true;
            }
            else
            {
                Button_DeSelectAll.IsEnabled = false;
            }
        }

        // this is useful, if i want to get all the tree elements which are checked
        private List<ProjectAreaWorkingCopy> GetCheckedElements()
        {
            // Walks only the direct children of root; a null (indeterminate) state counts as
            // selected just like true, and the area is taken from the item's Handle.
            List<ProjectAreaWorkingCopy> selectedItem = new List<ProjectAreaWorkingCopy>();

            foreach (TreeItem treeItem in root)
            {
                CheckboxTreeItem item = treeItem as CheckboxTreeItem;
                if (item != null)
                {
                    // if parent not checked, then all the child are in gray state, so no need to check child
                    if (item.IsChecked == true || item.IsChecked == null)
                    {
                        ProjectAreaWorkingCopy proj = item.Handle as ProjectAreaWorkingCopy;
                        selectedItem.Add(proj);
                    }
                }
            }
            return selectedItem;
        }

        /// <summary>
        /// Depth-first, sets every CheckboxTreeItem under parent to unchecked; recursion goes only
        /// through CheckboxTreeItem nodes.
        /// </summary>
        private void UncheckAllItems(TreeItem parent)
        {
            foreach (TreeItem treeItem in parent)
            {
                CheckboxTreeItem chilItem = treeItem as CheckboxTreeItem;
                if (chilItem != null)
                {
                    chilItem.SetCheckedState(false);
                    UncheckAllItems(chilItem);
                }
            }
        }
        
        // now, based on select all, unselect all button check/uncheck
        private void CheckAllItems(bool check)
        {
            // Every item is cleared first, so Select All leaves only the top-level items checked
            // and Deselect All leaves none.
            UncheckAllItems(root);
            if (check == true)
            {
                foreach (TreeItem treeItems in root)
                {
                    CheckboxTreeItem projItem = treeItems as CheckboxTreeItem;

                    if (projItem != null)
                    {
                        projItem.IsChecked = true;
                    }
                }
            }
            UpdateSelectionInformation();
        }

        private void selectAll_Click(object sender, RoutedEventArgs e)
        {
            CheckAllItems(true);
        }

        private void unselectAll_Click(object sender, RoutedEventArgs e)
        {
            CheckAllItems(false);
        }

        private void RepaintTree()
        {
            // The computer, its two delegates and the TreeViewItem Expanded handler are attached
            // only on the first call; later repaints reuse them.
            if (pendingChildrenComputer == null)
            {
                pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
                pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(PopulateProjectAreas);
                pendingChildrenComputer.ChildrenAdded += new EventHandler(ProjectAreasAdded);
                AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            }

            if (root == null)
            {
                root = new TreeItem("Root", null, null, null);
            }
            
            // Clearing drops all current items, so checks the user changed but has not finished
            // are lost when the archived filter is toggled.
            root.Clear();

            root.Add(new UnresolvedChildrenPlaceholderItem(root));

            TreeView_ProjectAreas.DataContext = root;
            pendingChildrenComputer.StartPendingChildrenComputation(root);
        }

        private void CheckBox_IncludeArchived_Checked(object sender, RoutedEventArgs e)
        {
            data.IncludeArchivedProjects = true;
            RepaintTree();
        }

        private void CheckBox_IncludeArchived_Unchecked(object sender, RoutedEventArgs e)
        {
            data.IncludeArchivedProjects = false;
            RepaintTree();
        }

        public override void GoBack()
        {
            // A preselected repository changes Back only once: the first click clears the
            // preselection and navigates to a newly created first page instead of popping the
            // history.
            if (data.IsPreSelectedRepository == true)
            {
                if (firstTimeBackClick == true)
                {
                    firstTimeBackClick = false;
                    data.IsPreSelectedRepository = false;
                    this.NavigationService.Navigate(Controller.CreateFirstPage());
                }
                else
                {
                    this.NavigationService.GoBack();
                }
            }
            else
            {
                this.NavigationService.GoBack();
            }
        }

        public override void Finish()
        {
            // The wait cursor is shown while the areas are compared, and the previous override is
            // restored in finally, even on error.
            Cursor oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                data.InitializeProjectAreas();
                // Only top-level items are compared: an area goes to connect when checked but not
                // connected, to disconnect when not checked but connected, and unchanged areas go
                // to neither.
                foreach (TreeItem item in root)
                {
                    CheckboxTreeItem projItem = item as CheckboxTreeItem;
                    if (projItem != null)
                    {
                        ProjectAreaWorkingCopy paHnd = projItem.Handle as ProjectAreaWorkingCopy;
                        // Only exactly true requests a connection; an unchecked or null state
                        // falls through to the disconnect check.
                        if (projItem.IsChecked == true)
                        {
                            if (!ProcessFactory.GetProcessClient().IsProjectAreaConnected(paHnd))
                            {
                                data.AddProjectAreaToConnect(paHnd);
                            }
                        }
                        else
                        {
                            if (ProcessFactory.GetProcessClient().IsProjectAreaConnected(paHnd))
                            {
                                data.AddProjectAreaToDisconnect(paHnd);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                RTCTrace.Msg(TraceLevel.Error, "In ConnectToProjectAreaFn2::Finish: Error in connecting to project areas " + exc);
                // The error is logged and rethrown, so OnReturn below is not reached when a
                // comparison fails.
                throw;
            }
            finally
            {
                Mouse.OverrideCursor = oldCursor;
            }

            // Hands the filled wizard data to the controller with a FINISH result after the cursor
            // is restored.
            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, data));
        }
    }

}
