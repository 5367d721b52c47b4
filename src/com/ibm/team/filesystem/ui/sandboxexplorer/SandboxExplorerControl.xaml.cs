using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.contextmenus;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// User control for the Sandbox Explorer view.  Implements a file explorer-like view of the selected sandbox directory,
    /// allows browsing/opening of files and directories and load rule file generation
    /// </summary>
    public partial class SandboxExplorerControl : UserControl
    {
        // Whether an item in the tree is currently selected
        private bool isAnItemSelected;

        // Maintain a reference to the containing tool window pane
        public Microsoft.VisualStudio.Shell.ToolWindowPane ParentToolWindowPane
        {
            get;
            set;
        }

        private PendingChildrenComputer pendingChildrenComputer;

        private List<TreeItem> currentSelectedTreeItems;

        // Key used to locate the data provider for the sandbox tree view 
        private const string SANDBOX_DATA_PROVIDER = "sandboxToolwindowDataProvider";

        // Reference to the data provider used to access the data to be displayed in the tree view
        private SandboxToolwindowDataProvider dataProvider = null;

        // gets set to true when the user wants to explore the current sandbox
        private bool userInitiatedExplore;

        // the currently explored sandbox 
        private SandboxWorkingCopy sandbox;

        public SandboxExplorerControl()
        {
            currentSelectedTreeItems = new List<TreeItem>();

            InitializeComponent();

            //Sort the tree
            this.TreeView_SandboxExplorer.Items.SortDescriptions.Clear();
            // The sort applies to the tree's top-level items. GroupAndName is looked up by name at
            // run time, so it must match a property on the bound items.
            SortDescription sortDescription = new SortDescription("GroupAndName", ListSortDirection.Ascending);
            this.TreeView_SandboxExplorer.Items.SortDescriptions.Add(sortDescription);

            collapseAllImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.COLLAPSE_ALL_ICON);
            expandAllImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.EXPAND_ALL_ICON);
            refreshSandboxImage.Source = SCMImageCollection.GetImageSource("refresh_co.gif");
            openSandboxImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.OPEN_SANDBOX_IN_EXPLORER_ICON);
            openSolutionImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.OPEN_SANDBOX_PROJECT_ICON);
            loadRulesImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.GENERATE_LOAD_RULES_ICON);
            SandboxImage.Source = SCMImageCollection.GetImageSource("sandbox_obj.gif");

            // subscribe to sandbox events
            FilesystemEventMediator.DefaultInstance.SandboxConnected += this.SandboxConnected;
            FilesystemEventMediator.DefaultInstance.LoadedUnloadedElements += this.LoadedUnloadedElements;
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += this.SandboxDisconnected;

            SandboxExplorerEventMediator.DefaultInstance.UserInitiatedExplore += this.UserInitiatedExplore;

            pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;

            // Registered on the control so that Expanded events bubbling from TreeViewItems at any
            // depth reach the pending-children computer. That computer fills in children through
            // ComputeChildrenForPendingNodes.
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

            //Tooltip for help button

            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;

            // A sandbox connected before this control subscribed raises no event here, so it is
            // taken from the cache. The setter then explores it with the status-bar viewer.
            if (SyncCache.Instance.CurrentSandbox != null)
            {
                this.Button_CollapseAll.IsEnabled = this.Button_ExpandAll.IsEnabled = true;
                this.Sandbox = SyncCache.Instance.CurrentSandbox;
            }
            else
            {
                this.Button_CollapseAll.IsEnabled = this.Button_ExpandAll.IsEnabled = false;
            }

            // The provider instance comes from the XAML resource created by InitializeComponent.
            // dataProvider stays null if the resource is not found.
            ObjectDataProvider dp = this.LayoutRoot.TryFindResource(SANDBOX_DATA_PROVIDER) as ObjectDataProvider;
            if (dp != null)
            {
                dataProvider = dp.ObjectInstance as SandboxToolwindowDataProvider;
            }

            AddCommandBindings();
        }

        // Add command bindings for keyboard events.  The handlers associated with these bindings were originally registered 
        // as event handlers for the tree view instances.
        private void AddCommandBindings()
        {
            // The bindings live on this control, not on the tree. The buttons reach them through
            // the CommandTarget set below, wherever focus happens to be.
            this.CommandBindings.Add(new RefreshFileOrFolderCommandHandler(TreeView_SandboxExplorer).Binding);
            this.CommandBindings.Add(new OpenInWindowsExplorerCommandHandler(TreeView_SandboxExplorer, SandboxExplorerCommands.OpenInWindowsExplorer).Binding);
            this.CommandBindings.Add(new CreateLoadRuleCommandHandler(TreeView_SandboxExplorer, SandboxExplorerCommands.GenerateLoadRules).Binding);
            this.CommandBindings.Add(new OpenProjectOrSolutionCommandHandler(TreeView_SandboxExplorer, SandboxExplorerCommands.OpenProjectOrSolution).Binding);

            // set up button command parameters
            this.Button_Refresh.CommandParameter = RefreshFileOrFolderCommandHandler.CommandSource.BUTTON;
            // The parameter tells each handler it was invoked from a toolbar button rather than
            // another source.
            this.Button_Open.CommandParameter = OpenInWindowsExplorerCommandHandler.CommandSource.SANDBOX_CONTROL;
            this.Button_GenerateLoadRules.CommandParameter = CreateLoadRuleCommandHandler.CommandSource.SANDBOX_CONTROL;
            this.Button_OpenProjectOrSolution.CommandParameter = OpenProjectOrSolutionCommandHandler.CommandSource.BUTTON;

            // need to supply a target element for the button's command binding
            this.Button_Open.CommandTarget = this;
            this.Button_OpenProjectOrSolution.CommandTarget = this;
            this.Button_GenerateLoadRules.CommandTarget = this;
            this.Button_Refresh.CommandTarget = this;
        }

        /// <summary>
        /// The flag stays set until the setter actually explores a different sandbox. Setting the
        /// same sandbox again leaves it pending for the next one.
        /// </summary>
        private void UserInitiatedExplore(object sender, SandboxEventArgs e)
        {
            // only want this set to true once per explore operation
            this.userInitiatedExplore = true;
        }

        public SandboxWorkingCopy Sandbox
        {
            get
            {
                return this.sandbox;
            }
            set
            {
                if (this.Dispatcher != null)
                {
                    // Events can arrive on worker threads, so the field and header change only on
                    // the UI thread. Invoke blocks the caller until this body has run.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                    {
                        // if set to null then need to clear out the tree nodes
                        if (value == null)
                        {
                            // Only the field and the header text are reset here. The node cache is
                            // cleared in SandboxDisconnected.
                            this.sandbox = value;
                            this.TextBlock_SandboxName.Text = string.Empty;
                            this.TextBlock_SandboxName.ToolTip = string.Empty;
                            return;
                        }

                        // don't need to explore again if the same sandbox is being set
                        if (this.sandbox == null || !ResilientPath.Equals(this.sandbox.DisplayName, value.DisplayName))
                        {
                            // Sandboxes are identified by display name compared as paths, so a new
                            // object for the same sandbox does not trigger a re-explore.
                            this.sandbox = value;

                            IProgressViewer progressViewer;

                            // A user-initiated explore shows a progress dialog, and event-driven
                            // explores report in the status bar. Clearing the flag here makes
                            // later automatic explores use the status bar.
                            if (this.userInitiatedExplore)
                            {
                                progressViewer = new ProgressMonitorDialog(this, SandboxExplorerResources.EXPLORE_SANDBOX_TITLE);
                                this.userInitiatedExplore = false;
                            }
                            else
                            {
                                progressViewer = new VsStatusbarProgressViewer(this, SandboxExplorerResources.EXPLORE_SANDBOX_TITLE);
                            }

                            this.TextBlock_SandboxName.Text = this.sandbox.DisplayName;
                            this.TextBlock_SandboxName.ToolTip = this.sandbox.DisplayName;

                            this.DoExploreSandbox(progressViewer);     // explore the sandbox
                        }
                    }));
                }
            }
        }


        private void SandboxExploreCompleted(Object argument, Object result, bool iscanceled, System.Exception exception)
        {
        }
        void SandboxConnected(object sender, SandboxEventArgs e)
        {
            Sandbox = e.sandbox;
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                this.Button_CollapseAll.IsEnabled = this.Button_ExpandAll.IsEnabled = true;
            }));
        }
        void LoadedUnloadedElements(object sender, SandboxEventArgs e)
        {
            Sandbox = e.sandbox;
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                this.Button_CollapseAll.IsEnabled = this.Button_ExpandAll.IsEnabled = true;
                // The setter skips exploring when the display name is unchanged. A load or unload
                // in the current sandbox is therefore re-explored here explicitly.
                this.DoExploreSandbox(new VsStatusbarProgressViewer(this, SandboxExplorerResources.EXPLORE_SANDBOX_TITLE));
            }));
        }
        /// <summary>
        /// Runs the explore without blocking the UI. Listeners of OnExploreSandbox fill the tree.
        /// </summary>
        private void DoExploreSandbox(IProgressViewer progressViewer)
        {
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);
            runner.IsBlocking = false;
            runner.Run((input, monitor) =>
            {
                try
                {
                    // 12 units in total: 1 here, 10 handed to the explore listeners through the
                    // sub-monitor, and 1 in finally. Done is reached even when exploring throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.EXPLORING_SANDBOX, this.sandbox.DisplayName), 12);
                    monitor.Worked(1);
                    // this.sandbox is read when the work runs, not when the explore was requested.
                    SandboxExplorerEventMediator.DefaultInstance.OnExploreSandbox(this.TreeView_SandboxExplorer, this.sandbox, new SubProgressMonitor(monitor, 10));
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
                return null;
            }, new object(), SandboxExploreCompleted);
        }

        void SandboxDisconnected(object sender, SandboxEventArgs e)
        {
            // Disconnects of other sandboxes are ignored. The match is by display name, as in the
            // setter.
            if (this.Sandbox != null && ResilientPath.Equals(this.Sandbox.DisplayName, e.sandbox.DisplayName))
            {
                this.Sandbox = null;

                // clear out the node's directory/file cache
                this.dataProvider.ClearSandboxNodes();
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    this.Button_CollapseAll.IsEnabled = this.Button_ExpandAll.IsEnabled = false;
                }));
            }
        }

        /// <summary>
        /// Computes the children of the pending node,  a function that is passed along to 
        /// the PendingChildrenComputer.  This function is passed the parent node to compute 
        /// the children for.  It is essentially a trampoline to push the work onto a background thread.  
        /// 
        /// Here we can inspect the node passed in, if desired, and find which data provider is
        /// responsible for it.  The event mediator will do that for us.
        /// </summary>
        private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            return SandboxExplorerEventMediator.DefaultInstance.RaiseSandboxNodeExpandedEvent(parent, monitor);
        }

        /// <summary>
        /// Event handler invoked when someone is about to show the context menu.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            CustomTreeView treeView = (CustomTreeView)e.Source;
            if (this.isAnItemSelected)
            {
                // Recomputed at each opening. The list is empty when the selection mixes handle
                // types.
                this.currentSelectedTreeItems = this.GetSelectedItems(treeView);
                SandboxExplorerContextMenu.ExportSandboxExplorerContextMenu(e, treeView);
            }
        }

        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
            {
                // find the treeviewitem we hit during the right mouse click
                TreeViewItem item = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);

                // If it's in the tree, make sure we select it.
                // Otherwise, make sure that we show the context menu for an empty area.
                if (item != null)
                {
                    // WPF does not select on right-click, so the item under the cursor is selected
                    // first for the context menu to act on. The flag lets OnContextMenuOpening
                    // skip clicks on empty space.
                    item.IsSelected = true;
                    isAnItemSelected = true;
                }
                else
                {
                    isAnItemSelected = false;
                }

                // tag the mouse event as handled
                e.Handled = true;
            }
        }
        
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only clicks on an item count. The item opened is the selected one, which the first
            // click of the double-click has selected. Folders return without setting Handled,
            // leaving the tree's own double-click behaviour.
            TreeViewItem item = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (item == null)
            {
                return;
            }

            TreeView treeView = (TreeView)e.Source;
            TreeItem selectedItem = (TreeItem)treeView.SelectedItem;
            if (selectedItem != null && selectedItem.Handle is SandboxItemWrapper)
            {
                SandboxItemWrapper sandboxItem = selectedItem.Handle as SandboxItemWrapper;
                FileSystemInfo fileSystemInfo = sandboxItem.Handle;
                if (fileSystemInfo is DirectoryInfo)
                {
                    return;
                }
                OpenLocalFileUtility util = new OpenLocalFileUtility(this, sandboxItem.Handle.FullName, true);
                util.StartOpenLocalFileOperation();
            }
        }
        /// <summary>
        /// Handles updating the currently selected item in our tree.
        /// </summary>
        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            // cheap way to a.) hold away a reference to the item we found and b.) have the item stay around so
            // that we can access it from a RoutedCommand
            TreeView_SandboxExplorer.Tag = e.OriginalSource;
            // Set by any selection, keyboard included. It is cleared only by a right-click on
            // empty space.
            isAnItemSelected = true;
        }

       /// <summary>
       /// Returns an empty list when nothing is selected or when the handles are of mixed types.
       /// Entries that are not TreeItem are skipped.
       /// </summary>
       private List<TreeItem> GetSelectedItems(CustomTreeView treeView)
        {
            List<object> items = ((CustomTreeView)treeView).GetSelectedItems();
            List<TreeItem> selectedTreeItems = new List<TreeItem>();
            List<object> handles = new List<object>();
            if (items.Count == 0)
            {
                return selectedTreeItems;
            }

            foreach (object item in items)
            {
                if (item is TreeItem)
                {
                    selectedTreeItems.Add((TreeItem)item);
                    handles.Add(((TreeItem)item).Handle);
                }
            }

            Selection selection = Selection.Create(treeView, handles);
            if (!selection.AreAllOfSameType())
            {
                //If not homogenous then, we aren't handling. The caller will handle this case 
                return new List<TreeItem>();
            }

            return selectedTreeItems;
        }

        /// <summary>
        /// Loaded event.  Invoked the first time the control is loaded.
        /// </summary>
        private void OnSandboxExplorerLoaded(object sender, RoutedEventArgs e)
        {
            this.TreeView_SandboxExplorer.Focus();
        }

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.SCMOpenWorkspace);
        }

        private void CollapseAllNodes(object sender, RoutedEventArgs e)
        {
            SandboxExplorerEventMediator.DefaultInstance.RaiseCollapseAllNodesEvent(this.TreeView_SandboxExplorer, e);
        }

        private void ExpandAllNodes(object sender, RoutedEventArgs e)
        {
            // Top-level nodes are refreshed in the background first. The expand-all event is
            // raised from the completion callback so it sees the refreshed nodes, and that
            // callback ignores cancellation and errors.
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new VsStatusbarProgressViewer(this, SandboxExplorerResources.EXPAND_SANDBOX_TITLE));
            runner.IsBlocking = false;
            runner.Run((input, monitor) =>
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.EXPAND_SANDBOX_MESSAGE, 12);
                    monitor.Worked(1);
                    dataProvider.RefreshTopLevelNodes();
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
                return null;
            }, new object(), (param0, param1, param2, param3) =>
                SandboxExplorerEventMediator.DefaultInstance.RaiseExpandAllNodesEvent(this.TreeView_SandboxExplorer, sandbox));
        }

        // opens the project or solution set for the sandbox, if any
        private void OpenProjectOrSolution(object sender, RoutedEventArgs e)
        {
            if (this.sandbox == null)
            {
                MessageDialog.SimpleErrorMessage(this, SandboxExplorerResources.OpenSandboxProjectFailed, SandboxExplorerResources.OpenSandboxProjectFailedNoneSet);
                return;
            }

            // here's a handy utility method for doing this
            ScmUtil.OpenSolutionAndProjectDialog(sandbox.DisplayName);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only F2 is handled. Other keys keep the default tree behaviour.
            if (e.Key != Key.F2)
            {
                return;
            }

            TreeItem selectedItem = (TreeItem)TreeView_SandboxExplorer.SelectedItem;
            if (selectedItem == null)
            {
                return;
            }

            if (selectedItem.Handle is SandboxItemWrapper)
            {
                SandboxItemWrapper sandboxItem = selectedItem.Handle as SandboxItemWrapper;
                FileSystemInfo fileSystemInfo = sandboxItem.Handle;

                // The rename utility is given the copy file area along with the path and whether
                // it is a folder.
                string copyFileArea = SyncCache.Instance.GetCopyFileArea();
                RenameFilesUtility_VS.RenameFileOrFolder(copyFileArea, fileSystemInfo.FullName, fileSystemInfo is DirectoryInfo);
            }
        }

        private void FocusTree(object sender, MouseEventArgs e)
        {
            // setting the focus to the control because it does not 
            // occur automatically. When the treeview just gets loaded 
            // initialy then focus needs to be set 
            if (this.TreeView_SandboxExplorer != null && this.TreeView_SandboxExplorer.IsVisible)
            {
                this.TreeView_SandboxExplorer.Focus();
            }
        }
    }
}
