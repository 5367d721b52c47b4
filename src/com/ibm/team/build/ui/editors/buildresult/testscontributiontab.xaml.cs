/*
 * Shows a build result's JUnit test results as a tree, with a checkbox that filters out successful
 * tests. Initialize creates the expansion handler and the data provider, marks the tab header as
 * pending, disables the tab, and fetches the test data in the background through an operation
 * runner. FinishTestsDataFetch then moves to the UI thread, stores the data in the shared editor
 * data, builds the root items and fills DisplayItems, which becomes the DataContext. Reevaluate
 * and the fetch callback both use the provider that Initialize creates. The tree's context menu
 * can create a work item for a failing test case, but only in non-personal builds.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.tests;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.build.events;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.operationrunner;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Interaction logic for TestsContributionTab.xaml
    /// </summary>
    internal partial class TestsContributionTab : BuildEditorContributionTab
    {
        /// <summary>
        /// Builds the tree items and applies the successful-tests filter. It is created in
        /// Initialize, so it is null before that call.
        /// </summary>
        JUnitTestDataProvider _dataProvider = null;
        /// <summary>
        /// Receives TreeViewItem expansion events from the tree. It is created in Initialize with
        /// this tab's dispatcher.
        /// </summary>
        PendingChildrenComputer _computer = null;

        /// <summary>
        /// SetItems replaces the contents of this collection in place rather than replacing the
        /// object, so the DataContext binding keeps the same instance.
        /// </summary>
        public TreeItems DisplayItems;

        /// <summary>
        /// Locked by the background fetch delegate around the request for test data.
        /// </summary>
        private object FetchLockObj = new object();
        /// <summary>
        /// Locked on the UI thread while the fetched data is applied.
        /// </summary>
        private object UpdateLockObj = new object();

        public TestsContributionTab(BuildResultEditorData beData)
            : base(BuildUIResources.TestsTab, beData)
        {
            InitializeComponent();

            // Step 1. Set the initial state.
            this.ShowSuccessfulBox.IsChecked = false;
            // Created here so the collection exists before any fetch result arrives.
            DisplayItems = new TreeItems();

            // Step 2. Add the context menu
            ContextMenu ctxmenu = this.TestsTreeView.ContextMenu = new ContextMenu();
            MenuItem newWorkItemMenuItem = new MenuItem { Header = BuildUIResources.CreateNewWorkItem };
            newWorkItemMenuItem.Click += OnCreateNewWorkItemClicked;
            // Starts disabled. TestTreeView_OnContextMenuOpening enables it only for a failing
            // test case.
            newWorkItemMenuItem.IsEnabled = false;
            ctxmenu.Items.Add(newWorkItemMenuItem);
        }

        public override void Initialize()
        {
            // Step 1. Get the run control instance
            this._computer = new PendingChildrenComputer(this.Dispatcher);

            // Step 2. Setup the JUnit data provider
            this._dataProvider = new JUnitTestDataProvider(this.BeData.GetBuildResultWrapper());

            // The initial filter shows successful tests. FinishTestsDataFetch switches it off when
            // the results contain error items.
            this.ShowSuccessfulBox.IsChecked = true;
            this._dataProvider.SetFlags(true);

            // Step 3. Let the control monitor expanded nodes
            this.TestsTreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(this._computer.OnNodeExpanded));

            // Step 4. Update tab header to show 'pending'
            string tabHeader = BuildUIResources.BuildPending + "..." + BuildUIResources.TestsTab;
            // The header shows pending and the tab stays disabled until FinishTestsDataFetch
            // resets the header and re-enables the tab.
            this.BeData.GetController().SetTabItemHeader(BuildUIResources.TestsTab, tabHeader);
            DisableTab();

            // Step 4. Get the Junit result(s) for the current build result.
            VsStatusbarProgressViewer progressViewer =
                new VsStatusbarProgressViewer(this.Dispatcher, BuildUIResources.FetchingTests);
            OperationRunner<TestsContributionTab, List<JUnitTestComponentWrapper>> runner =
                new OperationRunner<TestsContributionTab, List<JUnitTestComponentWrapper>>(progressViewer);
            // The runner calls this delegate with the tab as its argument. The result, or the
            // cancel flag and exception, is handed to FinishTestsDataFetch.
            runner.Run(delegate(TestsContributionTab tab, IProgressMonitor monitor)
            {
                try
                {
                    lock (tab.FetchLockObj)
                    {
                        // If the editor data is gone, the delegate returns null, and the finish
                        // callback treats that as no tests.
                        if (this.BeData == null)
                            return null;

                        return this.BeData.GetTestContributionData(monitor);
                    }
                }
                finally
                {
                    // Done is called on every path out of the delegate, including exceptions, so
                    // the progress viewer finishes.
                    monitor.Done();
                }
            }, this, FinishTestsDataFetch);
        }

        /// <summary>
        /// A canceled or failed fetch is handled like an empty result, so the header is reset
        /// and OnTabCompletedLoadingEvent is still raised.
        /// </summary>
        private void FinishTestsDataFetch(TestsContributionTab tab, List<JUnitTestComponentWrapper> testComponentWrappers, bool isCanceled, Exception exception)
        {
            if (exception != null)
                RTCTrace.Exception(exception);
            if (isCanceled || exception != null)
            {
                testComponentWrappers = null;
            }

            // When the editor data or the tab is gone, the method returns before the UI update, so
            // neither the header reset nor the completion event happens.
            if (this.BeData == null || tab == null)
                return;

            // Marshals the update to the tab's UI thread at DataBind priority, because the update
            // touches controls and bound collections.
            tab.Dispatcher.BeginInvoke(
                DispatcherPriority.DataBind,
                new ThreadStart(
                    delegate()
                    {
                        lock (UpdateLockObj)
                        {
                            try
                            {
                                // _displayTab is set true first and then cleared on each path that
                                // finds no usable test data.
                                this._displayTab = true;
                                this.DisableTab();
                                this.BeData.GetController().SetTabItemHeader(
                                    BuildUIResources.TestsTab, BuildUIResources.TestsTab);

                                /* if there isn't any tests data then don't show the tab. */
                                if (testComponentWrappers == null || testComponentWrappers.Count == 0)
                                {
                                    this._displayTab = false;
                                    return;
                                }

                                // TestsViewObject is checked right after this call, and a null
                                // value hides the tab.
                                this.BeData.SetTestContributorData(tab.Dispatcher, testComponentWrappers);
                                if (this.BeData.TestsViewObject == null)
                                {
                                    this._displayTab = false;
                                    return;
                                }

                                // If any item has errors, the box is unchecked so only failures
                                // show. If no item has errors, the box is checked so all tests
                                // show.
                                if (this.BeData.TestsViewObject.HasErrorItems())
                                {
                                    // By default TEST tab will be displayed if test results have failures 
                                    // So show the failures first
                                    ShowSuccessfulBox.IsChecked = false;
                                }
                                else
                                {
                                    ShowSuccessfulBox.IsChecked = true;
                                }

                                // Start with the indicated flags
                                this._dataProvider.SetFlags(!ShowSuccessfulBox.IsChecked.HasValue || ShowSuccessfulBox.IsChecked.Value);
                                // In the flag set above, a null IsChecked counts as showing
                                // successful tests. The root items are created fresh here, whereas
                                // Reevaluate later calls GetRootItems on the provider.
                                List<TreeItem> rootItems = this._dataProvider.CreateRootItems(
                                        this.BeData.TestsViewObject.ComponentWrappers);

                                // SetItems fills DisplayItems, and assigning it as the DataContext
                                // binds the tree to those items.
                                SetItems(rootItems);
                                this.DataContext = this.DisplayItems;
                            }
                            catch (Exception e)
                            {
                                // Exceptions are only traced. The finally block still re-enables
                                // the tab and raises the completion event.
                                RTCTrace.Exception(e);
                            }
                            finally
                            {
                                // This also runs after the early returns for missing data, so
                                // whenever this delegate runs, the controller learns that loading
                                // finished.
                                this.EnableTab();
                                // Notify the Editor Controller that initialization is complete
                                this.BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
                            }
                        }
                    }));
        }

        /// <summary>
        /// Reapplies the successful-tests filter to the provider's existing data without fetching
        /// again. SetFlags must come before GetRootItems so the rebuilt list reflects the new
        /// choice.
        /// </summary>
        private void Reevaluate(bool showSuccessful)
        {
            if (this.DisplayItems == null)
            {
                return;
            }

            // Step 1. Set the flags
            this._dataProvider.SetFlags(showSuccessful);

            // Step 2. Rebuild the root items with the new flags
            List<TreeItem> rootItems = this._dataProvider.GetRootItems();

            SetItems(rootItems);
        }

        /// <summary>
        /// A null input leaves the current items untouched, while an empty sequence clears them.
        /// </summary>
        private void SetItems(IEnumerable<TreeItem> treeItems)
        {
            if (treeItems == null)
            {
                return;
            }

            this.DisplayItems.Clear();

            foreach (TreeItem item in treeItems)
            {
                this.DisplayItems.Add(item);
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Passes the checkbox's new checked state as the showSuccessful flag.
            Reevaluate((bool)ShowSuccessfulBox.IsChecked);
        }

        public override void Dispose()
        {
            // Dispose nothing need to be disposed.
        }

        public override void DisableTab()
        {
            this.IsEnabled = false;
        }

        public override void EnableTab()
        {
            this.IsEnabled = true;
        }

        /// <summary>
        /// Acts only when the selected tree item has at least one error or failure. The summary is
        /// formatted from the item's name, and the text is the item's ContentString followed by a
        /// line break.
        /// </summary>
        private void OnCreateNewWorkItemClicked(object sender, RoutedEventArgs e)
        {
            FrameworkElement menuItem = sender as FrameworkElement;
            if (menuItem == null)
            {
                return;
            }
            object obj = this.TestsTreeView.SelectedItem;
            JUnitTestTreeViewItem treeItem = obj as JUnitTestTreeViewItem;
            if (treeItem != null)
            {
                if (treeItem.ErrorCount > 0 || treeItem.FailureCount > 0)
                {
                    string title = string.Format(BuildUIResources.TestWorkItemSummary, treeItem.Name);
                    StringBuilder htmlStackTrace = new StringBuilder();
                    htmlStackTrace.AppendLine(treeItem.ContentString);
                    // The build result wrapper is sent with the event, together with the title and
                    // the text.
                    CreateAssociateWorkItemWithTextEventArgs cawe = new CreateAssociateWorkItemWithTextEventArgs(BeData.GetBuildResultWrapper(),title,htmlStackTrace.ToString());
                    BuildsEventMediator.DefaultInstance.RaiseCreateAssociateWorkItemWithTextEvent(this, cawe);
                }
            }
        }

        /// <summary>
        /// Every menu item is disabled first. Items are enabled again only when the selection is a
        /// test case with at least one error or failure and the build is not a personal build.
        /// </summary>
        private void TestTreeView_OnContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            FrameworkElement source = sender as FrameworkElement;
            if (source == null)
            {
                return;
            }
            BuildResultWrapper bWrapper = this.BeData.GetBuildResultWrapper();
            // A null wrapper counts as not personal, so it does not block enabling the items.
            bool isPersonalBuild = bWrapper != null && bWrapper.PersonalBuild;
            DisableContextMenuItems(source.ContextMenu);
            object obj = this.TestsTreeView.SelectedItem;
            JUnitTestTreeViewItem treeItem = obj as JUnitTestTreeViewItem;
            if (treeItem != null && treeItem.TestItemType.Equals(JUnitTestItemType.JUNITTEST_TESTCASE))
            {
                if (treeItem.ErrorCount > 0 || treeItem.FailureCount > 0)
                {
                    if (!isPersonalBuild)
                    {
                        EnableContextMenuItems(source.ContextMenu);
                    }                    
                }
            }
        }

        /// <summary>
        /// Enables every MenuItem in the menu. Other entries, such as separators, are skipped.
        /// </summary>
        private void EnableContextMenuItems(ContextMenu menu)
        {
            ItemCollection items = menu.Items;
            foreach (object item in items)
            {
                MenuItem menuItem = item as MenuItem;
                if (menuItem != null)
                {
                    menuItem.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Disables every MenuItem in the menu. Other entries are skipped.
        /// </summary>
        private void DisableContextMenuItems(ContextMenu menu)
        {
            ItemCollection items = menu.Items;
            foreach (object item in items)
            {
                MenuItem menuItem = item as MenuItem;
                if (menuItem != null)
                {
                    menuItem.IsEnabled = false;
                }
            }
        }
    }
}
