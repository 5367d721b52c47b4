/*
 * Provides the build result editor's activities tab, which loads its data in the background and
 * then binds it. Initialize shows a pending header, disables the tab and runs a fetch through an
 * OperationRunner that reports to the status bar. FinishActivitiesDataFetch then queues UI work on
 * the tab's dispatcher that restores the header, sets the DataContext and enables the tab. Two
 * lock objects serialize the fetch and the UI update for each tab instance, and a context-menu
 * Copy item copies the selected activities as text.
 */
namespace com.ibm.team.build.ui.editors.buildresult
{
    using com.ibm.team.build.ui;
    using com.ibm.team.build.data;
    using com.ibm.team.build.resources;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.operationrunner;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Threading;
    using System.Windows.Threading;
    using com.ibm.team.foundation.ui.util;


    /// <summary>
    /// Interaction logic for ActivitiesTab.xaml
    /// </summary>
    internal partial class ActivitiesTab
    {
        /// <summary>
        /// Held for the whole background fetch, so overlapping Initialize calls on this tab fetch
        /// one after another.
        /// </summary>
        private readonly object _fetchLockObj = new object();
        /// <summary>
        /// Held while the queued dispatcher work swaps in the new data.
        /// </summary>
        private readonly object _updateLockObj = new object();

        #region Initializing Operations

        public ActivitiesTab(BuildResultEditorData be_data)
            : base(BuildUIResources.ActivitiesTab, be_data)
        {
            this.InitializeComponent();

            // The menu is created in code and assigned to the list view, so it exists before any
            // data is bound.
            ContextMenu menu = ActivitiesListView.ContextMenu = new ContextMenu();

            MenuItem copyItem = new MenuItem();
            copyItem.Header = BuildUIResources.Copy_Menu;
            copyItem.Click += new RoutedEventHandler(this.OnCopyClicked);
            menu.Items.Add(copyItem);
        }

        public override void Initialize()
        {
            // setting a temporary tab header
            string newHeader = BuildUIResources.BuildPending + "..." +
                               BuildUIResources.ActivitiesTab;

            // The tab is found by its fixed key, so the header can be changed for now and restored
            // later.
            BeData.GetController().SetTabItemHeader(BuildUIResources.ActivitiesTab, newHeader);

            DisableTab();

            //creating the progress viewer
            VsStatusbarProgressViewer viewer =
                new VsStatusbarProgressViewer(Dispatcher, BuildUIResources.FetchingActivities);

            //running it
            OperationRunner<ActivitiesTab, object> runner =
                new OperationRunner<ActivitiesTab, object>(viewer);

            runner.Run(
                delegate(ActivitiesTab tab, IProgressMonitor monitor)
                {
                    lock (tab._fetchLockObj)
                    {
                        try
                        {
                            // All 100 units of work go to the sub-monitor passed to
                            // SetActivitiesTabData.
                            ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingActivities, 100);
                            BeData.SetActivitiesTabData(Dispatcher,
                                                        new SubProgressMonitor(monitor, 100));
                            return null;
                        }
                        finally
                        {
                            // Runs on success and on exception, so the progress display is closed
                            // either way.
                            monitor.Done();
                        }
                    }
                }, this,
                FinishActivitiesDataFetch);
        }

        private void FinishActivitiesDataFetch(ActivitiesTab tab, object nullObj, Boolean isCanceled,
                                               Exception exception)
        {
            // On cancellation, failure or missing data no UI work is queued, so the tab stays
            // disabled and keeps the pending header.
            if (isCanceled)
                return;
             
            if (exception != null)
                return;

            if (BeData == null || tab == null)
                return;

            try
            {
                Dispatcher dispatcher = tab.Dispatcher; // use local var to avoid multiple get calls
                // The UI updates are queued at DataBind priority. The surrounding try covers only
                // the queuing, not the later run of the lambda.
                dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                                                                (ThreadStart)(() =>
                                                                          {
                                                                              lock (tab._updateLockObj)
                                                                              {
                                                                                  // we need to lock here ... otherwise, a fast click to the next tab coud bypass this code                                                              
                                                                                  DisableTab();
                                                                                  // Marks the tab as one to show, which
                                                                                  // ShouldDisplayTab reports.
                                                                                  this._displayTab = true;
                                                                                  BeData.GetController().SetTabItemHeader(BuildUIResources.ActivitiesTab, BuildUIResources.ActivitiesTab);
                                                                                  // Binding to the view object lets the XAML bindings
                                                                                  // fill the list.
                                                                                  this.DataContext = BeData.BrActivityViewObject;
                                                                                  EnableTab();
                                                                              }
                                                                          }));
            }
            catch (Exception e)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(e);
            }
        }

        public void OnCopyClicked(Object e, RoutedEventArgs evt)
        {
            try
            {
                // Nothing is copied when the event has no source or the list gives no selection
                // collection.
                if (evt.Source == null) return;

                if (ActivitiesListView.SelectedItems == null) return;

                // Only the selected items are turned into text, by
                // BuildActivityViewObject.getCopyStrings.
                String test = BuildActivityViewObject.getCopyStrings(ActivitiesListView.SelectedItems);

                ClipboardUtils.CopyToClipboardAsText(test);
            }
            catch (Exception exception)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(exception);
            }
        }

        #endregion

        #region Override Members

        public override void Dispose()
        {
        }

        public override void DisableTab()
        {
            // In WPF, setting IsEnabled to false also disables the child controls, so the list
            // cannot be used while data loads.
            IsEnabled = false;
        }

        public override void EnableTab()
        {
            IsEnabled = true;
        }

        #endregion
    }
}
