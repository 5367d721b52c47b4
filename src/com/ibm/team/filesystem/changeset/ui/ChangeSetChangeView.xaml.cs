/*
 * Shows the change sets of a workspace, stream or comparison as a tree that loads its children
 * only when needed, and keeps that tree filtered, selectable and refreshed. WorkerRun builds the
 * top-level items into _treeItemsCollection on a background thread. Later, expanding a node makes
 * the PendingChildrenComputer call ComputeChildrenForPendingNodes, which fills that node's
 * children through TreeUtils using the shared rawDataProvider. A text filter hides change set
 * containers that do not match and records them in filteredTreeItems so UnFilterView can show them
 * again; children loaded later also pass through ApplyFilter. Right-clicking turns the selection
 * into wrappers for contributed menu items, and a change-set refresh event fetches the change sets
 * on screen again and rewrites their labels in place.
 */
using com.ibm.team.filesystem.changeset.data;
using PendingChildrenComputer = com.ibm.team.filesystem.changeset.data.PendingChildrenComputer;
using UnresolvedChildrenPlaceholderItem = com.ibm.team.filesystem.changeset.data.UnresolvedChildrenPlaceholderItem;
using com.ibm.team.filesystem.changeset.ui.menu;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.repository.dtos;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.changeset.ui {
  /// <summary>
  /// Change Explorer Change set view
  /// </summary>
  public partial class ChangeSetChangeView : ChangeSetBaseControl {
    
    ///<summary>
    /// The contextmenu manager for this view
    ///</summary>
    ChangeExplorerMenuItemManager menuItemManager;

    ///<summary>
    ///
    /// The items associated with this view
    ///
    ///</summary>
    ChangesetTreeItems _treeItemsCollection;
    ///<summary>
    /// Block object used as a lock for list modification
    ///</summary>
    private static readonly object lockInstance = new object();
    ///<summary>
    /// Block object used as a lock for filter list modification
    ///</summary>
    private static readonly object filterListModifyLock = new object();
    ///<summary>
    /// Object that computes the child nodes that have not been loaded when the node is expanded
    ///
    /// (e.g. pending child nodes)
    ///</summary>
    private readonly PendingChildrenComputer pendingChildrenComputer;

    ///<summary>
    /// Delegate used to update with the dispatcher thread
    ///</summary>
    private readonly UnresolvedPathControl ShowUnresolvedPathDelegate;
    /// <summary>
    /// Both delegates are built once in the constructor so that background threads can hand them to
    /// Dispatcher.Invoke to show or hide the unresolved-path message grid on the UI thread.
    /// </summary>
    private readonly UnresolvedPathControl HideUnresolvedPathDelegate;

    ///<summary>
    ///
    /// List of tree items that are filtered using the filter text
    ///
    ///</summary>
    private List<TreeViewItem> filteredTreeItems;

    ///<summary>
    ///
    /// Text now current being used to filter the view
    ///
    ///</summary>
    private string filterText;

    ///<summary>
    ///
    ///  Constructor
    ///
    ///</summary>
    public ChangeSetChangeView(ChangeSetExplorerView changeSetView) {
      // InitializeComponent must run first, because changeSetChangeView and
      // unresolvedPathMessageGrid, which the later lines use, are created by the generated layout
      // code.
      InitializeComponent();
      _treeItemsCollection = new ChangesetTreeItems();
      menuItemManager = new ChangeExplorerMenuItemManager(this);
      // ChangeSetView is the owning explorer; later steps call it to flag processing, switch pages
      // and update the header caption.
      ChangeSetView = changeSetView;
      TreeViewItem = this.changeSetChangeView;

      // The computer receives ApplyFilter and this control's Dispatcher, so children it loads for
      // an expanded node can be run through the current text filter.
      pendingChildrenComputer = new PendingChildrenComputer(this.ApplyFilter, Dispatcher);
      // Registers ComputeChildrenForPendingNodes as the routine that actually fetches children;
      // the computer only decides when a node needs them.
      pendingChildrenComputer.ChildrenProviders += this.ComputeChildrenForPendingNodes;

      // Every TreeViewItem expansion bubbles up to the tree and is handed to the pending-children
      // computer, which is how the tree fills itself one node at a time.
      this.changeSetChangeView.AddHandler(System.Windows.Controls.TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
      // The collapse handler has an empty body, so collapsing a node leaves its loaded children in
      // place and a second expansion does not fetch them again.
      this.changeSetChangeView.AddHandler(System.Windows.Controls.TreeViewItem.CollapsedEvent, new RoutedEventHandler(OnNodeCollapsed));

      // The lambdas capture this control, so they always act on this view's own message grid,
      // whatever thread invokes them.
      this.ShowUnresolvedPathDelegate = () => { this.ShowUnresolvedPath(this.unresolvedPathMessageGrid); };
      this.HideUnresolvedPathDelegate = () => { this.HideUnresolvedPath(this.unresolvedPathMessageGrid); };

      // The mediator is a shared default instance, so this view hears every change-set refresh
      // event in the process and filters for its own items in GetChangeSetsToRefresh.
      ScmEventMediator.DefaultInstance.ChangeSetsRefreshed += new EventHandler<ChangeSetOperationEventArgs>(this.HandleChangeSetsRefreshEvent);
    }

    /// <summary>
    /// Filter Change set view
    /// </summary>
    /// <param name="filterText"></param>
    internal void FilterChangeSets(string filterText) {
      // The static lockInstance serialises filtering calls; nested calls to FilterNode take the
      // separate filterListModifyLock while they change the hidden-item list.
      lock (lockInstance) {
        // A null or empty text means clearing the filter; any other text replaces the previous
        // filter rather than narrowing it.
        if (!string.IsNullOrEmpty(filterText)) {
          // UnFilterView sets filterText to null, so it must run before the new text is stored;
          // the other way round would wipe the filter that ApplyFilter later needs for lazily
          // loaded children.
          UnFilterView();
          this.filterText = filterText;
          // Lower-casing is not needed for correctness, since MatchFound compares without regard
          // to case; "BUG" and "bug" select the same nodes.
          string matchStr = filterText.ToLower();

          // Only change set items already in the tree are tested; children not yet loaded are
          // filtered later, when ApplyFilter runs on them after expansion.
          List<ChangesetTreeItem> changesetsInTree = GetChangeSetsInTree(_treeItemsCollection);
          
          foreach (ChangesetTreeItem chSet in changesetsInTree) {
               if (!Match(chSet, matchStr)) {
                   // ContainerFromItem returns null for an item that has no generated container,
                   // and FilterNode ignores null, so such a change set stays in the data and is
                   // not hidden.
                   FilterNode(CustomTreeView.ContainerFromItem(changeSetChangeView, chSet));
               }
          }
        } else {
          // Clearing filterText here stops ApplyFilter from hiding newly expanded children once
          // the filter box is empty.
          this.filterText = null;
          UnFilterView();
        }
      }
    }


    /// <summary>
    ///
    /// Applies the filter on a list of changeset items that are children of another node
    ///
    /// </summary>
    ///
    /// <param name="treeItems">List of tree items to filter</param>
    ///
    /// <returns>true if all items are filtered; false otherwise.</returns>
    internal bool ApplyFilter(List<ChangesetTreeItem> treeItems) {
      // Nothing happens without filter text, without items, or when called off the UI thread,
      // because collapsing containers is only allowed on the dispatcher thread.
      if (!string.IsNullOrEmpty(this.filterText) && treeItems != null && this.CheckAccess()) {
        string matchStr = this.filterText.ToLower();
        foreach (ChangesetTreeItem changeSetItem in treeItems) {
            // Only CHANGESET items are hidden; components, baselines and files handed in stay
            // visible even when their names do not match.
            if (ChangesetTreeItemType.CHANGESET == changeSetItem.Type && !Match(changeSetItem, matchStr)) {
              FilterNode(CustomTreeView.ContainerFromItem(changeSetChangeView, changeSetItem));
          }
        }
      }
      // The result is true in every case, whether or not any item was hidden.
      return true;
    }

    /// <summary>
    ///
    /// Filters a Node by making it invisible and adds it filtered Treeitems List
    ///
    /// </summary>
    private void FilterNode(TreeViewItem treeViewItem){
      // The lock guards the lazy creation and growth of filteredTreeItems, which FilterChangeSets
      // and ApplyFilter both feed.
      lock (filterListModifyLock) {
        if (treeViewItem != null) {
          // Collapsed removes the row from the layout entirely, so hidden change sets leave no
          // gaps in the tree.
          treeViewItem.Visibility = Visibility.Collapsed;
          if (filteredTreeItems == null) {
            // The list is created lazily, so a null list means nothing has been hidden since the
            // last purge.
            filteredTreeItems = new List<TreeViewItem>();
          }
          filteredTreeItems.Add(treeViewItem);
        }
      }
    }

    /// <summary>
    ///
    /// Clears off the filter on the tree view
    ///
    /// </summary>
    private void UnFilterView() {
        // filterText is cleared even when no items were hidden, so a later ApplyFilter does
        // nothing until a new filter is set.
        filterText = null;
      if (filteredTreeItems != null) {
        foreach (TreeViewItem filteredTreeItem in filteredTreeItems) {
          // Hidden rows are made Visible again before the list is dropped; otherwise they would
          // stay collapsed with no record left to restore them.
          filteredTreeItem.Visibility = Visibility.Visible;
        }
        filteredTreeItems.Clear();
        // PurgeFilter sets the list to null, so the next FilterNode starts a fresh list.
        PurgeFilter();
      }
    }

    /// <summary>
    ///
    /// Purges all the filter text and the items the filter has applied on.
    ///
    /// </summary>
    internal void PurgeFilter() {
      // Unlike UnFilterView this does not make hidden rows visible again; LoadResults calls it
      // before new data replaces the tree, when the old containers no longer matter.
      filterText = null;
      filteredTreeItems = null;
    }

    /// <summary>
    /// Match a change set item with a search string
    /// </summary>
    /// <param name="treeItem">The change set</param>
    /// <param name="matchStr">Match string</param>
    /// <returns></returns>
    private bool Match(ChangesetTreeItem treeItem, string matchStr) {
        // The change set's own data is read from its handle; file names beneath it are checked
        // separately through the tree item itself.
        ChangeSetSyncDTO dto = treeItem.Handle as ChangeSetSyncDTO;
        
        // The tests short-circuit from the cheapest to the most costly, ending with the recursive
        // walk over the names of loaded children.
        if (MatchChangesetCommentAndUser(dto, matchStr) ||
            MatchChangesetDate(dto, matchStr) ||
            MatchChangesetWorkItems(dto, matchStr) ||
            MatchChangesetChanges(treeItem, matchStr)) {
            return true; //match
        } else {
            return false; // no match
        }
    }

    /// <summary>
    /// Searches the item's display name and then every descendant's name depth first, so a change
    /// set matches when any loaded file or folder under it contains the text.
    /// </summary>
    private bool MatchChangesetChanges(ChangesetTreeItem treeItem, string matchStr) {
        if (treeItem == null) { return false; }
        if (MatchFound(matchStr, treeItem.Name)) {
            return true;
        }
        // Only children already loaded are searched; an unexpanded change set is matched by its
        // own fields alone.
        foreach (ChangesetTreeItem item in treeItem) {
            if (MatchChangesetChanges(item, matchStr)) { return true; }
        }
        return false;
    }

    /// <summary>
    /// The date is compared as the formatted string shown to the user, so the filter matches
    /// whatever text appears in the tree rather than a parsed date.
    /// </summary>
    private bool MatchChangesetDate(ChangeSetSyncDTO dto, string matchStr) {
        return dto.LastChangeFormattedDate != null && MatchFound(matchStr, dto.LastChangeFormattedDate);
    }

    /// <summary>
    /// A change set matches when any linked work item label or any link description contains the
    /// text; missing lists or null labels are skipped.
    /// </summary>
    private bool MatchChangesetWorkItems(ChangeSetSyncDTO dto, string matchStr) {
        if (dto.WorkItems != null) {
            foreach (WorkItemSyncDTO workItem in dto.WorkItems) {
                if (workItem.Label != null && MatchFound(matchStr, workItem.Label)) { return true; }
            }
        }
        
        if (dto.OslcLinks != null) {
            foreach (OslcLinkDTO oslc in dto.OslcLinks) {
                if (oslc.LocalDescription != null && MatchFound(matchStr, oslc.LocalDescription)) { return true; }
            }
        }
        return false;
    }

    /// <summary>
    /// Either the comment or the author name containing the text is enough; each null field is
    /// skipped.
    /// </summary>
    private bool MatchChangesetCommentAndUser(ChangeSetSyncDTO dto, string matchStr) {
        return ((dto.ChangeSetComment != null && MatchFound(matchStr, dto.ChangeSetComment)) ||
                (dto.AuthorContributorName != null && MatchFound(matchStr, dto.AuthorContributorName)));
    }

    /// <summary>
    /// Determines whether a string exists inside the other
    /// </summary>
    /// <param name="searchText"> Text to search for</param>
    /// <param name="candidate"> String to search in </param>
    /// <returns>true when search string exists inside the other string</returns>
    private static bool MatchFound(string searchText, string candidate){
      // A null search text never matches.
      if (searchText != null) {
        // Regex.Escape turns the text into a literal pattern, so input such as "fix (a).txt"
        // matches those exact characters instead of being read as groups or wildcards; IgnoreCase
        // makes the test a case-insensitive substring search.
        Regex regex = new Regex(Regex.Escape(searchText), RegexOptions.IgnoreCase);
        return regex.IsMatch(candidate);
      } else {
        return false;
      }
    }

    /// <summary>
    /// Load the passed in data into the view
    /// </summary>
    ///
    /// <param name="rawData">raw data</param>
    public override void LoadResults(RawChangeSetDataProvider rawData) {
      // Clearing the filter state first keeps stale containers and filter text from carrying over
      // to the tree built from the new data.
      PurgeFilter();
      base.LoadResults(rawData);

    }

    #region Fetch Data

    /// <summary>
    /// Subclass override to provide the opreration to be perforned in the background thread
    /// </summary>
    /// <param name="arg">The argument with which the operation has been run</param>
    /// <param name="monitor">A <see cref="IProgressMonitor"/> that reports progress.</param>
    /// <returns>the data to be passed back to the window</returns>
    protected override object WorkerRun(RawChangeSetDataProvider arg, IProgressMonitor monitor) {
        
        // The monitor is given 100 units; in compare mode the two group loads, and the component
        // child loads when present, are sized to add up to exactly that.
        monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.FetchingChangeSets, 100);
        try {
            // The tree is rebuilt only when the collection is empty, which ResetDataContext
            // arranges before new data is loaded.
            if (NeedsRecalculation()) {
              _treeItemsCollection.Clear(); // remove items in the current view asynchronously
              switch (arg.OpenMode) {
                   case ChangeSetConfigInput.OpenMode.Compare: {
                        // IsIncoming lives on the shared provider and is read during population,
                        // so it is set to false before group A is filled and to true before group
                        // B.
                        arg.IsIncoming = false;
                        ChangesetTreeItem group1 = null;
                        ChangesetTreeItem group2 = null;
                        string tempOnlyInGroupName = null;

                        // Each group's load takes 50 units; comparing against a component drops
                        // this to 25, so that fetchComponentChildren can use 25 for each group: 25
                        // + 25 + 25 + 25 = 100.
                        int childWorkWeight = 50;
                        bool isCompareWithComponent = !string.IsNullOrEmpty(arg.CompareComponentID);
                        if ( isCompareWithComponent ) {
                            childWorkWeight = 25;
                        }

                        tempOnlyInGroupName = string.Format(ChangeSetExplorerResources.OnlyInGroup, arg.OnlyInGroupNameA);
                        // Group A gets its own top-level node, labelled with the group name
                        // formatted into the OnlyInGroup resource string, and its components are
                        // fetched beneath it.
                        group1 = new OnlyInGroupItem(tempOnlyInGroupName);
                        _treeItemsCollection.Add(group1);
                        TreeUtils.GetComponents(_treeItemsCollection, group1, arg, arg.WorkspaceAItemId , new SubProgressMonitor(monitor, childWorkWeight));

                        arg.IsIncoming = true;
                        tempOnlyInGroupName = string.Format(ChangeSetExplorerResources.OnlyInGroup, arg.OnlyInGroupNameB);
                        // Group B is built the same way from the second workspace, after
                        // IsIncoming was switched to true.
                        group2 = new OnlyInGroupItem(tempOnlyInGroupName);
                        _treeItemsCollection.Add(group2);
                        TreeUtils.GetComponents(_treeItemsCollection, group2, arg, arg.WorkspaceBItemId, new SubProgressMonitor(monitor, childWorkWeight));

                        if ( isCompareWithComponent ) {
                          // In a component comparison the first component of each group is
                          // expanded right away, rather than on demand, and uses the remaining 50
                          // units.
                          fetchComponentChildren(group1, group2, monitor );
                        }
                        PruneTopLevelTree(_treeItemsCollection, group1, group2);
                        break;
                    }
                   case ChangeSetConfigInput.OpenMode.LinkedGroup: {
                      // Linked groups and every other mode fill the root directly from the
                      // workspace or stream context, with no group node and the full 100 units.
                      TreeUtils.GetComponents(_treeItemsCollection, null, arg, arg.GetWorksapceStreamContext(), new SubProgressMonitor(monitor, 100));
                      break;
                   }
                   default: {
                      TreeUtils.GetComponents(_treeItemsCollection, null, arg, arg.GetWorksapceStreamContext(), new SubProgressMonitor(monitor, 100));
                      break;
                   }
                }
            }
        } finally {
            // Done runs even when population throws, so the progress display always ends.
            monitor.Done();
        }
        // The result is delivered through _treeItemsCollection rather than the return value.
        return null;
    }
    #endregion

    /// <summary>
    /// Resets the Data Context
    /// </summary>
    public override void ResetDataContext() {
      // DataContext and the field get two separate new collections; the empty field makes
      // NeedsRecalculation true for the next WorkerRun.
      this.DataContext = new ChangesetTreeItems();
      this._treeItemsCollection = new ChangesetTreeItems();
    }

    /// <summary>
    /// Resets the controls
    /// </summary>
    public override void ResetUnresolvedControl() {
        // On the UI thread the message grid is hidden directly; from any other thread the cached
        // delegate is run synchronously on the dispatcher at DataBind priority.
        if (this.CheckAccess()) {
            this.HideUnresolvedPath(this.unresolvedPathMessageGrid);
        } else {
            this.Dispatcher.Invoke(DispatcherPriority.DataBind, this.HideUnresolvedPathDelegate);
        }
    }

    /// <summary>
    ///
    /// Page ID representing this page
    ///
    /// </summary>
    public override string PageID {
      get {
        // The id is fixed for this page; the explorer uses page ids such as this and the "initial"
        // id in UpdateComplete to choose which page is active.
        return "com.ibm.team.filesystem.ui.changesetexplorer.changeset";
      }
    }

    /// <summary>
    ///
    /// Gets the selected items in the tree
    ///
    /// </summary>
    internal override List<ChangesetTreeItem> GetSelectedItems() {
      List<object> objectItems = this.changeSetChangeView.GetSelectedItems();
      // No selection gives an empty list rather than null, so callers can iterate without
      // checking.
      if (objectItems.Count == 0) {
        return new List<ChangesetTreeItem>(0);
      } else {
        List<ChangesetTreeItem> ChangeSetItems = new List<ChangesetTreeItem>(objectItems.Count);
        foreach (object item in objectItems) {
          ChangesetTreeItem currentItem = item as ChangesetTreeItem;
          // Selected objects that are not ChangesetTreeItem are dropped, so the result can be
          // shorter than the selection.
          if (currentItem != null) {
            ChangeSetItems.Add(currentItem);
          }
        }
        return ChangeSetItems;
      }
    }

    /// <summary>
    ///
    /// Gets the single selected item in the tree
    ///
    /// </summary>
    internal override ChangesetTreeItem GetSelectedItem() {
      List<object> objectItems = this.changeSetChangeView.GetSelectedItems();
      if (objectItems.Count == 0) {
        // Null means nothing is selected; null is also returned when the first selected object is
        // not a ChangesetTreeItem.
        return null;
      } else {
        // With several items selected only the first one reported by the tree is returned.
        return objectItems[0] as ChangesetTreeItem;
      }
    }

    /// <summary>
    ///
    /// Expands the tree view
    ///
    /// </summary>
    /// <param name="onlyToChangesets">true to expand all the nodes to the change set level; otherwise expands all the nodes of the tree</param>
    internal override void ExpandView(bool onlyToChangesets) {
      // Only roots whose type is not UNKNOWN are expanded; each root is then passed to
      // ExpandChildren with the same depth choice.
      List<ChangesetTreeItem> treeNodes = GetValidNodes();

      // An empty tree returns at once, before any expansion.
      if (treeNodes == null || treeNodes.Count == 0) {
        return;
      }

      foreach (ChangesetTreeItem treeNode in treeNodes) {
        ExpandChildren(treeNode, onlyToChangesets);
      }
    }

    /// <summary>
    ///
    /// Collapses the tree view
    ///
    /// </summary>
    internal void CollapseView() {
      // Uses the same root list as ExpandView, so UNKNOWN roots are never collapsed.
      List<ChangesetTreeItem> treeNodes = GetValidNodes();

      if (treeNodes == null || treeNodes.Count == 0) {
        return;
      }

      foreach (ChangesetTreeItem treeNode in treeNodes) {
        CollapseChildren(treeNode);
      }
    }

    /// <summary>
    /// Collapses the whole subtree children first, then the item itself, by clearing Expanded on
    /// every loaded descendant.
    /// </summary>
    public static void CollapseChildren(ChangesetTreeItem item) {
      foreach (ChangesetTreeItem treeItem in item) {
        CollapseChildren(treeItem);
      }
      item.Expanded = false;
    }

    /// <summary>
    ///
    /// Gets the valid root nodes
    ///
    /// </summary>
    public List<ChangesetTreeItem> GetValidNodes() {
      // Roots of type UNKNOWN are left out; every other root is kept in its original order.
      List<ChangesetTreeItem> nodesList = new List<ChangesetTreeItem>();
      foreach (ChangesetTreeItem treeItem in _treeItemsCollection) {
        if (treeItem.Type != ChangesetTreeItemType.UNKNOWN) {
          nodesList.Add(treeItem);
        }
      }

      return nodesList;
    }


    /// <summary>
    ///
    /// Get the list of changed sets in this tree
    ///
    /// </summary>
    /// <param name="collection">The collection of chagenset items</param>
    private List<ChangesetTreeItem> GetChangeSetsInTree(ChangesetTreeItems collection) {
      // The top level descends into COMPONENT, ONLY_IN_GROUP, GROUP and RELATED_GROUP nodes; other
      // node types, such as BASELINE, are neither collected nor searched.
      List<ChangesetTreeItem> changeSets = new List<ChangesetTreeItem>();

      if (collection != null && collection.Count > 0) {
          foreach (ChangesetTreeItem treeItem in collection) {
            if (treeItem.Type == ChangesetTreeItemType.CHANGESET) {
              changeSets.Add(treeItem);
            } else if (treeItem.Type == ChangesetTreeItemType.COMPONENT || treeItem.Type == ChangesetTreeItemType.ONLY_IN_GROUP || treeItem.Type == ChangesetTreeItemType.GROUP || treeItem.Type == ChangesetTreeItemType.RELATED_GROUP){
              changeSets.AddRange(GetChangeSetsInTree(treeItem));
            }
          }
      }

      return changeSets;

    }

    /// <summary>
    ///
    /// Get the list of changed sets in this tree
    ///
    /// </summary>
    /// <param name="collection">The collection of chagenset items</param>
    private List<ChangesetTreeItem> GetChangeSetsInTree(ChangesetTreeItem collection) {
      // Below the top level the walk descends into COMPONENT, ONLY_IN_GROUP and RELATED_GROUP
      // nodes but not into GROUP nodes, and change sets under baselines are not collected.
      List<ChangesetTreeItem> changeSets = new List<ChangesetTreeItem>();

      if (collection != null && collection.Count > 0) {
          foreach (ChangesetTreeItem treeItem in collection) {
            if (treeItem.Type == ChangesetTreeItemType.CHANGESET) {
              changeSets.Add(treeItem);
            } else if (treeItem.Type == ChangesetTreeItemType.COMPONENT || treeItem.Type == ChangesetTreeItemType.ONLY_IN_GROUP){
              changeSets.AddRange(GetChangeSetsInTree(treeItem));
            } else if (treeItem.Type == ChangesetTreeItemType.RELATED_GROUP) {
              changeSets.AddRange(GetChangeSetsInTree(treeItem));
            }
        }
      }

      return changeSets;
    }

    /// <summary>
    ///
    /// Computes if data collection needs to recalculated
    ///
    /// </summary>
    private bool NeedsRecalculation() {
      // An empty or null collection means there is nothing shown yet, so WorkerRun has to build
      // it.
      if (_treeItemsCollection == null || _treeItemsCollection.Count == 0) {
        return true;
      }
      return false;
    }

    /// <summary>
    ///
    /// Handler for the events raised by the PendingChildrenComputer
    ///
    /// </summary>
    /// <param name="parent">parent tree item</param>
    /// <param name="monitor">the progress monitor to use</param>
    ///
    /// <returns>the list of child pending nodes</returns>
    private List<ChangesetTreeItem> ComputeChildrenForPendingNodes(ChangesetTreeItem parent, IProgressMonitor monitor) {
      // A null parent yields an empty list rather than null.
      if (parent == null) {
        return new List<ChangesetTreeItem>();
      }

      try {
        List<ChangesetTreeItem> children = null;
        // The explorer is marked busy for the whole load; the finally block clears the flag on
        // every path, including errors and the default case.
        ChangeSetView.ViewUnderProcessing(true);
        switch (parent.Type) {
          case ChangesetTreeItemType.COMPONENT:
            // IsIncoming is copied from the node before population because the provider is shared
            // by both comparison groups, and fetches depend on which side the component belongs
            // to.
            rawDataProvider.IsIncoming = parent.IsIncoming;

            // Linked-group mode shows a component's change sets as related nodes; every other mode
            // lists its change sets together with its baselines.
            if (this.rawDataProvider.OpenMode == ChangeSetConfigInput.OpenMode.LinkedGroup) {
              children = TreeUtils.PopulateChangeSetsAsRelatedNode(this._treeItemsCollection, rawDataProvider, parent, parent.ComponentID, monitor);
            } else {
              children = TreeUtils.PopulateChangeSetsAndBaselines(this._treeItemsCollection, this.rawDataProvider, parent, parent.ComponentID, monitor);
            }
            break;

          case ChangesetTreeItemType.BASELINE:

            this.rawDataProvider.IsIncoming = parent.IsIncoming;
            // A baseline node expands into the change sets under that baseline, again after
            // IsIncoming has been set from the node.
            children = TreeUtils.PopulateChangeSetsUnderBaselines(this._treeItemsCollection, rawDataProvider, parent, monitor);
            break;

          case ChangesetTreeItemType.CHANGESET:
            // A change set node loads its changes by change set id.
            children = TreeUtils.LoadChangeSet(this._treeItemsCollection, rawDataProvider, parent.ChangeSetID, parent, monitor);
            break;

          case ChangesetTreeItemType.RELATED_GROUP:
            // A related group expands into its related change sets, located by the node's change
            // set id and component id.
            children = TreeUtils.PopulateRelatedChangeSets(this._treeItemsCollection, this.rawDataProvider, parent, parent.ChangeSetID, parent.ComponentID, monitor);
            break;
          default:
            // Files and any other node types have nothing to load and get an empty list.
            return new List<ChangesetTreeItem>();
        }
        if (children != null) {
          // Filtering only takes effect when this runs on the UI thread, because ApplyFilter does
          // nothing from any other thread.
          ApplyFilter(children);
        }

        return children;

      } finally {
        // The provider reports unresolved paths found during the load; the message is shown after
        // success or failure, through the dispatcher when this runs on a background thread.
        if (rawDataProvider.HasUnresolvedPaths) {
            if (this.CheckAccess()) {
                this.ShowUnresolvedPath(this.unresolvedPathMessageGrid);
            } else {
                this.Dispatcher.Invoke(DispatcherPriority.DataBind, this.ShowUnresolvedPathDelegate);
            }
        }
        // Clearing the busy flag comes last, after the message is shown.
        ChangeSetView.ViewUnderProcessing(false);
      }
    }


    /// <summary>
    ///
    /// Handler for the collapse node event
    ///
    /// </summary>
    private void OnNodeCollapsed(object sender, RoutedEventArgs e) {
     }

    /// <summary>
    ///
    /// Fetches the children of the component nodes.
    ///
    /// </summary>
    /// <param name="holder1"> The tree cotainer under which the child nodes are to be created</param>
    /// <param name="holder2"> The tree cotainer under which the child nodes are to be created</param>
    /// <param name="monitor"> Intialed progress monitor</param>
    private void fetchComponentChildren(ChangesetTreeItem holder1, ChangesetTreeItem holder2, IProgressMonitor monitor) {
        // Only the first child of each holder, its first component, is expanded here.
        ChangesetTreeItem comp1 = null;
        ChangesetTreeItem comp2 = null;
        if(holder1 != null && holder1.Count > 0){
            comp1 = holder1[0];
            // Each expansion takes 25 units of the parent monitor, the share WorkerRun left free
            // when it lowered each group's weight to 25.
            ComputeChildrenForPendingNodes( comp1, new SubProgressMonitor( monitor, 25 ) );
            // After loading, a leading UnresolvedChildrenPlaceholderItem is removed, so the
            // eagerly loaded component no longer shows a pending marker above its real children.
            if(comp1[0] is UnresolvedChildrenPlaceholderItem){
                comp1.Remove(comp1[0]);
            }
        }

        if(holder2 != null && holder2.Count > 0){
            comp2 = holder2[0];
            ComputeChildrenForPendingNodes( comp2, new SubProgressMonitor( monitor, 25 ) );
            if(comp2[0] is UnresolvedChildrenPlaceholderItem){
                comp2.Remove(comp2[0]);
            }
        }

    }


        /// <summary>
        /// Sets-up the context menuset-up the context menu
        /// </summary>
        /// <param name="sender"> Context menu sender</param>
        /// <param name="e"> Context menu event arguments</param>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e) {
            // The handler needs the element that owns the menu; if the sender is not a
            // FrameworkElement, no menu is built.
            FrameworkElement owner = sender as FrameworkElement;
            if (owner == null) {
                return;
            }

            List<object> selectedItems = this.changeSetChangeView.GetSelectedItems();
            // With nothing selected the handler returns before touching the menu, so any existing
            // menu is left as it was.
            if (selectedItems.Count == 0) {
                return;
            }

            ContextMenu menu = owner.ContextMenu;
            if (menu == null) {
                // A menu is created and attached on first use so that contributed items have a
                // place to go.
                menu = new ContextMenu();
                owner.ContextMenu = menu;
            }

            // check that all of the selected items are of the same type and create a list of
            // ones that are ours
            List<object> candidates = new List<Object>(selectedItems.Count);
            // The set collects each distinct item type in the selection; its size tells whether
            // the selection is uniform.
            HashSet<ChangesetTreeItemType> typeSet = new HashSet<ChangesetTreeItemType>();
            foreach (object item in selectedItems) {
                ChangesetTreeItem treeItem = item as ChangesetTreeItem;
                if (treeItem != null) {
                    typeSet.Add(treeItem.Type);
                    // Items that cannot be turned into a wrapper still add their type to the set
                    // but add no candidate.
                    Wrapper _wrapper = this.GetWrapper(treeItem);
                    if (_wrapper != null) {
                        candidates.Add(_wrapper);
                    }
                }
            }

            // A mixed selection, say a change set and a file giving two types, clears the
            // candidates, so contributions receive an empty selection instead of objects of
            // different kinds.
            if (typeSet.Count != 1) {
                candidates.Clear();
            }

            // Menu items are looked up from the set of types, even when the candidate list was
            // cleared.
            List<ContributedMenuItem> contributedMenuIntems = menuItemManager.GetMenuItems(typeSet);

            ContributedMenuItem[] cmiArray = null;
            if (contributedMenuIntems != null) {
                cmiArray = contributedMenuIntems.ToArray();
            }
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(this, candidates), cmiArray, menu);

            if (menu.Items == null || menu.Items.Count == 0) {
                // A menu that ended with no items is removed from the owner, so no empty popup
                // appears.
                owner.ContextMenu = null;
            }
      }

      private Wrapper GetWrapper(ChangesetTreeItem treeItem) {
          // A null item has no wrapper.
          if (treeItem == null) {
              return null;
          }

          // The change set case is picked by the handle's type, not by the node type, and is
          // tested before every other case.
          if (treeItem.Handle is ChangeSetSyncDTO) {
              ChangeSetSyncDTO dto = treeItem.Handle as ChangeSetSyncDTO;
              // Work items are copied into WorkItemDataInChangeset records; an empty or null list
              // gives an empty collection, never null.
              List<WorkItemDataInChangeset> workItems = new List<WorkItemDataInChangeset>();
              if (dto.WorkItems != null && dto.WorkItems.Length > 0) {
                  foreach (WorkItemSyncDTO workItem in dto.WorkItems) {
                      WorkItemDataInChangeset temp = new WorkItemDataInChangeset();
                      temp.Summary = workItem.Label;
                      temp.Id = workItem.Id;
                      temp.WorkItemItemId = workItem.WorkItemItemId;
                      workItems.Add(temp);
                  }
              }
              string owningWorkspaceID = null;
              // An explicit owning workspace wins; otherwise the context id is used only when its
              // type is "workspace", and in every other case the workspace stays null.
              if (treeItem.OwningWorkspaceID != null) {
                  owningWorkspaceID = treeItem.OwningWorkspaceID;
              } else if ("workspace".Equals(treeItem.ContextIDType)) {
                  owningWorkspaceID = treeItem.ContextID;
              }
              return new ChangeSetWrapper(dto.RepositoryUrl, owningWorkspaceID, dto.ComponentItemId,
                                          dto.ComponentName, dto.ChangeSetItemId, dto.ChangeSetComment,
                                          dto.AuthorContributorItemId, dto.AuthorContributorName,
                                          dto.LastChangeFormattedDate, null,
                                          WrapperContext.ItemList, workItems);

          }  else if (treeItem.Type == ChangesetTreeItemType.COMPONENT && !string.IsNullOrEmpty(treeItem.ComponentID)) {
              // A component node needs a non-empty component id; the wrapper is tied to the
              // provider's repository URL and the node's name.
              ComponentWrapper wrapper = new ComponentWrapper(rawDataProvider.RepositoryURL,
                                                              treeItem.ComponentID,
                                                              treeItem.Name,
                                                              null);

              wrapper.ViewHint = WrapperViewContext.ItemList;
              return wrapper;

          } else if (treeItem.Type == ChangesetTreeItemType.FILE && !string.IsNullOrEmpty(treeItem.OwningWorkspaceID)) {
              // A file needs both an ancestor component node and a ChangeSyncDTO found from the
              // file item; if either is missing, null is returned.
              ChangesetTreeItem componentItem = treeItem.FindItemOfType(ChangesetTreeItemType.COMPONENT);
              ChangeSyncDTO dto = treeItem.FindHandleOfType<ChangeSyncDTO>();
              if (componentItem != null && dto != null) {
                  // The file wrapper nests a component wrapper that carries the owning workspace,
                  // plus the versionable id, name and after-state id from the change.
                  FileItemWrapper wrapper = new FileItemWrapper(new ComponentWrapper(this.rawDataProvider.RepositoryURL,
                                                                                     componentItem.ComponentID,
                                                                                     componentItem.Name,
                                                                                     treeItem.OwningWorkspaceID,
                                                                                     null),
                                                                dto.VersionableItemId, dto.VersionableName,
                                                                dto.AfterStateId, dto);
                  wrapper.ViewHint = WrapperViewContext.ItemList;
                  return wrapper;
              }
          } else if (treeItem.Type == ChangesetTreeItemType.BASELINE){
              // A baseline without a component ancestor gets no wrapper.
              ChangesetTreeItem componentItem = treeItem.FindItemOfType(ChangesetTreeItemType.COMPONENT);
              if (componentItem != null) {
                  BaselineWrapper wrapper = new BaselineWrapper(new ComponentWrapper(this.rawDataProvider.RepositoryURL,
                                                                                     componentItem.ComponentID,
                                                                                     componentItem.Name,
                                                                                     null),
                                                                treeItem.BaselineID, treeItem.BaselineItemId,
                                                                treeItem.BaselineName, null, null);
                  wrapper.ViewHint = WrapperViewContext.ItemList;
                  return wrapper;
              }
          }             
          // Any other node type, or a case whose required parts are missing, gives null, and such
          // items never become menu candidates.
          return null;
    }

    private void HandleChangeSetsRefreshEvent(object sender, ChangeSetOperationEventArgs e) {
      // Progress for the refresh is shown through a status bar viewer owned by this control.
      IProgressViewer pV = new VsStatusbarProgressViewer(this, ChangeSetExplorerResources.RefreshView);
      OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]> runner = new OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>(pV);

      // The busy flag is set before the background run starts and is cleared only in
      // UpdateComplete's finally block.
      ChangeSetView.ViewUnderProcessing(true);
      // RunUpdate does the fetch in the background and UpdateComplete receives its result,
      // cancellation flag and error.
      runner.Run(new OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>.RunWithProgress(this.RunUpdate),
                 e,
                 new OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>.RunCompleted(this.UpdateComplete));
    }

    private ChangeSetSyncDTO[] RunUpdate(ChangeSetOperationEventArgs argument, IProgressMonitor monitor) {
      // Progress is split as 10 units for getting the REST client and 80 for the change set query.
      monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.RefreshView, 100);

      // The client is obtained before the id list is built, so it is requested even when there
      // turns out to be nothing to refresh.
      IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));

      // Only ids that are both named in the event and present in this tree are fetched.
      List<string> changeSetIDs = GetChangeSetsToRefresh(rawDataProvider.RepositoryURL, argument);
      if (changeSetIDs != null && changeSetIDs.Count > 0) {
        ParmsGetChangeSets changeSetQuery = new ParmsGetChangeSets {
          changeSetItemIds = changeSetIDs.ToArray(),
          repositoryUrl = rawDataProvider.RepositoryURL,
          settings = new ParmsResolveChangeSet {
                                                   includeChanges = false,
                                                   includeFoldersInChangeLists = false
                                               }
        };
        return ChangeSetExplorerUtil.GetChangeSets(client, changeSetQuery, new SubProgressMonitor(monitor, 80));
      }
      // Null tells UpdateComplete there is nothing to apply.
      return null;
    }

    private void UpdateComplete(ChangeSetOperationEventArgs argument, ChangeSetSyncDTO[] result, bool isCanceled, Exception error) {
      try {
        // A cancelled run changes nothing; the finally block still clears the busy state.
        if (isCanceled) { return; }
        // A run with no error and no results is a no-op.
        if (error == null && (result == null || result.Length == 0)) {
          return;
        }
        if (error != null) {
          ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets, ChangeSetExplorerResources.ProblemRefreshChangeSets, error);
          // After reporting the error the explorer switches back to its initial page instead of
          // keeping the current tree.
          ChangeSetView.SetActiveViewPage("com.ibm.team.filesystem.ui.changesetexplorer.initial");
          return;
        }

        List<ChangesetTreeItem> changeSets = GetChangeSetsInTree(_treeItemsCollection);
        if (changeSets != null && changeSets.Count > 0) {
          // Change sets are keyed by id; if the same id appears more than once in the tree, the
          // last one found is the one updated.
          Hashtable uniqueItemsTable = new Hashtable();
          foreach (ChangesetTreeItem changeSet in changeSets) {
            uniqueItemsTable[changeSet.ChangeSetID] = changeSet;
          }

          foreach (ChangeSetSyncDTO dto in result) {
            // Results for ids no longer in the tree are ignored.
            if (uniqueItemsTable.ContainsKey(dto.ChangeSetItemId)) {
              UpdateItem(uniqueItemsTable[dto.ChangeSetItemId] as ChangesetTreeItem, dto);
              // When the tree holds exactly one distinct change set, the explorer's input string
              // and caption are also updated to match its new comment.
              if (uniqueItemsTable.Count == 1) {
                ChangeSetView.updateInputString(dto.ChangeSetComment);
                ChangeSetView.updateNoChangesCaption();
              }
            }
          }
        }
      } catch (Exception e) {
        // Any failure while applying the update is traced and reported; the finally block below
        // still runs.
        RTCTrace.Msg(TraceLevel.Warning, "Problem Updaing ChangeSets: " + e.ToString());
        ExceptionHandler.HandleException(this, ChangeSetExplorerResources.ExploreChangeSets, ChangeSetExplorerResources.ProblemRefreshChangeSets, e);
      } finally {
        // The cursor is reset and the busy flag cleared in every case, including the early returns
        // above.
        ChangeSetView.Cursor = null;
        ChangeSetView.ViewUnderProcessing(false);
      }
    }

    private static void UpdateItem(ChangesetTreeItem selectedItem, ChangeSetSyncDTO dto) {
      if (selectedItem != null && dto != null) {
        // The display name is rebuilt from author, work item text and comment, so this runs while
        // the incoming DTO still holds its work items.
        selectedItem.Name = TreeUtils.GetChangeSetDisplayString(dto.AuthorContributorName, TreeUtils.GetWorkItemString(dto),
                                                                dto.ChangeSetComment);

        // The glyph is also set from the fresh DTO.
        TreeUtils.SetChangeSetGlyph(selectedItem, dto);

        ChangeSetSyncDTO selectedDto = selectedItem.Handle as ChangeSetSyncDTO;
        if (selectedDto != null) {
          // Fresh values are copied into the DTO the tree item already holds; the tree item keeps
          // that same handle object, it is not replaced.
          selectedDto.WorkItems = dto.WorkItems;
          selectedDto.ChangeSetComment = dto.ChangeSetComment;

          // Clear out the synced change set's work item list now that we have moved them to the tree item,
          // so that we don't include extra brackets when generating comment summaries.
          dto.WorkItems = null;
        }
      }
    }

    private List<string> GetChangeSetsToRefresh(string rURL, ChangeSetOperationEventArgs refreshedChangeSets) {
      List<ChangesetTreeItem> changeSets = GetChangeSetsInTree(_treeItemsCollection);
      // The result is never null; it is empty when nothing in the tree matches.
      List<string> changeSetIDs = new List<string>();

      if (changeSets != null && changeSets.Count > 0) {
        Hashtable itemsTable = new Hashtable();
        // The same id-to-item table as in UpdateComplete; duplicate ids keep the last item.
        foreach (ChangesetTreeItem changeSet in changeSets) {
          itemsTable[changeSet.ChangeSetID] = changeSet;
        }

        foreach (string changesetItemId in refreshedChangeSets.ChangeSetIdList) {
          if (itemsTable.ContainsKey(changesetItemId)) {
            ChangesetTreeItem item = itemsTable[changesetItemId] as ChangesetTreeItem;
            ChangeSetSyncDTO dto = item.Handle as ChangeSetSyncDTO;
            // An id is kept only when its change set came from the same repository URL as the
            // event, so change sets with equal ids from another repository are not refreshed.
            if (item != null && dto != null && dto.RepositoryUrl.Equals(refreshedChangeSets.RepositoryURL)) {
              changeSetIDs.Add(changesetItemId);
            }
          }
        }
      }

      return changeSetIDs;
    }

  }
}
