/*
 * Hosts the pending-changes tree in an IDE tool window and switches between that tree and an
 * information page whose toolbar state follows the switch. Sync, scheduled-update and merge-gap
 * events can arrive on any thread, so they are queued onto the control's Dispatcher before a
 * refresh runs. Every refresh builds a PendingChangesRefreshInput over the shared treeItemRoots
 * and hands it to Refresh or to a new PendingChangesRefreshManager. The constructor subscribes to
 * the process-wide mediators, but loading preferences, the first population and further
 * subscriptions wait for the first Loaded event. Search navigation steps through searchResult
 * using currentIndexOfSearchResult, both shared with the base class.
 */
using System;
using System.Windows.Documents;
using Eclipse = com.ibm.team.filesystem.ui;
using Media = System.Windows.Media;
using Threading = System.Windows.Threading;
using Forms = System.Windows.Forms;
using Controls = System.Windows.Controls;
using Imaging = System.Windows.Media.Imaging;
using Integration = System.Windows.Forms.Integration;
using Shell = Microsoft.VisualStudio.Shell;
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.process.ui.utils;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.scm.build;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.common.events;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.filesystem.ui {
    public partial class PendingChangesControl : AbstractPendingChangesControl, INotifyPropertyChanged {

        /// <summary>
        /// Builds the context-menu entries for a selection from the set of selected item types and
        /// the selected tree items; created once in the constructor with this control as owner.
        /// </summary>
        private VisualStudioPendingChangesMenuItemManager menuItemManager;
        /// <summary>
        /// Copy-file-area path last seen by updateShowAllTargets. Null means none is known, so the
        /// next update re-reads the stored show-all-targets setting; SetInformationPage resets it
        /// to null so the setting is re-applied when the tree is shown again.
        /// </summary>
        private String currentSandbox;
        /// <summary>
        /// Guards OnPendingChangesLoaded so its one-time setup and event subscriptions run only on
        /// the first Loaded event, since WPF raises Loaded again each time the control re-enters
        /// the visual tree.
        /// </summary>
        private bool isPendingChangesViewLoaded;
        /// <summary>
        /// Parameterless signature so RefreshView can be queued through Dispatcher.BeginInvoke as a
        /// plain delegate.
        /// </summary>
        private delegate void LightWeightRefresh();
        public FilterProjectsDelegate FilterProjects
        { get; set; }
        public UnloadProjectsDelegate UnloadProjects
        { get; set; }
        public ReloadProjectsDelegate ReloadProjects
        { get; set; }
        public ShareProjectsDelegate ShareProjects
        { get; set; }
        /// <summary>
        /// Factory signature that callers assign to GetIScmFunctions to supply an IScmFunctions
        /// instance on demand.
        /// </summary>
        public delegate IScmFunctions IScmFunctionsDelegate();
        public IScmFunctionsDelegate GetIScmFunctions
        { get; set; }

        public PendingChangesControl() {
            // Must run first, because every named XAML element used below (buttons, images, the
            // tree) is created here.
            InitializeComponent();

            // Add the tree view to the base control
            PCTreeView=TreeView_PendingChanges;
            
            // Starts with no known sandbox so the first updateShowAllTargets call always reads the
            // stored setting.
            currentSandbox=null;
            this.isPendingChangesViewLoaded=false;

         helpBtnImage.Source = ProductHelpUtil.HelpIcon;
         helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            
         // Sets the refresh button's tooltip and icon from the current preference;
         // ScmPreferencesChanged calls it again when that preference changes.
         SetRefreshButtonPreference();

            // The commands provider is shared process-wide; it is replaced only when it is not
            // already the Visual Studio one, so an existing instance is kept.
            if (!(FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider is VisualStudioPendingChangesCommandsProvider))
            {
                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider = new VisualStudioPendingChangesCommandsProvider();
            }
            // Work that needs a loaded visual tree and registered preference handlers is deferred
            // to OnPendingChangesLoaded.
            AddHandler(System.Windows.Controls.Control.LoadedEvent, new System.Windows.RoutedEventHandler(OnPendingChangesLoaded));
            // The occurrence tracker gets the tree, this control's Dispatcher and the same
            // treeItemRoots list the refreshes fill.
            this.sameOccurrences=new SyncViewSameOccurrences(TreeView_PendingChanges, Dispatcher, treeItemRoots);

            menuItemManager=new VisualStudioPendingChangesMenuItemManager(this);

            // These static mediators raise events from background threads; each handler below
            // re-posts to the Dispatcher before touching the UI.
            SyncEventsMediator.DefaultInstance.SyncViewEvent+=new SyncEventsMediator.SyncViewHandler(OnSyncViewEventHandler);
            SyncEventsMediator.DefaultInstance.ScheduledUpdatesEvent+=new SyncEventsMediator.ScheduledUpdatesHandler(OnScheduledUpdatesEventHandler);
            PortsCacheEventsMediator.DefaultInstance.GapStatusChangedEvent += GapStatusChangedEvent;
            // Applies the current per-change-set limit now; ScmPreferencesChanged reapplies it
            // when the MaxChangesInChangeset preference changes.
            SetMaxChangesInChangesetFilter(ScmPreferences.Instance.MaxChangesInChangeset);

            AddCommandBindings();

            // The merge-gap context is stored on a singleton provider, so the most recently
            // constructed control becomes the one it refers to.
            MergeGapOperationContext portContext = new MergeGapOperationContext(this);
            MergeGapOperationContextProvider.Instance.Context = portContext;

            // The "ShowPortsInPC" environment variable decides whether 
            // the pending change tree contains the ports or not.
            PortsUtil.ShowMergeGapInPendingChanges = PortsUtil.IsEnvVariableSetToShowPortsInPc();
            
        }

        /// <summary>
        /// Event handler GapStatusChangedEvent of the Gap Cache Listener.
        /// </summary>
        private void GapStatusChangedEvent(object sender, EventArgs e)
        {
            // The gap cache may raise this off the UI thread, so RefreshView is queued on the
            // Dispatcher at Send priority, the highest dispatcher priority, and runs ahead of
            // other queued work.
            LightWeightRefresh refreshTreeView = RefreshView;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, refreshTreeView);
        }

        /// <summary>
        /// Hides the show-all-targets toggle and its separator when multi-flow targets are
        /// disabled. Otherwise it reacts only to a change of copy-file area: moving from sandbox A
        /// to B reads B's stored flag, sets checkbox and tooltip and applies the filter, while a
        /// repeat call for B does nothing. With no copy-file area the toggle is unchecked and
        /// currentSandbox is cleared.
        /// </summary>
        private void updateShowAllTargets() 
        {
            if (!ClientEnvironment.FeatureManager.IsMultiFlowTargetEnabled()) 
            {
                ShowAllTargets.Visibility=System.Windows.Visibility.Collapsed;
                Separator_showall.Visibility=System.Windows.Visibility.Collapsed;
            } 
            else 
            {
                // Read on each call; compared with currentSandbox to detect a sandbox switch.
                string newSandbox=com.ibm.team.filesystem.client.SyncCache.Instance.GetCopyFileArea();
                if ((newSandbox!=null)) 
                {
                    if (!newSandbox.Equals(currentSandbox)) 
                    {
                        currentSandbox=newSandbox;
                        // check if the current sandbox is in the sandbox management list (meaning it was created by this
                        // version of RTC and we persisted setting) and use that setting, otherwise, disable the filtering.
                        bool showFlowTargets=com.ibm.team.filesystem.client.SandboxHistoryManager.DefaultInstance.GetShowFlowTargetsForSandbox(newSandbox);   
                        // The tooltip names the opposite action: when all targets are shown it
                        // offers showing the current target.
                        ShowAllTargets.IsEnabled=true;
                        ShowAllTargets.IsChecked=showFlowTargets;
                        if (showFlowTargets) 
                        {
                            ShowAllTargets.ToolTip=FilesystemUIResources.ShowCurrentTargetToolTip;
                        } 
                        else 
                        {
                            ShowAllTargets.ToolTip=FilesystemUIResources.ShowAllTargetsToolTip;
                        }
                        // setPref is false because the flag was just read from the sandbox
                        // history, so writing it back is not needed.
                        SetShowAllTargetsOption(showFlowTargets, false);                     
                    }

                } 
                else 
                {
                    // Clearing the cached path makes the next non-null sandbox count as a change,
                    // even if it is the one seen before.
                    currentSandbox=null;
                    ShowAllTargets.IsChecked=false;
                    ShowAllTargets.ToolTip=FilesystemUIResources.ShowAllTargetsToolTip;
                }
            }
        }

        /// <summary>
        /// Applies the all-targets filter through the filesystem client in a blocking
        /// OperationRunner, so the filter is in place before the caller continues; when setPref is
        /// true it also stores the choice against the current copy-file area so
        /// updateShowAllTargets restores it later.
        /// </summary>
        protected void SetShowAllTargetsOption(bool showFlowTargets, bool setPref) 
        {
            // Progress is reported on the IDE status bar with an empty label.
            VsStatusbarProgressViewer viewer=new VsStatusbarProgressViewer(this, string.Empty);
            OperationRunner<Object, Object> runner=new OperationRunner<Object, Object>(viewer);
            // set the block call = true, otherwise do not see changes in targets made after Filter called.
            runner.IsBlocking=true;
            runner.Run(delegate(Object obj, IProgressMonitor monitor) 
            {
                com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.SetShowAllFlowTargetsFilter(showFlowTargets,
                    monitor);
                return null;
            }, null);
            // Only user toggles persist; restores from updateShowAllTargets pass false.
            if (setPref) 
            {
                // Set the pref for this sandbox.
                com.ibm.team.filesystem.client.SandboxHistoryManager.DefaultInstance.SetShowFlowTargetsForSandbox(
                    com.ibm.team.filesystem.client.SyncCache.Instance.GetCopyFileArea(), showFlowTargets);
            }
        }


        /// <summary>
        /// Tooltip and icon both follow RefreshSandboxAndRemoteChangesInPC: true shows the
        /// sandbox-and-remote icon, false the remote-only icon, matching what OnRefresh_Button does
        /// for each value.
        /// </summary>
        private void SetRefreshButtonPreference()
        {
            Button_Refresh.ToolTip = ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC ? FilesystemUIResources.RefreshSandboxAndRemoteToolTip :
                FilesystemUIResources.RefreshRemoteChangesToolTip;
            // Relative image paths resolved by FilesystemImageCollection.
            String path = ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC ? "images\\refresh-sandbox_co.gif" :
                "images\\refresh.gif";
            refreshButtonImage.Source = FilesystemImageCollection.GetImageSource(path);
        }

        private void helpButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.PendingChanges);
        }

        private void filterButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            FilterPendingChanges();
        }

        /// <summary>
        /// One-time setup on the first Loaded event. It shows the information page, resets search
        /// state and the show-all-targets toggle, lets the base class load, starts the initial
        /// population, then subscribes to preference and build events before setting the guard.
        /// </summary>
        private void OnPendingChangesLoaded(object sender, System.Windows.RoutedEventArgs e) {
            if(isPendingChangesViewLoaded)
                return;

            //Set Page to No Refresh
            SetInformationPage();

            // The initial page gets a back reference to this control as its parent.
            InitialPage.ParentControl=this;

            // true also resets the search box to its initial prompt text.
            ClearSearchResult(true);
            updateShowAllTargets();
            base.OnPendingChangesLoaded();

            // Fills the tree through a PendingChangesRefreshManager; the information page stays
            // until the manager reports results.
            PopulateViewInBackground();

            // Handle updates to the Preferences and Sandbox changes:
            ScmEventMediator.DefaultInstance.ScmPreferencesChanged+=new EventHandler<ScmPreferencesEventArgs>(ScmPreferencesChanged);
            // Build completion drives build-error decoration when that preference is on.
            SolutionBuildEventMediator.DefaultInstance.BuildDone+=new EventHandler<BuildEventArgs>(SolutionBuildDone);

            // Set the boolean before registering to get updates from Watcher to avoid race condition
            this.isPendingChangesViewLoaded=true;
        }

        /// <summary>
        /// Opens a load wizard for each workspace/repository pair. The key is the workspace and the
        /// value is the repository id. The set is locked while it is enumerated because other code
        /// may zenvonor.
        /// </summary>
        private void OnLocalClick(Object sender, System.Windows.RoutedEventArgs e) {
            lock (WkspRepoSet) {
                foreach (KeyValuePair<String, String> pairEntry in WkspRepoSet) {
                    // Each entry opens a load wizard for workspace Key on the repository whose id
                    // is Value, in DetectChanges mode.
                    WizardData data = new LoadWizardData(null, TeamRepositoryClient.DefaultInstance.GetTeamRepository(pairEntry.Value), pairEntry.Key, null, LoadWizardData.LoadRepoOption.DetectChanges);
                    data.Show();
                }
            }
        }

        /// <summary>
        /// Static because it needs no instance state; it only opens the IDE error list.
        /// </summary>
        private static void OnOpenErrorViewClick(Object sender, System.Windows.RoutedEventArgs e) {
            ScmUtil.OpenVsErrorListView();
        }

        /// <summary>
        /// The hyperlink's Tag carries the ITeamRepository set by
        /// ShowLoginRequiredInformationMessage; other senders or tags are ignored.
        /// </summary>
        private void OnLoginToRepositoryClick(Object sender, System.Windows.RoutedEventArgs e) {
            if (sender is Hyperlink) {
                Hyperlink link = sender as Hyperlink;
                ITeamRepository repository = link.Tag as ITeamRepository;
                if (repository != null) {
                    // Prompts for the repository's connection, identified by its URI, with this
                    // control as owner.
                    com.ibm.team.process.ui.authentication.RepositoryConnectionUtils.ValidateRepositoryConnection(this, repository.ConnectionInfo.RepositoryURI);
                }
            }
        }

        /// <summary>
        /// IsChecked is a nullable bool, so only an explicit true selects all targets; false and
        /// null both select the current target. The choice is applied and persisted for the
        /// sandbox.
        /// </summary>
        private void OnShowAllTargetsButton_Click(object sender, System.Windows.RoutedEventArgs e) 
        {
            if (ShowAllTargets.IsChecked==true) 
            {
                ShowAllTargets.ToolTip=FilesystemUIResources.ShowCurrentTargetToolTip;
                SetShowAllTargetsOption(true, true);
            } 
            else 
            {
                ShowAllTargets.ToolTip=FilesystemUIResources.ShowAllTargetsToolTip;
                SetShowAllTargetsOption(false, true);
            }
        }

        private void OnSyncViewEventHandler(object sender, SyncEventsMediator.SyncViewEventArgs e) {
            // Catch the case when the callback is from a background thread!!
            Dispatcher.BeginInvoke(Threading.DispatcherPriority.Background, new SyncEventsMediator.SyncViewHandler(OnSyncViewEventHandlerMain), sender, e);
        }

        /// <summary>
        /// Builds a refresh over the current roots that computes no new changes and carries the
        /// triggering event, so Refresh can act on that event's data.
        /// </summary>
        private void OnSyncViewEventHandlerMain(object sender, SyncEventsMediator.SyncViewEventArgs e) {
            SyncCache.LOG("PendingChangesControl.OnSyncViewEventHandlerMain - refreshing pending changes view", TRACING.INFO_LEVEL);

            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.None, true);
            input.SyncViewEvent=e;
            Refresh(input);
        }

        private void OnScheduledUpdatesEventHandler(object sender, SyncEventsMediator.ScheduledUpdatesEventArgs e) {
            // Catch the case when the callback is from a background thread!!
            Dispatcher.BeginInvoke(Threading.DispatcherPriority.Background, new SyncEventsMediator.ScheduledUpdatesHandler(OnScheduledUpdatesEventHandlerMain), sender, e);
        }

        /// <summary>
        /// The scheduled-update view is stored and the caption updated on every event; the tree
        /// itself is refreshed only when the event reports locked resources.
        /// </summary>
        private void OnScheduledUpdatesEventHandlerMain(object sender, SyncEventsMediator.ScheduledUpdatesEventArgs e) {
            SyncCache.LOG("PendingChangesControl.OnScheduledUpdatesEventHandlerMain - refreshing pending changes view", TRACING.INFO_LEVEL);

            scheduledUpdates=e.SyncView;
            UpdateCaption();

            if (e.LockedResources) {
                PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.None, true);
                input.ScheduledUpdatesEvent=e;
                Refresh(input);
            }
        }

        /// <summary>
        /// Registers the toolbar command handlers on this control. Each toolbar button gets a
        /// CommandParameter naming the toolbar as the source, and this control as CommandTarget, so
        /// the routed command starts here where the bindings live rather than at the focused
        /// element.
        /// </summary>
        private void AddCommandBindings() {
            CommandBindings.Add(new CheckInAllHandler(this).Binding);
            CommandBindings.Add(new DeliverHandler(this).Binding);
            CommandBindings.Add(new AcceptHandler(this, FilesystemOperationInVSContextManager.DefaultInstance).Binding);
            CommandBindings.Add(new ExpandChildrenHandler(this).Binding);
            CommandBindings.Add(new CollapseChildrenHandler(this).Binding);
            CommandBindings.Add(new FindLocksHandler(this).Binding);
            // The find-locks and file-search bindings get no toolbar parameter or target here.
            CommandBindings.Add(new FileSearchHandler(this).Binding);

            this.Button_CheckIn_All.CommandParameter=CheckInAllHandler.CommandSource.Toolbar;
            this.Button_Accept_All.CommandParameter=AcceptHandler.CommandSource.Toolbar;
            this.Button_Deliver_All.CommandParameter=DeliverHandler.CommandSource.Toolbar;
            this.Button_Expand_ChangeSet.CommandParameter=ExpandChildrenHandler.CommandSource.Toolbar;
            this.Button_Collapse_All.CommandParameter=CollapseChildrenHandler.CommandSource.Toolbar;

            this.Button_CheckIn_All.CommandTarget=this;
            this.Button_Accept_All.CommandTarget=this;
            this.Button_Deliver_All.CommandTarget=this;
            this.Button_Expand_ChangeSet.CommandTarget=this;
            this.Button_Collapse_All.CommandTarget=this;
        }

        /// <summary>
        /// Drops are forwarded to the shared drag-drop service tagged as coming from the pending
        /// changes view; marking the event handled stops it bubbling further.
        /// </summary>
        private void Grid_Drop(object sender, System.Windows.DragEventArgs e)
        {
            RTCDragEventArgs args = new RTCDragEventArgs(e, DragObjectSourceView.PendingChangesView);
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCDropEvent(sender, args);
            e.Handled = true;
        }

        /// <summary>
        /// Drag-over feedback is computed by the base class OnDragOver.
        /// </summary>
        private void Grid_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            OnDragOver(e);
            e.Handled = true;
        }        

        /// <summary>
        /// Right-click does not select a tree item in WPF by default, so the item under the cursor
        /// is selected and kept in contextTreeViewItem before the context menu opens.
        /// </summary>
        private void OnMouseRightButtonDown(Object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Select the current node.
            Controls.TreeViewItem selectTreeViewItem=CustomTreeView.FindParentTreeViewItem(e.OriginalSource as System.Windows.DependencyObject);
            if (selectTreeViewItem!=null) {
               selectTreeViewItem.IsSelected=true;
               contextTreeViewItem = selectTreeViewItem;
            }
        }

        /// <summary>
        /// Builds the context menu from the current selection. An empty selection or a single
        /// component node gets no menu from here. Otherwise it collects the distinct item types,
        /// the non-null wrappers and the tree items; for example a file plus a folder yields types
        /// {File, Folder} and two wrappers when both have one.
        /// </summary>
        private void OnContextMenuOpening(Object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            System.Windows.FrameworkElement element = sender as System.Windows.FrameworkElement;
            if (element == null) {
               return;
            }
            // Selection comes from the tree, which may hold several items.
            List<Object> selectedItems = TreeView_PendingChanges.GetSelectedItems();
            if (selectedItems.Count == 0) {
                return;
            }
            if (selectedItems.Count == 1) {
                PCTreeItem selectedTreeItem = selectedItems[0] as PCTreeItem;
                if (selectedTreeItem != null && selectedTreeItem.Type == PCTreeItemType.Component) {
                    return;
                }
            }

            // Items that are not PCTreeItem are skipped entirely; items without a wrapper still
            // count toward types and treeItems.
            List<Object> wrappers = new List<Object>(selectedItems.Count);
            HashSet<PCTreeItemType> types = new HashSet<PCTreeItemType>();
            List<PCTreeItem> treeItems = new List<PCTreeItem>(selectedItems.Count);
            foreach (Object item in selectedItems)
            {
                PCTreeItem selectedTreeItem = item as PCTreeItem;
                if (selectedTreeItem != null)
                {
                    types.Add(selectedTreeItem.Type);
                    if (selectedTreeItem.Wrapper != null)
                    {
                        wrappers.Add(selectedTreeItem.Wrapper);
                    }
                    treeItems.Add(selectedTreeItem);
                }
            }

            ContributedMenuItem[] contributedMenuItems = this.GetContributedMenu(element, types, treeItems);

            System.Windows.Controls.ContextMenu menu = element.ContextMenu;
            // With no menu on the element WPF would not open one, so a new menu is attached and
            // opened here and the event marked handled so the default opening does not run as
            // well.
            if (menu == null)
            {
               e.Handled = true;
               menu = new System.Windows.Controls.ContextMenu();
               element.ContextMenu = menu;
               element.ContextMenu.IsOpen = true;
            }
            // Fills the menu with the contributed entries for a selection built from this control
            // and the collected wrappers.
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(this, wrappers), contributedMenuItems, menu);

            // Marking the event handled cancels the opening, so an empty menu is never shown.
            if (menu.Items == null || menu.Items.Count == 0)
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Delegates to the menu item manager; a null list from it becomes a null array, not an
        /// empty one.
        /// </summary>
        public override ContributedMenuItem[] GetContributedMenu(System.Windows.FrameworkElement element, HashSet<PCTreeItemType> types, List<PCTreeItem> selectedTreeItems)
        {
            List<ContributedMenuItem> contributedMenuItems = menuItemManager.GetMenuItems(types, selectedTreeItems);
            if (contributedMenuItems != null)
            {
                return contributedMenuItems.ToArray();
            }
            return null;
        }

        /// <summary>
        /// The same preference that chose the button's icon decides which refresh runs.
        /// </summary>
        private void OnRefresh_Button(object sender, System.Windows.RoutedEventArgs e) {
            if (ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC) 
            {
                RefreshLocalAndRemoteChanges();
            }
            else 
            {
                RefreshRemoteChanges();
            }            
        }

        /// <summary>
        /// Each refresh menu item must hold a ComputeChanges value in CommandParameter; the
        /// local-only case goes through its command handler instead of a refresh manager, and any
        /// other value does nothing.
        /// </summary>
        private void OnRefresh_MenuItem(object sender, System.Windows.RoutedEventArgs e) {
            Controls.MenuItem menu = sender as Controls.MenuItem;
            if (menu != null) {
                ComputeChanges computeChanges = (ComputeChanges)menu.CommandParameter;
                switch (computeChanges) {
                    case ComputeChanges.RemoteOnly:
                        RefreshRemoteChanges();
                        break;
                    case ComputeChanges.LocalAndRemote:
                        RefreshLocalAndRemoteChanges();
                        break;
                    case ComputeChanges.LocalOnly:
                        RefreshLocalChangesHandler refreshLocalChangesHandler = new RefreshLocalChangesHandler(this);
                        refreshLocalChangesHandler.ExecuteCommandExplicitly(sender);
                        break;
                    default:
                        break;
                }
            }
        }
        
        /// <summary>
        /// The four refresh methods differ only in the inputs they pass: this one uses None with
        /// true, remote uses RemoteOnly with false, local-and-remote uses LocalAndRemote with
        /// false, and RefreshView uses None with false. Each builds a fresh manager over the shared
        /// treeItemRoots.
        /// </summary>
        private void PopulateViewInBackground() {

            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput refreshInput = new PendingChangesRefreshInput(this.treeItemRoots,ComputeChanges.None, true); 
            refreshManager.Update(refreshInput);
        }
             
        private void RefreshRemoteChanges() {

            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput refreshInput = new PendingChangesRefreshInput(this.treeItemRoots, ComputeChanges.RemoteOnly,false); 
            refreshManager.Update(refreshInput);
        }
        
        private void RefreshLocalAndRemoteChanges() {

            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput refreshInput = new PendingChangesRefreshInput(this.treeItemRoots, ComputeChanges.LocalAndRemote,false); 
            refreshManager.Update(refreshInput);
        }

        public override void RefreshView() 
        {
            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput refreshInput = new PendingChangesRefreshInput(this.treeItemRoots, ComputeChanges.None, false); 
            refreshManager.Update(refreshInput);
        }

        /// <summary>
        /// Explains an empty view. After switching to the information page: with no open solution
        /// nothing more is shown; with no sandbox the not-shared hint appears. Otherwise the
        /// solution's properties are fetched; an unshared result gets the not-shared hint, a shared
        /// one whose repository is found but not READY gets a login link, and a found, ready
        /// repository or one not found leaves the page without a message.
        /// </summary>
        public override void InformUserNoItemsToShowForSandbox(string sandbox)
        {
            SetInformationPage();
            String solutionPath = ScmUtil.GetSolutionFile();
            if(!String.IsNullOrEmpty(solutionPath))
            {
                //Solution opened - Check for shared
                if(String.IsNullOrEmpty(sandbox))
                {
                    ShowInformationMessage(FilesystemUIResources.PendingChangesViewHintNotShared);
                    return;
                }
                VsStatusbarProgressViewer progView=new VsStatusbarProgressViewer(this, FilesystemUIResources.FetchingRepositories);
                ResourcePropertiesDTO propertiesDTO=null;
                OperationRunner<Object, Object> runner=new OperationRunner<Object, Object>(progView);
                runner.IsBlocking=true;
                // Blocking, so propertiesDTO is assigned before the checks below read it.
                runner.Run(delegate(Object obj, IProgressMonitor monitor) {
                    propertiesDTO=FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, solutionPath, monitor);
                    return null;
                }, null);
                // Ends the status-bar progress shown during the fetch.
                progView.Finish(false);

                if (propertiesDTO!=null && propertiesDTO.Shared && propertiesDTO.Share!=null) 
                {
                    //Is shared check is user logged In
                    ITeamRepository repository=TeamPlatform.GetTeamRepositoryClient().GetTeamRepositoryById(propertiesDTO.Share.RepositoryId);
                    if ((repository!=null) && repository.State != TeamRepositoryState.READY)
                    {
                        ShowLoginRequiredInformationMessage(repository);
                        return;
                    }                      
                }
                else
                {
                    ShowInformationMessage(FilesystemUIResources.PendingChangesViewHintNotShared);
                    return;
                }               
            }
        }

        /// <summary>
        /// Hides the tree, shows the initial page and disables the toolbar. Clearing currentSandbox
        /// makes the next updateShowAllTargets re-read the sandbox setting. Any message is removed,
        /// so callers show a new one afterwards.
        /// </summary>
        internal void SetInformationPage()
        {
            TreeView_PendingChanges.Visibility = System.Windows.Visibility.Collapsed;
            InitialPage.Visibility = System.Windows.Visibility.Visible;
            SetToolbarItems(false);
            currentSandbox = null;
            HideInformationMessage();
        }

        /// <summary>
        /// Reverse of SetInformationPage: shows the tree, enables the toolbar and removes any
        /// message.
        /// </summary>
        internal void ShowPendingChangesTreeView()
        {
            InitialPage.Visibility = System.Windows.Visibility.Collapsed;
            TreeView_PendingChanges.Visibility = System.Windows.Visibility.Visible;
            SetToolbarItems(true);
            HideInformationMessage();

        }

        /// <summary>
        /// Enables or disables every toolbar control together. Disabling also unchecks the
        /// show-all-targets toggle and resets its tooltip, and the toggle icon switches between
        /// enabled and disabled images.
        /// </summary>
        private void SetToolbarItems(bool flag)
        {
            Button_Refresh.IsEnabled = flag;
            Refresh_Menu.IsEnabled = flag;
            Button_CheckIn_All.IsEnabled = flag;
            Button_Accept_All.IsEnabled = flag;
            Button_Deliver_All.IsEnabled = flag;
            Button_Expand_ChangeSet.IsEnabled = flag;
            Button_Collapse_All.IsEnabled = flag;
            Button_FindLocks.IsEnabled = flag;
            Filter_Menu.IsEnabled = flag;
            Search_TextBox.IsEnabled = flag;
            Button_Search.IsEnabled = flag;

            filterButton.IsEnabled = flag;
            ShowAllTargets.IsEnabled = flag;
            if (!flag)
            {
                ShowAllTargets.IsChecked = false;
                ShowAllTargets.ToolTip = FilesystemUIResources.ShowAllTargetsToolTip;
            }

            this.FilterButtonImage = FilesystemImageCollection.FILTER_BUTTON_ENABLED;
            showallBtnImage.Source = flag ? FilesystemImageCollection.GetImageSource("images\\showAllTargets_enabled.gif") :
                FilesystemImageCollection.GetImageSource("images\\showAllTargets_disabled.gif");           
        }

        /// <summary>
        /// Replaces any previous message with plain text and makes the message area visible.
        /// </summary>
        public void ShowInformationMessage(String message)
        {
            TextBlock_InformationMessage.Inlines.Clear();
            InformationMessage.Visibility = System.Windows.Visibility.Visible;
            System.Windows.Documents.Run infoPart1 = new System.Windows.Documents.Run(message);
            TextBlock_InformationMessage.Inlines.Add(infoPart1);
        }

        /// <summary>
        /// Replaces any previous message with a single hyperlink; the tag is stored on the link so
        /// the click handler can read what it refers to.
        /// </summary>
        private void ShowInformationMessageAsLink(String message, String tooltip, System.Windows.RoutedEventHandler clickHandler, Object tag)
        {
            TextBlock_InformationMessage.Inlines.Clear();
            InformationMessage.Visibility = System.Windows.Visibility.Visible;

            System.Windows.Documents.Run part1 = new System.Windows.Documents.Run(message);
            System.Windows.Documents.Hyperlink link = new System.Windows.Documents.Hyperlink(part1);
            link.Click += clickHandler;
            link.Tag = tag;
            link.ToolTip = tooltip;

            TextBlock_InformationMessage.Inlines.Add(link);
        }

        /// <summary>
        /// The message is formatted with the repository URI, and the repository travels as the
        /// link's Tag to OnLoginToRepositoryClick.
        /// </summary>
        private void ShowLoginRequiredInformationMessage(ITeamRepository repository)
        {
            string message = String.Format(FilesystemUIResources.PendingChangesViewHintNotLoggedIn, repository.ConnectionInfo.RepositoryURI);
            ShowInformationMessageAsLink(message, null, OnLoginToRepositoryClick, repository);
        }

        /// <summary>
        /// Shows a build-errors hint whose link opens the error list; no tag is needed.
        /// </summary>
        internal void ShowBuildErrorInformationMessage()
        {
            ShowInformationMessageAsLink(FilesystemUIResources.PendingChangesControlHintBuildErrors,
                FilesystemUIResources.OpenErrorListViewToolTip, OnOpenErrorViewClick, null);
        }

        /// <summary>
        /// Out-of-sync message: plain text, a space, then a link whose click runs OnLocalClick to
        /// open load wizards for each entry in WkspRepoSet.
        /// </summary>
        public override void ShowInformationMessage()
        {
            TextBlock_InformationMessage.Inlines.Clear();
            InformationMessage.Visibility=System.Windows.Visibility.Visible;

            System.Windows.Documents.Run localPartOne = new System.Windows.Documents.Run(FilesystemUIResources.ReloadOutOfSyncInfo1+" ");
            System.Windows.Documents.Run localPartTwo = new System.Windows.Documents.Run(FilesystemUIResources.ReloadOutOfSyncInfo2);
            System.Windows.Documents.Hyperlink localPartLink = new System.Windows.Documents.Hyperlink(localPartTwo);
            localPartLink.Click += OnLocalClick;

            TextBlock_InformationMessage.Inlines.Add(localPartOne);
            TextBlock_InformationMessage.Inlines.Add(localPartLink);
        }

        /// <summary>
        /// Hides the area and clears its inlines so no stale handlers or text remain.
        /// </summary>
        internal void HideInformationMessage()
        {
            InformationMessage.Visibility=System.Windows.Visibility.Collapsed;
            TextBlock_InformationMessage.Inlines.Clear();
        }

        /// <summary>
        /// Shows the tree and updates the show-all-targets toggle. Build errors are decorated only
        /// when the preference is on and WkspRepoSet is null or empty.
        /// </summary>
        public override void ShowPendingChanges()
        { 
            ShowPendingChangesTreeView();

            updateShowAllTargets();
            if (WkspRepoSet==null || WkspRepoSet.Count == 0)
            {
                if (ScmPreferences.Instance.DecoratePCWithBuildErrors) 
                {
                    DecorateBuildErrors();
                }
            }
        }
       
        /// <summary>
        /// Work item links open by URL alone; the source element is not used.
        /// </summary>
        protected override void HandleWorkItemUrl(System.Windows.DependencyObject w, String URL) {
            OpenArtifactUtil.OpenArtifact(null, URL);
        }
        
        /// <summary>
        /// Only F2 and Return are handled, and only with a PCTreeItem selected. F2 starts in-place
        /// editing on folders, files and incoming files. Return opens the compare editor for the
        /// listed file-change and incoming-conflict types, and only when the item wraps a
        /// FileItemWrapper.
        /// </summary>
        private void OnKeyDown(System.Object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key != System.Windows.Input.Key.F2 && e.Key != System.Windows.Input.Key.Return)
                return;

            PCTreeItem selectedNode=TreeView_PendingChanges.SelectedItem as PCTreeItem;
            if (selectedNode==null)
                return;

            if (e.Key == System.Windows.Input.Key.F2) {
                if (selectedNode.Type!=PCTreeItemType.Folder && 
                    selectedNode.Type!=PCTreeItemType.File &&
                    selectedNode.Type != PCTreeItemType.IncomingFile) {
                   return;
                }
                // Select the current node.
                Controls.TreeViewItem selectTreeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as System.Windows.DependencyObject);
                this.EditNode(selectTreeViewItem);
                e.Handled = true;
                return;
            }
            if (e.Key == System.Windows.Input.Key.Return) {                
                if (selectedNode.Type != PCTreeItemType.FileChange && selectedNode.Type != PCTreeItemType.IncomingFileTextConflict && selectedNode.Type != PCTreeItemType.IncomingFileMove && selectedNode.Type != PCTreeItemType.IncomingNameConflictRenameRenameFile && selectedNode.Type != PCTreeItemType.IncomingNameConflictRenameUpdateFile && selectedNode.Type != PCTreeItemType.IncomingFileChange && selectedNode.Type != PCTreeItemType.IncomingNameConflictUpdateUpdateFile) {
                   return;
                }
                if (!(selectedNode.Wrapper is FileItemWrapper)) {
                    return;
                }
                OpenInCompareEditorHandler openInCompareHandler = new OpenInCompareEditorHandler(this);
                openInCompareHandler.ExecuteCommandExplicitly(selectedNode);
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Recurses to the root first, then expands on the way back, so ancestors open top-down.
        /// For root → A → B → node, root, A and B are expanded in that order; a node without a
        /// parent needs nothing.
        /// </summary>
        public void ExpandUpToNode(PCTreeItem node) {
            if (node.Parent == null) {
                return;
            }
            PCTreeItem parent = node.Parent;
            this.ExpandUpToNode(parent);
            if (!parent.Expanded) {
                parent.Expanded = true;
            }
        }

        /// <summary>
        /// Filters the tree's selection to PCTreeItem entries; the returned list is new on every
        /// call.
        /// </summary>
        public override List<PCTreeItem> GetSelectedItems() {
            List<PCTreeItem> items = new List<PCTreeItem>();
            foreach(Object item in TreeView_PendingChanges.GetSelectedItems()) {
                PCTreeItem pcitem = item as PCTreeItem;
                if(pcitem != null) {
                    items.Add(pcitem);
                }
            }        
            return items;
        }

        /// <summary>
        /// Collects the entries of ViewDataContext except component nodes.
        /// </summary>
        public override List<PCTreeItem> GetVisibleNodes() {
            List<PCTreeItem> visibleNodes = new List<PCTreeItem>();
            foreach(object item in this.ViewDataContext) {
                PCTreeItem treeItem = item as PCTreeItem;
                if(treeItem.Type != PCTreeItemType.Component) {
                visibleNodes.Add(treeItem);
                }
            }
            return visibleNodes;
        }

        #region Filter, Search and Find methods

        /// <summary>
        /// These four handlers forward the filter menu clicks to the base class methods of the same
        /// name.
        /// </summary>
        private void FullViewSelected(object sender, System.Windows.RoutedEventArgs e) {
            FullViewSelected();
        }
        private void ShowOutgoingSelected(object sender, System.Windows.RoutedEventArgs e) {
            ShowOutgoingSelected();
        }
        private void ShowIncomingSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowIncomingSelected();
        }

        private void ShowSuspendedSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowSuspendedSelected();
        }

        /// <summary>
        /// Reads the live text of the search box.
        /// </summary>
        public override String GetSearchText() {
            return Search_TextBox.Text;
        }
                
        /// <summary>
        /// Moves to the next match. With one match the button is just disabled. Otherwise the index
        /// advances, the match is selected, its ancestors expanded and its container scrolled into
        /// view. With three matches the index goes 0 → 1 → 2, and at 2 Count equals index plus one,
        /// so Next is disabled.
        /// </summary>
        private void OnFindNext_Button(object sender, System.Windows.RoutedEventArgs e) {
            if (this.searchResult == null) {
                return;
            }

            if (this.searchResult.Count == 1) {
                Button_Find_Next.IsEnabled = false;
                e.Handled = true;
                return;
            }

            searchResult[++currentIndexOfSearchResult].Selected = true;
            ExpandUpToNode(searchResult[currentIndexOfSearchResult]);
            // The container can be null when the item has no generated tree item yet, so scrolling
            // is skipped then.
            Controls.TreeViewItem treeViewItem = CustomTreeView.ContainerFromItem(TreeView_PendingChanges, searchResult[currentIndexOfSearchResult]);
            if (treeViewItem != null) {
                treeViewItem.BringIntoView();
            }
            // After any forward move a previous match exists.
            Button_Find_Prev.IsEnabled = true;

            if (searchResult.Count == currentIndexOfSearchResult + 1  ) {
                Button_Find_Next.IsEnabled = false;
            } 

            e.Handled = true;
        }

        /// <summary>
        /// Mirror of OnFindNext_Button: steps back one match, shows it, re-enables Next and
        /// disables Prev at index 0.
        /// </summary>
        private void OnFindPrev_Button(object sender, System.Windows.RoutedEventArgs e) {

            if (this.searchResult == null)
            {
                return;
            }
            
            searchResult[--currentIndexOfSearchResult].Selected = true;
            ExpandUpToNode(searchResult[currentIndexOfSearchResult]);
            Controls.TreeViewItem treeViewItem = CustomTreeView.ContainerFromItem(TreeView_PendingChanges, searchResult[currentIndexOfSearchResult]);
            if (treeViewItem != null)
            {
                treeViewItem.BringIntoView();
            }

            Button_Find_Next.IsEnabled = true;
            if (currentIndexOfSearchResult == 0)
            {
                Button_Find_Prev.IsEnabled = false;
            } 
                  
            e.Handled = true;
        }

        /// <summary>
        /// Resets search state: no results, index -1 and both navigation buttons disabled with
        /// default tooltips. Any selected items are unselected, and the search text is reset only
        /// when clearSearchText is true.
        /// </summary>
        protected override void ClearSearchResult(bool clearSearchText) {
            searchResult = null;
            currentIndexOfSearchResult = -1;
            if (clearSearchText) {
                SearchInputText = PendingChangesConstants.SearchFiles_TextBox_InitialInput;
            }
            Button_Find_Next.ToolTip = FilesystemUIResources.SearchFiles_GoToNext;
            Button_Find_Prev.ToolTip = FilesystemUIResources.SearchFiles_GoToPrevious;

            Button_Find_Next.IsEnabled = false;
            Button_Find_Prev.IsEnabled = false;

            List<PCTreeItem> selectednodes = this.GetSelectedItems();
            foreach(PCTreeItem item in selectednodes) {
              item.Selected=false;
            }

        }

        /// <summary>
        /// Stores the result list and, when it is non-empty, selects and reveals the first match at
        /// index 0. Next is enabled with tooltips naming the search text only for two or more
        /// matches; a single match leaves both buttons as ClearSearchResult set them.
        /// </summary>
        protected override void LoadSearchResult(String searchText, List<PCTreeItem> result) {

            searchResult = result;
            if (result != null && result.Count > 0) {
                currentIndexOfSearchResult = 0;
                result[0].Selected = true;

                ExpandUpToNode(result[0]);
                Controls.TreeViewItem treeViewItem = CustomTreeView.ContainerFromItem(TreeView_PendingChanges, result[0]);
                if (treeViewItem != null) {
                    treeViewItem.BringIntoView();
                }
            
                if (result.Count > 1) {
                    Button_Find_Next.IsEnabled = true;
                    Button_Find_Next.ToolTip = String.Format(FilesystemUIResources.SearchFiles_GoToNextOccurenceOf, searchText);
                    Button_Find_Prev.ToolTip = String.Format(FilesystemUIResources.SearchFiles_GoToPreviousOccurenceOf, searchText);
                }
            }
        }
        #endregion 

        #region Build Error Decoration

        /// <summary>
        /// Decoration runs after each solution build while the preference is on.
        /// </summary>
        private void SolutionBuildDone(object sender, BuildEventArgs e) {
            if (ScmPreferences.Instance.DecoratePCWithBuildErrors) {
                DecorateBuildErrors();
            }
        }

        /// <summary>
        /// Nothing to decorate while the tree has no roots. Otherwise file paths with build errors
        /// are taken from the build output and applied across treeItemRoots.
        /// </summary>
        public void DecorateBuildErrors()
        {
            if (treeItemRoots.Count == 0)
            {
                return;
            }
            DecorateBuildErrors DecorateBuildErrors = new DecorateBuildErrors(this, SolutionBuildOutputUtil.GetFilePathsWithErrors(10), treeItemRoots);
            DecorateBuildErrors.Deorate();
        }

        /// <summary>
        /// Same guard as DecorateBuildErrors; a null path list is passed because clearing only
        /// needs the roots.
        /// </summary>
        public void ClearBuildErrors() {
            if (treeItemRoots.Count == 0) {
                return;
            }        
            DecorateBuildErrors DecorateBuildErrors = new DecorateBuildErrors(this, null, treeItemRoots);
            DecorateBuildErrors.Clear();
        }

        #endregion
        
        #region ScmPreferences handler

        /// <summary>
        /// Dispatches on the preference that changed: build-error decoration toggles on or off, the
        /// detail, UUID and date display options rebuild the tree view, the refresh option updates
        /// the refresh button, and the change-set limit reapplies the filter. Other preferences are
        /// ignored.
        /// </summary>
        private void ScmPreferencesChanged(Object sender, ScmPreferencesEventArgs e)
        {
           if (e.PreferenceType == ScmPreferenceType.DecoratePCWithBuildErrors) {
               if (e.Value) {
                  DecorateBuildErrors();
               } 
               else {
                  ClearBuildErrors();
               }
           }
           else if(e.PreferenceType == ScmPreferenceType.ShowDetailsInPC || e.PreferenceType == ScmPreferenceType.IsUuidShownInPC || e.PreferenceType == ScmPreferenceType.ShowDateInPC) {
               RefreshView();
           }
           else if(e.PreferenceType == ScmPreferenceType.RefreshSandboxAndRemoteChangesInPC) {
               SetRefreshButtonPreference();
           }
           else if (e.PreferenceType == ScmPreferenceType.MaxChangesInChangeset) {
               this.SetMaxChangesInChangesetFilter(ScmPreferences.Instance.MaxChangesInChangeset);
           }
        }

        #endregion

        /// <summary>
        /// Binds the tree to the base class's ViewDataContext.
        /// </summary>
        public override void SetDataContext(PCTreeItem dataContext)
        {
            TreeView_PendingChanges.DataContext=ViewDataContext;
        }

        /// <summary>
        /// Moving the mouse over the control gives the tree keyboard focus, so F2 and Return reach
        /// OnKeyDown; the visibility check skips it while the information page is shown.
        /// </summary>
        private void FocusTree(System.Object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.TreeView_PendingChanges != null && this.TreeView_PendingChanges.IsVisible)
            {
                this.TreeView_PendingChanges.Focus();
            }
            
        }

    }
}
