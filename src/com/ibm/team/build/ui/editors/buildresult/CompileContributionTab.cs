/*
 * Shows a build result's compilation data as a tree inside the build result editor, with check
 * boxes that filter it. Initialize marks the tab pending and disabled, then fetches compile
 * components through an OperationRunner that reports to the status bar. FinishCompileFetch queues
 * a UI update that stores the data in BeData and fills DisplayItems from the data provider's root
 * items. The Successful and Warnings check boxes pass their states to the same provider and
 * rebuild the list through SetItems. A context menu item, enabled only for a source node with
 * errors or warnings in a non-personal build, raises an event to create a work item from that
 * node's problems.
 */
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui.util;
using com.ibm.team.build.data;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using System.ComponentModel;
using com.ibm.team.build.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using com.ibm.team.build.events;
using com.ibm.team.build.ui.providers;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows;
using com.ibm.team.build.client.wrappers.compilation;
using System.Collections.Generic;
using com.ibm.team.build.util;
using System.Windows.Threading;
using System.Threading;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Contribution for the build result editor that shows compilation information
    /// </summary>
    internal partial class CompileContributionTab : BuildEditorContributionTab
    {
        /// <summary>
        /// Becomes the DataContext once items exist; SetItems replaces its contents, not the
        /// instance, so the binding keeps pointing at the same collection.
        /// </summary>
        public TreeItems DisplayItems;

        /// <summary>
        /// FetchLockObj is held by the background fetch and UpdateLockObj by the queued UI update,
        /// so overlapping fetches or updates of this tab run one at a time.
        /// </summary>
        private object FetchLockObj = new object();
        private object UpdateLockObj = new object();

        /// <summary>
        /// Created in Initialize, so the check boxes and the fetch completion depend on Initialize
        /// having run; it holds the filter flags used by CreateRootItems and GetRootItems.
        /// </summary>
        private CompileDataProvider dataProvider;
        /// <summary>
        /// Receives the tree's Expanded events, wired in Initialize, and is given the tab's
        /// dispatcher.
        /// </summary>
        private PendingChildrenComputer computer;
        
        /// <summary>
        /// Tab Constructor initializes the XAML for the UI
        /// </summary>
        /// <param name="be_data">Build Result Editor Data to get Build Result wrapper</param>
        public CompileContributionTab(BuildResultEditorData be_data)
            : base(BuildUIResources.CompileTab, be_data)
        {
            InitializeComponent();
            DisplayItems = new TreeItems();
            // The context menu is built in code with one disabled item;
            // CompileTreeView_ContextMenuOpening decides on each opening whether to enable it.
            ContextMenu menu = CompileTreeView.ContextMenu = new ContextMenu();

            MenuItem createWorkItemItem = new MenuItem();
            createWorkItemItem.Header = BuildUIResources.CreateNewWorkItem;
            createWorkItemItem.Click += new RoutedEventHandler(OnCreateNewWorkItemClicked);
            createWorkItemItem.IsEnabled = false;
            menu.Items.Add(createWorkItemItem);
        }

        /// <summary>
        /// Initialize the CompileBlock
        /// </summary>
        public override void Initialize()
        {
            computer = new PendingChildrenComputer(this.Dispatcher);
            // AddHandler on the tree catches Expanded events that bubble up from every nested
            // TreeViewItem, not only the top-level ones.
            this.CompileTreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(computer.OnNodeExpanded));
            dataProvider = new CompileDataProvider(BeData.GetBuildResultWrapper());
            // Both boxes start checked and the provider gets the same true, true flags, so the
            // first list matches what the boxes show.
            SuccessfulCheckBox.IsChecked = true;
            WarningsCheckBox.IsChecked = true;
            dataProvider.SetFlags(true, true);

            // Until the fetch finishes, the header shows the pending text followed by the tab
            // name, and the tab stays disabled.
            string tabHeader = BuildUIResources.BuildPending + "..." + BuildUIResources.CompileTab;
            BeData.GetController().SetTabItemHeader(BuildUIResources.CompileTab, tabHeader);
            DisableTab();
            VsStatusbarProgressViewer statusViewer = new VsStatusbarProgressViewer(this.Dispatcher, BuildUIResources.CompileFetch);
            OperationRunner<CompileContributionTab, List<CompileComponentWrapper>> runner = new OperationRunner<CompileContributionTab, List<CompileComponentWrapper>>(statusViewer);

            // The delegate runs through the runner with this tab as its argument; its return
            // value, a cancel or an exception reach FinishCompileFetch, and monitor.Done sits in
            // finally so the status bar ends even when the fetch throws.
            runner.Run(delegate(CompileContributionTab tab, IProgressMonitor monitor)
            {
                try
                {

                    lock (tab.FetchLockObj)
                    {
                        return tab.BeData.GetCompileContributionData(monitor);
                    }
                }
                finally
                {
                    monitor.Done();
                }
            },
            this,
            FinishCompileFetch);
        }

        private void FinishCompileFetch(CompileContributionTab tab, List<CompileComponentWrapper> wrappers, bool isCanceled, Exception exception)
        {
            // A canceled or failed fetch is handled like an empty result, so the header is reset
            // and loading still completes.
            if (exception != null)
                RTCTrace.Exception(exception);
            if (isCanceled || exception != null)
                wrappers = null;

            // BeData is checked here, before queuing, because the queued work uses it without
            // checking again.
            if (BeData == null || tab == null)
                return;

            // All UI changes are queued onto the tab's dispatcher at DataBind priority instead of
            // being made in the completion callback.
            tab.Dispatcher.BeginInvoke(
               System.Windows.Threading.DispatcherPriority.DataBind,
               new ThreadStart(delegate
               {
                   lock (tab.UpdateLockObj)
                   {
                   try
                   {
                       // _displayTab is set true first and cleared on each return where no data is
                       // available; since those returns are inside the try, the finally still
                       // enables the tab and raises the completed-loading event on every path.
                       _displayTab = true;
                       DisableTab();
                       // The pending header is replaced by the plain tab name whatever the
                       // outcome.
                       BeData.GetController().SetTabItemHeader(BuildUIResources.CompileTab, BuildUIResources.CompileTab);
                       if (wrappers == null || wrappers.Count == 0)
                       {
                           _displayTab = false;
                           return;
                       }
                       BeData.SetCompileContributorData(tab.Dispatcher, wrappers);
                       // CompileViewObject is checked only after SetCompileContributorData has
                       // been given the wrappers.
                       if (BeData.CompileViewObject == null)
                       {
                           _displayTab = false;
                           return;
                       }
                       // Root items are built from the stored contribution wrappers using the
                       // flags set in Initialize or by the last check box click.
                       List<TreeItem> myItems = dataProvider.CreateRootItems(this.BeData.CompileViewObject.contributionWrappers);
                       SetItems(myItems);
                       this.DataContext = DisplayItems;
                   }
                   catch (Exception e)
                   {
                       RTCTrace.Exception(e);
                   }
                   finally
                   {
                       EnableTab();
                       BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
                   }
                   }
               }));
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool cast directly, so both boxes must hold true or false,
            // never null.
            Reevaluate((bool)SuccessfulCheckBox.IsChecked, (bool)WarningsCheckBox.IsChecked);
        }
        /// <summary>
        /// Stores the new flags in the provider and rebuilds the list from GetRootItems; no new
        /// fetch is made.
        /// </summary>
        private void Reevaluate(bool showSuccessful, bool showWarnings)
        {
            if (DisplayItems == null)
                return;

            dataProvider.SetFlags(showSuccessful, showWarnings);
            List<TreeItem> myItems = dataProvider.GetRootItems();
            SetItems(myItems);
        }

        /// <summary>
        /// A null list leaves the current items in place, while an empty list clears them; items
        /// are copied one by one so the bound collection instance is kept.
        /// </summary>
        private void SetItems(List<TreeItem> treeItems)
        {
            if (treeItems == null)
                return;

            DisplayItems.Clear();
            foreach (TreeItem item in treeItems)
            {
                DisplayItems.Add(item);
            }
        }

        public override void Dispose()
        {

        }

        public override void DisableTab()
        {
            this.IsEnabled = false;
        }

        public override void EnableTab()
        {
            this.IsEnabled = true;
        }

        private void OnCreateNewWorkItemClicked(object sender, RoutedEventArgs e)
        {
            FrameworkElement menuItem = sender as FrameworkElement;
            if (menuItem == null)
                return;

            object selectedItem = CompileTreeView.SelectedItem;
            CompileTreeViewItem wrappedResourceNode = selectedItem as CompileTreeViewItem;
            if (wrappedResourceNode == null)
                return;
            CompileSourceWrapper compileSource = wrappedResourceNode.Handle as CompileSourceWrapper;
            if (compileSource == null)
                return;
            if (compileSource.ErrorCount == 0 && compileSource.WarningCount == 0)
                return;

            string summary = string.Format(BuildUIResources.CompileWorkItemSummary, compileSource.FileName);
            System.Text.StringBuilder buldStringBuilder = new System.Text.StringBuilder();
            foreach (CompileProblemWrapper w in compileSource.WarningsWrappers)
            {
                buldStringBuilder.AppendLine(w.LineNumber.ToString() + " : " + w.MessageText);
            }
            foreach (CompileProblemWrapper e1 in compileSource.ErrorsWrappers)
            {
                buldStringBuilder.AppendLine(e1.LineNumber.ToString() + " : " + e1.MessageText);
            }

            // The request goes to the shared event mediator together with the build result; this
            // tab does not create the work item itself.
            CreateAssociateWorkItemWithTextEventArgs args = new CreateAssociateWorkItemWithTextEventArgs(BeData.GetBuildResultWrapper(), summary, buldStringBuilder.ToString());
            BuildsEventMediator.DefaultInstance.RaiseCreateAssociateWorkItemWithTextEvent(this, args);
        }

        /// <summary>
        /// Every item is disabled first, then all are enabled only when the selection is a source
        /// node with at least one error or warning and the build is not personal; a missing build
        /// result counts as not personal.
        /// </summary>
        private void CompileTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement menuItem = sender as FrameworkElement;
            if (menuItem == null)
                return;
            DisableMenuItems(menuItem.ContextMenu);
            object selectedItem = CompileTreeView.SelectedItem;
            CompileTreeViewItem wrappedResourceNode = selectedItem as CompileTreeViewItem;
            if (wrappedResourceNode == null)
                return;
            CompileSourceWrapper compileSource = wrappedResourceNode.Handle as CompileSourceWrapper;
            BuildResultWrapper buildResult = BeData.GetBuildResultWrapper();
            bool isPersonalBuild = buildResult != null && buildResult.PersonalBuild;

            if (compileSource == null)
                return;
            if (compileSource.ErrorCount == 0 && compileSource.WarningCount == 0)
                return;
            if (!isPersonalBuild)
                EnableMenuItems(menuItem.ContextMenu);
        }

        /// <summary>
        /// Only entries that are MenuItem instances change; any other object in the menu is
        /// skipped, and EnableMenuItems below follows the same rule.
        /// </summary>
        private void DisableMenuItems(ContextMenu menu)
        {
            ItemCollection items = menu.Items;
            MenuItem menuItem;
            foreach (object o in items)
            {
                menuItem = o as MenuItem;
                if (menuItem != null)
                {
                    menuItem.IsEnabled = false;
                }
            }
        }

        private void EnableMenuItems(ContextMenu menu)
        {
            ItemCollection items = menu.Items;
            MenuItem menuItem;
            foreach (object o in items)
            {
                menuItem = o as MenuItem;
                if (menuItem != null)
                {
                    menuItem.IsEnabled = true;
                }
            }
        }
    }
}
