/*
 * Provides the build result editor's artifacts tab, which lists downloads in a sortable list
 * control and stores the user's sort choice as preferences. Initialize shows a pending header,
 * disables the tab and fetches artifact data in the background under a lock held per tab.
 * FinishArtifactsFetch then queues UI work on the dispatcher that fills the list, or marks the tab
 * as not to be shown when there is no artifact data. That UI work always re-enables the tab and
 * raises the controller's tab-completed event, which shows or collapses the tab.
 */
namespace com.ibm.team.build.ui.editors.buildresult
{
    using System.Windows.Controls;
    using com.ibm.team.build.ui;
    using com.ibm.team.build.data;
    using com.ibm.team.build.resources;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.operationrunner;
    using System;
    using System.Windows;
    using System.ComponentModel;
    using com.ibm.team.build.util;

    using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

    /// <summary>
    /// Interaction logic for ArtifactsContributionTab.xaml
    /// </summary>
    internal partial class ArtifactsContributionTab
    {
        /// <summary>
        /// Preference key for the name of the column last sorted by. The sorter is given it, and
        /// SaveSortOrder writes it.
        /// </summary>
        private static string SORT_COLUMN_KEY = "build.result.download.artifact.column.sort";
        /// <summary>
        /// Preference key for "True" or "False", telling whether that sort was ascending.
        /// </summary>
        private static string SORT_COLUMN_ORDER_KEY = "build.result.download.artifact.coloumn.sort.order.ascending";
            
        private readonly DownloadItemListControl _ctrl;

        /// <summary>
        /// Held for the whole background fetch, so overlapping Initialize calls on this tab run one
        /// after another.
        /// </summary>
        private readonly object _fetchLockObj = new object();
        /// <summary>
        /// Held while the queued dispatcher work fills the list and reports completion.
        /// </summary>
        private readonly object _updateLockObj = new object();

        /// <summary>
        ///  Contribution (extension) of the Build Editor to inchorporate Information about artifacts
        /// </summary>
        /// <param name="beData"></param>
        public ArtifactsContributionTab(BuildResultEditorData beData)
            : base(BuildUIResources.ArtifactsTab, beData)
        {
            InitializeComponent();
            
            // The sorter receives both preference keys, and PostSortHandler writes them back after
            // each sort, so the chosen order is kept in the preferences.
            _ctrl = new DownloadItemListControl(new DownloadItemSorter(SORT_COLUMN_KEY, SORT_COLUMN_ORDER_KEY));
            _ctrl.DownloadsListView.PostSortHandler = SaveSortOrder;

            Grid_1.Children.Add(_ctrl);
        }

        /// <summary>
        /// Stores the sort column and direction. For example, sorting descending by a column whose
        /// property name is Name stores Name under the column key and "False" under the order key,
        /// since bool.ToString yields True or False. Always returns true.
        /// </summary>
        public static bool SaveSortOrder(SortDescription arg)
        {
            BuildPreferenceManager.SetPreference(SORT_COLUMN_KEY, arg.PropertyName);
            BuildPreferenceManager.SetPreference(SORT_COLUMN_ORDER_KEY, arg.Direction.Equals(ListSortDirection.Ascending).ToString());
            return true;
        }

        #region Initializing Operations

        public override void Initialize()
        {
            // setting a temporary tab header
            string newHeader = BuildUIResources.BuildPending + "..." +
                               BuildUIResources.ArtifactsTab;


            // The header is changed through its fixed key, ArtifactsTab, so FinishArtifactsFetch
            // can restore it.
            BeData.GetController().SetTabItemHeader(BuildUIResources.ArtifactsTab, newHeader);
            

            DisableTab();
            //creating the progress viewer
            VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(Dispatcher,
                                                                             BuildUIResources.FetchingArtifacts);

            //running it
            OperationRunner<ArtifactsContributionTab, object> runner =
                new OperationRunner<ArtifactsContributionTab, object>(viewer);

            runner.Run(
                delegate(ArtifactsContributionTab tab, IProgressMonitor monitor)
                {
                    lock (tab._fetchLockObj)
                    {
                        try
                        {
                            // All 100 units of work go to the sub-monitor passed to
                            // SetArtifactContributorTabData.
                            ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingArtifacts, 100);
                            BeData.SetArtifactContributorTabData(Dispatcher,
                                                                 new SubProgressMonitor(monitor, 100));
                            return null;
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }
                }, this,
                FinishArtifactsFetch);
        }

        private void FinishArtifactsFetch(ArtifactsContributionTab tab, object nullObj, bool isCanceled,
                                          Exception exception)
        {
            // Cancelled, failed or data-less fetches queue no UI work, so the tab stays disabled
            // with the pending header and no completion event is raised.
            if (isCanceled)
                return;

            if (exception != null)
                return;

            if (BeData == null || tab == null)
                return;

            // Queued on the tab's own dispatcher at DataBind priority, so the controls are touched
            // on their thread.
            tab.Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                                       (System.Threading.ThreadStart) (() =>
                                                                       {
                                                                           lock (tab._updateLockObj)
                                                                           {
                                                                               try
                                                                               {
                                                                                   // we need to lock here ... otherwise, a fast click to the next tab coud bypass this code                                                              
                                                                                   _displayTab = true;

                                                                                   // The header is restored before the null check, so
                                                                                   // it is reset even when the tab ends up hidden.
                                                                                   BeData.GetController().SetTabItemHeader
                                                                                       (
                                                                                           BuildUIResources.ArtifactsTab,
                                                                                           BuildUIResources.ArtifactsTab);
                                                                                   
                                                                                   // With no artifact view object the tab is marked not
                                                                                   // to show. The return still runs the finally block,
                                                                                   // so the controller collapses the tab.
                                                                                   if (BeData.ArtifactViewObject == null)
                                                                                   {
                                                                                       _displayTab = false;
                                                                                       return;
                                                                                   }

                                                                                   // Fills the list control with the download entries.
                                                                                   _ctrl.Initialize(BeData.ArtifactViewObject.Downloads);
                                                                               }
                                                                               catch (Exception e)
                                                                               {
                                                                                   // Errors while filling the list are traced, not
                                                                                   // rethrown, and the finally block still runs.
                                                                                   com.ibm.team.RTC.NET.diagnostic.
                                                                                       RTCTrace.Exception(e);
                                                                               }
                                                                               finally
                                                                               {
                                                                                   // Enables the tab and then notifies the controller,
                                                                                   // which calls ShouldDisplayTab to choose Visible or
                                                                                   // Collapsed. This happens on every path through the
                                                                                   // block.
                                                                                   EnableTab();
                                                                                   BeData.GetController().
                                                                                       OnTabCompletedLoadingEvent(this,
                                                                                                                  new EventArgs
                                                                                                                      ());
                                                                               }
                                                                           }
                                                                       }));
        }

        #endregion

        #region Override Members

        public override void Dispose()
        {
            //just empty
        }

        public override void DisableTab()
        {
            // In WPF, disabling the tab also disables the contained list control.
            IsEnabled = false;
        }

        public override void EnableTab()
        {
            IsEnabled = true;
        }

        #endregion
    }
}
