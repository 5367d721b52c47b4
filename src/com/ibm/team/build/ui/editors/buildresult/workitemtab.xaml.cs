/*
 * Shows the work items reported against a build result and the work items included in it, each in
 * its own group box that holds a URL list. The constructor subscribes to the shared mediator's
 * associated-work-item event, and Dispose unsubscribes. When that event targets this build, the
 * tab shows pending and fetches the build result again in the background. The result is then
 * stored in the editor data on the UI thread, and Initialize rebuilds both lists and tells the
 * controller that loading is complete.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.events;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Interaction logic for WorkItemTab.xaml
    /// </summary>
    internal partial class WorkItemTab : BuildEditorContributionTab
    {

        /// <summary>
        /// Holds the included work items. Initialize sets it as the content of
        /// WorkItemsInclGroupBox.
        /// </summary>
        URLListViewControl WorkItemsIncludedCtrl;
        /// <summary>
        /// Holds the reported work items. Initialize sets it as the content of
        /// WorkItemsReportedGroupBox.
        /// </summary>
        URLListViewControl WorkItemsReportedCtrl;

        /**
         * Event handler called when a WI is associated.
         */
        private EventHandler<BuildResultEditorClickEventArgs> AssociatedWorkItemEventHandler;

        /// <summary>
        /// Raises the mediator's associate-work-item click event, carrying this tab's build result
        /// wrapper.
        /// </summary>
        public void AssociateWorkItemClickHandler(object obj)
        {
            BuildsEventMediator.DefaultInstance.RaiseAssociateWorkItemClickEvent(this,
                new BuildResultEditorClickEventArgs(BeData.GetBuildResultWrapper()));
        }


        /// <summary>
        /// Locked by the background refetch.
        /// </summary>
        private object AssociatedWorkItemFetchLock = new object();
        /// <summary>
        /// Locked on the UI thread while the refetched result is applied.
        /// </summary>
        private object AssociatedWorkItemUpdateLock = new object();

        public WorkItemTab(BuildResultEditorData be_data)
            : base(BuildUIResources.WorkItemsContribName, be_data)
        {
            InitializeComponent();

            WorkItemsIncludedCtrl = new URLListViewControl();
            WorkItemsReportedCtrl = new URLListViewControl();

            // Stored in a field so that Dispose can unsubscribe the same handler from the
            // mediator.
            AssociatedWorkItemEventHandler = new EventHandler<BuildResultEditorClickEventArgs>(this.AssociatedWorkItemEvent);
            // Register event handlers
            BuildsEventMediator.DefaultInstance.AssociatedWorkItemEvent += this.AssociatedWorkItemEventHandler;
            SetInitialGroupBoxVisibility();
        }

        /// <summary>
        /// Hidden keeps each box's layout space. Initialize makes visible each box that has work
        /// items.
        /// </summary>
        private void SetInitialGroupBoxVisibility()
        {
            this.WorkItemsReportedGroupBox.Visibility = Visibility.Hidden;
            this.WorkItemsInclGroupBox.Visibility = Visibility.Hidden;
        }

        private void ClearWorkItemControls()
        {
            this.WorkItemsReportedCtrl.Clear();
            this.WorkItemsIncludedCtrl.Clear();
        }

        private void AssociatedWorkItemEvent(object sender, BuildResultEditorClickEventArgs args)
        {
            if (args == null || this.BeData == null)
            {
                return;
            }
            BuildResultWrapper b_wrapper = this.BeData.GetBuildResultWrapper();

            // Step 1. Check if the event is targeting our Artifact.
            if (args.Wrapper == null || b_wrapper == null)
            {
                return;
            }
            // Events for other builds are ignored, and builds are compared by item id.
            if (!args.Wrapper.ItemId.Equals(b_wrapper.ItemId))
            {
                return;
            }

            // Step 2. Update tab header to show 'pending'
            string tabHeader = BuildUIResources.BuildPending + "..." + BuildUIResources.WorkItemsContribName;
            this.BeData.GetController().SetTabItemHeader(BuildUIResources.WorkItemsContribName, tabHeader);
            // The header reset and the re-enabling happen only on the successful path through
            // FinishAssociatedWorkItem and Initialize.
            DisableTab();

            // Step 3. Run the editor data query and re-initialize the editor data
            VsStatusbarProgressViewer progressViewer =
                new VsStatusbarProgressViewer(this.Dispatcher, BuildUIResources.FetchingWorkItems);

            OperationRunner<WorkItemTab, BuildResultWrapper> runner =
                new OperationRunner<WorkItemTab, BuildResultWrapper>(progressViewer);
            // Runs the refetch off the UI thread. A missing tab or dispatcher yields null, and
            // FinishAssociatedWorkItem then does nothing.
            runner.Run(delegate(WorkItemTab tab, IProgressMonitor monitor)
            {
                try
                {
                    if (tab == null)
                    {
                        return null;
                    }
                    if (tab.Dispatcher == null)
                    {
                        return null;
                    }
                    lock (tab.AssociatedWorkItemFetchLock)
                    {
                        return tab.BeData.RefetchBuildResultWrapper(monitor);
                    }
                }
                finally
                {
                    // Called on all paths so that the status bar progress finishes.
                    monitor.Done();
                }
            }, this, FinishAssociatedWorkItem);
        }

        private void FinishAssociatedWorkItem(WorkItemTab tab, BuildResultWrapper result, bool isCanceled, Exception exception)
        {
            // A canceled or failed refetch returns without touching the UI, and so does a null
            // result below.
            if (isCanceled || exception != null)
            {
                return;
            }

            if (this.BeData == null || result == null)
                return;

            // Switches to the UI thread at DataBind priority, because the update touches controls.
            tab.Dispatcher.BeginInvoke(
                DispatcherPriority.DataBind,
                new ThreadStart(
                    delegate()
                    {
                        lock (AssociatedWorkItemUpdateLock)
                        {
                            try
                            {
                                this.BeData.GetController().SetTabItemHeader(
                                    BuildUIResources.WorkItemsContribName, BuildUIResources.WorkItemsContribName);

                                // The result must be stored before Initialize runs, because
                                // Initialize reads the reported and included view objects from the
                                // editor data.
                                this.BeData.SetWorkItemContributionData(tab.Dispatcher, result);
                                Initialize();
                            }
                            catch (Exception e)
                            {
                                RTCTrace.Exception(e);
                            }
                        }
                    }));
        }

        /// <summary>
        /// Rebuilds both lists from the editor data and makes visible each group box whose list has
        /// at least one item. _displayTab ends false when neither list has items. For example, with
        /// 2 reported items and 0 included items, only the reported box is made visible.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                DisableTab();
                _displayTab = true;
                // Clears both lists first so that a repeat run does not keep old entries when a
                // list is now empty.
                ClearWorkItemControls();
                bool reported = false;
                bool included = false;

                if (this.BeData.WorkItemReportedViewObj != null
                    && this.BeData.WorkItemReportedViewObj.WorkItemsList != null
                    && this.BeData.WorkItemReportedViewObj.WorkItemsList.Count > 0)
                {
                    this.WorkItemsReportedCtrl.Initialize(
                        this.BeData.WorkItemReportedViewObj.WorkItemsList);
                    this.WorkItemsReportedGroupBox.Visibility = Visibility.Visible;
                    reported = true;
                }
                if (this.BeData.WorkItemIncludedViewObj != null
                        && this.BeData.WorkItemIncludedViewObj.WorkItemsList != null
                        && this.BeData.WorkItemIncludedViewObj.WorkItemsList.Count > 0)
                {
                    this.WorkItemsIncludedCtrl.Initialize(
                        this.BeData.WorkItemIncludedViewObj.WorkItemsList);
                    this.WorkItemsInclGroupBox.Visibility = Visibility.Visible;
                    included = true;
                }

                if (!included && !reported)
                {
                    _displayTab = false;
                }

                // Assigned on every run, and the same control instances are reused across runs.
                this.WorkItemsReportedGroupBox.Content = this.WorkItemsReportedCtrl;
                this.WorkItemsInclGroupBox.Content = this.WorkItemsIncludedCtrl;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
            finally
            {
                // Runs even after an exception, so the tab is always re-enabled and the controller
                // is notified.
                this.EnableTab();
                // Notify the Editor Controller that initialization is complete 
                BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
            }
        }

        public override void Dispose()
        {
            // Removes the handler added in the constructor so the mediator stops calling this tab.
            BuildsEventMediator.DefaultInstance.AssociatedWorkItemEvent -= this.AssociatedWorkItemEventHandler;
        }

        public override void DisableTab()
        {
            this.IsEnabled = false;
        }

        public override void EnableTab()
        {
            this.IsEnabled = true;
        }
    }
}
