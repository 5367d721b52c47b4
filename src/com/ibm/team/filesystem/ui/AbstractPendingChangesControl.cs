/*
 * Hosts a WPF tree of pending changes (change sets, baselines, conflicts, work items) and lets the
 * user zoom it to outgoing, incoming or suspended change sets grouped by work item. The full tree
 * lives in treeItemRoots, while ViewDataContext is either that root or a freshly built filtered
 * root; each zoom mode caches its last filtered root so the next rebuild can pass it to the
 * grouping helpers. Sandbox-connect, baseline-update and sync-view events from shared mediators
 * drive filter restoration and refreshes, and Cleanup or Dispose detaches them. Tree refreshes are
 * queued on the dispatcher at background priority and delegated to PendingChangesRefreshManager.
 * Derived controls supply the actual tree view, selection, search and information-message
 * behaviour through the virtual members.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.conflict;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui;
using com.ibm.team.repository.client;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.preferences;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.ui {
    public class AbstractPendingChangesControl : UserControl, IDisposable {
        /// <summary>
        /// Repository lookup table keyed and valued by strings; the constructor always replaces it
        /// with an empty dictionary.
        /// </summary>
        public Dictionary<string, string> WkspRepoSet { get; set; }

       /// <summary>
       /// Root of the full, unfiltered tree, and the default view root. Filtered views copy items
       /// out of it, and the refresh, search and highlight helpers all read from it.
       /// </summary>
       protected PCTreeItem treeItemRoots = new PCTreeItem();
        /// <summary>
        /// Tree view item the context menu was opened on; EditCommentInPlace edits the comment
        /// found inside it and does nothing while it is null.
        /// </summary>
        protected TreeViewItem contextTreeViewItem;
        /// <summary>
        /// Reported together with the description whenever UpdateCaption raises CaptionUpdate.
        /// </summary>
        protected bool scheduledUpdates;
        protected string description;
        protected SyncViewSameOccurrences sameOccurrences;

        /// <summary>
        /// Component item ids of the custom filter stored for the current sandbox; set in
        /// processSandboxConnected and passed to FilterSelection whenever a sync view event
        /// arrives.
        /// </summary>
        protected String[] storedComponentIds;

        protected SubFilterType subType;
        protected BaseFilterType baseType;

        /// <summary>
        /// Last filtered roots built for the outgoing, incoming and suspended zoom modes. Each is
        /// handed to the next rebuild of its mode as the old context, and all three are reset to
        /// null when a sandbox connects.
        /// </summary>
        private PCTreeItem outgoingWorkitemContext;
        private PCTreeItem incomingWorkitemContext;
        private PCTreeItem suspendedWorkitemContext;

        private string filterContextImage;
        private string filterButtonImage;

        /// <summary>
        /// Search result state starts at -1 with no list assigned.
        /// </summary>
        protected int currentIndexOfSearchResult = -1;
        protected List<PCTreeItem> searchResult;
        private string searchInputText;

        public AbstractPendingChangesControl()
            : this(true) {

        }

        /// <summary>
        /// With registerEvents false, none of the three subscriptions are made, and the control
        /// still shows treeItemRoots as both view and data context.
        /// </summary>
        public AbstractPendingChangesControl(bool registerEvents) {
            ViewDataContext = treeItemRoots;
            DataContext = ViewDataContext;

            WkspRepoSet = new Dictionary<string, string>();

            if (registerEvents) {
                // Handles expansion bubbling up from any TreeViewItem inside the control, so a
                // single handler covers nodes at every depth.
                AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnNodeExpanded));
                FilesystemEventMediator.DefaultInstance.SandboxConnected += DefaultInstance_SandboxConnected;
                ScmEventMediator.DefaultInstance.BaselineUpdated += OnBaselineUpdated;
            }
        }

        /// <summary>
        /// Returns null here, so callers get no contributed menu entries unless a derived control
        /// overrides this.
        /// </summary>
        public virtual ContributedMenuItem[] GetContributedMenu(FrameworkElement element, HashSet<PCTreeItemType> types, List<PCTreeItem> selectedTreeItems) {
            return null;
        }

        /// <summary>
        /// Removes the handler first so it is never attached twice, then re-attaches it only while
        /// some change set comment is still being edited. Once attached, ContinueEditComment runs
        /// on every container-generator status change until UnsubscribeToTreeviewChanged is called.
        /// </summary>
        internal void RefreshCommentOnTreeviewPainted() {
            UnsubscribeToTreeviewChanged();
            if (ChangeSetCommentEditManager.DefaultInstance.AreThereChangeSetsForCommentsBeingEdited() && PCTreeView != null) {
                PCTreeView.ItemContainerGenerator.StatusChanged += ContinueEditComment;
            }
        }

        internal void UnsubscribeToTreeviewChanged() {
            if (PCTreeView != null) {
                PCTreeView.ItemContainerGenerator.StatusChanged -= ContinueEditComment;
            }
        }

        /// <summary>
        /// Regenerated containers lose their visual state, so each generator status change re-finds
        /// the comment editors and resumes any in-progress edit.
        /// </summary>
        private void ContinueEditComment(object sender, EventArgs e) {
            SetEditableCommentNode();
        }

        private void DefaultInstance_SandboxConnected(object sender, SandboxEventArgs e) {
            // A newly connected sandbox restores its stored filter settings by display name.
            processSandboxConnected(e.sandbox.DisplayName);
        }

        /// <summary>
        /// Runs on every sync view event while subscribed; the work is queued on the control's
        /// dispatcher because it touches the zoom image property.
        /// </summary>
        private void Instance_SyncViewEvent(object o, SyncEventsMediator.SyncViewEventArgs e) {

            this.Dispatcher.BeginInvoke(new ThreadStart(() => {
                bool isAnyFilterActive;

                FilterSelection.ActivateFiltersForSandbox(o, e, storedComponentIds, subType, baseType, out isAnyFilterActive);
                // The zoom image tells the user whether a stored filter was applied to this
                // sandbox.
                FilterContextImage = isAnyFilterActive ? "images\\zoom_fullview.gif" : "images\\zoom_disabled.gif";

                // After a filter has been activated the handler unsubscribes itself, so later sync
                // events do not re-apply it; processSandboxConnected subscribes it again for the
                // next sandbox.
                if(isAnyFilterActive) {
                    SyncEventsMediator.DefaultInstance.SyncViewEvent -= Instance_SyncViewEvent;
                }
            }));
        }

        /// <summary>
        /// Baseline nodes need their children loaded on expansion. Other node types are left to the
        /// tree's default handling.
        /// </summary>
        private void OnNodeExpanded(object sender, RoutedEventArgs e) {
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            if (item == null) {
                return;
            }

            PCTreeItem treeItem = item.Header as PCTreeItem;
            if (treeItem == null) {
                return;
            }

            if (treeItem.Type == PCTreeItemType.OUTGOING_BASELINE || treeItem.Type == PCTreeItemType.INCOMING_BASELINE) {
                ExpandChildrenHandler.ExpandChildren(this, treeItem, true);
                // Marking the event handled stops it bubbling to ancestor TreeViewItems, which
                // would otherwise receive the same expansion notification.
                e.Handled = true;
            }
        }

        public event EventHandler<CaptionUpdateArgs> CaptionUpdate;

        /// <summary>
        /// The description is fetched from the sync cache only when someone listens, and it is
        /// cached in the field before being reported together with scheduledUpdates.
        /// </summary>
        public void UpdateCaption() {
            if (CaptionUpdate != null) {
                description = SyncCache.Instance.GetSyncViewDescription();
                CaptionUpdate(this, new CaptionUpdateArgs(scheduledUpdates, description));
            }
        }

        /// <summary>
        /// A baseline change re-raises the sync view event, which reaches Instance_SyncViewEvent if
        /// a sandbox filter is still pending.
        /// </summary>
        private void OnBaselineUpdated(object sender, BaselineUpdateArgs e) {
            SyncCache.Instance.RaiseSyncViewEvent();
        } 

        public void EditCommentInPlace() {
            EditNode(contextTreeViewItem);
        }

        /// <summary>
        /// Locates the editable comment node among the visual descendants of the given tree view
        /// item; a null item or one without such a node is ignored.
        /// </summary>
        protected void EditNode(TreeViewItem treeViewItem) {
            if (treeViewItem == null) {
                return;
            }

            EditableChangeSetCommentNode editNode = TreeItemsUtil.FindVisualChildOfType<EditableChangeSetCommentNode>(treeViewItem);
            if (editNode != null) {
                editNode.EditNode(this);
            }
        }

        /// <summary>
        /// Double-click routing: the clicked element is walked up to its TreeViewItem, and only
        /// events whose sender is a TreeView and whose header is a PCTreeItem of one of the listed
        /// types go further.
        /// </summary>
        protected void OnMouseDoubleClick_OpenEditor(object sender, MouseButtonEventArgs e) {
            TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (treeViewItem == null) {
                return;
            }

            if(!(sender is TreeView)) {
                   return;
            }

            PCTreeItem treeItem = treeViewItem.Header as PCTreeItem;
            if (treeItem == null) {
                return;
            }

            if (treeItem.Type != PCTreeItemType.CHANGE_PATCH &&
                treeItem.Type != PCTreeItemType.LOCALCHANGE &&
                treeItem.Type != PCTreeItemType.CONFLICT &&
                treeItem.Type != PCTreeItemType.CHANGE_OUTGOING &&
                treeItem.Type != PCTreeItemType.CHANGE_INCOMING &&
                treeItem.Type != PCTreeItemType.CHANGE_SUSPENDED &&
                treeItem.Type != PCTreeItemType.PORT_CHANGE_ITEM &&
                treeItem.Type != PCTreeItemType.PORT_CHANGE_DETAIL &&
                treeItem.Type != PCTreeItemType.WORKITEM &&
                treeItem.Type != PCTreeItemType.LOCAL_CONFLICT) {

                return;
            }

            // Port items are handed to PortsUtil entirely, whatever wrapper they carry.
            if (treeItem.Type == PCTreeItemType.PORT_CHANGE_ITEM || treeItem.Type == PCTreeItemType.PORT_CHANGE_DETAIL) {
                PortsUtil.HandleDoubleClick(treeItem, this);
                return;
            }

            // Files and symbolic links open in a compare view, external or built-in according to
            // the compare options. Work items open their web page, and a patch change without a
            // file wrapper uses the built-in compare. Any other accepted type with another wrapper
            // does nothing.
            if (treeItem.Wrapper is FileItemWrapper || treeItem.Wrapper is SymbolicLinkItemWrapper) {
                if (((IExternalCompareConfiguration)OpenCompareEditor.Options).UseExternalEditor) {
                    new OpenInExternalCompareToolHandler(this).ExecuteCommandExplicitly(treeItem);
                } else {
                    new OpenInCompareEditorHandler(this).ExecuteCommandExplicitly(treeItem);
                }
            } else if (treeItem.Wrapper is PcWorkItemWrapper) {
                String URL = ConstructURLForWorkItem((PcWorkItemWrapper)treeItem.Wrapper);
                HandleWorkItemUrl(null, URL);
            } else if (treeItem.Type == PCTreeItemType.CHANGE_PATCH) {
                new OpenInCompareEditorHandler(this).ExecuteCommandExplicitly(treeItem);
            }
        }

        /// <summary>
        /// Opens the URL through the current web client UI provider; the double-click path passes
        /// null for the element.
        /// </summary>
        protected virtual void HandleWorkItemUrl(DependencyObject w, String URL) {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(URL);
        }

        /// <summary>
        /// Each of these three setters stores the value and then raises PropertyChanged with the
        /// property's name, only when a handler is attached.
        /// </summary>
        public String FilterContextImage {
            get {
                return filterContextImage;
            }
            set {
                filterContextImage = value;
                if (PropertyChanged != null) {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("FilterContextImage"));
                }
            }
        }

        public String FilterButtonImage {
            get {
                return filterButtonImage;
            }
            set {
                filterButtonImage = value;
                if (PropertyChanged != null) {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("FilterButtonImage"));
                }
            }
        }

        public String SearchInputText {
            get {
                return searchInputText;
            }
            set {
                searchInputText = value;
                if (PropertyChanged != null) {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("SearchInputText"));
                }
            }
        }

        /// <summary>
        /// Resets the control to the unfiltered state: no zoom context, the disabled zoom image and
        /// the search box prompt text.
        /// </summary>
        protected void OnPendingChangesLoaded() {
            FilterContext = PCTreeItemType.UNKNOWN;
            FilterContextImage = "images\\zoom_disabled.gif";
            SearchInputText = FilesystemUILibraryResources.SearchFiles_TextBox_InitialInput;
        }

        public virtual void RefreshView() {

        }

        /// <summary>
        /// Previous results are cleared without clearing the search text; a null or empty result
        /// list leaves the view with no results loaded.
        /// </summary>
        public virtual void ShowSearchResult(String searchText, List<PCTreeItem> result) {
            ClearSearchResult(false);
            if (result != null && result.Count > 0) {
                LoadSearchResult(searchText, result);
            }
        }

        /// <summary>
        /// No-op here; the load and clear steps of ShowSearchResult do nothing unless a derived
        /// control overrides them.
        /// </summary>
        protected virtual void LoadSearchResult(String searchText, List<PCTreeItem> result) {
        }

        protected virtual void ClearSearchResult(bool clearSearchText) {
        }

        public virtual string GetSearchText() {
            return null;
        }

        /// <summary>
        /// The base control has no selection or visible nodes and returns new empty lists, so the
        /// Highlight methods clear nothing here.
        /// </summary>
        public virtual List<PCTreeItem> GetSelectedItems() {
            return new List<PCTreeItem>();
        }

        public virtual List<PCTreeItem> GetVisibleNodes()
        {
            return new List<PCTreeItem>();
        }

        /// <summary>
        /// Rebuilds the currently zoomed view from the latest full tree and does nothing in full
        /// view. A fresh root is built each time, and the cached root for the mode is passed as the
        /// old context. Unlike the Show*Selected methods, the result is not stored back into the
        /// cached context and is applied through SetDataContext.
        /// </summary>
        public void RefreshFilterDataContext() {
            if (FilterContext == PCTreeItemType.UNKNOWN) {
                return;
            }
            ViewDataContext = new PCTreeItem();
            PCTreeItem oldViewContext = GetCurrentViewContext(FilterContext);

            // Unresolved changes are listed only in the outgoing zoom, ahead of the change sets.
            if (FilterContext == PCTreeItemType.OUTGOING_CHANGESET) {
                AddUnresolvedChangesToFilteredView(ViewDataContext);
            }

            switch (FilterContext) {
                case PCTreeItemType.OUTGOING_CHANGESET:
                    AddChangeSetsToFilteredView(ViewDataContext, PCTreeItemType.OUTGOING_CHANGESET, oldViewContext);
                    AddBaselinesToFilteredView(ViewDataContext, PCTreeItemType.OUTGOING_BASELINE, outgoingWorkitemContext);
                    // An empty zoom gets a single UNKNOWN placeholder node carrying the "no change
                    // sets" text, so the tree never appears blank.
                    if (ViewDataContext.Count == 0) {
                        ViewDataContext.Add(new PCTreeItem(FilesystemUILibraryResources.PC_ZoomMode_NoOutgoingChangeSets, PCTreeItemType.UNKNOWN, null, null, null));
                    }
                    break;
                case PCTreeItemType.INCOMING_CHANGESET:
                    AddChangeSetsToFilteredView(ViewDataContext, PCTreeItemType.INCOMING_CHANGESET, oldViewContext);
                    AddBaselinesToFilteredView(ViewDataContext, PCTreeItemType.INCOMING_BASELINE, outgoingWorkitemContext);
                    if (ViewDataContext.Count == 0) {
                        ViewDataContext.Add(new PCTreeItem(FilesystemUILibraryResources.PC_ZoomMode_NoIncomingChangeSets, PCTreeItemType.UNKNOWN, null, null, null));
                    }
                    break;
                case PCTreeItemType.SUSPENDED_CHANGESET:
                    AddChangeSetsToFilteredView(ViewDataContext, PCTreeItemType.SUSPENDED_CHANGESET, oldViewContext);
                    if (ViewDataContext.Count == 0) {
                        ViewDataContext.Add(new PCTreeItem(FilesystemUILibraryResources.PC_ZoomMode_NoSuspendedChangeSets, PCTreeItemType.UNKNOWN, null, null, null));
                    }
                    break;
            }

            SetDataContext(ViewDataContext);
        }

        /// <summary>
        /// Builds a component-only tree from the cached sync view for the filter dialog, passing a
        /// null root when there is no sync view or it has no workspaces.
        /// </summary>
        protected void FilterPendingChanges() {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            PCTreeItem root = null;
            if ((syncView != null) && (syncView.Workspaces != null)) {
                root = TreeItemsUtil.GetComponentOnlyTree(syncView);
            }

            Window filter = new FilterSelection(FilterItem.GetCurrentBaseFilterType(), root);
            WPFUtil.ShowModalDialog(filter);
            // DialogResult is a nullable bool, so the view is refreshed only on an explicit OK,
            // not on cancel or close.
            if (filter.DialogResult == true) {
                RefreshView();
            }
        }

        /// <summary>
        /// Recurses to the top ancestor first and then expands on the way back, so ancestors open
        /// top-down. Example: for C under B under A, where A has no parent, the call chain reaches
        /// A, returns, expands A, then B. The node itself is not expanded.
        /// </summary>
        public void ExpandUpToNode(PCTreeItem node) {
            if (node.Parent == null) {
                return;
            }

            PCTreeItem parent = node.Parent;
            ExpandUpToNode(parent);

            if (!parent.Expanded) {
                parent.Expanded = true;
            }
        }

        /// <summary>
        /// Searches the full tree, not the current filtered view.
        /// </summary>
        public List<PCTreeItem> GetChangeSetsAssociatedWithWorkitem(String workitemId, PCTreeItemType changeSetType) {
            return TreeItemsUtil.GetChangeSetsAssociatedWithWorkitem(this, workitemId, changeSetType, treeItemRoots);
        }

        public virtual void InformUserNoItemsToShowForSandbox(String sandbox) {

        }

        public virtual void ShowPendingChanges() {

        }

        public virtual void ShowInformationMessage() {

        }

        public virtual void HideInformationMessage() {

        }

        /// <summary>
        /// Empty here; RefreshFilterDataContext relies on a derived control to actually apply the
        /// rebuilt root.
        /// </summary>
        public virtual void SetDataContext(PCTreeItem context) {

        }

        /// <summary>
        /// Makes WPF re-query CanExecute on all commands so menu and toolbar states follow the
        /// current selection.
        /// </summary>
        public void ValidateCommandBindings() {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Builds a resource URL from the repository URL, with a trailing slash ensured, a fixed
        /// work item path and the id. The id is the label text before the first colon, e.g. label
        /// "123: Fix build" gives "123". A label without a colon makes IndexOf return -1, and
        /// Substring then throws.
        /// </summary>
        private String ConstructURLForWorkItem(PcWorkItemWrapper wrapper) {
            String repoURLStr = wrapper.RepositoryURL;
            if (!repoURLStr.EndsWith("/")) {
                repoURLStr = repoURLStr + "/";
            }
            String typeStr = "resource/";
            String typeLongNameStr = "itemName/" + "com.ibm.team.workitem.WorkItem/";
            String resIDStr = wrapper.WorkItemSyncDTO.Label;
            String idValueStr = resIDStr.Substring(0, resIDStr.IndexOf(":"));
            String resURLStr = repoURLStr + typeStr + typeLongNameStr + idValueStr;

            return resURLStr;
        }

        /// <summary>
        /// When a file area is already known, its filters are restored and a sync view event is
        /// raised so the newly subscribed Instance_SyncViewEvent applies them. With no file area
        /// nothing happens.
        /// </summary>
        public void InitializeFilters() {
            String sandbox = SyncCache.Instance.GetCopyFileArea();

            if (sandbox != null) {
                processSandboxConnected(sandbox);
                SyncCache.Instance.RaiseSyncViewEvent();
            }
        }

        /// <summary>
        /// Both filter types are reset to NONE first, so a null sandbox or one with nothing stored
        /// leaves the filters off.
        /// </summary>
        protected void processSandboxConnected(String sandbox)
        {
            baseType = BaseFilterType.NONE;
            subType = SubFilterType.NONE;

            if (sandbox != null) {
                FilterStorageData data = SandboxHistoryManager.DefaultInstance.GetFilterDataForSandbox(sandbox);
                // A non-zero predefined filter wins and its number becomes the sub-type. Otherwise
                // a non-empty component id list means a custom filter. Example: filter 0 with two
                // component ids gives CUSTOM and sub-type NONE.
                if (data.PreDefinedFilter != 0 || data.ComponentItemIds != null && data.ComponentItemIds.Length > 0) {
                    if (data.PreDefinedFilter == 0) {
                        baseType = BaseFilterType.CUSTOM;
                    } else if (data.PreDefinedFilter != 0) {
                        baseType = BaseFilterType.PREDEFINED;
                        subType = (SubFilterType)data.PreDefinedFilter;
                    }
                }

                // Removing before adding keeps exactly one subscription even when several
                // sandboxes connect in a row.
                SyncEventsMediator.DefaultInstance.SyncViewEvent -= Instance_SyncViewEvent;
                SyncEventsMediator.DefaultInstance.SyncViewEvent += Instance_SyncViewEvent;
                storedComponentIds = data.ComponentItemIds;

                // The change-count limit from the SCM preferences is pushed to the client each
                // time a sandbox connects.
                SetMaxChangesInChangesetFilter(ScmPreferences.Instance.MaxChangesInChangeset);

                // Cached grouped views belong to the previous sandbox's tree, so they are
                // discarded.
                ClearFilteredViewContext();
            }
        }

        /// <summary>
        /// Returns to the full tree by pointing the tree view straight at treeItemRoots; cached
        /// zoom contexts are kept.
        /// </summary>
        protected void FullViewSelected() {
            FilterContext = PCTreeItemType.UNKNOWN;
            FilterContextImage = "images\\zoom_fullview.gif";
            ViewDataContext = treeItemRoots;
            PCTreeView.DataContext = ViewDataContext;
        }

        /// <summary>
        /// Builds the outgoing zoom in order: unresolved changes, change sets grouped by work item,
        /// then baselines. The previous outgoing root is reused as the grouping context, and the
        /// new root replaces it afterwards.
        /// </summary>
        protected void ShowOutgoingSelected() {
            FilterContext = PCTreeItemType.OUTGOING_CHANGESET;
            FilterContextImage = "images\\out_folder_obj.gif";
            ViewDataContext = new PCTreeItem();
            AddUnresolvedChangesToFilteredView(ViewDataContext);
            AddChangeSetsToFilteredView(ViewDataContext, PCTreeItemType.OUTGOING_CHANGESET, outgoingWorkitemContext);
            AddBaselinesToFilteredView(ViewDataContext, PCTreeItemType.OUTGOING_BASELINE, outgoingWorkitemContext);
            if (ViewDataContext.Count == 0) {
                ViewDataContext.Add(new PCTreeItem(PendingChangesConstants.PC_ZoomMode_NoOutgoingChangeSets, PCTreeItemType.UNKNOWN, null, null, null));
            }
            outgoingWorkitemContext = ViewDataContext;
            PCTreeView.DataContext = ViewDataContext;
        }

        /// <summary>
        /// Same pattern as the outgoing zoom but without unresolved changes; the result becomes the
        /// cached incoming context.
        /// </summary>
        protected void ShowIncomingSelected() {
            FilterContext = PCTreeItemType.INCOMING_CHANGESET;
            FilterContextImage = "images\\in_folder_obj.gif";
            ViewDataContext = new PCTreeItem();
            AddChangeSetsToFilteredView(ViewDataContext, PCTreeItemType.INCOMING_CHANGESET, incomingWorkitemContext);
            AddBaselinesToFilteredView(ViewDataContext, PCTreeItemType.INCOMING_BASELINE, outgoingWorkitemContext);
            if (ViewDataContext.Count == 0) {
                ViewDataContext.Add(new PCTreeItem(PendingChangesConstants.PC_ZoomMode_NoIncomingChangeSets, PCTreeItemType.UNKNOWN, null, null, null));
            }
            incomingWorkitemContext = ViewDataContext;
            PCTreeView.DataContext = ViewDataContext;
        }

        /// <summary>
        /// Suspended change sets have no baselines, so only grouped change sets or the placeholder
        /// appear.
        /// </summary>
        protected void ShowSuspendedSelected() {
            FilterContext = PCTreeItemType.SUSPENDED_CHANGESET;
            FilterContextImage = "images\\suspend_folder.gif";
            ViewDataContext = new PCTreeItem();
            AddChangeSetsToFilteredView(ViewDataContext, PCTreeItemType.SUSPENDED_CHANGESET, suspendedWorkitemContext);
            if (ViewDataContext.Count == 0) {
                ViewDataContext.Add(new PCTreeItem(PendingChangesConstants.PC_ZoomMode_NoSuspendedChangeSets, PCTreeItemType.UNKNOWN, null, null, null));
            }
            suspendedWorkitemContext = ViewDataContext;
            PCTreeView.DataContext = ViewDataContext;
        }

        /// <summary>
        /// Items are added to the new parent directly from the full tree, and a missing or empty
        /// unresolved folder adds nothing.
        /// </summary>
        private void AddUnresolvedChangesToFilteredView(PCTreeItem parent) {
            PCTreeItem unresolvedChanges = TreeItemsUtil.GetTreeItemCollectionOfType(this, PCTreeItemType.UNRESOLVED_FOLDER, treeItemRoots, false);
            if (unresolvedChanges != null && unresolvedChanges.Count > 0) {
                foreach (PCTreeItem item in unresolvedChanges) {
                    parent.Add(item);
                }
            }
        }

        /// <summary>
        /// Gathers every change set of the requested type from the full tree and groups them under
        /// parent by work item, using the old context; when none exist, parent is left untouched.
        /// </summary>
        private void AddChangeSetsToFilteredView(PCTreeItem parent, PCTreeItemType filterContext, PCTreeItem oldViewContext) {
            PCTreeItem changeSets = TreeItemsUtil.GetTreeItemCollectionOfType(this, filterContext, treeItemRoots, false);
            if (changeSets.Count > 0) {
                GroupChangeSetsUtil.GroupChangeSetsByWorkitem(this, changeSets, parent, oldViewContext);
            }
        }

        /// <summary>
        /// Baselines of the requested type get unexpanded nodes under parent; when none exist,
        /// nothing is added.
        /// </summary>
        private void AddBaselinesToFilteredView(PCTreeItem parent, PCTreeItemType filterContext, PCTreeItem oldViewContext) {
            PCTreeItem baselines = TreeItemsUtil.GetTreeItemCollectionOfType(this, filterContext, treeItemRoots, false);
            if (baselines.Count > 0) {
                GroupChangeSetsUtil.CreateNodeForUnExpandedBaselines(this, baselines, parent, oldViewContext);
            }
        }

        /// <summary>
        /// Maps a zoom mode to its cached filtered root; any other type, including UNKNOWN, yields
        /// null.
        /// </summary>
        private PCTreeItem GetCurrentViewContext(PCTreeItemType filterContext) {
            switch (filterContext) {
                case PCTreeItemType.OUTGOING_CHANGESET:
                    return outgoingWorkitemContext;
                case PCTreeItemType.INCOMING_CHANGESET:
                    return incomingWorkitemContext;
                case PCTreeItemType.SUSPENDED_CHANGESET:
                    return suspendedWorkitemContext;
                default:
                    return null;
            }
        }

        /// <summary>
        /// True in any of the three zoom modes, where change sets are grouped by work item instead
        /// of shown in the full tree.
        /// </summary>
        public bool IsGroupByWorkitemContext() {
            return FilterContext == PCTreeItemType.OUTGOING_CHANGESET ||
                FilterContext == PCTreeItemType.INCOMING_CHANGESET ||
                FilterContext == PCTreeItemType.SUSPENDED_CHANGESET;
        }

        public bool IsGroupByOutgoingWorkitemContext() {
            return FilterContext == PCTreeItemType.OUTGOING_CHANGESET;
        }

        public bool IsGroupByIncomingWorkitemContext() {
            return FilterContext == PCTreeItemType.INCOMING_CHANGESET;
        }

        /// <summary>
        /// Called when a sandbox connects, so the next zoom in each mode starts without a previous
        /// grouping context.
        /// </summary>
        private void ClearFilteredViewContext() {
            outgoingWorkitemContext = null;
            incomingWorkitemContext = null;
            suspendedWorkitemContext = null;
        }

        /// <summary>
        /// Clears the current selection first, even if no match is found. A change set matches only
        /// when both its id and its ancestor component's id are equal to the arguments. It is
        /// selected only if its tree container has been generated, so an item that is not yet
        /// realized yields false.
        /// </summary>
        public bool HighlightChangeSet(String changesetItemId, String componentItemId) {
            List<PCTreeItem> selectedTreeItems = GetSelectedItems();
            foreach (PCTreeItem selecteditem in selectedTreeItems) {
                selecteditem.Selected = false;
            }

            PCTreeItem uuItems = TreeItemsUtil.GetTreeItemCollectionOfType(this, PCTreeItemType.OUTGOING_CHANGESET, treeItemRoots, true);
            foreach (PCTreeItem item in uuItems) {
                ChangeSetSyncDTO dto = item.Handle as ChangeSetSyncDTO;
                if (dto != null && dto.ChangeSetItemId.Equals(changesetItemId)) {
                    ComponentSyncDTO parentDto = item.FindHandleOfType<ComponentSyncDTO>();
                    if (parentDto != null && parentDto.ComponentItemId.Equals(componentItemId)) {
                        TreeViewItem container = CustomTreeView.ContainerFromItem(PCTreeView, item) as TreeViewItem;
                        if (container != null) {
                            item.Selected = true;
                            container.BringIntoView();
                            container.Focus();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as HighlightChangeSet, over workspace nodes, matching on workspace item id
        /// alone.
        /// </summary>
        public bool HighlightWorkspace(String workspaceItemId) {
            List<PCTreeItem> selectedTreeItems = GetSelectedItems();
            foreach (PCTreeItem selecteditem in selectedTreeItems) {
                selecteditem.Selected = false;
            }

            PCTreeItem workspaceItems = TreeItemsUtil.GetTreeItemCollectionOfType(this, PCTreeItemType.WORKSPACE, treeItemRoots, true);
            foreach (PCTreeItem item in workspaceItems) {
                WorkspaceSyncDTO dto = item.Handle as WorkspaceSyncDTO;
                if (dto != null && dto.WorkspaceItemId.Equals(workspaceItemId)) {
                    TreeViewItem container = CustomTreeView.ContainerFromItem(PCTreeView, item) as TreeViewItem;
                    if (container != null) {
                        item.Selected = true;
                        container.BringIntoView();
                        container.Focus();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same search over component nodes, matching on component item id.
        /// </summary>
        public bool HighlightComponent(String componentItemId) {
            List<PCTreeItem> selectedTreeItems = GetSelectedItems();
            foreach (PCTreeItem selecteditem in selectedTreeItems) {
                selecteditem.Selected = false;
            }

            PCTreeItem compItems = TreeItemsUtil.GetTreeItemCollectionOfType(this, PCTreeItemType.COMPONENT, treeItemRoots, true);
            foreach (PCTreeItem item in compItems) {
                ComponentSyncDTO dto = item.Handle as ComponentSyncDTO;
                if (dto != null && dto.ComponentItemId.Equals(componentItemId)) {
                    TreeViewItem container = CustomTreeView.ContainerFromItem(PCTreeView, item) as TreeViewItem;
                    if (container != null) {
                        item.Selected = true;
                        container.BringIntoView();
                        container.Focus();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the first outgoing change for a file with the given versionable id under the given
        /// component. Its wrapper is returned even when its container is not yet generated and so
        /// cannot be selected; null is returned only when nothing matches.
        /// </summary>
        public FileItemWrapper HighlightFile(String fileItemItemId, String componentItemId) {
            List<PCTreeItem> selectedTreeItems = GetSelectedItems();
            foreach (PCTreeItem selecteditem in selectedTreeItems) {
                selecteditem.Selected = false;
            }

            PCTreeItem outgoingItems = TreeItemsUtil.GetTreeItemCollectionOfType(this, PCTreeItemType.CHANGE_OUTGOING, treeItemRoots, true);
            foreach (PCTreeItem item in outgoingItems) {
                ChangeSyncDTO dto = item.Handle as ChangeSyncDTO;
                if (dto != null && FilesystemClient.IsFile(dto)) {
                    if (dto.VersionableItemId.Equals(fileItemItemId)) {
                        ComponentSyncDTO parentDto = item.FindHandleOfType<ComponentSyncDTO>();
                        if (parentDto != null && parentDto.ComponentItemId.Equals(componentItemId)) {
                            TreeViewItem container = CustomTreeView.ContainerFromItem(PCTreeView, item) as TreeViewItem;
                            if (container != null) {
                                item.Selected = true;
                                container.BringIntoView();
                                container.Focus();
                            }
                            return item.Wrapper as FileItemWrapper;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Queues Refresh at background priority, so it runs after pending input and rendering work
        /// and the caller returns immediately.
        /// </summary>
        private void PostRefreshRemoteChanges(PendingChangesRefreshInput input) {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ParameterizedThreadStart(Refresh), input);
        }

        /// <summary>
        /// Requests a remote recompute of the whole tree only when some workspace in it targets the
        /// given workspace for incoming or outgoing changes.
        /// </summary>
        public void RefreshIfRequired(Workspace targetWorkspace) {
            if (NeedsRefresh(targetWorkspace)) {
                PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.REMOTE, true);
                PostRefreshRemoteChanges(input);
            }
        }

        /// <summary>
        /// Looks at the workspace handle above each root item; the first root whose non-empty
        /// incoming or outgoing target id equals the workspace's item id makes this true, and an
        /// empty tree gives false.
        /// </summary>
        private bool NeedsRefresh(Workspace workspace) {
            if (treeItemRoots.Count > 0) {
                foreach (PCTreeItem items in treeItemRoots) {
                    WorkspaceSyncDTO wsDTO = items.FindHandleOfType<WorkspaceSyncDTO>();

                    // Check if the incoming/outgoing tasks for this workspace is same as target workspace.
                    if (!string.IsNullOrEmpty(wsDTO.TargetIncomingWorkspaceItemId) && wsDTO.TargetIncomingWorkspaceItemId.Equals(workspace.ItemId) ||
                        ((!string.IsNullOrEmpty(wsDTO.TargetOutgoingWorkspaceItemId)) && wsDTO.TargetOutgoingWorkspaceItemId.Equals(workspace.ItemId))) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Public form of the same background-priority queueing, for callers that build their own
        /// refresh input.
        /// </summary>
        public void PostRefresh(PendingChangesRefreshInput input) {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ParameterizedThreadStart(Refresh), input);
        }

        /// <summary>
        /// Each refresh creates a new manager; a null or wrong-typed input reaches Update as null.
        /// </summary>
        protected void Refresh(Object input) {
            PendingChangesRefreshManager manager = new PendingChangesRefreshManager(this);
            manager.Update(input as PendingChangesRefreshInput);
        }

        /// <summary>
        /// Queued on the dispatcher and run through a non-blocking operation runner whose progress
        /// appears in the control's status viewer; the delegate's null return carries no result.
        /// </summary>
        protected void SetMaxChangesInChangesetFilter(int maxChanges) {
            // This must run in the UI thread, since the setup of the subscription isn't closure oriented
            this.Dispatcher.BeginInvoke(new ThreadStart(() => {
                new OperationRunner<object, object>(
                     ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this,
                         FilesystemUILibraryResources.SettingMaxChangesInChangeset)) { IsBlocking = false }
                     .Run((OperationRunner<object, object>.RunWithProgress)
                         delegate(Object obj, IProgressMonitor monitor) {
                             FilesystemClient.DefaultInstance.SetMaxChangesInChangesets(maxChanges, monitor);
                             return null;
                         },
                          null, null);
            }));
        }

        /// <summary>
        /// Detaches from all three mediators; Dispose calls this, so a derived override should keep
        /// calling the base method.
        /// </summary>
        public virtual void Cleanup() {
            SyncEventsMediator.DefaultInstance.SyncViewEvent -= Instance_SyncViewEvent;
            FilesystemEventMediator.DefaultInstance.SandboxConnected -= DefaultInstance_SandboxConnected;
            ScmEventMediator.DefaultInstance.BaselineUpdated -= OnBaselineUpdated;

        }

        /// <summary>
        /// For each top-level item that has change sets with editable comments, forces its
        /// container's layout so the comment nodes exist, then finds them and resumes the first one
        /// whose tag is still being edited. The break ends the search within that item only, so
        /// later top-level items are still checked.
        /// </summary>
        internal void SetEditableCommentNode() {
            foreach (var item in PCTreeView.Items) {
                if (item is PCTreeItem) {
                    PCTreeItem treeItem = item as PCTreeItem;
                    if (TreeItemsUtil.GetChangesWithEditableComments(treeItem).Count != 0) {
                        var container = PCTreeView.ItemContainerGenerator.ContainerFromItem(treeItem) as TreeViewItem;
                        if (container != null) {
                            container.UpdateLayout();
                            List<EditableChangeSetCommentNode> changeSetNodes = new List<EditableChangeSetCommentNode>();
                            TreeItemsUtil.FindVisualChildrenOfType<EditableChangeSetCommentNode>(container, changeSetNodes);
                            foreach (var node in changeSetNodes) {
                                // The tag must be set before it is used as the key for the
                                // edit-state lookup.
                                node.SetChangeSetTag();
                                if (ChangeSetCommentEditManager.DefaultInstance.IsCommentBeingEdited(node.ChangeSetTag)) {
                                    node.ContinueEditNode(this, ChangeSetCommentEditManager.DefaultInstance.GetCommentBeingEdited(node.ChangeSetTag));
                                    break;
                                }
                            }
                        }
                    }
                }

            }
        }

        public virtual void Dispose() {
            Cleanup();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Root currently shown: treeItemRoots in full view, or a filtered root in a zoom mode.
        /// </summary>
        public PCTreeItem ViewDataContext { get; set; }

        /// <summary>
        /// Tree view assigned by the derived control; many methods here use it without a null
        /// check, so it must be set before they run.
        /// </summary>
        public CustomTreeView PCTreeView { get; set; }

        /// <summary>
        /// Current zoom mode: UNKNOWN for the full view, otherwise one of the three change set
        /// types.
        /// </summary>
        public PCTreeItemType FilterContext { get; set; }
        
    }
}
