/*
 * Shows a build's log files as a download list in the build result editor. The constructor places
 * a DownloadItemListControl in the grid with a sorter that reads its column and direction from two
 * preference keys, and each sort the user makes is stored back under those keys through
 * SaveSortOrder. Initialize marks the tab pending and disabled and runs SetLogContributorTabData
 * through an OperationRunner. FinishLogsDatFetch then queues the UI update that fills the list
 * from BeData.LogViewObject.
 */
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.ComponentModel;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using System;
using System.Windows.Threading;
using System.Threading;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.ui.editors.buildresult
{
    internal partial class LogContributionTab : BuildEditorContributionTab
    {
        private DownloadItemListControl ctrl;
        private object UpdateLockObj = new object();
        private object FetchLockObj = new object();

        /// <summary>
        /// The sorter and SaveSortOrder use the same two keys, so the order a user picks is read
        /// back by the next comparison.
        /// </summary>
        private static string SORT_COLUMN_KEY = "build.result.logs.artifact.column.sort";
        private static string SORT_COLUMN_ORDER_KEY = "build.result.logs.artifact.coloumn.sort.order.ascending";

        public LogContributionTab(BuildResultEditorData be_data)
            : base(BuildUIResources.LogsTab, be_data)
        {

            InitializeComponent();
            ctrl = new DownloadItemListControl(new DownloadItemSorter(SORT_COLUMN_KEY, SORT_COLUMN_ORDER_KEY));
            // After the list view sorts, it calls SaveSortOrder with the chosen column and
            // direction.
            ctrl.DownloadsListView.PostSortHandler = new Func<SortDescription, bool>(SaveSortOrder);
            Grid_1.Children.Add(ctrl);
        }

        /// <summary>
        /// Stores the property name as the column and bool.ToString of whether the direction is
        /// ascending, True or False, as the order; DownloadItemSorter passes that string to
        /// IsTrueValue to decide whether to negate its result. It always returns true.
        /// </summary>
        public static bool SaveSortOrder(SortDescription arg)
        {
            BuildPreferenceManager.SetPreference(SORT_COLUMN_KEY, arg.PropertyName);
            BuildPreferenceManager.SetPreference(SORT_COLUMN_ORDER_KEY, arg.Direction.Equals(ListSortDirection.Ascending).ToString());
            return true;
        }

        public override void Initialize()
        {
            string header = BuildUIResources.BuildPending + "..." + BuildUIResources.LogsTab;
            BeData.GetController().SetTabItemHeader(BuildUIResources.LogsTab, header);
            DisableTab();
            VsStatusbarProgressViewer statusViewer = new VsStatusbarProgressViewer(this.Dispatcher, BuildUIResources.FetchingLogs);
            OperationRunner<LogContributionTab, object> runner = new OperationRunner<LogContributionTab, object>(statusViewer);

            // The fetch holds FetchLockObj, gives all 100 work units of the monitor to
            // SetLogContributorTabData and returns null, because the data is stored in BeData
            // rather than returned; monitor.Done runs in finally.
            runner.Run(delegate(LogContributionTab tab, IProgressMonitor monitor)
            {
                try
                {
                    lock (tab.FetchLockObj)
                    {
                        ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingLogs, 100);
                        tab.BeData.SetLogContributorTabData(tab.Dispatcher,
                                        new SubProgressMonitor(monitor, 100));
                        return null;
                    }
                }
                finally
                {
                    monitor.Done();
                }
            },
            this,
            FinishLogsDatFetch);
        }


        private void FinishLogsDatFetch(LogContributionTab tab, object nullObj, bool isCanceled, Exception exception)
        {
            // On cancel or failure it returns before anything is queued, so the pending header and
            // disabled state set by Initialize stay as they are and no completed-loading event is
            // raised.
            if (isCanceled || exception != null)
                return;

            if (BeData == null || tab == null)
                return;

            tab.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.DataBind,
                new ThreadStart(delegate
                {
                    lock (tab.UpdateLockObj)
                    {
                        try
                        {
                            // The header is reset before the LogViewObject check, and returns
                            // inside the try still reach the finally, which enables the tab and
                            // raises the completed-loading event.
                            DisableTab();
                            _displayTab = true;
                            BeData.GetController().SetTabItemHeader(BuildUIResources.LogsTab, BuildUIResources.LogsTab);
                            if (BeData.LogViewObject == null)
                            {
                                _displayTab = false;
                                return;
                            }
                            // The downloads list is sorted in place by the preference-driven
                            // sorter and then copied into the bound collection.
                            ctrl.Initialize(BeData.LogViewObject.Downloads);
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Exception(e);
                        }
                        finally
                        {
                            EnableTab();
                            BeData.GetController().OnTabCompletedLoadingEvent(this, new System.EventArgs());
                        }

                    }
                }));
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
    }
}
