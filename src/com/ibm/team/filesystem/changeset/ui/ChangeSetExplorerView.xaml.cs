/*
 * Hosts the Change Set Explorer as a toolbar row above one swappable page, which is either a
 * placeholder page with a status message or the change set view. ShowChangeSets drives loading. It
 * drops back to the placeholder and runs WorkerRun through an operation runner. WorkerRun first
 * releases the previous server-side input, then builds a new RawChangeSetDataProvider.
 * WorkerCompleted stores that provider, so the caption can be raised and the change set view can
 * load it. A plain viewUnderProcessing flag, set during loads and filtering, makes filter
 * requests, view switches and sync-triggered refreshes return without acting. Sync and read-access
 * events re-run the current input through Reset on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.core;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.changeset.resources;

namespace com.ibm.team.filesystem.changeset.ui
{
    //  Control used as the visual of the Change Set Explorer which is embedded in the visual studio environment
    public partial class ChangeSetExplorerView : System.Windows.Controls.UserControl, IChangeSetFilterProvider
    {
        /// <summary>
        /// The three pages are created once in the constructor and reused; SetActiveViewPage only
        /// moves them in and out of the grid.
        /// </summary>
        private readonly ChangeSetViewInitialPage initialPage;
        private readonly ChangeSetToolBarPage toolBarPage;
        private readonly ChangeSetChangeView changeSetChangeView;
        private string comment;

        /// <summary>
        /// Every value stored here passes through LabelUtil.TruncateToSingleLine, so the caption
        /// that GetCaption builds from it stays on one line.
        /// </summary>
        private string CEInputString { get { return comment; } set { comment = LabelUtil.TruncateToSingleLine(value); } }
        private System.Windows.Controls.UserControl activeViewPage;
        private string activeViewPageId;
        /**
         * the event emitted to signal a change of the active page
         */
        public event EventHandler ActivePageChanged;
        /// <summary>
        /// Null until the first non-null ShowChangeSets input; Reset re-runs whatever is stored
        /// here.
        /// </summary>
        private ChangeSetConfigInput currentChangeSetConfig;
        /// <summary>
        /// Replaced on each completed load. DeallocateCE reads the previous value before
        /// WorkerCompleted overwrites it, and it becomes null after a cancelled or failed load.
        /// </summary>
        private RawChangeSetDataProvider rawDataProvider;
        /// <summary>
        /// A single bool rather than a count, so any ViewUnderProcessing(false) clears it,
        /// including one made by a nested call.
        /// </summary>
        private bool viewUnderProcessing;
        /// <summary>
        /// Static, so the check-and-unsubscribe in SyncViewEventFired is serialized across every
        /// explorer instance, not only this one.
        /// </summary>
        private static readonly object lockInstance = new object();

        public ChangeSetExplorerView()
        {
            InitializeComponent();

            changeSetChangeView = new ChangeSetChangeView(this);
            toolBarPage = new ChangeSetToolBarPage(this);
            // Filter controls and menu items start disabled; SetActiveViewPage enables them only
            // when the change set page becomes active.
            toolBarPage.DisableFilteControls();
            toolBarPage.DisableMenuItems();
            
            toolBarPage.m_SaveChangeLogMenuItem.Click += new RoutedEventHandler(m_SaveChangeLogMenuItem_Click);

            initialPage = new ChangeSetViewInitialPage(this, ChangeSetExplorerResources.NoChangeSetsToDisplay);

            currentChangeSetConfig = null;

            viewUnderProcessing = false;
            AddBindings();

            // The toolbar occupies grid row 0 permanently; pages are always placed in row 1.
            this.changeSetExplorerViewGrid.Children.Add(toolBarPage);
            Grid.SetRow(toolBarPage, 0);
            // Runs before the ActivePageChanged handler below is attached, so this first page
            // switch does not trigger a command requery.
            SetActiveViewPage(ChangeSetPageRegistry.INITIAL_PAGE);

            // Enable/Disable status of commands is evaluated each time the active page is changed.
            // So invalidate the command manager which would in turn check if the commands are enabled.
            ActivePageChanged += delegate(object o, EventArgs e)
                {
                    CommandManager.InvalidateRequerySuggested();
                };

            // SyncViewEventFired removes this handler when it queues a refresh, and Reset re-adds
            // it, so further sync events are not handled until that refresh has run.
            SyncEventsMediator.DefaultInstance.SyncViewEvent += new SyncEventsMediator.SyncViewHandler(SyncViewEventFired);
            ReadAccessEventsMediator.DefaultInstance.OnReadAccessPermissionChanged += new System.EventHandler(RefreshOnReadAccessPermissionChanged);

        }

        /// <summary>
        /// Public API called by 'ChangeSetFilterControl'(UI) to forward filter request
        /// </summary>
        public void ApplyFilter(string filterText)
        {
            // Returns before the try, so a running operation is not interrupted and its flag is
            // left set.
            if (!IsSafeToSwitchOrRefresh())
                return;
            try
            {
                // Do apply filtering only if current page is not the initial page.
                if (GetActivePageID() != null && GetActivePageID().Equals(ChangeSetPageRegistry.CHANGESET_VIEW))
                {
                    ViewUnderProcessing(true);
                    changeSetChangeView.FilterChangeSets(filterText);
                }
            }
            catch (Exception e)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, "Error applying filter in Change Explorer view");
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(e);
            }
            finally
            {
                ViewUnderProcessing(false);
            }

        }
        /// <summary>
        /// Public API called by base class 'ChangeSetFilterControl' to un-apply filter
        /// </summary>
        public void UnApplyFilter()
        {
            // A null filter text is what removes filtering, and it passes through the same guards
            // as ApplyFilter.
            ApplyFilter(null);
        }

        private void SyncViewEventFired(object o, SyncEventsMediator.SyncViewEventArgs e)
        {
            lock (lockInstance)
            {
                // A refresh is requested only when a provider is loaded, the event's CFA differs
                // from the provider's CurrentWorkingCFA, and no operation is running.
                if (rawDataProvider != null && !e.CFA.Equals(rawDataProvider.CurrentWorkingCFA) && IsSafeToSwitchOrRefresh())
                {
                    // Removing with a new delegate instance works because delegates compare equal
                    // by target and method.
                    SyncEventsMediator.DefaultInstance.SyncViewEvent -= new SyncEventsMediator.SyncViewHandler(SyncViewEventFired);
                    // BeginInvoke queues Reset on the control's dispatcher at Background priority,
                    // so the refresh runs on the UI thread after this handler returns.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(Reset));
                }
            }
        }

        private void RefreshOnReadAccessPermissionChanged(object sender, EventArgs e)
        {
            // Unlike the sync path, this queues a Reset without checking the processing flag or
            // whether a provider is loaded.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(Reset));
        }

        /// <summary>
        /// Re-runs ShowChangeSets with the stored config; a null config just leaves the initial
        /// page showing. If the reload throws, the error is reported and the placeholder page is
        /// restored.
        /// </summary>
        private void Reset()
        {
            try
            {
                ShowChangeSets(GetCurrentInputConfig());
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(this, ChangeSetExplorerResources.ExploreChangeSets, ChangeSetExplorerResources.ProblemRefreshChangeSets, e);
                SetActiveViewPage(ChangeSetPageRegistry.INITIAL_PAGE);
            }
            finally
            {
                // Removing before adding keeps the handler from being attached twice when this
                // Reset came from a read-access change, which never unsubscribed it.
                SyncEventsMediator.DefaultInstance.SyncViewEvent -= new SyncEventsMediator.SyncViewHandler(SyncViewEventFired);
                SyncEventsMediator.DefaultInstance.SyncViewEvent += new SyncEventsMediator.SyncViewHandler(SyncViewEventFired);
                ViewUnderProcessing(false);
            }
        }

        private void AddBindings()
        {

            // The bindings sit on the grid, so they handle these commands when they are routed
            // from inside the explorer; each handler is given this view to act on.
            this.changeSetExplorerViewGrid.CommandBindings.Add(new com.ibm.team.filesystem.changeset.handler.RefreshViewHandler(this).CreateBinding());
            this.changeSetExplorerViewGrid.CommandBindings.Add(new com.ibm.team.filesystem.changeset.handler.ExpandViewToolBarButtonHandler(this).CreateBinding());
            this.changeSetExplorerViewGrid.CommandBindings.Add(new com.ibm.team.filesystem.changeset.handler.CollapseViewHandler(this).CreateBinding());
            this.changeSetExplorerViewGrid.CommandBindings.Add(new com.ibm.team.filesystem.changeset.handler.ShowChangeSetChangeViewHandler(this).CreateBinding());
        }
        //  Retrieve the configuration used for the current changesets
        public ChangeSetConfigInput GetCurrentInputConfig()
        {
            return currentChangeSetConfig;
        }

        public RawChangeSetDataProvider GetCurrentDataProvider()
        {
            return rawDataProvider;
        }

        public string GetActivePageID()
        {
            return activeViewPageId;
        }

        //  Change the active page used by the Change Set Explorer
        public void SetActiveViewPage(string pageId)
        {
            // The previous page is detached first so only one page sits in row 1.
            if (activeViewPage != null)
                this.changeSetExplorerViewGrid.Children.Remove(activeViewPage);

            switch (pageId)
            {
                case ChangeSetPageRegistry.CHANGESET_VIEW:
                    toolBarPage.EnableFilterContols();
                    toolBarPage.EnableMenuItems();
                    activeViewPage = changeSetChangeView;
                    break;
                // Any id other than CHANGESET_VIEW shows the initial page with the default
                // message, yet activeViewPageId still records the id passed in.
                default:
                    toolBarPage.DisableFilteControls();
                    toolBarPage.DisableMenuItems();
                    activeViewPage = initialPage;
                    initialPage.SetMessage(ChangeSetExplorerResources.NoChangeSetsToDisplay);
                    break;
            }
            activeViewPageId = pageId;
            this.changeSetExplorerViewGrid.Children.Add(activeViewPage);
            Grid.SetRow(activeViewPage, 1);
            if (ActivePageChanged != null)
            {
                ActivePageChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns quietly when there are no ids, no repository URI or no view. A null or empty
        /// workspaceId is still passed on, with the context type fixed to "workspace".
        /// </summary>
        public static void ShowChangeSets(string[] changeSetIds, string repositoryURI, string workspaceId, ChangeSetExplorerView view)
        {
            // if no change sets don't bother to do anything
            if (changeSetIds == null || changeSetIds.Length <= 0 || String.IsNullOrEmpty(repositoryURI) || view == null)
            {
                return;
            }
            com.ibm.team.filesystem.changeset.handler.BaseHandler.ShowChangeSets(repositoryURI, workspaceId, changeSetIds, view, "workspace");//$NON-NLS-1$            
        }

        /**
         * Public API since this 'ChangeSetExplorerView' is the ChangeSetFilterProvider
         */
        public event EventHandler<CaptionArgs> CaptionSet;
        public void ShowChangeSets(ChangeSetConfigInput newInputConfig)
        {
            try
            {
                ViewUnderProcessing(true);
                // Switching to the initial page first means a null input, a cancelled run and a
                // failed run all leave the placeholder showing.
                SetActiveViewPage(ChangeSetPageRegistry.INITIAL_PAGE);
                if (newInputConfig == null)
                {
                    // Returning here still runs the finally, which clears the processing flag; the
                    // stored config is not replaced.
                    return;
                }
                Cursor = System.Windows.Input.Cursors.Wait;
                // Stored before the run, so a later Reset retries this input even if this load
                // fails.
                this.currentChangeSetConfig = newInputConfig;
                initialPage.SetMessage(ChangeSetExplorerResources.InitializingExplorerMsg);
                VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(this, ChangeSetExplorerResources.InitializingExplorer);
                OperationRunner<ChangeSetConfigInput, RawChangeSetDataProvider> or = new OperationRunner<ChangeSetConfigInput, RawChangeSetDataProvider>(viewer);
                or.IsBlocking = true;
                // WorkerRun does the work and WorkerCompleted receives its result. WorkerCompleted
                // sets the rawDataProvider field that the following lines test.
                or.Run(this.WorkerRun, newInputConfig, WorkerCompleted);

                if (rawDataProvider != null)
                {
                    if (CaptionSet != null)
                    {
                        // CEInputString was set by GetRawDataProvider during the run, so the
                        // caption names the input just loaded.
                        CaptionSet(this, new CaptionArgs(GetCaption(this.CEInputString)));
                    }
                    changeSetChangeView.LoadResults(rawDataProvider);
                }
            }
            finally
            {
                ViewUnderProcessing(false);
            }
        }

        private static string GetCaption(String input)
        {
            // A null or empty input gives the bare title. Otherwise the input follows the title
            // after " - ": for an input "Fix login", the caption is the title, then " - ", then
            // "Fix login".
            string caption = String.IsNullOrEmpty(input) ? string.Format(ChangeSetExplorerResources.ToolWindowTitle) : string.Format("{0} - {1}", ChangeSetExplorerResources.ToolWindowTitle, input);
            return caption;
        }

        /**
         * Set the caption when there are no change sets
         */
        public void updateNoChangesCaption()
        {
            // Builds the normal caption and then appends the no-changes text. For input "Fix
            // login" the result is title - Fix login - no-changes text; with an empty input it is
            // title - no-changes text.
            string caption = GetCaption(this.CEInputString);
            string input = String.Format("{0} - {1}", caption, ChangeSetExplorerResources.NoChanges);
            CaptionSet(this, new CaptionArgs(input));
        }

        // Run the actual work of the operation which takes the ChangeSetConfigInput and returns
        // the Results Provider containing the relevant data
        private RawChangeSetDataProvider WorkerRun(ChangeSetConfigInput input, IProgressMonitor monitor)
        {
            // The 100 units are split 50 for releasing the previous input and 50 for building the
            // new provider. The release must come first, because DeallocateCE reads the
            // rawDataProvider field, which still holds the previous provider until WorkerCompleted
            // replaces it.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.InitializingExplorer, 100);
            try
            {
                DeallocateCE(new SubProgressMonitor(monitor, 50));
                return GetRawDataProvider(input, new SubProgressMonitor(monitor, 50));
            }
            finally
            {
                monitor.Done();                
            }
        }

        /// <summary>
        /// Keeps the provider the worker built, which ShowChangeSets loads once the blocking run
        /// returns. A cancelled or failed set-up keeps none (the previous input is already
        /// released), so the view stays on the initial page; a failure is reported.
        /// </summary>
        private void WorkerCompleted(ChangeSetConfigInput input, RawChangeSetDataProvider result, bool isCancelled, Exception error)
        {
            // Restores the default cursor that ShowChangeSets set to Wait before the run.
            Cursor = null;
            rawDataProvider = isCancelled || error != null ? null : result;
            if (error != null)
            {
                ExceptionHandler.HandleException(this, ChangeSetExplorerResources.ExploreChangeSets, ChangeSetExplorerResources.ProblemSettingUpCE, error);
            }
        }

        /**
         * Used to indicate that some operation is underway on the view
         * and that any other request that may cause the view to refresh shouldn't be allowed
         */
        public void ViewUnderProcessing(bool enable)
        {
            this.viewUnderProcessing = enable;
        }
        /**
         * true if its safe to switch view or refresh
         */
        public bool IsSafeToSwitchOrRefresh()
        {
            // Checked by ApplyFilter, SwitchView and SyncViewEventFired before they act.
            return !this.viewUnderProcessing;
        }

        public void SwitchView(string pageId)
        {
            if (!IsSafeToSwitchOrRefresh())
                return;

            // Only CHANGESET_VIEW has a case, so any other id does nothing. Unlike
            // SetActiveViewPage, this leaves activeViewPage and activeViewPageId unchanged. It
            // re-enables the toolbar and reloads the current provider into the change set view,
            // passing false as the second argument.
            switch (pageId)
            {
                case ChangeSetPageRegistry.CHANGESET_VIEW:
                    this.toolBarPage.EnableFilterContols();
                    this.toolBarPage.EnableMenuItems();
                    this.changeSetChangeView.LoadResults(this.rawDataProvider, false);
                    break;
            }



        }

        // exposed API to expand the view
        public void ExpandView()
        {
            changeSetChangeView.ExpandView(true);
        }
        // exposed API to collapse the view
        public void CollapseView()
        {
            changeSetChangeView.CollapseView();
        }

        private void m_SaveChangeLogMenuItem_Click(object sender, RoutedEventArgs e)
        {
            VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(this, ChangeSetExplorerResources.SaveChangeLog);
            // Saves the change log for the server-side input named by the current provider's
            // InputUUID. The menu item is enabled only while the change set page is active.
            ChangeSetExplorerUtil.SaveChangeLog(viewer, rawDataProvider.InputUUID);
        }

        private RawChangeSetDataProvider GetRawDataProvider(ChangeSetConfigInput newInputConfig, IProgressMonitor monitor)
        {
            try
            {
                // 150 units in three 50-unit parts: resolving the input UUID, getting the client,
                // and looking up the input's name.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ToolWindowTitle, 150);
                // The input UUID is set up first through GetInputIUUID; the remaining arguments
                // are copied straight from the config.
                RawChangeSetDataProvider rawDataProvider = new RawChangeSetDataProvider(newInputConfig.ComponentID, GetInputIUUID(newInputConfig, new SubProgressMonitor(monitor, 50)), newInputConfig.RepositoryURL, newInputConfig.IsInComing, newInputConfig.Mode, newInputConfig.ComponentContainerItemIdA, newInputConfig.ComponentContainerItemIdB, newInputConfig.OnlyInGroupNameA, newInputConfig.OnlyInGroupNameB, newInputConfig.ContextID, newInputConfig.ContextIDType, newInputConfig.WorkspaceStreamContextID);
                // Sets the caption text as a side effect; the CEInputString setter truncates it to
                // one line.
                CEInputString = ChangeSetExplorerUtil.GetInputName(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), rawDataProvider.InputUUID, new SubProgressMonitor(monitor, 50));
                return rawDataProvider;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static string GetInputIUUID(ChangeSetConfigInput newInputConfig, IProgressMonitor monitor)
        {
            string inputUUID = null;

            // Open and LinkedGroup both set up from the config's change set ids, and Compare uses
            // the two contexts and the component ids. Any other mode returns null without calling
            // ChangeSetExplorerUtil.
            if (newInputConfig.Mode == ChangeSetConfigInput.OpenMode.Open || newInputConfig.Mode == ChangeSetConfigInput.OpenMode.LinkedGroup)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.SettingUpCEforOpen, 50);
                inputUUID = ChangeSetExplorerUtil.SetupForOpen(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), newInputConfig.RepositoryURL, newInputConfig.ChangeSetIDs, monitor);        
            }
            else if (newInputConfig.Mode == ChangeSetConfigInput.OpenMode.Compare)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.SettingUpCEforCompare, 50);
                inputUUID = ChangeSetExplorerUtil.SetupForCompare(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), newInputConfig.ContextA, newInputConfig.ContextB, newInputConfig.ComponentID, newInputConfig.ComponentIDs, monitor);
            }
            return inputUUID;
        }

        private void DeallocateCE(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ToolWindowTitle, 100);
            try
            {
                // On the first load there is no previous provider, so the monitor is only begun
                // and finished.
                if (rawDataProvider != null)
                {
                    // deallocate the set of change sets for the last operation
                    string lastUUID = rawDataProvider.InputUUID;
                    ChangeSetExplorerUtil.DeallocateCE(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), lastUUID, new SubProgressMonitor(monitor, 50));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The setter truncates the text to one line, and the new text appears only when the
        /// caption is next built, by ShowChangeSets or updateNoChangesCaption.
        /// </summary>
        internal void updateInputString(string changeSetComment)
        {
            CEInputString = changeSetComment;
        }

    }

    /**
     * the event args wrapper to capture the input that corresponds to the current displayed changes e.g. the captiontext
     */
    public class CaptionArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only through Input.
        /// </summary>
        private String input;

        public CaptionArgs(String input)
        {
            this.input = input;
        }

        public String Input
        {
            get { return input; }
        }
    }


    /// <summary>
    /// Page ids compared by SetActiveViewPage and SwitchView; only CHANGESET_VIEW selects the
    /// change set page, and every other id falls back to the initial page.
    /// </summary>
    class ChangeSetPageRegistry
    {
        public const String INITIAL_PAGE = "com.ibm.team.filesystem.ui.changesetexplorer.initial";
        public const String CHANGESET_VIEW = "com.ibm.team.filesystem.ui.changesetexplorer.changeset";
    }
}
