/*
 * Controls a build result editor. It creates the editor data and nine contribution tabs, fetches
 * the build result with progress reporting, then adds the tabs once and starts each tab's own
 * background load. Tabs report back through SetTabItemHeader for temporary headers and through
 * OnTabCompletedLoadingEvent, which shows or collapses them. A subscription to BuildsEventMediator
 * update events closes the editor when its build result is deleted, or else shows a hint whose
 * action refreshes it. Tabs are disabled while data is reloaded and enabled again in
 * DisplayInitialEditData.
 */
namespace com.ibm.team.build.ui.editors.buildresult
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.editors;
    using System.Windows;
    using System.Windows.Controls;
    using com.ibm.team.build.data;
    using com.ibm.team.build.resources;
    using com.ibm.team.build.events;
    using System.Threading;
    
    using com.ibm.team.repository.client;
    using com.ibm.team.build.client;
    using System.Windows.Threading;

    internal sealed class BuildResultEditViewController : RtcEditViewController, IBuildResultEditor
    {
        /// <summary>
        /// Guards against adding the tabs to the editor again on later calls of
        /// DisplayInitialEditData.
        /// </summary>
        private bool _tabsAdded;

        /// <summary>
        /// The order of this list is the order the tabs are added. The first entry also supplies a
        /// dispatcher when CurrentDispatcher is unset.
        /// </summary>
        private List<BuildEditorContributionTab> TabControls = new List<BuildEditorContributionTab>();
        private string _buildeditorId;
        private BuildEditorUpdateHintControl _buildEditorUpdateHint;
        private BuildResultEditorData _beEditorData;

        private string _repositoryUrl;
        private string _buildResultItemId;

        /// <summary>
        /// Read from the editor data on each access, so the caption follows the loaded build.
        /// </summary>
        private string BuildResultLabel
        {
            get
            {
                return _beEditorData.GetBuildLabel();
            }
        }

        /// <summary>
        /// Controller for a Build Editor
        /// </summary>
        public BuildResultEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId ) : base( parent, uniqueFileName, uniqueDocumentId, false )
        {
        }

        /// <summary>
        /// Controller for a Build Editor
        /// </summary>
        public BuildResultEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact) : base( parent, uniqueFileName, uniqueDocumentId, newArtifact )
        {
        }

        #region Member RtcEditViewController

        protected override string EditedArtifactId
        {
            get { return _buildeditorId; }
            set { _buildeditorId = value; }
        }

        protected override void LayoutEditor()
        {
            // Must run first, because it builds the editor data and tabs that the other members
            // use.
            Initialize();


            // Keeps the dispatcher of the calling thread for GetDispatcher.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

        }

        private void Initialize()
        {            
            // Only the wrapper's item id and repository URL are kept. FetchEditDataOperation uses
            // them to initialize the build result wrapper in the editor data.
            BuildResultWrapper buildResultWrapper = this.Wrapper as BuildResultWrapper;
            _buildResultItemId = buildResultWrapper.ItemId;
            _repositoryUrl = buildResultWrapper.RepositoryURL;
            // The editor data holds this controller, which the tabs reach through GetController to
            // change headers and report completion.
            _beEditorData = new BuildResultEditorData( this );
            
            InitializeTabs();
            _buildEditorUpdateHint = new BuildEditorUpdateHintControl();
            AddCustomComtrolPanel( _buildEditorUpdateHint );

            // Subscribed last, after the hint control exists, since UpdateBuildResult may show the
            // hint.
            AddSubscriptions();
        }

        private void InitializeTabs()
        {
            TabControls.Add(new OverviewTab(_beEditorData));
            TabControls.Add(new PropertiesTab(_beEditorData));
            TabControls.Add(new ActivitiesTab(_beEditorData));
            TabControls.Add(new LogContributionTab(_beEditorData));
            TabControls.Add(new ExternalLinksContributionTab(_beEditorData));
            TabControls.Add(new ArtifactsContributionTab(_beEditorData));
            TabControls.Add(new TestsContributionTab(_beEditorData));
            TabControls.Add(new CompileContributionTab(_beEditorData));
            TabControls.Add(new WorkItemTab(_beEditorData));

            // Tabs start disabled, and DisplayInitialEditData enables them.
            DisableTabs();
        }


        private void DisableTabs()
        {
            // in case a user changed tabs to fast when clicking refresh button ... 
            foreach (BuildEditorContributionTab currenttab in TabControls)
            {
                currenttab.DisableTab();
            }
        }

        /// <summary>
        /// to retrieve the edit data
        /// </summary>
        /// <param name="arg">Parameter: here not needed</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>always null</returns>
        protected override object FetchEditDataOperation( object arg, IProgressMonitor monitor )
        {
            try
            {
                // Progress is split into 85 units for loading the build result and 15 for
                // preparing tab data.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.BuildEditorInitializingMessage, 100);
                _beEditorData.InitializeBuildResultWrapper(_repositoryUrl, _buildResultItemId, new SubProgressMonitor(monitor, 85));
                // activate the tabs, when their data is fetched
                _beEditorData.SetTabData(TabControls[0].Dispatcher, new SubProgressMonitor(monitor, 15));

                return null;
            }
            finally
            {
                // Reports the work and closes the monitor even if loading throws.
                monitor.Worked(100);
                monitor.Done();
            }
        }


        /// <summary>
        /// Called from the InitializeEditorOperation which run in display Thread, after the editDate is retrieved
        /// </summary>
        protected override void DisplayInitialEditData()
        {
            // Any shown update hint is cleared, since the data just loaded is current.
            _buildEditorUpdateHint.HideHint();
            EnableTabs();

            // Tabs are added under their Key, which later calls to SetTabItemHeader and
            // ChangeTabVisibility use to find them.
            if (!_tabsAdded)
            {
                foreach (BuildEditorContributionTab currentTab in TabControls)
                {
                    AddTab(currentTab.Key, currentTab);
                }
                _tabsAdded = true;
            }

            foreach (BuildEditorContributionTab tab in TabControls)
            {
                // Each tab starts its own background fetch here, so tab contents may appear after
                // this method returns.
                tab.Initialize();
            }

            // Publishes the loaded build result wrapper so request-build contributions can react
            // to it.
            BuildsEventMediator.DefaultInstance.RaiseBuildRequestContributionEvent(this, new RequestBuildContributionEventArgs(_beEditorData.GetBuildResultWrapper()));
        }

        /// <summary>
        /// Called from the initial display Setup
        /// </summary>
        private void EnableTabs()
        {
            foreach (BuildEditorContributionTab currenttab in TabControls)
            {
                currenttab.EnableTab();
            }
        }

        public override string GetCaption()
        {
            // For example, with a null or empty label the generic editor title is returned.
            if (!string.IsNullOrEmpty(BuildResultLabel))
            {
                return BuildResultLabel;
            }
            else
            {
                return BuildUIResources.BuildResultEditor;
            }
        }
        #endregion


        /// <summary>
        /// Tabs are disposed and the handler removed before the base cleanup, so no update events
        /// reach a closed editor.
        /// </summary>
        protected override void Cleanup()
        {
            foreach (BuildEditorContributionTab currenttab in TabControls)
            {
                currenttab.Dispose();
            }
            RemoveSubscriptions();            
            base.Cleanup();
        }

        private void AddSubscriptions()
        {
            BuildsEventMediator.DefaultInstance.UpdateBuildResult += new EventHandler<BuildResultUpdateEventArgument>(UpdateBuildResult);
        }

        private void RemoveSubscriptions()
        {
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method.
            BuildsEventMediator.DefaultInstance.UpdateBuildResult -= new EventHandler<BuildResultUpdateEventArgument>(UpdateBuildResult);

        }

        public void OnTabCompletedLoadingEvent(Object sender, EventArgs e)
        {
            try
            {
                // Senders that are not contribution tabs are ignored.
                BuildEditorContributionTab bect = sender as BuildEditorContributionTab;
                if (bect != null)
                {
                    // For example, the artifacts tab sets _displayTab to false when there is no
                    // artifact data, so its tab is collapsed here.
                    if (!bect.ShouldDisplayTab())
                    {
                        ChangeTabVisibility(bect.Key, Visibility.Collapsed);
                    }
                    else
                    {
                        ChangeTabVisibility(bect.Key, Visibility.Visible);
                    }
                }

            }
            catch (Exception exception)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(exception);
            }
        }

        protected override Object RunSaveOperation(object arg, IProgressMonitor monitor)
        {
            if (_beEditorData != null)
            {
                // Saving is handed to the editor data, and the result is always null.
                _beEditorData.RunSaveOperation();
            }
            return null;
        }

        public void SetTabItemHeader(string key, string header)
        {
            // The key is the tab's fixed name, not its current header, so lookups still work while
            // a pending header is shown.
            TabItem tabItem = editor.GetTabItem(key);
            if (tabItem == null) return;

            try
            {
                // A null header leaves the existing header in place.
                if (header == null) return;


                tabItem.Header = header;
            }
            catch (Exception exception)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(exception);
            }
        }

        public void FocusTabItem(string key)
        {
            TabItem tabItem = editor.GetTabItem(key);
            if (tabItem == null) return;
            tabItem.Focus();
        }

        private void UpdateBuildResult(object sender, BuildResultUpdateEventArgument e)
        {
            // Events without a wrapper, or for another build result, are ignored; the item ids
            // decide whether it is a match.
            if (e.Wrapper == null) return;

            BuildResultWrapper brw = e.Wrapper;
            BuildResultWrapper thiswrapper = Wrapper as BuildResultWrapper;
            if (thiswrapper == null) return;

            if (!brw.ItemId.Equals(thiswrapper.ItemId)) return;

            // A deleted result closes the editor instead of offering a refresh.
            if (e.IsDeleteResult)
            {
                CloseEditor();
                return;
            }

            DisplayUpdateHint();
        }

        internal void DisplayUpdateHint()
        {
            // The hint's action is Refresh, so data is reloaded only when the user asks.
            _buildEditorUpdateHint.ShowHint(BuildUIResources.BuildUpdatesAvailable, this.Refresh);           
        }

        public override void Refresh()
        {
            // Tabs are disabled before the reload, so stale content cannot be used while new data
            // arrives.
            DisableTabs();
            base.Refresh();
        }

        public void AddBuildContributionViewObject(BuildContributionViewObject obj)
        {
            _beEditorData.AddBuildContributionViewObject(GetDispatcher(), obj);
        }

        public System.Windows.Threading.Dispatcher GetDispatcher()
        {
            // Falls back to the first tab's dispatcher when LayoutEditor has not yet stored
            // CurrentDispatcher.
            return CurrentDispatcher ?? TabControls[0].Dispatcher;
        }
    }
}
