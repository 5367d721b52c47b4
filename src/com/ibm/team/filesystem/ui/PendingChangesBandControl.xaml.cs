/*
 * Hosts the pending-changes tree as a band control that shows an initial page until the tree has
 * content, then swaps to the tree and enables the toolbar. The constructor wires up the tree, help
 * button, show-all-targets toggle, sync-event subscriptions and command bindings. The Loaded
 * handler resets to the initial page, clears search, initializes filters and starts a background
 * population through PendingChangesRefreshManager. Sync-view and scheduled-update events are
 * posted to the dispatcher before Refresh runs. When a sandbox has nothing to show, its top-level
 * folders are inspected to report either that nothing is shared or that a repository needs a
 * login. Cleanup must be called to detach the handlers held by the static mediators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Image = System.Windows.Controls.Image;
using TextBox = System.Windows.Controls.TextBox;
using Label = System.Windows.Controls.Label;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Interaction logic for PendingChangesBandControl.xaml
    /// </summary>
    public partial class PendingChangesBandControl : AbstractPendingChangesControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Builds the contributed context-menu entries from the types and items of the current
        /// selection; created once in the constructor and queried on every OnContextMenuOpening.
        /// </summary>
        private WinExplorerPendingChangesMenuItemManager menuItemManager;

        /// <summary>
        /// The initial page displayed when the Pending Changes View is not showing 
        /// the pending change tree of given flows.
        /// </summary>
        private AbstractPendingChangesInitialPage InitialPage { get; set; }

        /// <summary>
        /// The help provider for the Pending Change Band Control.
        /// </summary>
        private IPendingChangesHelpProvider HelpProvider { get; set; }
        
        /// <summary>
        /// The sandbox associated with the Show all Targets setting.
        /// </summary>
        public String currentSandbox { get; set; }

        /// <summary>
        /// Creating the pending changes band control.
        /// </summary>
        public PendingChangesBandControl() : this(new AbstractPendingChangesInitialPage()) { }
        
        /// <summary>
        /// Creating a fixed size (canExpand is false) or expandable
        /// (canExpand is true) pending change band control.
        /// </summary>
        /// <param name="canExpand"></param>
        public PendingChangesBandControl(Boolean canExpand)
            : this(canExpand, new AbstractPendingChangesInitialPage()) { }
        
        /// <summary>
        /// Creating the pending changes band control.
        /// </summary>
        /// <param name="initialPage"></param>
        public PendingChangesBandControl(AbstractPendingChangesInitialPage initialPage) :
            this(false, initialPage) { }

        /// <summary>
        /// Creating a pending change band control.
        /// </summary>
        /// <param name="canExpand"></param>
        /// <param name="initialPage"></param>
        public PendingChangesBandControl(Boolean canExpand, AbstractPendingChangesInitialPage initialPage)
        {
            // Must run first, because every named element used below (the tree, the buttons,
            // ShowAllTargets, the caption) is created by the XAML load and is null until then.
            InitializeComponent();

            // In expandable mode a minimum of 300 is kept, and a NaN height is WPF's Auto, so the
            // control sizes to its container instead of the fixed XAML height.
            if (canExpand == true)
            {
                this.MinHeight = 300;
                this.Height = double.NaN;
            }

            // Exposes the XAML tree through PCTreeView so that code working through that property
            // operates on this tree.
            this.PCTreeView = this.TreeView_PendingChanges;
            ButtonImage_Help.Source = com.ibm.team.foundation.ui.util.ProductHelpUtil.HelpIcon;
            Button_Help.ToolTip = com.ibm.team.foundation.ui.util.ProductHelpUtil.HelpToolTip;
            // Cleared before updateShowAllTargets so that its comparison treats whatever sandbox
            // is current as new and applies that sandbox's stored show-all setting.
            currentSandbox = null;
            updateShowAllTargets();
            SetInitialPage(initialPage);
            // The initial page, the search reset and the first population are deferred to Loaded
            // rather than done here; see OnPendingChangesLoaded.
            this.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(this.OnPendingChangesLoaded));
            // Shares the same treeItemRoots collection and dispatcher as the tree, so it sees the
            // nodes that refreshes put into that collection.
            sameOccurrences = new SyncViewSameOccurrences(TreeView_PendingChanges, this.Dispatcher, treeItemRoots);

            menuItemManager = new WinExplorerPendingChangesMenuItemManager(this);
            // Starts with the sync-view description as the caption; UpdateCaption later replaces
            // it when scheduled updates are reported.
            TextBlock_CaptionMessage.Text = SyncCache.Instance.GetSyncViewDescription();

            // The handlers are attached to DefaultInstance mediators, which keep references to
            // this control until Cleanup calls RemoveSubscriptions.
            SetupSubscriptions();

            AddCommandBindings();
        }

        /// <summary>
        /// Detaches the mediator handlers before the base cleanup, so no sync or preference event
        /// can trigger a refresh on a control that is being torn down.
        /// </summary>
        public override void Cleanup()
        {
            RemoveSubscriptions();
            base.Cleanup();
        }

        private void SetupSubscriptions()
        {
            // Register for changes in the SyncView
            SyncEventsMediator.DefaultInstance.SyncViewEvent += OnSyncViewEventHandler;
            // Register for changes in the scheduled updates
            SyncEventsMediator.DefaultInstance.ScheduledUpdatesEvent += OnScheduledUpdatesEventHandler;
        }

        private void RemoveSubscriptions()
        {
            // Unregister SyncView changes
            SyncEventsMediator.DefaultInstance.SyncViewEvent -= OnSyncViewEventHandler;
            // Unregister scheduled updates
            SyncEventsMediator.DefaultInstance.ScheduledUpdatesEvent -= OnScheduledUpdatesEventHandler;

            // The preference handler is attached in OnPendingChangesLoaded, not in
            // SetupSubscriptions, but is removed here so that Cleanup detaches every handler;
            // removing a delegate that was never added is a no-op.
            com.ibm.team.scm.common.events.ScmEventMediator.DefaultInstance.ScmPreferencesChanged -= ScmPreferencesChanged;
        }

        /// <summary>
        /// A null page is stored, but the content host keeps whatever it showed before;
        /// ShowInitialPage and ShowPendingChanges then skip the page because of their null checks.
        /// </summary>
        public void SetInitialPage(AbstractPendingChangesInitialPage initialPage)
        {
            this.InitialPage = initialPage;
            if (InitialPage != null)
            {
                InitialPage.Padding = new System.Windows.Thickness(5);
                InitialPage_Content.Content = InitialPage;
            }
        }

        public void SetHelpProvider(IPendingChangesHelpProvider helpProvider)
        {
            HelpProvider = helpProvider;
        }

        /// <summary>
        /// Each handler supplies its own CommandBinding on this control; the toolbar buttons get
        /// CommandSource.Toolbar as their parameter so a handler can tell a toolbar invocation from
        /// other sources such as menus.
        /// </summary>
        private void AddCommandBindings()
        {
            this.CommandBindings.Add((new CheckInAllHandler(this)).Binding);
            this.CommandBindings.Add((new DeliverHandler(this)).Binding);
            this.CommandBindings.Add((new AcceptHandler(this, FilesystemOperationContextManager.DefaultInstance)).Binding);
            this.CommandBindings.Add((new ExpandChildrenHandler(this)).Binding);
            this.CommandBindings.Add((new CollapseChildrenHandler(this)).Binding);
            this.CommandBindings.Add((new FileSearchHandler(this)).Binding);

            Button_CheckIn_All.CommandParameter = CheckInAllHandler.CommandSource.Toolbar;
            Button_Accept_All.CommandParameter = AcceptHandler.CommandSource.Toolbar;
            Button_Deliver_All.CommandParameter = DeliverHandler.CommandSource.Toolbar;
            Button_Expand_ChangeSet.CommandParameter = ExpandChildrenHandler.CommandSource.Toolbar;
            Button_Collapse_All.CommandParameter = CollapseChildrenHandler.CommandSource.Toolbar;
        }

        /// <summary>
        /// Collapses the tree, shows the page, disables every toolbar control and clears
        /// currentSandbox, so the next ShowPendingChanges re-reads and re-applies the stored
        /// show-all setting for the sandbox.
        /// </summary>
        internal void ShowInitialPage()
        {
            TreeView_PendingChanges.Visibility = Visibility.Collapsed;

            if (InitialPage != null)
            {
                InitialPage.Visibility = Visibility.Visible;
            }

            SetToolbarItems(false);
            currentSandbox = null;
            HideInformationMessage();
        }

        /// <summary>
        /// Hides the toggle and its separator when multi-flow targets are off; otherwise it syncs
        /// the toggle with the stored per-sandbox setting only when the sandbox differs from
        /// currentSandbox.
        /// </summary>
        private void updateShowAllTargets()
        {
            if (!ClientEnvironment.FeatureManager.IsMultiFlowTargetEnabled())
            {
                ShowAllTargets.Visibility = Visibility.Collapsed;
                Separator_showall.Visibility = Visibility.Collapsed;
                return;
            }

            // The sandbox is read from the sync cache each time; null means there is no current
            // sandbox.
            String sandbox = SyncCache.Instance.GetCopyFileArea();

            if (sandbox != null)
            {
                // Example: after ShowInitialPage sets currentSandbox to null, sandbox "A" compares
                // unequal, so A's stored setting is applied; a second call with "A" does nothing,
                // which keeps a toggle the user has just clicked from being overwritten.
                if (!sandbox.Equals(currentSandbox))
                {
                    currentSandbox = sandbox;

                    // The checked state is kept per sandbox in the sandbox history, written by
                    // SetShowAllTargetsOption when setPref is true.
                    bool focusState = SandboxHistoryManager.DefaultInstance.GetShowFlowTargetsForSandbox(sandbox);

                    ShowAllTargets.IsEnabled = true;
                    ShowAllTargets.IsChecked = focusState;

                    // The tooltip names the action the next click performs: when all targets are
                    // shown it offers to show the current target, and vice versa.
                    if (focusState)
                    {
                        ShowAllTargets.ToolTip = PendingChangesBandResources.ShowCurrentTargetToolTip;
                    }
                    else
                    {
                       ShowAllTargets.ToolTip = PendingChangesBandResources.ShowAllTargetsToolTip;
                    }
                   
                    // setPref is false because the value has just been read from the sandbox
                    // history, so writing it back would change nothing; only the filesystem filter
                    // is applied.
                    SetShowAllTargetsOption(focusState, false);
                }
            }
            else
            {
                // With no sandbox the toggle is unchecked and its tooltip reset, but its IsEnabled
                // state is left as it was.
                currentSandbox = null;
                ShowAllTargets.IsChecked = false;
                ShowAllTargets.ToolTip = PendingChangesBandResources.ShowAllTargetsToolTip;
            }
        }

        /// <summary>
        /// Applies the show-all-flow-targets filter through FilesystemClient inside an
        /// OperationRunner that reports to a status viewer, then, if setPref is true, stores the
        /// choice under the sandbox that the sync cache returns at that moment rather than under
        /// currentSandbox.
        /// </summary>
        protected void SetShowAllTargetsOption(bool showFlowTargets, bool setPref)
        {
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher, "");
            OperationRunner<object, object> runner = new OperationRunner<object, object>(viewer);
            runner.IsBlocking = true;
            runner.Run((obj, monitor) =>
                {
                    // The operation has to return a value of type object; null is returned because
                    // nothing is needed from it.
                    FilesystemClient.DefaultInstance.SetShowAllFlowTargetsFilter(showFlowTargets, monitor);
                    return null;
                }, null, null);

            if (setPref)
            {
                SandboxHistoryManager.DefaultInstance.SetShowFlowTargetsForSandbox(SyncCache.Instance.GetCopyFileArea(), showFlowTargets);
            }
        }

        /// <summary>
        /// Order matters: the initial page is shown and the toolbar disabled first, search state is
        /// cleared, the base handler and filters run, and only then is population started, which
        /// eventually calls ShowPendingChanges to swap the tree in.
        /// </summary>
        private void OnPendingChangesLoaded(object sender, RoutedEventArgs e)
        {
            ShowInitialPage();
            ClearSearchResult(true);
            base.OnPendingChangesLoaded();

            InitializeFilters();

            PopulateViewInBackground();

            // Loaded can fire more than once, for example when the band is re-parented, so any
            // earlier subscription is removed before the handler is added again.
            com.ibm.team.scm.common.events.ScmEventMediator.DefaultInstance.ScmPreferencesChanged -= ScmPreferencesChanged;
            com.ibm.team.scm.common.events.ScmEventMediator.DefaultInstance.ScmPreferencesChanged += ScmPreferencesChanged;
        }

        /// <summary>
        /// Posts the work at Background priority, below input and rendering, so the raising thread
        /// returns at once and the refresh runs on the UI thread that owns the tree.
        /// </summary>
        private void OnSyncViewEventHandler(object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new SyncEventsMediator.SyncViewHandler(OnSyncViewEventHandlerMain), sender, e);
        }

        private void OnSyncViewEventHandlerMain(object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            SyncCache.LOG("PendingChangesBandControl.OnSyncViewEventHandlerMain - refreshing pending changes view", TRACING.MESSAGE);

            // The event args are attached to the input so the refresh can see what changed in the
            // sync view.
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.None, true);
            input.SyncViewEvent = e;
            Refresh(input);
        }

        private void OnScheduledUpdatesEventHandler(object sender, SyncEventsMediator.ScheduledUpdatesEventArgs e)
        {
            // Posted the same way as sync-view events, so the caption and the refresh are updated
            // on the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new SyncEventsMediator.ScheduledUpdatesHandler(OnScheduledUpdatesEventHandlerMain), sender, e);
        }

        private void OnScheduledUpdatesEventHandlerMain(object sender, SyncEventsMediator.ScheduledUpdatesEventArgs e)
        {
            SyncCache.LOG("PendingChangesBandControl.OnScheduledUpdatesEventHandlerMain - refreshing pending changes view", TRACING.MESSAGE);

            // Stored before UpdateCaption because that method reads the field to choose the
            // caption text.
            scheduledUpdates = e.SyncView;

            UpdateCaption();

            // The caption always changes, but the tree is refreshed only when the event reports
            // locked resources.
            if (e.LockedResources)
            {
                PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.None, true);
                input.ScheduledUpdatesEvent = e;
                Refresh(input);
            }
        }

        /// <summary>
        /// Handling the scm preference change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScmPreferencesChanged(Object sender, com.ibm.team.scm.common.preferences.ScmPreferencesEventArgs e)
        {
            // Both preference types lead to the same RefreshView; Dispatcher.Invoke is
            // synchronous, so the thread raising the preference event waits until RefreshView has
            // run on the UI thread. Other preference types are ignored.
            if (e.PreferenceType == ScmPreferenceType.ShowUnresolvedChangesExist)
            {
                Dispatcher.Invoke(new ThreadStart(this.RefreshView));
            } else if (e.PreferenceType == ScmPreferenceType.AutoReveal) {
                Dispatcher.Invoke(new ThreadStart(this.RefreshView));
            }
        }

        /// <summary>
        /// Update the caption in the PCV
        /// </summary>
        protected void UpdateCaption()
        {
            // Choice of caption: the scheduled-updates text wins, else the sync-view description,
            // else empty. Example: scheduledUpdates false and a null description gives an empty
            // caption.
            description = SyncCache.Instance.GetSyncViewDescription();
            var captionToSet = string.Empty;
            if (scheduledUpdates)
            {
                captionToSet = PendingChangesBandResources.PendingChangesUpdate;
            }
            else if (!string.IsNullOrEmpty(description))
            {
                captionToSet = description;
            }
            try
            {
                // Invoke lets the method be called from any thread; any exception is traced and
                // swallowed, so a failure to set the caption does not propagate into the event
                // handler that called this.
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => { TextBlock_CaptionMessage.Text = captionToSet; }));
            }
            catch (Exception e)
            {
                RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error setting Pending Changes caption " + e.ToString());
            }
        }

        /// <summary>
        /// Switches every toolbar control together; false additionally unchecks the show-all toggle
        /// and resets its tooltip, so re-enabling later starts from the unchecked state until
        /// updateShowAllTargets re-applies the stored one.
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
            Button_Filter.IsEnabled = flag;

            // Just in case the filter is on
            FilterButtonImage = FilesystemImageCollection.FILTER_BUTTON_ENABLED;

            ShowAllTargets.IsEnabled = flag;
            if (!flag)
            {
                ShowAllTargets.IsChecked = false;
                ShowAllTargets.ToolTip = PendingChangesBandResources.ShowAllTargetsToolTip;
            }
            // The toggle's image is swapped explicitly to an enabled or disabled picture matching
            // the flag.
            showAllBtnImage.Source = flag ? FilesystemImageCollection.GetImageSource("images\\showAllTargets_enabled.gif") : FilesystemImageCollection.GetImageSource("images\\showAllTargets_disabled.gif");
        }

        private void OnRefresh_Button(object sender, RoutedEventArgs e)
        {
            RefreshRemoteChanges();
        }
        
        /// <summary>
        /// One handler serves several Refresh menu items; each item's CommandParameter must hold a
        /// ComputeChanges value, because the cast below unboxes it and throws on null or another
        /// type.
        /// </summary>
        private void OnRefresh_MenuItem(object sender, RoutedEventArgs e)
        {
            // We use this handler for multiple menu items in the Refresh drop down menu
            // Check the MenuItem to see which command parameter is set
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                ComputeChanges refreshType = (ComputeChanges)menuItem.CommandParameter;
                switch (refreshType)
                {
                    // Remote and Both go through a new PendingChangesRefreshManager, Local goes
                    // through RefreshLocalChangesHandler, and None or any other value does
                    // nothing.
                    case ComputeChanges.Remote:
                        RefreshRemoteChanges();
                        break;
                    case ComputeChanges.Both:
                        RefreshLocalAndRemoteChanges();
                        break;
                    case ComputeChanges.Local:
                        RefreshLocalChangesHandler refreshLocal = new RefreshLocalChangesHandler(this);
                        refreshLocal.ExecuteCommandExplicitly(sender);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Advances to the next match: selects it, expands its ancestors, scrolls it into view,
        /// enables Previous and disables Next on the last match. Example: with 3 matches the index
        /// goes 0 to 1 to 2, and at 2 the check 3 == 2 + 1 disables Next.
        /// </summary>
        private void OnFindNext_Button(object sender, RoutedEventArgs e)
        {
            if (searchResult == null)
            {
                return;
            }

            // With a single match there is nothing to step to, so Next is disabled and the index
            // stays where it is.
            if (searchResult.Count == 1)
            {
                Button_Find_Next.IsEnabled = false;
                e.Handled = true;
                return;
            }

            // The pre-increment moves the index and selects that match in one step; the bounds are
            // kept by the button states, since Next is disabled once the last match is reached.
            searchResult[++currentIndexOfSearchResult].Selected = true;
            ExpandUpToNode(searchResult[currentIndexOfSearchResult]);

            // No container may exist for the item, so scrolling happens only when one is found;
            // selection and expansion have already been applied either way.
            TreeViewItem item = CustomTreeView.ContainerFromItem(this.TreeView_PendingChanges, searchResult[currentIndexOfSearchResult]);
            if (item != null)
            {
                item.BringIntoView();
            }

            Button_Find_Prev.IsEnabled = true;
            if (searchResult.Count == (currentIndexOfSearchResult + 1))
            {
                Button_Find_Next.IsEnabled = false;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Mirror of Next: steps back one match and disables Previous on reaching index 0. Example:
        /// from index 1 the pre-decrement gives 0, so Previous is disabled and Next enabled.
        /// </summary>
        private void OnFindPrev_Button(object sender, RoutedEventArgs e)
        {
            if (searchResult == null)
            {
                return;
            }

            searchResult[--currentIndexOfSearchResult].Selected = true;
            ExpandUpToNode(searchResult[currentIndexOfSearchResult]);

            TreeViewItem item = CustomTreeView.ContainerFromItem(this.TreeView_PendingChanges, searchResult[currentIndexOfSearchResult]);
            if (item != null)
            {
                item.BringIntoView();
            }

            Button_Find_Next.IsEnabled = true;
            if (currentIndexOfSearchResult == 0)
            {
                Button_Find_Prev.IsEnabled = false;
            }

            e.Handled = true;
        }

        /// <summary>
        /// IsChecked is a nullable bool, so comparing with true treats an indeterminate state as
        /// unchecked; both paths persist the choice for the sandbox (setPref true).
        /// </summary>
        private void OnShowAllTargetsButton_Click(object sender, RoutedEventArgs e)
        {
            if (ShowAllTargets.IsChecked == true)
            {
                ShowAllTargets.ToolTip = PendingChangesBandResources.ShowCurrentTargetToolTip;
                SetShowAllTargetsOption(true, true);
            }
            else
            {
                ShowAllTargets.ToolTip = PendingChangesBandResources.ShowAllTargetsToolTip;
                SetShowAllTargetsOption(false, true);
            }
        }

        /// <summary>
        /// Each refresh entry point builds a fresh PendingChangesRefreshManager and differs only in
        /// the ComputeChanges mode and the boolean flag of its input.
        /// </summary>
        private void PopulateViewInBackground()
        {
            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.None, true);
            refreshManager.Update(input);
        }

        private void RefreshRemoteChanges()
        {
            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.Remote, false);
            refreshManager.Update(input);
        }

        private void RefreshLocalAndRemoteChanges()
        {
            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.Both, false);
            refreshManager.Update(input);
        }

        /// <summary>
        /// Used by the preference handler; it asks for no change computation (ComputeChanges.None)
        /// with the flag false.
        /// </summary>
        public override void RefreshView()
        {
            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.None, false);
            refreshManager.Update(input);
        }

        /// <summary>
        /// Returns the raw box text, which can be the placeholder that ClearSearchResult puts into
        /// SearchInputText.
        /// </summary>
        public override string GetSearchText()
        {
            return Search_TextBox.Text;
        }

        /// <summary>
        /// Resets search state: -1 marks no current match, both step buttons are disabled with
        /// their generic tooltips, and every selected node is deselected, not only search hits.
        /// </summary>
        protected override void ClearSearchResult(bool clearSearchText)
        {
            searchResult = null;
            currentIndexOfSearchResult = -1;
            if (clearSearchText)
            {
                // With clearSearchText false the user's text stays in the box while the results
                // themselves are still dropped.
                SearchInputText = PendingChangesConstants.SearchFiles_TextBox_InitialInput;
            }
            Button_Find_Next.ToolTip = PendingChangesBandResources.SearchFiles_GoToNext;
            Button_Find_Prev.ToolTip = PendingChangesBandResources.SearchFiles_GoToPrevious;
            Button_Find_Next.IsEnabled = false;
            Button_Find_Prev.IsEnabled = false;
            foreach (PCTreeItem node in GetSelectedItems())
            {
                node.Selected = false;
            }
        }

        /// <summary>
        /// Selects and reveals the first match and enables Next only when there is more than one;
        /// Previous stays disabled because the index starts at 0. A null or empty result stores the
        /// result and leaves selection and buttons unchanged.
        /// </summary>
        protected override void LoadSearchResult(String searchText, List<PCTreeItem> result)
        {
            searchResult = result;
            if (result != null && result.Count > 0)
            {
                currentIndexOfSearchResult = 0;
                result[0].Selected = true;
                ExpandUpToNode(result[0]);
                TreeViewItem item = CustomTreeView.ContainerFromItem(this.TreeView_PendingChanges, result[0]);
                if (item != null)
                {
                    item.BringIntoView();
                }

                if (result.Count > 1)
                {
                    Button_Find_Next.IsEnabled = true;
                    // The tooltips name the searched text through format strings, so they read
                    // differently from the generic ones that ClearSearchResult restores.
                    Button_Find_Next.ToolTip = String.Format(PendingChangesBandResources.SearchFiles_GoToNextOccurenceOf, searchText);
                    Button_Find_Prev.ToolTip = String.Format(PendingChangesBandResources.SearchFiles_GoToPreviousOccurenceOf, searchText);
                }
            }
        }

        /// <summary>
        /// Binds the tree to ViewDataContext, the collection that GetVisibleNodes also enumerates.
        /// </summary>
        public override void SetDataContext(PCTreeItem dataContext)
        {
            TreeView_PendingChanges.DataContext = ViewDataContext;
        }

        /// <summary>
        /// Hides the initial page, re-syncs the show-all toggle for the sandbox, shows the tree and
        /// enables the toolbar; an information message that is visible but has no inlines is hidden
        /// as well.
        /// </summary>
        public override void ShowPendingChanges()
        {
            if (this.InitialPage != null)
            {
                InitialPage.Visibility = Visibility.Collapsed;
            }

            // Runs before SetToolbarItems(true), which then enables the toggle; when the feature
            // is off the toggle stays collapsed even though it is enabled.
            updateShowAllTargets();

            TreeView_PendingChanges.Visibility = Visibility.Visible;
            SetToolbarItems(true);
            if ((InformationMessage.Visibility == Visibility.Visible)
                && (TextBlock_InformationMessage.Inlines.Count == 0))
            {
                HideInformationMessage();
            }
        }

        /// <summary>
        /// Falls back to the initial page and explains why nothing is shown: no sandbox, nothing
        /// shared, or a repository that is not logged in, with a login link for the last case.
        /// </summary>
        public override void InformUserNoItemsToShowForSandbox(string sandbox)
        {
            ShowInitialPage();
            // A null or empty sandbox only changes the caption; no repository lookup runs.
            if (String.IsNullOrEmpty(sandbox))
            {
                // Set caption message
                TextBlock_CaptionMessage.Text = PendingChangesBandResources.PendingChangesBandHintNoSandbox;
            }
            else if (InitialPage != null)
            {
                // Set InitialPage
                IProgressViewer statusProgressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher, PendingChangesBandResources.FetchingRepositories);
                // Written inside the operation and read after Run returns; problem holds
                // "notshared" or "notloggedin", and stays null when every repository checked is
                // logged in.
                String problem = null;
                ITeamRepository problemRepository = null;

                // Set LoginMessage
                TextBlock_LoginMessage.Text = "";
                LoginMessage.Visibility = Visibility.Collapsed;

                OperationRunner<object, object> runner = new OperationRunner<object, object>(statusProgressViewer);
                runner.IsBlocking = true;
                runner.Run((obj, monitor) =>
                {
                    // Three work units: one for the first property lookup and two for either the
                    // second pass or the Worked(2) call, so every path past the empty-folder check
                    // consumes all three.
                    IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 3);
                    List<String> topLevelFolderItemIds = new List<string>(SandboxUtil.GetTopLevelFoldersInTheSandbox(sandbox));
                    // A sandbox with no top-level folders cannot be shared, so it is reported as
                    // not shared without querying any properties.
                    if (topLevelFolderItemIds.Count == 0)
                    {
                        problem = "notshared";
                        return null;
                    }
                    ResourcePropertiesDTO[] properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, topLevelFolderItemIds.ToArray(), new SubProgressMonitor(subMonitor, 1));
                    // A null answer is treated as no properties so the loop below needs no null
                    // check on the array.
                    if (properties == null)
                    {
                        properties = new ResourcePropertiesDTO[0];
                    }
                    // Find Repositories for all top level Folders in the sandbox
                    HashSet<String> repositoryIds = new HashSet<string>();
                    // Null entries and folders without a share or repository id are skipped; the
                    // set removes duplicates, so two folders in the same repository give one id.
                    foreach (ResourcePropertiesDTO rp in properties)
                    {
                        if ((rp != null) && (rp.Share != null) && (rp.Share.RepositoryId != null))
                        {
                            repositoryIds.Add(rp.Share.RepositoryId);
                        }
                    }
                    // This case = if there's partially corruption with the workspace metadata files
                    if (repositoryIds.Count == 0)
                    {
                        // Folders shared into the sandbox
                        List<String> folderItemIds = new List<string>();
                        // Second pass one level down: the same helper is called with each
                        // top-level folder to collect the folders inside it, whose share
                        // properties are then queried.
                        foreach (String topLevelFolder in topLevelFolderItemIds)
                        {
                            folderItemIds.AddRange(SandboxUtil.GetTopLevelFoldersInTheSandbox(topLevelFolder));
                        }
                        if (folderItemIds.Count != 0)
                        {
                            properties = FilesystemClient.DefaultInstance.GetResourceProperties(
                                sandbox, folderItemIds.ToArray(), new SubProgressMonitor(subMonitor, 2));
                            if (properties == null)
                            {
                                properties = new ResourcePropertiesDTO[0];
                            }
                            foreach (ResourcePropertiesDTO rp in properties)
                            {
                                if ((rp != null) && (rp.Share != null) && (rp.Share.RepositoryId != null))
                                {
                                    repositoryIds.Add(rp.Share.RepositoryId);
                                }
                            }
                        }
                        else
                        {
                            subMonitor.Worked(2);
                        }
                    }
                    else
                    {
                        subMonitor.Worked(2);
                    }
                    // Still no repository after both passes means nothing in the sandbox is
                    // shared.
                    if (repositoryIds.Count == 0)
                    {
                        problem = "notshared";
                        return null;
                    }
                    // Check login for all repositories
                    foreach (String repositoryId in repositoryIds)
                    {
                        ITeamRepository problemRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositoryById(repositoryId);
                        if ((problemRepo != null) && (problemRepo.State != TeamRepositoryState.STATE_LOGGED_IN))
                        {
                            problem = "notloggedin";
                            problemRepository = problemRepo;
                            break;
                        }
                    }
                    return null;
                }, null, null);

                // The prompt shows a hyperlink carrying the repository URI, and the initial page
                // is told which repository needs the login.
                if ((problem != null) && problem.Equals("notloggedin"))
                {
                    // Not logged in -> ask the user to log in to the repository.
                    Hyperlink link = new Hyperlink();
                    link.Inlines.Add(String.Format(PendingChangesBandResources.PendingChangesBandHintNotLoggedIn, problemRepository.ConnectionInfo.RepositoryURI));
                    // Setting Text replaces the TextBlock's inlines, which clears an earlier
                    // prompt before the link is added.
                    TextBlock_LoginMessage.Text = "";
                   
                    TextBlock_LoginMessage.Inlines.Add(link);
                    LoginMessage.Visibility = Visibility.Visible;
                    InitialPage.SetRepository(problemRepository.ConnectionInfo.RepositoryURI);
                    // Clicking logs in inside an operation runner; the TextBlock updates are
                    // posted back with BeginInvoke. A failed login restores the link so the user
                    // can retry, and a successful one hides the prompt.
                    link.Click += delegate(object o, RoutedEventArgs args)
                    {
                        TextBlock_LoginMessage.Text = PendingChangesBandResources.PendingChangesBandHintLoggingIn;
                        OperationRunner<object, object> loginRunner = new OperationRunner<object, object>(statusProgressViewer);
                        loginRunner.IsBlocking = true;
                        loginRunner.Run((obj, monitor) =>
                        {
                            CommonLoginUtils.PerformLogin(new CommonLoginInput(Dispatcher, problemRepository, true), monitor);
                            if (problemRepository.State != TeamRepositoryState.STATE_LOGGED_IN)
                            {
                                Dispatcher.BeginInvoke(
                                    new Action(() =>
                                        {
                                            TextBlock_LoginMessage.Text = "";
                                            TextBlock_LoginMessage.Inlines.Add(link);
                                        }));
                            }
                            else
                            {
                                Dispatcher.BeginInvoke(
                                    new Action(() =>
                                        {
                                            TextBlock_LoginMessage.Text = "";
                                            LoginMessage.Visibility = Visibility.Collapsed;
                                        }));
                            }
                            return null;
                        }, null, null);
                    };
                }
                else if ((problem != null) && problem.Equals("notshared"))
                {
                    // The not-shared case only sets a caption hint and passes the sandbox to the
                    // initial page; no link is shown.
                    TextBlock_CaptionMessage.Text = PendingChangesBandResources.PendingChangesBandHintNotShared;
                    InitialPage.SetSandbox(sandbox);
                }

                // Ends the status reporting for the repository check in every case that reaches
                // this branch.
                statusProgressViewer.Finish(false);
            }
        }
        /// <summary>
        /// Clears the inlines first so repeated calls do not duplicate the text; the message is a
        /// plain run followed by a link that opens the load wizards in OnLocalClick.
        /// </summary>
        public override void ShowInformationMessage()
        {
            TextBlock_InformationMessage.Inlines.Clear();
            InformationMessage.Visibility = Visibility.Visible;
            Run text1 = new Run(PendingChangesBandResources.ReloadOutOfSyncInfo1 + " ");
            Run text2 = new Run(PendingChangesBandResources.ReloadOutOfSyncInfo2);
            HyperlinkWin7 link = new HyperlinkWin7(text2);
            link.Click += OnLocalClick;
            TextBlock_InformationMessage.Inlines.Add(text1);
            TextBlock_InformationMessage.Inlines.Add(link);
        }

        /// <summary>
        /// Clearing the inlines here is what lets ShowPendingChanges tell a stale, empty message
        /// apart from a message that is in use.
        /// </summary>
        public override void HideInformationMessage()
        {
            InformationMessage.Visibility = Visibility.Collapsed;
            TextBlock_InformationMessage.Inlines.Clear();
        }

        /// <summary>
        /// Opens one load wizard per entry; the key is passed to LoadWizardData and the value is
        /// looked up as a repository, with the OpenLocation option.
        /// </summary>
        private void OnLocalClick(object sender, RoutedEventArgs e)
        {
            // Locks on the collection itself, so any code that changes WkspRepoSet under the same
            // lock cannot do so during this iteration.
            lock (this.WkspRepoSet)
            {
                foreach (KeyValuePair<String, String> entry in WkspRepoSet)
                {
                    WizardData wizardData = new LoadWizardData(null, TeamRepositoryClient.DefaultInstance.GetTeamRepository(entry.Value), entry.Key, null, LoadWizardData.LoadRepoOption.OpenLocation);
                    wizardData.Show();
                }
            }
        }

        /// <summary>
        /// Copies the tree's selection, dropping anything that is not a PCTreeItem, so the result
        /// is never null but can be empty.
        /// </summary>
        public override List<PCTreeItem> GetSelectedItems()
        {
            List<PCTreeItem> results = new List<PCTreeItem>();
            foreach (Object item in TreeView_PendingChanges.GetSelectedItems())
            {
                PCTreeItem selectedItem = item as PCTreeItem;
                if (selectedItem != null)
                {
                    results.Add(selectedItem);
                }
            }
            return results;
        }

        /// <summary>
        /// Returns the items enumerated directly from ViewDataContext, leaving out message
        /// placeholders; children of those items are not walked.
        /// </summary>
        public override List<PCTreeItem> GetVisibleNodes()
        {
            List<PCTreeItem> visibleNodes = new List<PCTreeItem>();
            foreach (PCTreeItem node in ViewDataContext)
            {
                if (node.Type != PCTreeItemType.Message)
                {
                    visibleNodes.Add(node);
                }
            }
            return visibleNodes;
        }

        /// <summary>
        /// These menu handlers forward to parameterless overloads of the same names, which do the
        /// actual filtering.
        /// </summary>
        private void FullViewSelected(object sender, RoutedEventArgs e)
        {
            FullViewSelected();
        }

        private void ShowOutgoingSelected(object sender, RoutedEventArgs e)
        {
            ShowOutgoingSelected();
        }

        private void ShowIncomingSelected(object sender, RoutedEventArgs e)
        {
            ShowIncomingSelected();
        }

        private void ShowSuspendedSelected(object sender, RoutedEventArgs e)
        {
            ShowSuspendedSelected();
        }

        private void OnFilter_Button(object sender, System.Windows.RoutedEventArgs e)
        {
            FilterPendingChanges();
        }

        /// <summary>
        /// Handler for mouse right button down event. Makes the right clicked node the active node for a context menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                contextTreeViewItem = treeViewItem;
            }      
        }

        /// <summary>
        /// Builds the menu just before it opens from the current selection; an empty selection or a
        /// lone message item gets no menu at all.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
                return;

            List<Object> selectedItems = TreeView_PendingChanges.GetSelectedItems();
            if (selectedItems.Count == 0)
                return;

            // Only a single selected message item is skipped; a message mixed with other items
            // still gets a menu.
            if (selectedItems.Count == 1)
            {
                PCTreeItem ptwi = selectedItems[0] as PCTreeItem;
                if (ptwi != null && ptwi.Type == PCTreeItemType.Message)
                    return;
            }

            // The menu is created on first use and reused on later openings.
            ContextMenu menu = element.ContextMenu;
            if (menu == null)
            {
                menu = new ContextMenu();
                element.ContextMenu = menu;
            }


            List<object> wrappers = new List<object>(selectedItems.Count);
            // The set gives the menu manager each selected item type once, while the list keeps
            // every selected item and the wrappers feed the selection passed to the contributors.
            HashSet<PCTreeItemType> treeItemTypes = new HashSet<PCTreeItemType>();
            List<PCTreeItem> PCTreeItems = new List<PCTreeItem>(selectedItems.Count);

            foreach (object selectedItem in selectedItems)
            {
                PCTreeItem pcTreeItem = selectedItem as PCTreeItem;
                if (pcTreeItem != null)
                {
                    treeItemTypes.Add(pcTreeItem.Type);
                    PCTreeItems.Add(pcTreeItem);

                    if (pcTreeItem.Wrapper != null)
                    {
                        wrappers.Add(pcTreeItem.Wrapper);
                    }
                }
            }


            List<ContributedMenuItem> items = menuItemManager.GetMenuItems(treeItemTypes, PCTreeItems);
            {
                // A null item list from the manager is passed on as a null array rather than
                // converted to an empty one.
                ContributedMenuItem[] arrayItems = null;
                if (items != null)
                {
                    arrayItems = items.ToArray();
                }

                ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<object>(this, wrappers), arrayItems, menu);

                // If no contributor added anything, the menu is removed from the element so an
                // empty menu is not left attached.
                if (menu.Items == null || menu.Items.Count == 0)
                {
                    element.ContextMenu = null;
                }
            }
        }

        /// <summary>
        /// F2 starts in-place editing, but only for task, change-set and workspace items; any other
        /// key or item type returns without marking the event handled.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.F2)
                return;
            PCTreeItem ptwi = TreeView_PendingChanges.SelectedItem as PCTreeItem;
            if (ptwi == null)
                return;
            // Short circuit tasks and changeset types since we don't have inplace editing enabled for those types
            if (ptwi.Type != PCTreeItemType.Task && ptwi.Type != PCTreeItemType.Changeset && ptwi.Type != PCTreeItemType.Workspace)
                return;
            // The tree item is found from the key event's original source, which is the element
            // that had keyboard focus.
            TreeViewItem item = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as System.Windows.DependencyObject);
            EditNode(item);
            e.Handled = true;
        }

        /// <summary>
        /// Without a help provider set through SetHelpProvider the button does nothing.
        /// </summary>
        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            if (HelpProvider != null)
            {
                HelpProvider.NavigateToHelp();
            }
        }

        /// <summary>
        /// Implements the interface event explicitly by forwarding to the base PropertyChanged, so
        /// subscribers through INotifyPropertyChanged receive the notifications raised there.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                base.PropertyChanged += value;
            }
            remove
            {
                base.PropertyChanged -= value;
            }
        }
    }
}
