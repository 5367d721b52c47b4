using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace com.ibm.team.scm.workitem.wizards
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media.Animation;
    using System.Collections.ObjectModel;
    using com.ibm.team.workitem.ui;
    using com.ibm.team.workitem.ui.explorer.attributes;
    using com.ibm.team.workitem.ui.dialogs.workitemselection;
    using com.ibm.team.workitem.ui.utils;
    using com.ibm.team.workitem.common.wrapper;
    using com.ibm.team.workitem.client.internalimpl;
    using com.ibm.team.workitem.query.rest.dto;
    using com.ibm.team.filesystem.workitems.hierarchy;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.vs.@internal.service.dto;
    using com.ibm.team.process.client.internalimpl;
    using com.ibm.team.process.common;
    using com.ibm.team.process.ui.authentication;
    using com.ibm.team.repository.client.internalimpl;
    using com.ibm.team.repository.common;
    using com.ibm.team.filesystem.rest.client.core;
    using com.ibm.team.scm.rich.rest.dto;
    using com.ibm.team.scm.client;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.common.rest;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.workitem.operations;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.json;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.dragdrop;
    using com.ibm.team.foundation.ui.labels;
    using com.ibm.team.foundation.ui.wizards;
    using com.ibm.team.build.client;
    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.foundation.ui.search;
    using com.ibm.team.foundation.ui.search.data;
    using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
    using com.ibm.team.scm.ui.dialogs;
    using com.ibm.team.scm.ui.searchdata;

    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.scm.workitem.locatechangeset;

    public partial class LocateChangeSetControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Ids of targets named in permission-denied errors. ShowErrorsinResult labels these
        /// targets, OnSelectionChanged disables the details button for them, and
        /// TargetRemoveButton_Click forgets an id when its target is removed.
        /// </summary>
        List<String> inaccessibleTargetIdsList = null;
        /// <summary>
        /// Ids already retried after a permission error. GetResultsForTargetOperation leaves them
        /// out of the workspace ids it sends, and the completion retries only for an id not yet
        /// listed here, so a target that keeps failing causes at most one extra search.
        /// </summary>
        List<String> ongoingInaccessibleItemIdList = null;
        /// <summary>
        /// Item ids of the work items shown as roots of the source tree. Fetch completions, the add
        /// button and the drop handler skip ids already listed, and RemoveWorkItemButtonClick drops
        /// an id so that work item can be added again.
        /// </summary>
        List<string> currentRootWorkItemsDisplayed = null;
        /// <summary>
        /// Targets chosen by the user, deduplicated by ItemId wherever one is added.
        /// GetResultsForTargetAndDisplay copies the list into the search input, but the
        /// TargetInputDetails instances stay shared, so label changes made by ShowErrorsinResult
        /// also appear here.
        /// </summary>
        List<TargetInputDetails> currentTargetsDisplayed = null;
        /// <summary>
        /// Ticked change sets captured by the most recent GetResultsForTargetAndDisplay.
        /// ShowResultDetails_Click hands them to the result view, so the details use the same
        /// change sets as the last search.
        /// </summary>
        List<ChangeSetDTO> currentCheckedChangeSets = null;
        /// <summary>
        /// Node whose checkbox event began the current tick cascade. It is static, so all instances
        /// of this control share it. shouldSkipResultFetch sets it, and the Checked and Unchecked
        /// handlers clear it after starting a search.
        /// </summary>
        private static TreeItem startingNode = null;
        /// <summary>
        /// Root work item nodes bound to SourceDisplayTreeView; change set nodes and child work
        /// item nodes hang below them as TreeItem children.
        /// </summary>
        readonly ObservableCollection<SourceWorkItemTreeItem> SearchSourceDataContext;
        /// <summary>
        /// Result rows bound to TargetDisplayListBox; each search that completes without error
        /// clears and rebuilds them.
        /// </summary>
        readonly ObservableCollection<TargetListViewItem> TargetResultDataContext;
        /// <summary>
        /// Repository the stream and workspace pickers open on. It starts as the SyncCache default,
        /// and AddToTargetListView switches it, together with that default, to the repository of a
        /// newly added workspace or stream target.
        /// </summary>
        com.ibm.team.repository.common.ITeamRepository repository = null;

        #region Constructor

        /// <summary>
        /// Shared setup chained by every public constructor. InitializeComponent must run first
        /// because the following lines use the named controls it creates; then the source and
        /// target collections are bound, captions are localized and both status lines show zero
        /// counts.
        /// </summary>
        private LocateChangeSetControl(com.ibm.team.repository.common.ITeamRepository repo)
        {
            InitializeComponent();
            currentRootWorkItemsDisplayed = new List<String>();
            currentTargetsDisplayed = new List<TargetInputDetails>();
            this.SearchSourceDataContext = new ObservableCollection<SourceWorkItemTreeItem>();
            this.TargetResultDataContext = new ObservableCollection<TargetListViewItem>();
            this.currentCheckedChangeSets = new List<ChangeSetDTO>();
            // The bindings are set once here, so later updates work by changing these collections
            // in place, which is why handlers clear and refill them instead of replacing them.
            this.SourceDisplayTreeView.DataContext = this.SearchSourceDataContext;
            this.TargetDisplayListBox.DataContext = this.TargetResultDataContext;
            this.inaccessibleTargetIdsList = new List<String>();
            this.ongoingInaccessibleItemIdList = new List<String>();
            SetHeaders();
            SetSourceMsg(0, 0);
            SetTargetMsg(0);
            // Remove stays disabled until a root work item is selected; see OnItemSelected.
            RemoveWorkItemButton.IsEnabled = false;
            // The starting repository is whatever SyncCache holds as its locate-change-set
            // default.
            this.repository = SyncCache.Instance.Get_LCSDefaultRepository();
        }

        /// <summary>
        /// This constructor is used when the LocateChangesetControl is instantiated from the Search editor
        /// to display no content in the lhs box
        /// </summary>
        /// <example>
        /// If user has chosen not to save and reset or problem with repository connection, this constructor will be invoked
        /// </example>
        public LocateChangeSetControl() : this(null)
        {
        }

        /// <summary>
        /// This constructor is used when the LocateChangesetControl is instantiated from the Search editor 
        /// to auto-populate the lhs box's work item hierarchy
        /// This constructor is used when LocateChangesetControl is hosted for workitem editor
        /// </summary>
        /// <param name="repo">The repo to locate change sets for work items on</param>
        /// <param name="workItemIds">List of work item guids to be used to fetch related info and display</param>
        public LocateChangeSetControl(com.ibm.team.repository.common.ITeamRepository repo, List<WorkItemWrapper> workItemIds)
            : this(repo)
        {
            // Starts the asynchronous work item fetch; the tree fills in later in
            // GetChangeSetsForWorkItemsAndDisplayCompleted, which also starts a target search.
            GetChangeSetsForWorkItemsAndDisplay(workItemIds);
        }

        /// <summary>
        /// This constructor is used when the LocateChangesetControl is instantiated 
        /// to auto-populate the lhs box's work item hierarchy
        /// This constructor is used when LocateChangesetControl is hosted for changeset editor
        /// </summary>
        /// <param name="repo">The repo to locate change sets for work items on</param>
        /// <param name="changeSetWrappers">List of change set wrappers to be used to fetch related links and work items and display</param>
        public LocateChangeSetControl(com.ibm.team.repository.common.ITeamRepository repo, List<ChangeSetData> changeSetWrappers)
            : this(repo)
        {
            // Starts the asynchronous lookup of the work items linked to these change sets; when
            // the results arrive only these change sets start ticked.
            GetWorkItemsForChangesetAndDisplay(changeSetWrappers);
        }

        /// <summary>
        /// This constructor is used when the LocateChangesetControl is instantiated 
        /// to auto-populate the rhs box's targets (i.e. workspaces)
        /// This constructor is used when LocateChangesetControl is hosted for source control editor
        /// </summary>
        /// <param name="repo">The repo to locate change sets for work items on</param>
        /// <param name="workspaceWrappers">List of workspace/stream wrappers to be used to fetch results and populate</param>
        public LocateChangeSetControl(com.ibm.team.repository.common.ITeamRepository repo, List<WorkspaceWrapper> workspaceWrappers)
            : this(repo)
        {
            // A null list leaves the target list empty; the search below then runs with no targets
            // and the status shows a count of zero.
            if (workspaceWrappers != null)
            {
                foreach (WorkspaceWrapper workspaceWrapper in workspaceWrappers)
                {
                    // Each AddToTargetListView call starts its own search and, for a workspace in
                    // another repository, switches the picker repository.
                    AddToTargetListView(new BasicWorkspaceDetails(workspaceWrapper.ItemId, workspaceWrapper.RepositoryURL, workspaceWrapper.Name, workspaceWrapper.IsStream, null));
                }
            }
            // Searches again over the full list after the per-item searches started above; each
            // completion clears and rebuilds the rows, so the list shows whichever completion
            // arrives last.
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        /// <summary>
        /// This constructor is used when the LocateChangesetControl is instantiated 
        /// to auto-populate the rhs box's targets (i.e. baselines)
        /// This constructor is used when LocateChangesetControl is hosted for source control editor
        /// This can be used to wire APIs to display change sets that are inside the selected baselines.
        /// </summary>
        /// <param name="repo">The repo to locate change sets for work items on</param>
        /// <param name="baselineWrappers">List of baseline wrappers to be used to fetch results and populate</param>
        public LocateChangeSetControl(com.ibm.team.repository.common.ITeamRepository repo, List<BaselineWrapper> baselineWrappers)
            : this(repo)
        {
            // Baseline targets do not change the picker repository, unlike workspace and stream
            // targets.
            if (baselineWrappers != null)
            {
                foreach (BaselineWrapper baselineWrapper in baselineWrappers)
                {
                    AddToTargetListView(baselineWrapper);
                }
            }
            // With a null list this is the only search and it runs with no targets.
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        /// <summary>
        /// This constructor is used when the LocateChangesetControl is instantiated 
        /// to auto-populate the rhs box's targets (i.e. snapshots)
        /// This constructor is used when LocateChangesetControl is hosted for source control editor
        /// </summary>
        /// <param name="repo">The repo to locate change sets for work items on</param>
        /// <param name="snapshotWrappers">List of snapshot wrappers to be used to fetch results and populate</param>
        public LocateChangeSetControl(com.ibm.team.repository.common.ITeamRepository repo, List<SnapshotWrapper> snapshotWrappers)
            : this(repo)
        {
            // Snapshot targets, like baselines, leave the picker repository unchanged.
            if (snapshotWrappers != null)
            {
                foreach (SnapshotWrapper wrapper in snapshotWrappers)
                {
                    AddToTargetListView(wrapper);
                }
            }
            // Searches over the complete list once all snapshots are added.
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }
        #endregion


        #region GUI state management

        /// <summary>
        /// Source status text used when the ticked change sets span more than one component: change
        /// set count, work item count and number of distinct components.
        /// </summary>
        private void SetSourceMsg(int numCS, int numWI, int numComp)
        {
            SetSourceMsg(string.Format(FilesystemClientResourceUtil.LCS_Source_Msg_with_comp, numCS, numWI, numComp));
        }

        /// <summary>
        /// Source status text with change set and work item counts only; the constructor shows it
        /// with zeros before anything loads.
        /// </summary>
        private void SetSourceMsg(int numCS, int numWI)
        {
            SetSourceMsg(string.Format(FilesystemClientResourceUtil.LCS_source_msg, numCS, numWI));
        }

        /// <summary>
        /// Writes the final text; the operation starters also call it directly with the in-progress
        /// message, which SetSourceMsg() later replaces with counts.
        /// </summary>
        private void SetSourceMsg(string msg)
        {
            sourceProgressTxtBlock.Text = msg;
        }


        /// <summary>
        /// Shows the current number of result rows; completion paths call it to replace the
        /// in-progress message.
        /// </summary>
        private void SetTargetMsg()
        {
            SetTargetMsg(TargetResultDataContext != null ? TargetResultDataContext.Count : 0);
        }

        /// <summary>
        /// Formats the target count into the localized target status text.
        /// </summary>
        private void SetTargetMsg(int numTargets)
        {
            SetTargetMsg(String.Format(FilesystemClientResourceUtil.LCS_target_msg, numTargets));
        }

        /// <summary>
        /// Writes the final text to the target status block.
        /// </summary>
        private void SetTargetMsg(string msg)
        {
            targetProgressTxtBlock.Text = msg;
        }

        /// <summary>
        /// Recounts ticked items over the whole source tree and picks the status format. Example:
        /// one ticked work item with ticked change sets from components X and Y gives nCS 2, nWI 1
        /// and two components, so the component variant is used; with a single component the
        /// shorter text is shown.
        /// </summary>
        private void SetSourceMsg()
        {
            int nWI = 0;
            int nCS = 0;
            List<String> componentList = new List<string>(1);
            foreach (TreeItem item in SearchSourceDataContext)
            {
                GetSelectedCountInSource(item, ref nWI, ref nCS, componentList);
            }

            // A single distinct component, or none, falls back to the two-count message.
            if (componentList.Count > 1)
            {
                SetSourceMsg(nCS, nWI, componentList.Count);
            }
            else
            {
                SetSourceMsg(nCS, nWI);
            }

        }

        /// <summary>
        /// Depth-first count over a node and all its descendants, adding into the ref counters;
        /// componentList doubles as the set of distinct component ids seen so far.
        /// </summary>
        private void GetSelectedCountInSource(TreeItem root, ref int nWI, ref int nCS, List<String> componentList)
        {
            if (root != null)
            {
                //counting unique changesets to display changeset count
                if (root.IsTicked == true)
                {
                    // A ticked work item counts once, whatever its children hold.
                    if (root is SourceWorkItemTreeItem)
                    {
                        nWI++;
                    }
                    else if (root is SourceChangesetTreeItem)
                    {
                        // Components are collected only from ticked change sets whose DTO carries
                        // a component; a change set without one still adds to nCS.
                        var changeSet = root.Handle as ChangeSetDTO;
                        if (changeSet != null && changeSet.Component != null && !componentList.Contains(changeSet.Component.ItemId))
                        {
                            componentList.Add(changeSet.Component.ItemId);
                        }
                        // nCS grows by one for each ticked change set node visited.
                        nCS++;
                    }
                }
                else
                {
                    // if checkbox is not ticked, still count the WI if any of the child workitem is ticked
                    if (root is SourceWorkItemTreeItem && IsAnyChildTicked(root))
                    {
                        nWI++;
                    }
                }

                // Descends whatever the node's own state, so ticked items below an indeterminate
                // node are counted too.
                foreach (TreeItem node in root)
                {
                    GetSelectedCountInSource(node, ref nWI, ref nCS, componentList);
                }
            }
        }


        /// <summary>
        /// to check if atleast one of the nodes under the root nodeis ticked
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        private Boolean IsAnyChildTicked(TreeItem root)
        {
            // Direct children are checked first so a ticked child is found without recursion; only
            // then are deeper levels searched. A node without children gives false.
            foreach (TreeItem node in root)
            {
                if (node.IsTicked == true)
                {
                    return true;
                }
            }

            // Second pass recurses into each child to find ticks further down.
            foreach (TreeItem node in root)
            {
                if (IsAnyChildTicked(node))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion


        #region GUI

        /// <summary>
        /// Assigns localized captions to the buttons, labels, grid columns, menu entries and
        /// tooltip; called once from the shared constructor.
        /// </summary>
        private void SetHeaders()
        {
            SourceDisplayTitle.Content = FilesystemClientResourceUtil.LocateChangesetEditorSourceLabel;
            SourceDisplayLabel.Content = FilesystemClientResourceUtil.LocateChangesetEditorSourceMessage;
            ResultAreaTitle.Content = FilesystemClientResourceUtil.LocateChangesetEditorTargetLabel;
            ResultArealabel.Content = FilesystemClientResourceUtil.LocateChangesetEditorTargetMessage;
            AddWorkItemButton.Content = LCSMessages.LocateChangesetEditorButtonAddWorkItem;
            RemoveWorkItemButton.Content = WorkItemUIResourceUtil.LocateChangesetEditorButtonRemove;
            AddStreamButton.Content = FilesystemClientResourceUtil.LocateChangesetEditorButtonAddStream;
            AddRepositoryWorkspaceButton.Content = FilesystemClientResourceUtil.LocateChangesetEditorButtonAddWorkspace;
            AddSnapshotButton.Content = FilesystemUIResourceUtil.AddSnapshots;
            TargetRemoveButton.Content = WorkItemUIResourceUtil.LocateChangesetEditorButtonRemove;
            TargetRefreshButton.Content = WorkItemUIResourceUtil.LocateChangesetEditorButtonRefresh;
            SourceShowChildCheckBox.Content = LCSMessages.LocateChangesetEditorShowChildWorkItems;
            ShowResultDetails.Content = FilesystemClientResourceUtil.LocateChangesetEditorShowResultView;
            TargetColumn.Header = LCSMessages.TargetColumnHeader;
            ResultColumn.Header = LCSMessages.ResultColumnHeader;
            IncludedDirectly.Header = LCSMessages.IncludedDirectlyColumnHeader;
            IncludedViaPorting.Header = LCSMessages.IncludedIndirectlyColumnHeader;
            AddWorkspacesMenu.Header = LCSMessages.AddWorkspacesToSearch;
            AddStreamsMenu.Header = LCSMessages.AddStreamsToSearch;
            AddSearchTargetsMenu.ToolTip = LCSMessages.AddSearchTargetsToolTip;
        }

        /// <summary>
        /// To add given target to the results list
        /// </summary>
        /// <param name="basicWorkspaceDetails"></param>
        private void AddToTargetListView(BasicWorkspaceDetails basicWorkspaceDetails)
        {
            // Wraps the workspace or stream details; a target whose ItemId is already listed is
            // not added again.
            TargetInputDetails targetItem = new TargetInputDetails(basicWorkspaceDetails);
            if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
            {
                currentTargetsDisplayed.Add(targetItem);
                // When the new target lives in another repository than the current one, the
                // SyncCache default is switched to that URL and read back, so later stream and
                // workspace pickers open on the repository of the most recently added new target.
                if ((null == repository) || repository.ConnectionInfo.RepositoryURI != targetItem.RepositoryUrl)
                {
                    SyncCache.Instance.Set_LCSDefaultRepository(targetItem.RepositoryUrl);
                    repository = SyncCache.Instance.CurrentSyncCache.LCS_DefaultRepository;
                }
            }
            // The search runs even when the target was a duplicate, so results are refreshed with
            // the current ticks.
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        /// <summary>
        /// To add given target to the results list
        /// </summary>
        /// <param name="basicWorkspaceDetails"></param>
        private void AddToTargetListView(List<BasicWorkspaceDetails> basicWorkspaceDetails)
        {
            // Same rules as the single overload, but one search starts after the whole batch
            // instead of one per item.
            foreach (BasicWorkspaceDetails item in basicWorkspaceDetails)
            {
                TargetInputDetails targetItem = new TargetInputDetails(item);
                // Duplicates inside the batch are dropped too, because Exists sees targets added
                // earlier in this loop; a list naming stream S twice adds S once.
                if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
                {
                    currentTargetsDisplayed.Add(targetItem);
                    if ((null == repository) || repository.ConnectionInfo.RepositoryURI != targetItem.RepositoryUrl)
                    {
                        SyncCache.Instance.Set_LCSDefaultRepository(targetItem.RepositoryUrl);
                        repository = SyncCache.Instance.CurrentSyncCache.LCS_DefaultRepository;
                    }
                }
            }
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        /// <summary>
        /// To add given target to the results list
        /// </summary>
        /// <param name="basicWorkspaceDetails"></param>
        private void AddToTargetListView(List<SnapshotListDialogData> basicWorkspaceDetails)
        {
            // Snapshot selections are deduplicated the same way but leave the picker repository
            // unchanged.
            foreach (SnapshotListDialogData item in basicWorkspaceDetails)
            {
                TargetInputDetails targetItem = new TargetInputDetails(item);
                if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
                {
                    currentTargetsDisplayed.Add(targetItem);
                }
            }
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        /// <summary>
        /// To add given target to the results list
        /// </summary>
        /// <param name="baselineDetails"></param>
        private void AddToTargetListView(List<BaselineWrapper> baselineDetails)
        {
            // Baselines are deduplicated by ItemId and searched once after the loop.
            foreach (BaselineWrapper bwrapper in baselineDetails)
            {
                TargetInputDetails targetItem = new TargetInputDetails(bwrapper);
                if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
                {
                    currentTargetsDisplayed.Add(targetItem);
                }
            }
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }


        /// <summary>
        /// To add given target to the results list
        /// </summary>
        /// <param name="baselineDetail"></param>
        private void AddToTargetListView(BaselineWrapper baselineDetail)
        {
            // Single baseline, as dropped onto the target list or passed to the constructor;
            // always followed by a search.
            TargetInputDetails targetItem = new TargetInputDetails(baselineDetail);
            if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
            {
                currentTargetsDisplayed.Add(targetItem);
            }
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        /// <summary>
        /// To add given target to the results list
        /// </summary>
        /// <param name="snapshotWrapper"></param>
        private void AddToTargetListView(SnapshotWrapper snapshotWrapper)
        {
            // Single snapshot wrapper, as passed to the constructor; deduplicated by ItemId and
            // followed by a search.
            TargetInputDetails targetItem = new TargetInputDetails(snapshotWrapper);
            if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
            {
                currentTargetsDisplayed.Add(targetItem);
            }
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        #endregion

        #region Source GUI management

        /// <summary>
        /// Collects the ticked change sets across all roots, deduplicated by ItemId; an empty tree
        /// gives an empty list, not null. GetResultsForTargetAndDisplay calls it at the start of
        /// every search.
        /// </summary>
        private List<ChangeSetDTO> GetCheckChangeSets()
        {
            // ToList copies the roots, so the walk does not read the bound collection while it
            // runs.
            List<SourceWorkItemTreeItem> rootNodes = SearchSourceDataContext.ToList<SourceWorkItemTreeItem>();
            List<ChangeSetDTO> changesetList = new List<ChangeSetDTO>();
            if (rootNodes.Count > 0)
            {
                foreach (SourceWorkItemTreeItem item in rootNodes)
                {
                    GetChangeSetsinTreeItem(item, changesetList);
                }
            }
            return changesetList;
        }

        /// <summary>
        /// Walks one work item node: ticked change set children are added once each by ItemId, and
        /// child work items are descended only when ticked or indeterminate. An unticked child work
        /// item is skipped because, under the tri-state rules, it has no ticked descendants.
        /// </summary>
        private List<ChangeSetDTO> GetChangeSetsinTreeItem(SourceWorkItemTreeItem treeItem, List<ChangeSetDTO> changesetList)
        {
            if (treeItem == null)
            {
                return changesetList;
            }
            IList<TreeItem> items = treeItem.SubItems;
            if (items != null && items.Count > 0)
            {
                foreach (var item in items)
                {
                    if (item is SourceChangesetTreeItem)
                    {
                        // Unticked change sets are passed over; the continue skips the work item
                        // branch for change set nodes.
                        if (item.IsTicked == true)
                        {
                            var cs = item.Handle as ChangeSetDTO;
                            // Example: the same change set listed under two ticked work items is
                            // returned once.
                            if (cs != null && !changesetList.Exists(matchItem => matchItem.ItemId == cs.ItemId))
                            {
                                changesetList.Add(cs);
                            }
                        }
                        continue;
                    }
                    else if (item is SourceWorkItemTreeItem)
                    {
                        // A null tick means indeterminate, which under GetThreeState means some
                        // descendants are ticked.
                        if (item.IsTicked == true || item.IsTicked == null)
                        {
                            GetChangeSetsinTreeItem(item as SourceWorkItemTreeItem, changesetList);
                        }
                        
                    }
                }
            }
            return changesetList;
        }

        /// <summary>
        /// Get the changesets of the given node and add them to the source change set results treeview
        /// </summary>
        /// <param name="rootItem">the tree view so far, to enhance</param>
        /// <param name="nodeDto">The node from which to get changes sets</param>
        /// <returns>The treeview with enhanced children data</returns>
        private static SourceWorkItemTreeItem InsertChangeSetsForNode(SourceWorkItemTreeItem rootItem,
            WorkItemHierarchyNodeDTO nodeDto)
        {
            // Appends one change set node per DTO in nodeDto.ChangeSets under rootItem and returns
            // that same rootItem; null inputs or an empty array leave it unchanged. New nodes are
            // ticked only when rootItem is ticked (true), so an indeterminate or unticked work
            // item gets unticked change sets.
            if (null == nodeDto || null == rootItem)
            {
                return rootItem;
            }

            var changeSets = nodeDto.ChangeSets;
            if (null == changeSets ||
                (null != changeSets && changeSets.Length == 0))
            {
                return rootItem;
            }

            if (null != changeSets && changeSets.Length > 0)
            {
                foreach (ChangeSetDTO changeSetDto in changeSets)
                {
                    {
                        string changeSetTime, changeSetDisplayName;
                        // Each DTO must carry Component and Author, which are dereferenced without
                        // checks to build the label from component name, author name, comment and
                        // formatted last change date.
                        changeSetTime = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                        changeSetDisplayName = String.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSetDto.Component.Name, changeSetDto.Author.FullName, changeSetDto.Comment, changeSetTime);
                        // The new node records rootItem as its parent, which UpdateParent and
                        // isChild walk later.
                        rootItem.Add(new SourceChangesetTreeItem(
                                         changeSetDisplayName,
                                         FilesystemImageCollection.GetImageUri(@"images\compchange.gif"), rootItem,
                                         rootItem.IsTicked == true ? true : false, changeSetDto)
                                    );
                    }
                }
            }
            return rootItem;
        }

        /// <summary>
        /// Get the changesets of the given node and add them to the source change set results treeview
        /// </summary>
        /// <param name="rootItem">the tree view so far, to enhance</param>
        /// <param name="nodeDto">The node from which to get changes sets</param>
        /// <param name="changeSetDatas">The change sets that are to be shown ticked</param>
        /// <returns>The treeview with enhanced children data</returns>
        private static SourceWorkItemTreeItem InsertChangeSetsForNode(SourceWorkItemTreeItem rootItem,
            WorkItemHierarchyNodeDTO nodeDto, List<ChangeSetData> changeSetDatas)
        {
            // Variant used when the control was opened on change sets: a change set node is ticked
            // only when its id appears in changeSetDatas, whatever the work item's state, so
            // changeSetDatas must not be null. Example: a work item with change sets A, B and C
            // opened on A gets A ticked and B and C unticked.
            if (null == nodeDto || null == rootItem)
            {
                return rootItem;
            }

            var changeSets = nodeDto.ChangeSets;
            if (null == changeSets ||
                (null != changeSets && changeSets.Length == 0))
            {
                return rootItem;
            }

            if (null != changeSets && changeSets.Length > 0)
            {
                foreach (ChangeSetDTO changeSetDto in changeSets)
                {
                    {
                        string changeSetTime, changeSetDisplayName;
                        changeSetTime = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                        changeSetDisplayName = String.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSetDto.Component.Name, changeSetDto.Author.FullName, changeSetDto.Comment, changeSetTime);
                        // Ticking is decided by matching ChangeSetItemID against the DTO's ItemId.
                        rootItem.Add(new SourceChangesetTreeItem(
                                         changeSetDisplayName,
                                         FilesystemImageCollection.GetImageUri(@"images\compchange.gif"), rootItem,
                                         changeSetDatas.Exists(matchItem=>matchItem.ChangeSetItemID == changeSetDto.ItemId), changeSetDto)
                                    );
                    }
                }
            }
            return rootItem;
        }

        /// <summary>
        /// Recursively populate the source work item results data tree view from given node=dom object
        /// and insert change sets in the tree as well
        /// </summary>
        /// <param name="rootItem">The item under which to add work items and changesets</param>
        /// <param name="repo">Any Rtc repository</param>
        /// <param name="nodeDto">the work item DTO to use for hydrating the work item tree </param>
        /// <returns>The rootItem with data populated</returns>
        private static SourceWorkItemTreeItem InsertWorkItemsForNode(SourceWorkItemTreeItem rootItem, string repo, WorkItemHierarchyNodeDTO nodeDto)
        {
            // Builds the child work item subtree below rootItem recursively. Each child that is a
            // WorkItemHierarchyNodeDTO becomes a node that inherits rootItem's tick (indeterminate
            // becomes false), receives its change sets, then its own children, and only then is
            // attached; children of other hierarchy types are skipped.
            if (null == nodeDto || null == rootItem)
            {
                return rootItem;
            }
            WorkItemHierarchyDTO[] children = nodeDto.Children;
            if (null == children || children.Length == 0)
            {
                return rootItem;
            }
            foreach (WorkItemHierarchyDTO child in children)
            {
                if (child is WorkItemHierarchyNodeDTO)
                {
                    // The handle copies the DTO's change sets, work item and children plus the
                    // repository URL, so the hierarchy can be expanded again from the tree item
                    // alone.
                    var sourceWorkItemTreeItem = new SourceWorkItemTreeItem(
                        string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, ((WorkItemHierarchyNodeDTO)child).WorkItem.Id, ((WorkItemHierarchyNodeDTO)child).WorkItem.Summary),
                        WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/"), rootItem, rootItem.IsTicked == true ? true : false, new WorkItemHierarchyNodeData
                        {
                            ChangeSets = child.ChangeSets,
                            WorkItem = ((WorkItemHierarchyNodeDTO)child).WorkItem,
                            Children = child.Children,
                            RepositoryUrl = repo
                        });
                    // Change sets are inserted before nested work items, so within a node the
                    // change set entries come first.
                    sourceWorkItemTreeItem = InsertChangeSetsForNode(sourceWorkItemTreeItem, (WorkItemHierarchyNodeDTO)child);
                    sourceWorkItemTreeItem = InsertWorkItemsForNode(sourceWorkItemTreeItem, repo, (WorkItemHierarchyNodeDTO)child);
                    // The child is attached only after its own subtree is complete.
                    rootItem.Add(sourceWorkItemTreeItem);
                }
            }

            return rootItem;
        }

        /// <summary>
        /// Returns the hierarchy handles of the root nodes, including a root made for change sets
        /// without work items; roots whose handle has another type are skipped.
        /// ShowResultDetails_Click passes this to the result view.
        /// </summary>
        private List<WorkItemHierarchyNodeData> GetChangeSetHierarchyfromTreeItems()
        {
            List<SourceWorkItemTreeItem> rootNodes = SearchSourceDataContext.ToList<SourceWorkItemTreeItem>();
            List<WorkItemHierarchyNodeData> changeSetHierarchyList = new List<WorkItemHierarchyNodeData>();
            if (rootNodes.Count <= 0)
            {
                return changeSetHierarchyList;
            }
            foreach (SourceWorkItemTreeItem item in rootNodes)
            {
                // The handle is the WorkItemHierarchyNodeData stored when the root was built.
                WorkItemHierarchyNodeData changeSetData = item.Handle as WorkItemHierarchyNodeData;
                if (changeSetData != null)
                {
                    changeSetHierarchyList.Add(changeSetData);
                }
            }
            return changeSetHierarchyList;
        }

        #endregion

        #region Fetch Source Data


        /// <summary>
        /// To locate change sets for users pivoting from query results
        /// </summary>
        /// <param name="workItemQueryDragObject"></param>
        private void GetQueryAndDisplay(WorkItemQueryDragObject workItemQueryDragObject)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetQueryAndDisplay");
            // Replaced by counts when the completion, or the work item fetch it chains into,
            // finishes.
            SetSourceMsg(FilesystemClientResourceUtil.OperationIsInProgress);
            IProgressViewer progressViewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress);
            // IsBlocking false lets this call return at once; the runner performs the operation
            // and then calls the completion method with its result, cancel flag and error.
            var runner = new OperationRunner<WorkItemQueryDragObject, List<WorkItemWrapper>>(progressViewer);
            runner.IsBlocking = false;

            runner.Run(GetQueryForWorkItemsOperation, workItemQueryDragObject, GetQueryForWorkItemsOperationCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetQueryAndDisplay");
        }


        /// <summary>
        /// To get work items from a query, and displays hierarchy and related change sets (and jazz uses different ways to produce different sets)
        /// Not using querydefinitions yet since that is not generic enough
        /// </summary>
        /// <param name="argument">The query drag object</param>
        /// <param name="monitor">The monitor to be updated, if required</param>
        /// <returns>The work items of the query, or null if they could not be fetched</returns>
        private List<WorkItemWrapper> GetQueryForWorkItemsOperation(WorkItemQueryDragObject argument, IProgressMonitor monitor)
        {
            // Progress total 100: 10 after the repository is resolved, a 50-unit sub monitor for
            // the query, and 50 more once it returns.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.LCS_Fetching_WorkItems, 100);
            try
            {
                // Null is returned, not thrown, when the drop lacks a repository URL or query id;
                // the completion then only restores the status text.
                if (null == argument ||  string.IsNullOrEmpty(argument.RepositoryURL) ||
                    string.IsNullOrEmpty(argument.ItemId))
                {
                    return null;
                }
                // An unknown repository URL also ends with null.
                var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(argument.RepositoryURL);
                if (null == repo)
                {
                    return null;
                }
                monitor.Worked(10);

                // Runs the stored query by its item id against the resolved repository; a missing
                // result set or row array ends with null.
                com.ibm.team.workitem.query.rest.dto.ResultSetDTO queryresult = QueryClient.DefaultInstance.PostGetResultSetByQueryItemId(0, 100, argument.ItemId, repo, new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);
                if (queryresult == null || queryresult.Rows == null)
                {
                    return null;
                }

                var sourceWorkItemList = new List<WorkItemWrapper>();
                foreach (var row in queryresult.Rows)
                {
                    // TryParse leaves id at 0 when the row id is not numeric, so such a row gets
                    // work item number 0; for "123" the id becomes 123.
                    int id;
                    if (int.TryParse(row.Id, out id))
                    {
                        id = Int32.Parse(row.Id);
                    }
                    // row.ItemId becomes the wrapper's item id, so
                    // GetChangeSetsForWorkItemsOperation can group it directly when it is not
                    // empty.
                    sourceWorkItemList.Add(new WorkItemWrapper(argument.RepositoryURL, row.ItemId, id));
                }

                return sourceWorkItemList;
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// To display the change sets of the work items found by a query
        /// </summary>
        /// <param name="argument">The query drag object</param>
        /// <param name="result">The work items of the query</param>
        private void GetQueryForWorkItemsOperationCompleted(WorkItemQueryDragObject argument, List<WorkItemWrapper> result, bool iscanceled, Exception exception)
        {
            // An error is shown to the user; result is still examined afterwards, and a null or
            // empty list only restores the status text.
            if (null != exception) 
            {
                ExceptionHandler.HandleException(FilesystemClientResourceUtil.LocateChangesetEditorTitle, exception.Message, exception);
            }

            // A non-empty result chains into the regular work item fetch, whose completion applies
            // the duplicate-root check.
            if (null != result && result.Count > 0)
            {
                GetChangeSetsForWorkItemsAndDisplay(result);
            }
            else
            {
                // Without results the in-progress text set by GetQueryAndDisplay is replaced by
                // the current counts.
                SetSourceMsg();
            }
        }

        /// <summary>
        /// To get change sets for workItemIds, and displays hierarchy and related change sets (and jazz uses different ways to produce different sets)
        /// </summary>
        /// <param name="workItemIds">Mapping of repositoryUrl to list of handle urls to use for fetching cs hierarchy </param>
        private void GetChangeSetsForWorkItemsAndDisplay(List<WorkItemWrapper> workItemIds)
        {
            // Starts the non-blocking fetch of change set hierarchies for the given work items;
            // the result map, keyed by repository URL, is consumed by
            // GetChangeSetsForWorkItemsAndDisplayCompleted.
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetChangeSetsForWorkItemsAndDisplay");
            SetSourceMsg(FilesystemClientResourceUtil.OperationIsInProgress);
            IProgressViewer progressViewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress);
            var runner = new OperationRunner<List<WorkItemWrapper>, Dictionary<String, WorkItemHierarchyRootDTO>>(progressViewer);
            runner.IsBlocking = false;

            runner.Run(GetChangeSetsForWorkItemsOperation, workItemIds, GetChangeSetsForWorkItemsAndDisplayCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetChangeSetsForWorkItemsAndDisplay");
        }

        /// <summary>
        /// To get the change set hierarchy for the given work items (and jazz uses different ways to produce different sets)
        /// Not using querydefinitions yet since that is not generic enough
        /// </summary>
        /// <param name="handleMap">The work items to use for fetching the hierarchy</param>
        /// <param name="monitor">The monitor to be updated, if required</param>
        /// <returns>The results, mapped by repository url</returns>
         private Dictionary<String, WorkItemHierarchyRootDTO> GetChangeSetsForWorkItemsOperation(List<WorkItemWrapper> handleMap, IProgressMonitor monitor)
        {
            // Groups the work item ids by repository URL so each repository gets one server call.
            // Example: wrappers (R1, a), (R2, b), (R1, c) give {R1: [a, c], R2: [b]} and two
            // ChangesetsforWorkItem calls.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 10);
            try
            {
                // Debug.Assert fires only in debug builds; elsewhere a null list throws at the
                // foreach below.
                Debug.Assert(handleMap != null);


                var repoVsWorkItemURITranslMap = new Dictionary<String, List<String>>();
                foreach (var item in handleMap)
                {
                    // A repository already in the map takes the item id as given.
                    if (repoVsWorkItemURITranslMap.ContainsKey(item.RepositoryURL))
                    {
                        repoVsWorkItemURITranslMap[item.RepositoryURL].Add(item.WorkItemItemID);
                    }
                    else if (!string.IsNullOrEmpty(item.WorkItemItemID))
                    {
                        repoVsWorkItemURITranslMap.Add(item.RepositoryURL, new List<String> { item.WorkItemItemID });
                    }
                    else
                    {

                        // A new repository whose wrapper carries only the numeric id first
                        // resolves the item id, over a connection validated for this control.
                        var repository = RepositoryConnectionUtils.ValidateRepositoryConnection(this, item.RepositoryURL);
                        var witem = WorkItemWrapperUtil.GetWorkItemWrapperById(repository, item.WorkItemID.ToString(), new SubProgressMonitor(monitor, 1));
                        repoVsWorkItemURITranslMap.Add(item.RepositoryURL, new List<String> { witem.WorkItemItemID });
                    }
                }
                var results = new Dictionary<String, WorkItemHierarchyRootDTO>();
                foreach (var rURL in repoVsWorkItemURITranslMap.Keys)
                {
                    // Work item ids go in the second argument and null in the third;
                    // GetWorkItemsForChangesetOperation calls the same method the other way round,
                    // with change set ids.
                    WorkItemHierarchyRootDTO currenthierDto = FilesystemWorkItemClient.DefaultInstance.ChangesetsforWorkItem(rURL,
                        repoVsWorkItemURITranslMap[rURL], null, monitor);
                    // Keys come from the grouping map, so each repository URL is added once.
                    results.Add(rURL, currenthierDto);
                }

                return results;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// To process the results or errors
        /// </summary>
        /// <param name="handleMap"></param>
        /// <param name="resultMap">The results or null if fails</param>
        private void GetChangeSetsForWorkItemsAndDisplayCompleted(List<WorkItemWrapper> handleMap, Dictionary<String, WorkItemHierarchyRootDTO> resultMap, bool isCancelled, Exception error)
        {
            // Every exit, including cancel, error and empty results, passes through the finally
            // that replaces the in-progress text with fresh counts.
            try
            {
                RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetChangeSetsForWorkItemsAndDisplayCompleted");
                // A cancelled run or an error only logs and leaves the tree as it was.
                if (isCancelled) { return; }
                if (null != error)
                {
                    RTCTrace.Msg(TraceLevel.Error, error.Message);
                    return;
                }

                // An empty map, for example from an empty input list, adds nothing to the tree.
                if (null == resultMap || null == resultMap.Keys || resultMap.Keys.Count < 1)
                {
                    return;
                }
                try
                {
                    foreach (string repoURL in resultMap.Keys)
                    {
                        var rootDTO = resultMap[repoURL];
                        // Only top-level nodes of each hierarchy become roots; their child work
                        // items stay in the handle's Children until
                        // SourceShowChildCheckBox_Checked inserts them.
                        if (null != rootDTO && null != rootDTO.Children &&
                                    rootDTO.Children.Length > 0)
                        {
                            var children = rootDTO.Children.ToList<WorkItemHierarchyDTO>();
                            foreach (WorkItemHierarchyDTO child in children)
                            {
                                if (child is WorkItemHierarchyNodeDTO)
                                {
                                    WorkItemHierarchyNodeDTO node = child as WorkItemHierarchyNodeDTO;
                                    // A work item already shown as a root is skipped, so adding
                                    // the same work item twice yields one root.
                                    if (node.WorkItem != null && !currentRootWorkItemsDisplayed.Contains(node.WorkItem.ItemId))
                                    {
                                        currentRootWorkItemsDisplayed.Add(node.WorkItem.ItemId);
                                        var childData = new WorkItemHierarchyNodeData
                                        {
                                            ChangeSets = node.ChangeSets,
                                            WorkItem = node.WorkItem,
                                            Children = node.Children,
                                            RepositoryUrl = repoURL
                                        };
                                        // New roots have no parent and start ticked, so
                                        // InsertChangeSetsForNode ticks all of their change sets.
                                        var sourceWorkItemTreeItem = new SourceWorkItemTreeItem(
                                            string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, node.WorkItem.Id, node.WorkItem.Summary),
                                            WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/"),
                                            null, true,
                                            childData);
                                        // The returned root is the same object, so the return
                                        // value can be ignored.
                                        InsertChangeSetsForNode(sourceWorkItemTreeItem, node);
                                        SearchSourceDataContext.Add(sourceWorkItemTreeItem);
                                    }
                                }
                            }

                            // One search per repository whose hierarchy has children, started
                            // after that repository's roots are added so their ticks are included.
                            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure while building nodes is logged; roots added before it stay in the
                    // tree.
                    RTCTrace.Msg(TraceLevel.Error, "Error in LocateChangeSetControl: GetChangeSetsForWorkItemsAndDisplayCompleted" + e.Message);
                }
            }
            finally
            {
                // Recounts ticked items now that roots have been added, replacing the in-progress
                // text.
                SetSourceMsg();
            }
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetChangeSetsForWorkItemsAndDisplayCompleted");
        }


        /// <summary>
        /// To get work item from change sets, and displays hierarchy and related change sets (and jazz uses different ways to produce different sets)
        /// 
        /// </summary>
        /// <param name="changeSetWrappers">Change sets</param>
        private void GetWorkItemsForChangesetAndDisplay(List<ChangeSetData> changeSetWrappers)
        {
            // Starts the non-blocking lookup of the work items linked to the given change sets;
            // GetWorkItemsForChangesetOperationCompleted builds the tree from the result.
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetWorkItemsForChangesetAndDisplay");
            SetSourceMsg(FilesystemClientResourceUtil.OperationIsInProgress);
            IProgressViewer progressViewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress);
            var runner = new OperationRunner<List<ChangeSetData>, Dictionary<String, WorkItemHierarchyRootDTO>>(progressViewer);
            runner.IsBlocking = false;

            runner.Run(GetWorkItemsForChangesetOperation, changeSetWrappers, GetWorkItemsForChangesetOperationCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetWorkItemsForChangesetAndDisplay");
        }

        /// <summary>
        /// To get work items for the given change set and display the work item hierarchy
        /// </summary>
        /// <param name="handleMap"></param>
        /// <param name="monitor">The monitor to be updated with progress (optional)</param>
        /// <returns>The results, mapped by repository url</returns>
        private Dictionary<String, WorkItemHierarchyRootDTO> GetWorkItemsForChangesetOperation(List<ChangeSetData> handleMap, IProgressMonitor monitor)
        {
            // Groups change set ids per repository URL, then issues one ChangesetsforWorkItem call
            // per repository with null work item ids and the change set ids. Example: (R1, x),
            // (R1, y) give one call for R1 with [x, y].
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 10);
            try
            {
                Debug.Assert(handleMap != null);

                var repoVsChangeSetURITranslMap = new Dictionary<String, List<String>>();
                foreach (var item in handleMap)
                {
                    // Unlike the work item variant there is no lookup step; each wrapper's change
                    // set id is used as given.
                    if (repoVsChangeSetURITranslMap.ContainsKey(item.RepositoryURL))
                    {
                        repoVsChangeSetURITranslMap[item.RepositoryURL].Add(item.ChangeSetItemID);
                    }
                    else
                    {
                        repoVsChangeSetURITranslMap.Add(item.RepositoryURL, new List<String> { item.ChangeSetItemID });
                    }
                }
                var results = new Dictionary<String, WorkItemHierarchyRootDTO>();
                foreach (var rURL in repoVsChangeSetURITranslMap.Keys)
                {
                    // The third argument carries change set ids; the server answers with the
                    // linked work item hierarchies and with change sets linked to no work item.
                    WorkItemHierarchyRootDTO currenthierDto = FilesystemWorkItemClient.DefaultInstance.ChangesetsforWorkItem(rURL, null,
                        repoVsChangeSetURITranslMap[rURL], monitor);
                    results.Add(rURL, currenthierDto);
                }

                return results;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// To process the results or errors
        /// </summary>
        /// <param name="handleMap"></param>
        /// <param name="resultMap">The results or null if fails</param>
        private void GetWorkItemsForChangesetOperationCompleted(List<ChangeSetData> handleMap, Dictionary<String, WorkItemHierarchyRootDTO> resultMap, bool isCancelled, Exception error)
        {
            // Same outer structure as GetChangeSetsForWorkItemsAndDisplayCompleted, but roots
            // start indeterminate and only the change sets this control was asked about are
            // ticked; change sets with no linked work item are gathered under an extra root per
            // repository.
            try
            {
                RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetWorkItemsForChangesetOperationCompleted");
                // Cancel and errors return early; the finally still restores the counts.
                if (isCancelled) { return; }
                if (null != error)
                {
                    RTCTrace.Msg(TraceLevel.Error, error.Message);
                    return;
                }

                if (null == resultMap || null == resultMap.Keys || resultMap.Keys.Count < 1)
                {
                    return;
                }
                try
                {
                    foreach (string repoURL in resultMap.Keys)
                    {
                        var rootDTO = resultMap[repoURL];
                        if (null != rootDTO.Children &&
                                    rootDTO.Children.Length > 0)
                        {
                            var children = rootDTO.Children;
                            foreach (WorkItemHierarchyDTO child in children)
                            {
                                if (child is WorkItemHierarchyNodeDTO)
                                {
                                    WorkItemHierarchyNodeDTO node = child as WorkItemHierarchyNodeDTO;
                                    // Same duplicate-root rule as the work item path, keyed on the
                                    // work item's item id.
                                    if (node.WorkItem != null && !currentRootWorkItemsDisplayed.Contains(node.WorkItem.ItemId))
                                    {
                                        currentRootWorkItemsDisplayed.Add(node.WorkItem.ItemId);
                                        var childData = new WorkItemHierarchyNodeData
                                        {
                                            ChangeSets = node.ChangeSets,
                                            WorkItem = node.WorkItem,
                                            Children = node.Children,
                                            RepositoryUrl = repoURL
                                        };
                                        // The root's tick is set from its change sets once they
                                        // are inserted. Example: change sets A, B and C with only
                                        // A requested give true, false and false, so GetThreeState
                                        // returns null and the root is indeterminate; with all
                                        // three requested it is true, and a work item without
                                        // change sets also ends indeterminate.
                                        var sourceWorkItemTreeItem = new SourceWorkItemTreeItem(
                                            string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, node.WorkItem.Id, node.WorkItem.Summary),
                                            WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/"),
                                            null, null,
                                            childData);
                                        // handleMap holds the change sets the control was asked
                                        // about and decides which change set nodes start ticked.
                                        InsertChangeSetsForNode(sourceWorkItemTreeItem, node, handleMap);
                                        sourceWorkItemTreeItem.IsTicked = GetThreeState(sourceWorkItemTreeItem);
                                        SearchSourceDataContext.Add(sourceWorkItemTreeItem);
                                    }
                                }
                            }
                        }

                        // Change sets the server returns at root level, outside any work item, are
                        // grouped under one synthetic ticked root whose handle has no work item.
                        if (null != rootDTO.ChangeSets)
                        {
                            var sourceCSList = rootDTO.ChangeSets.ToList<ChangeSetDTO>();
                            if (null != sourceCSList && sourceCSList.Count > 0)
                            {
                                var childData = new WorkItemHierarchyNodeData
                                {
                                    ChangeSets = rootDTO.ChangeSets,
                                    WorkItem = null,
                                    Children = null,
                                    RepositoryUrl = repoURL
                                };
                                // The label uses the singular message for one change set and the
                                // plural one with the count otherwise; three change sets give the
                                // plural text with 3.
                                var sourceWorkItemTreeItem = new SourceWorkItemTreeItem(
                                    (sourceCSList.Count == 1)
                                        ? String.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangeset, 1)
                                        : String.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangesets,
                                                        sourceCSList.Count),
                                    WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/"),
                                    null, true,
                                    childData);

                                // These change set nodes all start ticked, matching their ticked
                                // root; their DTOs need Component and Author as above.
                                foreach (ChangeSetDTO changeSetDto in sourceCSList)
                                {
                                    string changeSetTime, changeSetDisplayName;
                                    changeSetTime = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                                    changeSetDisplayName = String.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSetDto.Component.Name, changeSetDto.Author.FullName, changeSetDto.Comment, changeSetTime);
                                    sourceWorkItemTreeItem.Add(new SourceChangesetTreeItem(
                                             changeSetDisplayName,
                                             FilesystemImageCollection.GetImageUri(@"images\compchange.gif"),
                                             sourceWorkItemTreeItem, true, changeSetDto)
                                        );

                                }
                                // The synthetic root is not recorded in
                                // currentRootWorkItemsDisplayed, so a later completion with
                                // root-level change sets adds another such root.
                                SearchSourceDataContext.Add(sourceWorkItemTreeItem);
                            }
                        }
                        // A search follows whenever the repository returned children or root-level
                        // change sets, even when nothing new was added to the tree.
                        if (null != rootDTO.Children || null != rootDTO.ChangeSets)
                        {
                            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
                        }
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error in LocateChangeSetControl: GetWorkItemsForChangesetOperationCompleted" + e.Message);
                }
            }
            finally
            {
                SetSourceMsg();
            }
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetWorkItemsForChangesetOperationCompleted");
        }



        /// <summary>
        /// To show a work item dialog, get selected work items and fetch hierarchies and changesets to local data context for further operations
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddWorkItemButtonClick(object sender, RoutedEventArgs e)
        {
            // Opens the work item selection dialog and waits for the user's choice.
            List<WorkItemSummary> workItems = WorkItemSelectionDialog.GetWorkItems(this);
            if (null != workItems && workItems.Count > 0)
            {
                var workItemIds = new List<WorkItemWrapper>();
                foreach (WorkItemSummary w in workItems)
                {
                    // Work items already shown as roots are left out.
                    if (!currentRootWorkItemsDisplayed.Contains(w.ItemId))
                    {
                        // The repository URL is taken from the connection of the work item's
                        // project area parent.
                        workItemIds.Add(new WorkItemWrapper(w.ProjectArea.Parent.ConnectionInfo.RepositoryURI, w.ItemId,
                                                            w.Id));
                    }
                }
                // Nothing is fetched when every picked work item was already shown.
                if (workItemIds.Count > 0)
                {
                    GetChangeSetsForWorkItemsAndDisplay(workItemIds);
                }
            }
        }

        /// <summary>
        /// To execute changes after treeview item gets selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            // ItemsControlFromItemContainer returns the control owning the container: the TreeView
            // for a root item and the parent TreeViewItem for a nested one.
            var tree = (TreeViewItem)e.OriginalSource;
            var itemCollection = ItemsControl.ItemsControlFromItemContainer(tree);
            // Only selecting a root enables Remove, since only roots can be removed.
            RemoveWorkItemButton.IsEnabled = (itemCollection is TreeView);
        }

        /// <summary>
        /// To remove the work items from the context, and treeview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveWorkItemButtonClick(object sender, RoutedEventArgs e)
        {
            // Only root work items (no parent) are removed; selected change sets or child work
            // items are ignored.
            var selectedItems = SourceDisplayTreeView.GetSelectedItems();

            if (null == selectedItems || selectedItems.Count <= 0)
            {
                return;
            }
            foreach (object item in selectedItems)
            {
                // A synthetic root without a work item is removed from the tree but has no id to
                // forget.
                if (item is SourceWorkItemTreeItem && ((SourceWorkItemTreeItem)item).Parent == null)
                {
                    SearchSourceDataContext.Remove(item as SourceWorkItemTreeItem);
                    // Forgetting the id lets the same work item be added again later.
                    var handle = ((SourceWorkItemTreeItem) item).Handle as WorkItemHierarchyNodeData;
                    if (null != handle && null != handle.WorkItem)
                    {
                        var wItemID = handle.WorkItem.ItemId;
                        if (!string.IsNullOrEmpty(wItemID) && currentRootWorkItemsDisplayed.Contains(wItemID))
                        {
                            currentRootWorkItemsDisplayed.Remove(wItemID);
                        }
                    }
                }
            }
            // Counts and results are recomputed because removed roots take their ticked change
            // sets out of the search.
            SetSourceMsg();
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
            SourceDisplayTreeView.Focus();
            // Remove is disabled once the tree is empty, since no root is left to select.
            if (SourceDisplayTreeView.Items.Count == 0)
            {
                RemoveWorkItemButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Ticking cascades to the whole subtree and recomputes the ancestors; the search runs only
        /// for the node whose event started the cascade, and startingNode is then cleared.
        /// </summary>
        private void ThreeStateCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null)
            {
                var item = cb.DataContext as TreeItem;
                // Decided before the cascade, so startingNode is in place before any descendant
                // changes.
                var skipResultFetch = shouldSkipResultFetch(cb, item);
                if (item != null)
                {
                    UpdateChildren(item, true);
                    UpdateParent(item);
                }
                // Counts refresh on every event, including nested ones that skip the search.
                SetSourceMsg();
                if(skipResultFetch == false)
                {
                    // A skipped event leaves startingNode set, so the outer event that began the
                    // cascade is the one that searches and clears it.
                    GetResultsForTargetAndDisplay(currentTargetsDisplayed);
                    startingNode = null;
                }
            }
        }

        /// <summary>
        /// Decides whether this checkbox event belongs to a cascade already under way. Example:
        /// ticking work item W sets startingNode to W and returns false; if setting W's children
        /// raises their handlers, isChild finds W among their ancestors and they return true, so
        /// one search covers the whole change.
        /// </summary>
        private bool shouldSkipResultFetch(CheckBox checkBox, TreeItem treeItem)
        {
            bool shouldSkipResultFetch = false;

            // No cascade under way: this node starts one and its event performs the search.
            if (startingNode == null)
            {
                startingNode = treeItem;
            }
            else if (isChild(treeItem) || startingNode == treeItem)
            {
                // A descendant of the starting node, or the starting node itself again, skips the
                // search.
                shouldSkipResultFetch = true;
            }
            else
            {
                // An unrelated node while startingNode is still set becomes the new starting node
                // and runs a search.
                startingNode = checkBox.DataContext as TreeItem;
            }
            return shouldSkipResultFetch;
        }

        /// <summary>
        /// Walks the Parent chain upward and returns true when startingNode is a strict ancestor;
        /// the node itself is compared separately by the caller, and a root gives false.
        /// </summary>
        private bool isChild(TreeItem treeItem)
        {
            TreeItem parent;

            while (treeItem.Parent != null)
            {
                parent = treeItem.Parent;

                if (parent == startingNode)
                {
                    return true;
                }

                treeItem = parent;
            }

            return false;
        }

        /// <summary>
        /// Mirror of the Checked handler that unticks the subtree and recomputes the ancestors.
        /// </summary>
        private void ThreeStateCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null)
            {
                var item = cb.DataContext as TreeItem;
                var skipResultFetch = shouldSkipResultFetch(cb, item);
                if (item != null)
                {
                    UpdateChildren(item, false);
                    UpdateParent(item);
                }
                SetSourceMsg();
                if (skipResultFetch == false)
                {
                    GetResultsForTargetAndDisplay(currentTargetsDisplayed);
                    startingNode = null;
                }
            }
        }

        /// <summary>
        /// An indeterminate state only recomputes the ancestors; children keep their mixed ticks
        /// and no search starts.
        /// </summary>
        private void ThreeStateCheckBox_Indeterminate(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null)
            {
                var item = cb.DataContext as TreeItem;
                if (item != null)
                {
                    UpdateParent(item);
                }
            }
        }

        /// <summary>
        /// Sets the descendants to isChecked depth-first; a child already in that state is neither
        /// set nor descended into.
        /// </summary>
        private void UpdateChildren(TreeItem node, bool isChecked)
        {
            foreach (TreeItem child in node)
            {
                // Comparing with a bool? means an indeterminate child counts as different and is
                // set.
                if (child.IsTicked != isChecked)
                {
                    child.IsTicked = isChecked;
                    UpdateChildren(child, isChecked);
                }
            }
        }

        /// <summary>
        /// Recomputes each ancestor from its children up to the root, so a change deep in the tree
        /// updates every level above it.
        /// </summary>
        private void UpdateParent(TreeItem node)
        {
            if (node.Parent != null)
            {
                var parent = node.Parent;
                parent.IsTicked = GetThreeState(parent);
                UpdateParent(parent);
            }
        }

        /// <summary>
        /// Returns true when all children are ticked, false when all are unticked, and null for a
        /// mix or any indeterminate child. val1 stays true only while no child is false or null,
        /// val2 only while no child is true or null. Example: children (true, false) clear both
        /// flags and give null.
        /// </summary>
        private bool? GetThreeState(TreeItem parent)
        {
            bool val1 = true, val2 = true;

            foreach (TreeItem child in parent)
            {
                if (child.IsTicked == true)
                {
                    if (val2)
                        val2 = false;
                }
                else if (child.IsTicked == false)
                {
                    if (val1)
                        val1 = false;
                }
                else
                {
                    if (val2)
                        val2 = false;
                    if (val1)
                        val1 = false;
                }
            }

            // Both flags still set means there were no children, so a node without children is
            // indeterminate.
            if (val1 && val2)
                return null;
            if (val1)
                return true;
            if (val2)
                return false;

            // Reached when both flags were cleared, i.e. mixed or indeterminate children.
            return null;
        }

        /// <summary>
        /// Expands each root's stored child hierarchy into tree nodes that inherit the root's tick,
        /// then re-adds the roots, and refreshes counts and results since the new nodes may be
        /// ticked.
        /// </summary>
        private void SourceShowChildCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            List<SourceWorkItemTreeItem> rootNodes = SearchSourceDataContext.ToList<SourceWorkItemTreeItem>();
            if (rootNodes.Count <= 0)
            {
                return;
            }
            foreach (SourceWorkItemTreeItem item in rootNodes)
            {
                var workItem = item.Handle as WorkItemHierarchyNodeData;
                if (null != workItem && null != workItem.Children &&
                            workItem.Children.Length > 0)
                {
                    // The handle is passed as the hierarchy node; its Children, copied from the
                    // DTO when the root was built, drive the insertion.
                    InsertWorkItemsForNode(item, workItem.RepositoryUrl, workItem);
                }
            }
            // Clearing and re-adding the roots makes the bound tree view regenerate them with the
            // new children.
            SearchSourceDataContext.Clear();
            foreach (SourceWorkItemTreeItem item in rootNodes)
            {
                SearchSourceDataContext.Add(item);
            }
            SetSourceMsg();
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        /// <summary>
        /// Removes the child work item nodes from each root, keeping its change set nodes, then
        /// re-adds the roots and refreshes counts and results, since change sets under the removed
        /// children no longer count.
        /// </summary>
        private void SourceShowChildCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            List<SourceWorkItemTreeItem> rootNodes = SearchSourceDataContext.ToList<SourceWorkItemTreeItem>();
            if (rootNodes.Count <= 0)
            {
                return;
            }
            foreach (SourceWorkItemTreeItem item in rootNodes)
            {
                IList<TreeItem> children = item.SubItems;
                if (children != null && children.Count > 0)
                {
                    foreach (var child in children)
                    {
                        // Only work item children are removed; change set nodes of the root stay.
                        if (child is SourceWorkItemTreeItem)
                        {
                            item.Remove(child);
                        }
                    }
                }
            }
            SearchSourceDataContext.Clear();
            foreach (SourceWorkItemTreeItem item in rootNodes)
            {
                SearchSourceDataContext.Add(item);
            }
            SetSourceMsg();
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        #endregion

        #region Add targets to result

        /// <summary>
        /// Opens the stream picker on this.repository; only a confirmed dialog with a selection
        /// adds targets, and the list overload then starts one search.
        /// </summary>
        private void AddStreamButton_Click(object sender, RoutedEventArgs e)
        {
            var dataContext = new WorkspaceStreamPickerDataContext(this.repository, true, true, false, true);
            var workspaceStreamPickerDialog = new WorkspaceStreamPickerDialog(this, dataContext);
            WPFUtil.ShowModalDialog(workspaceStreamPickerDialog);
            // DialogResult is a bool?, so a closed or cancelled dialog adds nothing.
            if (workspaceStreamPickerDialog.DialogResult == true && workspaceStreamPickerDialog.SelectedWorkspaces != null)
            {
                AddToTargetListView(workspaceStreamPickerDialog.SelectedWorkspaces);
            }
        }

        /// <summary>
        /// Same flow as AddStreamButton_Click with different picker flags, used for repository
        /// workspaces.
        /// </summary>
        private void AddRepositoryWorkspaceButton_Click(object sender, RoutedEventArgs e)
        {
            var dataContext = new WorkspaceStreamPickerDataContext(this.repository, true, false, true, true);
            var workspaceStreamPickerDialog = new WorkspaceStreamPickerDialog(this, dataContext);
            WPFUtil.ShowModalDialog(workspaceStreamPickerDialog);
            if (workspaceStreamPickerDialog.DialogResult == true && workspaceStreamPickerDialog.SelectedWorkspaces != null)
            {
                AddToTargetListView(workspaceStreamPickerDialog.SelectedWorkspaces);
            }
        }

        /// <summary>
        /// Opens the snapshot selection wizard; the selection is read after Show returns.
        /// </summary>
        private void AddSnapshotButton_Click(object sender, RoutedEventArgs e)
        {
            var title = FilesystemUIResourceUtil.SearchSnapshotsCaption;
            var wizardController = new SnapshotSelectionWizardController(null, title, title, null, null, true, true);
            wizardController.Show();
            // Targets are added only when the wizard data reports IsFinished.
            var wizardData = wizardController.WizardData as SnapshotSelectionWizardData;
            if (wizardData != null && wizardData.IsFinished)
            {
                AddToTargetListView(wizardData.SelectedSnapshots);
            }
        }

        /// <summary>
        /// Removes the selected result rows and their targets, then searches again; with no
        /// selection it only disables the details button.
        /// </summary>
        private void TargetRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (null != TargetDisplayListBox.SelectedItems && TargetDisplayListBox.SelectedItems.Count > 0)
            {
                // The selection is copied first because removing rows from the bound collection
                // also changes SelectedItems while it would be enumerated.
                var itemsToDelete = new List<TargetListViewItem>();
                foreach (var selectedItem in TargetDisplayListBox.SelectedItems)
                {
                    if (selectedItem is TargetListViewItem)
                    {
                        itemsToDelete.Add(selectedItem as TargetListViewItem);
                    }
                }
                foreach (TargetListViewItem item in itemsToDelete)
                {
                    var itemID = item.WorkspaceObject.ItemId;
                    // Removing a target also forgets its inaccessible state, so adding it back
                    // gives it a fresh search attempt.
                    if (inaccessibleTargetIdsList.Contains(itemID))
                    {
                        inaccessibleTargetIdsList.Remove(itemID);
                        if (ongoingInaccessibleItemIdList.Contains(itemID))
                        {
                            ongoingInaccessibleItemIdList.Remove(itemID);
                        }
                    }
                    // List.Remove matches by Equals; the rows were built from the same
                    // TargetInputDetails references that resultsInput.TargetList copied from
                    // currentTargetsDisplayed.
                    currentTargetsDisplayed.Remove(item.WorkspaceObject);
                    TargetResultDataContext.Remove(item);
                }
                // The search runs once for the whole removal, not per row.
                GetResultsForTargetAndDisplay(currentTargetsDisplayed);
                return;
            }
            ShowResultDetails.IsEnabled = false;
        }

        /// <summary>
        /// Reruns the search with the current ticks and targets.
        /// </summary>
        private void TargetRefreshButton_Click(object sender, RoutedEventArgs e)
        {
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        /// <summary>
        /// Adds targets from the sync view: each workspace plus the incoming and outgoing flow
        /// targets recorded for the workspace and for each of its components.
        /// </summary>
        private void OnShowPCvTargets(object sender, RoutedEventArgs e)
        {
            var syncView = SyncCache.Instance.GetSyncView();
            if (null != syncView && null != syncView.Workspaces)
            {
                List<BasicWorkspaceDetails> targets = new List<BasicWorkspaceDetails>();
                foreach (var workspace in syncView.Workspaces)
                {
                    targets.Add(new BasicWorkspaceDetails(workspace.WorkspaceItemId, workspace.RepositoryUrl,
                                                          workspace.WorkspaceName, workspace.IsStream, null));
                    // Flow targets are added as streams; their ids and URLs come from the
                    // workspace's incoming and outgoing entries.
                    if (!string.IsNullOrEmpty(workspace.TargetIncomingWorkspaceItemId))
                    {
                        targets.Add(new BasicWorkspaceDetails(workspace.TargetIncomingWorkspaceItemId,workspace.TargetIncomingRepositoryUrl,
                                                          workspace.TargetIncomingWorkspaceName, true, null));
                    }
                    if (!string.IsNullOrEmpty(workspace.TargetOutgoingWorkspaceItemId))
                    {
                        targets.Add(new BasicWorkspaceDetails(
                                        workspace.TargetOutgoingWorkspaceItemId,
                                        workspace.TargetOutgoingRepositoryUrl,
                                        workspace.TargetOutgoingWorkspaceName,
                                        true, null));
                    }
                    // Components often flow to the same stream as their workspace; such duplicates
                    // are dropped by the list overload of AddToTargetListView, which keeps one
                    // copy and searches once.
                    if (null != workspace.Components)
                        foreach (var component in workspace.Components)
                        {
                            if (!string.IsNullOrEmpty(component.TargetIncomingWorkspaceItemId))
                            {
                                targets.Add(new BasicWorkspaceDetails(component.TargetIncomingWorkspaceItemId,
                                                                      component.TargetIncomingRepositoryUrl,
                                                                      component.TargetIncomingWorkspaceName, true, null));
                            }
                            if (!string.IsNullOrEmpty(component.TargetOutgoingWorkspaceItemId))
                            {
                                targets.Add(new BasicWorkspaceDetails(component.TargetOutgoingWorkspaceItemId,
                                                                      component.TargetOutgoingRepositoryUrl,
                                                                      component.TargetOutgoingWorkspaceName, true, null));
                            }
                        }
                }
                // Nothing is added, and no search runs, when the sync view yields no targets.
                if (targets.Count > 0)
                {
                    AddToTargetListView(targets);
                }
            }
        }

        /// <summary>
        /// Starts one project area fetch per connected repository; each completion fetches that
        /// repository's streams, which then start their own search, so several repositories lead to
        /// several searches.
        /// </summary>
        private void OnShowPaTaTargets(object sender, RoutedEventArgs e)
        {
            var repositories = TeamRepositoryClient.DefaultInstance.GetTeamRepositories();
            if (null != repositories)
            {
                foreach (var repository in repositories)
                {
                    // Repositories that are not connected are skipped.
                    if (repository.State == TeamRepositoryState.Connected)
                    {
                        IProgressViewer progressViewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress);
                        var runner = new OperationRunner<com.ibm.team.repository.common.ITeamRepository, List<ProjectAreaWorkingCopy>>(progressViewer);
                        runner.IsBlocking = false;
                        // Each repository gets its own runner, so the fetches proceed
                        // independently.
                        runner.Run(GetAllProjectsAreasForTargetOperation, repository, GetResultsForProjectsAndDisplay);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches every project area of one repository through an 8-unit sub monitor of a 10-unit
        /// task.
        /// </summary>
        private List<ProjectAreaWorkingCopy> GetAllProjectsAreasForTargetOperation(com.ibm.team.repository.common.ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
            try
            {
                return ProcessClient.GetInstance().GetAllProjectAreas(repository, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Errors are traced and dropped; a cancelled run or a null list adds nothing.
        /// </summary>
        private void GetResultsForProjectsAndDisplay(com.ibm.team.repository.common.ITeamRepository argument, List<ProjectAreaWorkingCopy> projectAreas, bool iscanceled, Exception exception)
        {
            if (null != exception)
            {
                RTCTrace.Exception(exception);
                return;
            }
            if (null != projectAreas && !iscanceled)
            {
                GetStreamsandAddToTargetListView(projectAreas);
            }
        }

        #endregion

        #region Fetch target Data



        /// <summary>
        /// To locate the checked change sets in the given targets
        /// </summary>
        /// <param name="targets">The targets in which to search for change sets</param>
        private void GetResultsForTargetAndDisplay(List<TargetInputDetails> targets)
        {
            // Entry point for every search: captures the ticked change sets and a copy of the
            // target list, so edits made while the operation runs do not alter its input.
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetResultsForTargetAndDisplay");
            var resultsInput = new ResultsInputHolder();  
            // Also kept in currentCheckedChangeSets for ShowResultDetails_Click.
            currentCheckedChangeSets = GetCheckChangeSets();
            resultsInput.SelectedChangesetsList = currentCheckedChangeSets;
            // The copy holds the same TargetInputDetails instances, which ShowErrorsinResult later
            // relabels.
            resultsInput.TargetList = new List<TargetInputDetails>(targets);
            // Ported locations are requested on every search, since this is set to true here.
            resultsInput.IncludePortsInSearch = true;
            // Starts empty; the operation adds repositories whose login had expired and the
            // completion reads them from this same input object.
            resultsInput.ExpiredRepositories = new List<string>();
            // The completion's finally replaces this text with the row count.
            SetTargetMsg(FilesystemClientResourceUtil.OperationIsInProgress);
            IProgressViewer progressViewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress); var runner = new OperationRunner<ResultsInputHolder, ResultOutputHolder>(progressViewer); runner.IsBlocking = false;
            runner.Run(GetResultsForTargetOperation, resultsInput, GetResultsForTargetAndDisplayCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetResultsForTargetAndDisplay");
        }

       
        /// <summary>
        /// To get associated change sets for given targets
        /// </summary>
        /// <param name="resultsInput"></param>
        /// <returns></returns>
        private ResultOutputHolder GetResultsForTargetOperation(ResultsInputHolder resultsInput, IProgressMonitor monitor)
        {
            // Groups targets by repository URL and sends at most one change set locations request
            // per repository, carrying that repository's snapshot, baseline and workspace or
            // stream ids along with the ticked change set ids. With no targets nothing is
            // requested and null is returned.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
            try
            {
                List<TargetInputDetails> targetItemList = resultsInput.TargetList;
                var checkedChangeSets = resultsInput.SelectedChangesetsList;
                //map of repository url to the requests and responses for retrieving change set locations
                var repoTargetsMap = new Dictionary<String, List<TargetInputDetails>>();
                // Per repository location results; a repository is only present when a request was
                // made for it.
                var scmResultsMap = new Dictionary<string, ScmChangeSetLocationsResult>();
                if (null != targetItemList && targetItemList.Count > 0)
                {
                    foreach (var targetDetails in targetItemList)
                    {
                        if (repoTargetsMap.ContainsKey(targetDetails.RepositoryUrl))
                        {
                            repoTargetsMap[targetDetails.RepositoryUrl].Add(targetDetails);
                        }
                        else
                        {
                            repoTargetsMap.Add(targetDetails.RepositoryUrl, new List<TargetInputDetails> { targetDetails });
                        }
                    }
                    // Repositories are handled one after another on the same monitor.
                    foreach (var repoUrl in repoTargetsMap.Keys)
                    {
                        // The repository is resolved from the URL stored on the target.
                        var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUrl);
                        var outputChangeSetLocationsParams = new ParmsGetChangeSetLocations();
                        List<String> snapshotItemIdsList = new List<string>();
                        List<String> baselineItemIdsList = new List<string>();
                        List<String> workspaceItemIdsList = new List<string>();
                        List<TargetInputDetails> targetList = repoTargetsMap[repoUrl];
                        foreach (var target in targetList)
                        {
                            // Target types other than these four are not sent to the server.
                            switch(target.TargetInputType)
                            {
                                case ResultTreeItemType.BASELINE_SET:
                                    snapshotItemIdsList.Add(target.ItemId);
                                    break;
                                case ResultTreeItemType.BASELINE:
                                    baselineItemIdsList.Add(target.ItemId);
                                    break;
                                case ResultTreeItemType.STREAM:
                                case ResultTreeItemType.WORKSPACE:
                                    workspaceItemIdsList.Add(target.ItemId);
                                    break;
                            }
                        }
                        // Snapshot and baseline arrays are set only when non-empty, otherwise left
                        // at the parameter object's default.
                        if (snapshotItemIdsList.Count > 0)
                        {
                            outputChangeSetLocationsParams.snapshotItemIds = snapshotItemIdsList.ToArray();
                        }
                        if (baselineItemIdsList.Count > 0)
                        {
                            outputChangeSetLocationsParams.baselineItemIds = baselineItemIdsList.ToArray();
                        }
                        String[] workspaceItemIds = null;
                        // workspaceItemIds stays null without workspace or stream targets and
                        // becomes an empty array when all such targets are in
                        // ongoingInaccessibleItemIdList.
                        if (workspaceItemIdsList.Count > 0)
                        {
                            var workspacesList = new List<string>();
                            foreach(var wItemId in workspaceItemIdsList)
                            {
                                // Leaving out ids already refused is what lets a retry after a
                                // permission error succeed for the remaining targets.
                                if (!ongoingInaccessibleItemIdList.Contains(wItemId))
                                {
                                    workspacesList.Add(wItemId);
                                }
                            }
                            workspaceItemIds = workspacesList.ToArray();

                        }

                        // Copied from the input, which GetResultsForTargetAndDisplay sets to true.
                        outputChangeSetLocationsParams.includePorts = resultsInput.IncludePortsInSearch;
                        // The server is queried only when something is ticked; with nothing ticked
                        // scmResultsMap stays empty and the completion lists each target with no
                        // matches.
                        if (null != checkedChangeSets && checkedChangeSets.Count > 0)
                        {
                            outputChangeSetLocationsParams.changeSetItemIds =
                                checkedChangeSets.Select(
                                    changesetDto => changesetDto.ItemId).ToArray();

                            try
                            {
                                // Workspace and stream ids travel as a separate argument rather
                                // than on the parameter object.
                                var response = ScmClient.DefaultInstance.GetChangeSetLocations(repo,
                                                                                               outputChangeSetLocationsParams,
                                                                                               workspaceItemIds, new SubProgressMonitor(monitor, 75));
                                scmResultsMap.Add(repoUrl, response);
                            }
                            catch (com.ibm.team.repository.common.exception.AuthenticationRequiredException aException)
                            {
                                // An expired login marks the repository and stores a null result
                                // instead of failing the whole search; the completion shows that
                                // repository's targets with -1 in place of the change set count.
                                // Other exceptions leave this method.
                                resultsInput.ExpiredRepositories.Add(repoUrl);
                                scmResultsMap.Add(repoUrl, null);
                                RTCTrace.Msg(TraceLevel.Error, aException.Message);
                            }
                        }

                    }
                    // The output carries the per-repository results; CacheChangeDetails adds the
                    // details cache.
                    var resultOutput = new ResultOutputHolder {
                        Result = scmResultsMap
                    };
                    // Fetches details for change sets the server reported that were not ticked,
                    // such as ported ones, and stores them on resultOutput.
                    CacheChangeDetails(resultsInput, resultOutput, new SubProgressMonitor(monitor, 25));
                    return resultOutput;
                }
            }
            finally
            {
                monitor.Done();
            }
            // Reached only when the target list is null or empty.
            return null;
        }

        /// <summary>
        /// UI operations to be performed after after getting results for the given target
        /// </summary>
        /// <param name="resultsInput">The input of the search</param>
        /// <param name="resultOutput">The search result</param>
        /// <param name="isCancelled">Flag indicating if operation has been aborted, check if this result is to be processed or discarded</param>
        /// <param name="error">Exception encountered while fetching, null most times</param>
        private void GetResultsForTargetAndDisplayCompleted(ResultsInputHolder resultsInput, ResultOutputHolder resultOutput, bool isCancelled, Exception error)
        {
            // Rebuilds the result rows from a finished search; each path, including cancel and
            // error, ends with SetTargetMsg in the finally.
            try
            {
                RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetResultsForTargetAndDisplay");
                // A cancelled search leaves the previous rows in place.
                if (isCancelled) { return; }
                if (null != error)
                {
                    RTCTrace.Msg(TraceLevel.Error, error.Message);
                    // Permission errors are handled in the list itself: the target id from the
                    // error data is recorded, and the first time an id appears the search reruns
                    // without it. Example: targets W1 and W2 with W2 refused put W2 into both id
                    // lists, the rerun sends only W1, and W2's label gets the inaccessible suffix.
                    var exception = error.GetBaseException() as com.ibm.team.repository.TeamRepositoryException;
                    if (null != exception && exception.RemoteExceptionType == "com.ibm.team.repository.common.PermissionDeniedException")
                    {
                        String itemID = null;
                        var errorData = exception.ErrorData as JSONObject;
                        if (null != errorData)
                        {
                            // The id is read from the itemId member of the error's JSON data;
                            // without it nothing is recorded and no retry happens.
                            itemID = errorData.Get("itemId") as string;
                            if (null != itemID)
                            {
                                inaccessibleTargetIdsList.Add(itemID);
                            }
                        }
                        // A repeated failure for an id already retried does not rerun, which stops
                        // endless retries.
                        if (null != itemID && !ongoingInaccessibleItemIdList.Contains(itemID))
                        {
                            ongoingInaccessibleItemIdList.Add(itemID);
                            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
                        } 
                        // Labels are changed on the shared TargetInputDetails instances, so the
                        // suffix shows when the rerun builds its rows.
                        if (null != inaccessibleTargetIdsList && inaccessibleTargetIdsList.Count > 0)
                        {
                            ShowErrorsinResult(resultsInput);
                        }
                    }
                    else 
                    {
                        // Any other error is shown to the user and the existing rows are left in
                        // place.
                        ExceptionHandler.HandleException(FilesystemClientResourceUtil.LocateChangesetEditorTitle, error.Message, error);
                    }
                    return;
                }
                // A null output, as from a search with no targets, is treated like an empty result
                // map.
                var scmResults = resultOutput == null ? null : resultOutput.Result;
                // From here on the rows are rebuilt from scratch.
                TargetResultDataContext.Clear();
                var currentChangeSetsDTOList = resultsInput.SelectedChangesetsList;
                var currentTargetsList = resultsInput.TargetList;
                var expiredRepositories = resultsInput.ExpiredRepositories;
                // No per-repository results, as when nothing is ticked: one empty row per target,
                // with -1 for expired repositories and otherwise the number of ticked change sets,
                // e.g. 0 when nothing is ticked.
                if (null == scmResults || scmResults.Count < 1)
                {
                    if (null != currentTargetsList)
                    {
                        foreach (var target in currentTargetsList)
                        {
                            TargetListViewItem listViewItem;
                            if (null != expiredRepositories && expiredRepositories.Contains(target.RepositoryUrl))
                            {
                                // -1 is passed in place of the change set count for targets of a
                                // repository whose login had expired.
                                listViewItem = new TargetListViewItem(target, new List<ChangeSetMatch>(), -1);
                            }
                            else
                            {

                                listViewItem = new TargetListViewItem(target, new List<ChangeSetMatch>(),
                                                                      currentChangeSetsDTOList != null
                                                                          ? currentChangeSetsDTOList.Count
                                                                          : 0);
                            }
                            TargetResultDataContext.Add(listViewItem);
                        }
                    }
                    return;
                }

                try
                {
                    // Each repository's results only produce rows for targets of that repository.
                    foreach (var repoURL in scmResults.Keys)
                    {
                        ScmChangeSetLocationsResult resultForRepository = scmResults[repoURL];
                        // Matches gathered per target id for this repository.
                        var currentMatchedTargetsList = new Dictionary<string, List<ChangeSetMatch>>();
                        // A repository whose request hit an expired login (null result) or
                        // returned no entries yields empty rows for its targets.
                        if (null == resultForRepository || null == resultForRepository.Entries)
                        {
                            if (null != currentTargetsList)
                            {
                                foreach (var target in currentTargetsList)
                                {
                                    // Targets of other repositories are handled in their own
                                    // iteration.
                                    if (target.RepositoryUrl.Equals(repoURL))
                                    {
                                        TargetListViewItem listViewItem;
                                        if (null != expiredRepositories && expiredRepositories.Contains(target.RepositoryUrl))
                                        {
                                            listViewItem = new TargetListViewItem(target, new List<ChangeSetMatch>(), -1);
                                        }
                                        else
                                        {

                                            listViewItem = new TargetListViewItem(target, new List<ChangeSetMatch>(),
                                                                                  currentChangeSetsDTOList != null
                                                                                      ? currentChangeSetsDTOList.Count
                                                                                      : 0);
                                        }
                                        TargetResultDataContext.Add(listViewItem);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Each entry names one change set and the targets that hold it;
                            // matches are merged per target id, so a target listed in several
                            // entries accumulates their matches.
                            foreach (var locationsEntry in resultForRepository.Entries)
                            {
                                if (locationsEntry.WorkspaceItemIds != null  // target link can be stream/repo workspace
                                    && locationsEntry.WorkspaceItemIds.Length > 0)
                                {
                                    foreach (var targetLinkId in locationsEntry.WorkspaceItemIds)
                                    {
                                        var matchingItems = GetMatchItemsForLocationEntry(repoURL, targetLinkId,
                                                                                          locationsEntry,
                                                                                          resultForRepository.Entries,
                                                                                          currentChangeSetsDTOList, resultOutput);
                                        // The first entry for a target id stores its list as is;
                                        // later ones append matches not yet present.
                                        if (!currentMatchedTargetsList.ContainsKey(targetLinkId))
                                        {
                                            currentMatchedTargetsList.Add(targetLinkId, matchingItems);
                                        }
                                        else
                                        {
                                            // A change set id already recorded for this target is
                                            // not added twice.
                                            var existingChangesets = currentMatchedTargetsList[targetLinkId];
                                            foreach (var matchingItem in matchingItems)
                                            {
                                                if (!Contains(existingChangesets, matchingItem.ChangeSetId))
                                                {
                                                    existingChangesets.Add(matchingItem);
                                                }
                                            }
                                        }
                                    }
                                }
                                if (locationsEntry.SnapshotItemIds != null   // can be baseline set (change sets contained) / snapshot (links and parent stream workspaces)
                                    && locationsEntry.SnapshotItemIds.Length > 0)
                                {
                                    foreach (var targetLinkId in locationsEntry.SnapshotItemIds)
                                    {
                                        var matchingItems = GetMatchItemsForLocationEntry(repoURL, targetLinkId,
                                                                                          locationsEntry,
                                                                                          resultForRepository.Entries,
                                                                                          currentChangeSetsDTOList, resultOutput);
                                        if (!currentMatchedTargetsList.ContainsKey(targetLinkId))
                                        {
                                            currentMatchedTargetsList.Add(targetLinkId, matchingItems);
                                        }
                                        else
                                        {
                                            var existingChangesets = currentMatchedTargetsList[targetLinkId];
                                            foreach (var matchingItem in matchingItems)
                                            {
                                                if (!Contains(existingChangesets, matchingItem.ChangeSetId))
                                                {
                                                    existingChangesets.Add(matchingItem);
                                                }
                                            }
                                        }
                                    }
                                }
                                // Baselines
                                if (locationsEntry is ScmChangeSetLocationsEntry3)
                                {
                                    // Only this entry type carries baseline ids; other entries
                                    // contribute workspace and snapshot matches only.
                                    var result3Entry = locationsEntry as ScmChangeSetLocationsEntry3;

                                    if (result3Entry.BaselineItemIds != null // can be baseline only, change sets contained
                                        && result3Entry.BaselineItemIds.Length > 0)
                                    {
                                        foreach (var targetLinkId in result3Entry.BaselineItemIds)
                                        {
                                            var matchingItems = GetMatchItemsForLocationEntry(repoURL, targetLinkId,
                                                                                              result3Entry,
                                                                                              resultForRepository.Entries,
                                                                                              currentChangeSetsDTOList, resultOutput);
                                            if (!currentMatchedTargetsList.ContainsKey(targetLinkId))
                                            {
                                                currentMatchedTargetsList.Add(targetLinkId, matchingItems);
                                            }
                                            else
                                            {
                                                var existingChangesets = currentMatchedTargetsList[targetLinkId];
                                                foreach (var matchingItem in matchingItems)
                                                {
                                                    if (!Contains(existingChangesets, matchingItem.ChangeSetId))
                                                    {
                                                        existingChangesets.Add(matchingItem);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Rows are emitted per target of this repository in target-list order.
                            // Each match is filled from the ticked change set DTO when it is one
                            // of the ticked ones, otherwise from the cached sync DTO of a change
                            // set that was not ticked; matches found in neither are dropped.
                            var currentTargetsForRepo = resultsInput.TargetList;
                            if (currentTargetsForRepo != null)
                            {
                                foreach (var targetDetails in currentTargetsForRepo)
                                {
                                    if (targetDetails.RepositoryUrl.Equals(repoURL))
                                    {
                                        var changeSetsDTOForTarget = new List<ChangeSetDTO>();
                                        var changeSetsForTarget = new List<ChangeSetMatch>();
                                        // A target with no matches still gets a row with an empty
                                        // match list.
                                        if (currentMatchedTargetsList.ContainsKey(targetDetails.ItemId))
                                        {
                                            var matchingChangesetsList =
                                                currentMatchedTargetsList[targetDetails.ItemId];
                                            if (null != matchingChangesetsList && matchingChangesetsList.Count > 0 &&
                                                currentChangeSetsDTOList != null)
                                            {
                                                foreach (var changeSetmatch in matchingChangesetsList)
                                                {
                                                    var match = changeSetmatch;
                                                    // Matches found among the ticked change sets take
                                                    // their details from the DTO already held by the
                                                    // source tree.
                                                    var changesetInAView =
                                                        currentChangeSetsDTOList.Find(
                                                            csdto => (csdto.ItemId == match.ChangeSetId));
                                                    if (changesetInAView != null)
                                                    {
                                                        changeSetmatch.ChangeSetDetail =
                                                            new ChangeSetDisplayItem(changesetInAView);
                                                        changeSetsForTarget.Add(changeSetmatch);
                                                        changeSetsDTOForTarget.Add(changesetInAView);
                                                    }
                                                    else if (resultOutput.ChangeSetDtoCache.ContainsKey(repoURL))
                                                    {
                                                        // Change sets that were not ticked take their
                                                        // details from the sync DTOs fetched by
                                                        // CacheChangeDetails for this repository.
                                                        var changeSetDTOs = resultOutput.ChangeSetDtoCache[repoURL];
                                                        if (changeSetDTOs != null &&
                                                            changeSetDTOs.ContainsKey(match.ChangeSetId))
                                                        {
                                                            var changeSetItemSyncDTO =
                                                                changeSetDTOs[match.ChangeSetId];
                                                            if (changeSetItemSyncDTO != null)
                                                            {
                                                                changeSetmatch.ChangeSetDetail =
                                                                    new ChangeSetDisplayItem(
                                                                        changeSetItemSyncDTO.ChangeSetItemId,
                                                                        changeSetItemSyncDTO.AuthorContributorItemId,
                                                                        changeSetItemSyncDTO.AuthorContributorName,
                                                                        changeSetItemSyncDTO.ComponentItemId,
                                                                        changeSetItemSyncDTO.ComponentName,
                                                                        changeSetItemSyncDTO.ChangeSetComment,
                                                                        changeSetItemSyncDTO.LastChangeDate);
                                                                changeSetsForTarget.Add(changeSetmatch);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The count argument is -1 for targets of an expired
                                        // repository and the number of ticked change sets
                                        // otherwise.
                                        TargetListViewItem listViewItem;
                                        if (null != expiredRepositories && expiredRepositories.Contains(targetDetails.RepositoryUrl))
                                        {
                                            listViewItem = new TargetListViewItem(targetDetails, changeSetsForTarget, -1);
                                        }
                                        else
                                        {
                                            listViewItem = new TargetListViewItem(targetDetails, changeSetsForTarget, currentChangeSetsDTOList != null ? currentChangeSetsDTOList.Count : 0);
                                        }
                                        TargetResultDataContext.Add(listViewItem);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure while building rows is logged; rows added before it stay.
                    RTCTrace.Msg(TraceLevel.Error, "Error in LocateChangeSetControl: GetResultsForTargetAndDisplay" + e.Message);
                }
                RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetResultsForTargetAndDisplay");
            }
            finally
            {
                SetTargetMsg();
            }
        }

        /// <summary>
        /// Based on the locstion entry for the target link type, resolve the source change set data based on connected and surrounding change sets etc and return the result set for this particular traget id
        /// </summary>
        /// <param name="repositoryUrl">the repository url of the target</param>
        /// <param name="workspaceItemId">the target id (workspace or stream)</param>
        /// <param name="currentLocationEntry">the response object for this target id </param>
        /// <param name="allLocationEntries">the array of all locations returned for the current search (across different targets)</param>
        /// <param name="inputChangeSets">the initial raw change set which were sent to the server to use for lookup</param>
        /// <param name="resultOutputHolder"></param>
        /// <returns>The wrapper class consolidating which target has which change set </returns>
        private List<ChangeSetMatch> GetMatchItemsForLocationEntry(string repositoryUrl, string workspaceItemId,
            ScmChangeSetLocationsEntry currentLocationEntry, ScmChangeSetLocationsEntry[] allLocationEntries,
            List<ChangeSetDTO> inputChangeSets, ResultOutputHolder resultOutputHolder)
        {
            // Turns one location entry into the matches for one target. Without port info the
            // entry's change set is a direct match; with port info up to two matches result, a
            // direct one when the entry's change set was ticked and an indirect one when the
            // change set named by portInfo.SourcePortId appears in the results and was ticked.
            ScmPortInfo portInfo = null;
            var changesetMatchList = new List<ChangeSetMatch>(2);
            if (currentLocationEntry is ScmChangeSetLocationsEntry2)
            {
                var targetLinkResultEntryWithPort = currentLocationEntry as ScmChangeSetLocationsEntry2;
                if (null != targetLinkResultEntryWithPort.PortInfo)
                {
                    portInfo = targetLinkResultEntryWithPort.PortInfo;
                }
            }

            // Without port info the entry becomes a direct match whether or not its change set was
            // ticked; the completion drops matches that are neither ticked nor cached.
            if (null == portInfo)
            {
                //we are not ready to show ported stuff - so continue with same old
                changesetMatchList.Add(new ChangeSetMatch(currentLocationEntry.ChangeSetItemId, true, null));
                return changesetMatchList;
            }
            //direct given stuff - issue 43187 - using the direct list rather than the enhanced data, and for every instance not every change set id, so duplicate help that relies on unique ids are not encountered
            if (InputContainsChangeSetWithId(currentLocationEntry.ChangeSetItemId, inputChangeSets))
            {
                // Port info is passed, but ChangeSetMatch keeps port ids only for indirect
                // matches.
                changesetMatchList.Add(new ChangeSetMatch(currentLocationEntry.ChangeSetItemId, true, portInfo));
            }
            //ported stuff, find linked change set in response and check if it is part of the initial request, do not rely on the program to have handled correct duplicate responses
            var linkedChangeSetIdInResponse = FindLinkedChangeSetInResult(portInfo, allLocationEntries);  // incoming/ported
            // Example: with A ticked, an entry for B in W1 whose port info names A as source, and
            // an entry for A in the results, B gives no direct match but an indirect match for A
            // whose SourceChangeSetForPort describes B.
            if (null != linkedChangeSetIdInResponse &&
                InputContainsChangeSetWithId(linkedChangeSetIdInResponse.ChangeSetItemId, inputChangeSets))
            {
                var indirectChangeSetMatch = new ChangeSetMatch(linkedChangeSetIdInResponse.ChangeSetItemId, false, portInfo);
                // The port source shown to the user is the entry's own change set, taken from the
                // ticked DTOs when present, else from the ported change set cache.
                ChangeSetDTO sourceChangeSetFromRequest = inputChangeSets.Find((ChangeSetDTO csdto) => csdto.ItemId == currentLocationEntry.ChangeSetItemId);
                if (null != sourceChangeSetFromRequest)
                { 
                    indirectChangeSetMatch.SourceChangeSetForPort = new ChangeSetDisplayItem(sourceChangeSetFromRequest);
                }
                else
                {
                    // Reaching this branch means the entry's change set was not ticked, so
                    // CacheChangeDetails requested it and created this repository's cache entry.
                    Dictionary<String, ChangeSetSyncDTO> changeSetDTOs = resultOutputHolder.ChangeSetDtoCache[repositoryUrl];
                    if (null != changeSetDTOs && changeSetDTOs.ContainsKey(currentLocationEntry.ChangeSetItemId))
                    {
                        ChangeSetSyncDTO portSourceChangeSetSyncDto = changeSetDTOs[currentLocationEntry.ChangeSetItemId];
                        if (null != portSourceChangeSetSyncDto)
                        {
                            ChangeSetDisplayItem changeSetItem = new ChangeSetDisplayItem(portSourceChangeSetSyncDto.ChangeSetItemId, portSourceChangeSetSyncDto.AuthorContributorItemId,
                                                                                        portSourceChangeSetSyncDto.AuthorContributorName, portSourceChangeSetSyncDto.ComponentItemId,
                                                                                        portSourceChangeSetSyncDto.ComponentName, portSourceChangeSetSyncDto.ChangeSetComment,
                                                                                        portSourceChangeSetSyncDto.LastChangeDate);
                            TargetInputDetails portSourceWorkspace = null;
                            // The target with this id is looked up in the live
                            // currentTargetsDisplayed list; a null id or no match leaves the
                            // workspace unset.
                            if(null != workspaceItemId)
                            {
                                foreach (TargetInputDetails currTarget in currentTargetsDisplayed)
                                {
                                    if (workspaceItemId.Equals(currTarget.ItemId))
                                    {
                                        portSourceWorkspace = currTarget;
                                        break;
                                    }
                                }
                            }
                            if (null != portSourceWorkspace)
                            {
                                 // The found target becomes the port source's workspace, flagged
                                 // as a stream when the target type is STREAM.
                                 changeSetItem.Workspace = new WorkspaceWrapper(portSourceWorkspace.RepositoryUrl, portSourceWorkspace.ItemId, portSourceWorkspace.Label, null, null,
                                                                            portSourceWorkspace.TargetInputType == ResultTreeItemType.STREAM);
                            }
                            indirectChangeSetMatch.SourceChangeSetForPort = changeSetItem;
                        }
                    }
                }
                // The indirect match is added after any direct one, so a list of two holds the
                // direct match first.
                changesetMatchList.Add(indirectChangeSetMatch);
            }

            return changesetMatchList;
        }

        /// <summary>
        /// Check if the given change set data list contains the given id
        /// </summary>
        /// <param name="changeSetId">The id to look for</param>
        /// <param name="changeSetsList">the dto list to </param>
        /// <returns>true if found</returns>
        private static bool InputContainsChangeSetWithId(string changeSetId, List<ChangeSetDTO> changeSetsList)
        {
            // Linear search by exact, case-sensitive ItemId; a null or empty list gives false.
            if (null == changeSetsList || changeSetsList.Count < 1)
            {
                return false;
            }
            foreach (var changeSetDTO in changeSetsList)
            {
                if (changeSetDTO.ItemId.Equals(changeSetId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if the given change set is part of the outcome of the current search operation (server returns all affected by the search)
        /// </summary>
        /// <param name="changeSetId">The id of the change set to look for - to look for same result as source cset</param>
        /// <param name="allLocationEntries">all the searchable entries from the output of the search</param>
        /// <param name="match">the result object that matches the given change set id - used if caller wants to get the </param>
        /// <returns>true if found, false otherwise</returns>
        private static bool ResultContainsLinkedLocation(string changeSetId, ScmChangeSetLocationsEntry[] allLocationEntries,
                                                               out ScmChangeSetLocationsEntry match)
        {
            // Returns through match the first entry whose change set id equals changeSetId; match
            // stays null when none does.
            match = null;
            if (null == allLocationEntries || allLocationEntries.Length < 1)
            {
                return false;
            }
            foreach (var changeSetLocationsEntry in allLocationEntries)
            {
                if (changeSetLocationsEntry.ChangeSetItemId.Equals(changeSetId))
                {
                    match = changeSetLocationsEntry;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Given the port info inthe results, find if another change set (own/incoming) 
        /// </summary>
        /// <param name="portInfo">The port info of the change set from the results list of change sets with ports</param>
        /// <param name="allLocationEntries">all the search results </param>
        /// <returns>The linked change set in results *if found*, else null </returns>
        private static ScmChangeSetLocationsEntry FindLinkedChangeSetInResult(ScmPortInfo portInfo, ScmChangeSetLocationsEntry[] allLocationEntries)
        {
            // Looks up the result entry for the change set named by portInfo.SourcePortId; null
            // when port info or results are missing or no entry matches.
            if (null == portInfo || null == allLocationEntries || allLocationEntries.Length < 1)
            {
                return null;
            }
            string linkedChangeSetId = portInfo.SourcePortId;
            ScmChangeSetLocationsEntry outputLinkedItem;
            if (ResultContainsLinkedLocation(linkedChangeSetId, allLocationEntries, out outputLinkedItem))
            {
                return outputLinkedItem;
            }
            return null;
        }



        /// <summary>
        /// Get the change sets from the result too
        /// </summary>
        /// <param name="input">change set ids to fetch the new data for and populate in the results ui</param>
        /// <param name="output">The results to fetch data for and populate in the results ui</param>
        /// <param name="monitor">The monitor to be updated, if required</param>
        private void CacheChangeDetails(ResultsInputHolder input, ResultOutputHolder output, IProgressMonitor monitor)
        {
            // Fetches details, one request per repository, for each change set id in the results
            // that was not ticked; repositories with no such ids get no cache entry. Example:
            // ticked {A} and entries for A, B and B give one request for [B].
            var outputResult = output.Result;
            monitor.BeginWork(FilesystemClientResourceUtil.OperationIsInProgress, 10);
            try
            {
                var changeSetDtoCache = new Dictionary<String, Dictionary<String, ChangeSetSyncDTO>>(outputResult.Count);

                var inputChangeSetsList = input.SelectedChangesetsList;
                var inputChangeSetIds = new HashSet<String>();
                // The ticked ids go into a set so each entry is tested with one lookup.
                foreach (var changeSetDTO in inputChangeSetsList)
                {
                    if (!inputChangeSetIds.Contains(changeSetDTO.ItemId))
                    {
                        inputChangeSetIds.Add(changeSetDTO.ItemId);
                    }
                }

                // Repositories with a null result, from an expired login, contribute no ids.
                foreach (String repoUrl in outputResult.Keys)
                {
                    var outputChangeSetIds = new List<String>();
                    var scmResultForRepo = outputResult[repoUrl];
                    var scmResultEntries = scmResultForRepo == null ? null : scmResultForRepo.Entries;
                    if (scmResultEntries != null)
                    {
                        foreach (var locationEntry in scmResultEntries)
                        {
                            var changeSetId = locationEntry.ChangeSetItemId;
                            // An id is requested once per repository even when several entries
                            // report it.
                            if (!inputChangeSetIds.Contains(changeSetId) && !outputChangeSetIds.Contains(changeSetId))
                            {
                                outputChangeSetIds.Add(changeSetId);
                            }
                        }
                    }
                    // No request is made for a repository whose entries are all ticked change
                    // sets.
                    if (outputChangeSetIds.Count > 0)
                    {
                        var changeSetItemSyncDicForCurrentRepository =
                            new Dictionary<String, ChangeSetSyncDTO>(outputChangeSetIds.Count);
                        var changeSetItemSyncDTOs = GetChangeSetDtos(repoUrl, outputChangeSetIds.ToArray(),
                                                                     new SubProgressMonitor(monitor, 5));
                        foreach (var changeSetItemSyncDTO in changeSetItemSyncDTOs)
                        {
                            // The first DTO wins if the server returns an id twice.
                            if (!changeSetItemSyncDicForCurrentRepository.ContainsKey(changeSetItemSyncDTO.ChangeSetItemId))
                            {
                                changeSetItemSyncDicForCurrentRepository.Add(
                                    changeSetItemSyncDTO.ChangeSetItemId,
                                    changeSetItemSyncDTO);
                            }
                        }
                        changeSetDtoCache.Add(repoUrl, changeSetItemSyncDicForCurrentRepository);
                    }
                }
                // The cache is assigned once all repositories have been processed.
                output.ChangeSetDtoCache = changeSetDtoCache;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Requests change set summaries with both include flags off; callers read only the author,
        /// component, comment and date fields. The monitor passed in is marked done here.
        /// </summary>
        private ChangeSetSyncDTO[] GetChangeSetDtos(String repositoryUrl, String[] changeSetIds, IProgressMonitor monitor)
        {
            try
            {
                var parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets();

                parms.changeSetItemIds = changeSetIds;
                parms.repositoryUrl = repositoryUrl;
                // Both include flags are switched off for the request.
                parms.settings = new ParmsResolveChangeSet
            {
                includeChanges = false,
                    includeFoldersInChangeLists = false
                };
                return FilesystemClient.DefaultInstance.GetChangeSetDTOs(parms, monitor);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Search input built on the UI side; the same instance reaches the operation and then the
        /// completion, which is how ExpiredRepositories, filled during the operation, reaches the
        /// row builder.
        /// </summary>
        private class ResultsInputHolder
        {
            /// <summary>
            /// Ticked change sets at the moment the search started.
            /// </summary>
            public List<ChangeSetDTO> SelectedChangesetsList { get; set; }
            /// <summary>
            /// Copy of currentTargetsDisplayed whose elements are the same instances.
            /// </summary>
            public List<TargetInputDetails> TargetList { get; set; }
            /// <summary>
            /// Repository URLs whose location request raised AuthenticationRequiredException.
            /// </summary>
            public List<String> ExpiredRepositories { get; set; }
            
            /// <summary>
            /// Flag to check if user has requested ported results as well
            /// This flag other wise is either true or has to be set by the UI based on checkbox of 'Hide Results View'
            /// </summary>
            public bool IncludePortsInSearch { get { return includePorts; } set { includePorts = value; } }

            private bool includePorts = true;
        }

        /// <summary>
        /// Search output: per-repository location results, where a null value marks an expired
        /// login, and the details cache for change sets that were not ticked.
        /// </summary>
        private class ResultOutputHolder
        {
            /// <summary>
            /// Map of the repository URL and the locations results entries returned from the server
            /// </summary>
            public Dictionary<string, ScmChangeSetLocationsResult> Result { get; set; }

            /// <summary>
            /// Map of repository URL to change set ids mapped to the actual change set data (supplementary)
            /// Only for ported change sets, since for others, we fetch more details in handle resolution we use for search initialization
            /// </summary>
            public Dictionary<String, Dictionary<String, ChangeSetSyncDTO>> ChangeSetDtoCache { get; set; }
        }

        /// <summary>
        /// A change set found in a target, either directly or via porting
        /// </summary>
        internal class ChangeSetMatch
        {
            /// <summary>
            /// Id of the change set found in the target: the entry's own change set for direct
            /// matches, the linked ticked change set for indirect ones.
            /// </summary>
            public string ChangeSetId { get; private set; }

            /// <summary>
            /// Filled in by GetResultsForTargetAndDisplayCompleted from the ticked DTO or the
            /// cached sync DTO.
            /// </summary>
            public ChangeSetDisplayItem ChangeSetDetail { get; set; }

            /// <summary>
            /// True when the change set sits in the target itself, false when it arrived through a
            /// port.
            /// </summary>
            public bool IsDirect { get; set; }

            public string OriginalPortId { get; private set; }

            public string SourcePortId { get; private set; }

            public string PortTypeId { get; private set; }

            /// <summary>
            /// For indirect matches, the target's own change set that was ported from the ticked
            /// one.
            /// </summary>
            public ChangeSetDisplayItem SourceChangeSetForPort { get; set; }

            /// <summary>
            /// Port ids are kept only for indirect matches; a direct match built with port info
            /// leaves them null.
            /// </summary>
            public ChangeSetMatch(string changeSetId, bool isDirect, ScmPortInfo portInfo)
            {
                ChangeSetId = changeSetId;
                IsDirect = isDirect;
                if (!isDirect && null != portInfo)
                {
                    OriginalPortId = portInfo.OriginalPortId;
                    SourcePortId = portInfo.SourcePortId;
                    PortTypeId = portInfo.PortTypeId;
                }
            }
        }



        #endregion

        /// <summary>
        /// Linear membership test by ChangeSetId, used when merging matches per target; null or
        /// empty collections give false.
        /// </summary>
        private static bool Contains(List<ChangeSetMatch> collection, string changeSetId)
        {
            if (null == collection || collection.Count == 0)
            {
                return false;
            }
            foreach (var item in collection)
            {
                if (item.ChangeSetId.Equals(changeSetId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// To show errors in the results !
        /// </summary>
        /// <param name="resultsInput"></param>
        private void ShowErrorsinResult(ResultsInputHolder resultsInput)
        {
            // Appends the inaccessible suffix once per target and flags it as having errors; the
            // change is made on the shared TargetInputDetails instances.
            List<TargetInputDetails> currentTargetsList = resultsInput.TargetList;
            if (null != currentTargetsList)
            {
                foreach (var target in currentTargetsList)
                {
                    // The Contains check on the label keeps a repeated error from appending the
                    // suffix twice.
                    if (inaccessibleTargetIdsList.Contains(target.ItemId)
                            && !target.Label.Contains(FilesystemClientResourceUtil.Inaccessible))
                    {
                        target.Label = String.Format("{0} {1}", target.Label,
                                                            FilesystemClientResourceUtil.Inaccessible);
                        target.ItemHasErrors = true;
                    }
                }
            }
        }

        #region Get Target Streams

        /// <summary>
        /// To get streams for the specified project areas and add them to the targets list
        /// </summary>
        /// <param name="projectAreas"></param>
        private void GetStreamsandAddToTargetListView(List<ProjectAreaWorkingCopy> projectAreas)
        {
            // Starts the non-blocking stream fetch for the given project areas; its completion
            // adds the streams as targets and searches.
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetStreamsandAddToTargetListView");
            SetTargetMsg(FilesystemClientResourceUtil.OperationIsInProgress);
            IProgressViewer progressViewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress);
            var runner = new OperationRunner<List<ProjectAreaWorkingCopy>, List<StreamWorkingCopy>>(progressViewer); runner.IsBlocking = false;
            runner.Run(GetSreamsForTargetOperation, projectAreas, GetSreamsForTargetOperationDisplayCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetStreamsandAddToTargetListView");
        }


        /// <summary>
        /// To get streams for the specified project areas 
        /// </summary>
        /// <param name="projectAreas"></param>
        private List<StreamWorkingCopy> GetSreamsForTargetOperation(List<ProjectAreaWorkingCopy> projectAreas, IProgressMonitor monitor)
        {
            // Concatenates the streams of all given project areas; null or empty input returns
            // null.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
            try
            {
                var resultStreams = new List<StreamWorkingCopy>();
                if (null != projectAreas && projectAreas.Count > 0)
                {
                    foreach (var projectArea in projectAreas)
                    {
                        resultStreams.AddRange(FilesystemClient.DefaultInstance.GetStreamsForProjectArea(projectArea, new SubProgressMonitor(monitor, 100)));
                    }
                    return resultStreams;
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// just in case we display any errors !
        /// </summary>
        /// <param name="projectAreas"></param>
        /// <param name="result"></param>
        /// <param name="isCancelled"></param>
        /// <param name="error"></param>
        private void GetSreamsForTargetOperationDisplayCompleted(List<ProjectAreaWorkingCopy> projectAreas, List<StreamWorkingCopy> result, bool isCancelled, Exception error)
        {
            // Adds each stream, keyed by its DTO item id and using the owning repository's URL,
            // unless a target with that id is listed; a search runs only when there is any target.
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetSreamsForTargetOperationDisplayCompleted");
            if (isCancelled) { return; }
            if (null != error)
            {
                RTCTrace.Msg(TraceLevel.Error, error.Message);
                return;
            }
            try
            {
                if (null == result)
                {
                    return;
                }
                foreach (var streamWorkingCopy in result)
                {
                    // Streams are wrapped with their owner, and the repository URL comes from the
                    // working copy's repository connection.
                    TargetInputDetails targetItem = new TargetInputDetails(new BasicWorkspaceDetails(streamWorkingCopy.DTO.ItemId, streamWorkingCopy.Repository.ConnectionInfo.RepositoryURI, streamWorkingCopy.DTO.Name, streamWorkingCopy.DTO.Stream, streamWorkingCopy.DTO.Owner));
                    if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == streamWorkingCopy.DTO.ItemId))
                    {
                        currentTargetsDisplayed.Add(targetItem);
                    }
                }
                // Stream targets do not switch the picker repository.
                if (currentTargetsDisplayed.Count > 0)
                {
                    GetResultsForTargetAndDisplay(currentTargetsDisplayed);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error in LocateChangeSetControl: GetSreamsForTargetOperationDisplayCompleted" + e.Message);
            }
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetSreamsForTargetOperationDisplayCompleted");
        }

        #endregion

        #region Get Target Streams from TA drag

        /// <summary>
        /// To get streams of the specified team area and add them to the targets list
        /// </summary>
        /// <param name="teamAreaDragObject"></param>
        private void GetStreamsOfTAandAddToTargetListView(TeamAreaDragObject teamAreaDragObject)
        {
            // Starts the non-blocking lookup of streams owned by the dragged team area.
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetStreamsOfTAandAddToTargetListView");
            SetTargetMsg(FilesystemClientResourceUtil.OperationIsInProgress);
            IProgressViewer progressViewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress);
            var runner = new OperationRunner<TeamAreaDragObject, List<com.ibm.team.scm.rest.dto.WorkspaceListItemDTO>>(progressViewer); runner.IsBlocking = false;
            runner.Run(GetSreamsForTATargetOperation, teamAreaDragObject, GetSreamsForTATargetOperationDisplayCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetStreamsOfTAandAddToTargetListView");
        }

        /// <summary>
        /// To get streams owned by the specified team area 
        /// </summary>
        /// <param name="teamAreaDragObject"></param>
        private List<com.ibm.team.scm.rest.dto.WorkspaceListItemDTO> GetSreamsForTATargetOperation(TeamAreaDragObject teamAreaDragObject, IProgressMonitor monitor)
        {
            // Looks up streams by the team area's name on the server, then keeps only those whose
            // owner item id equals the team area's item id.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
            try
            {
                var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(teamAreaDragObject.RepositoryURL);
                var manager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
                var scmService = manager.GetModeledRestServiceInterface<com.ibm.team.scm.service.rest.IScmRestService>();
                // Only streams are matched; the name filter is the team area's name.
                var parms = new com.ibm.team.scm.service.rest.ParmsGetWorkspacesByName() { matchStreams = true, matchWorkspaces = false, nameFilter = teamAreaDragObject.Name, matchOwners = true };
                var listDTO =
                    scmService.getWorkspacesByName(parms, new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);
                var ownerItemId = teamAreaDragObject.ItemId;
                List<com.ibm.team.scm.rest.dto.WorkspaceListItemDTO> resultList = new List<com.ibm.team.scm.rest.dto.WorkspaceListItemDTO>();
                if (null != listDTO && null != listDTO.Items)
                {
                    foreach (var itemDto in listDTO.Items)
                    {
                        // Entries with a null DTO, workspace, owner or owner id are skipped.
                        if (null != itemDto && null != itemDto.Workspace && null != itemDto.Workspace.Owner && null != itemDto.Workspace.Owner.ItemId && itemDto.Workspace.Owner.ItemId.Equals(ownerItemId))
                        {
                            resultList.Add(itemDto);
                        }
                    }
                }
                return resultList;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// just in case we display any errors !
        /// </summary>
        /// <param name="teamAreaDragObject"></param>
        /// <param name="result"></param>
        /// <param name="isCanceled"></param>
        /// <param name="exception"></param>
        private void GetSreamsForTATargetOperationDisplayCompleted(TeamAreaDragObject teamAreaDragObject, List<com.ibm.team.scm.rest.dto.WorkspaceListItemDTO> result, bool isCanceled, Exception exception)
        {
            // Cancel and errors return without resetting the target status.
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetSreamsForTATargetOperationDisplayCompleted");
            if (isCanceled) { return; }
            if (null != exception)
            {
                RTCTrace.Msg(TraceLevel.Error, exception.Message);
                return;
            }
            try
            {
                if (null == result)
                {
                    return;
                }
                var repoUrl = teamAreaDragObject.RepositoryURL;
                foreach (var itemDto in result)
                {
                    // Streams are added with the dragged team area's repository URL and
                    // deduplicated by workspace item id.
                    TargetInputDetails targetItem = new TargetInputDetails(new BasicWorkspaceDetails(itemDto.Workspace.ItemId, repoUrl, itemDto.Workspace.Name, itemDto.Workspace.Stream, itemDto.Workspace.Owner));
                    if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == itemDto.Workspace.ItemId))
                    {
                        currentTargetsDisplayed.Add(targetItem);
                    }
                }
                // With no targets at all only the status text is reset.
                if (currentTargetsDisplayed.Count > 0)
                {
                    GetResultsForTargetAndDisplay(currentTargetsDisplayed);
                }
                else
                {
                    SetTargetMsg();
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error in LocateChangeSetControl: GetSreamsForTATargetOperationDisplayCompleted" + e.Message);
            }
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetSreamsForTATargetOperationDisplayCompleted");
        }

        #endregion

        #region Get Target Snapshot of BuildResult

        /// <summary>
        /// To get the snapshot of the specified build result and add it to the targets list
        /// </summary>
        /// <param name="buildResultDragObject"></param>
        private void GetBuildSnapshotandAddToTargetView(BuildResultDragObject buildResultDragObject)
        {
            // Starts the non-blocking lookup of the snapshot produced by a dragged build result.
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetBuildSnapshotandAddToTargetView");
            SetTargetMsg(FilesystemClientResourceUtil.OperationIsInProgress);
            IProgressViewer progressViewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress);
            var runner = new OperationRunner<BuildResultDragObject, BuildSnapshotWrapper>(progressViewer); runner.IsBlocking = false;
            runner.Run(GetSnapshotForBRTargetOperation, buildResultDragObject, GetSnapshotForBRTargetOperationDisplayCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetBuildSnapshotandAddToTargetView");
        }

        /// <summary>
        /// To get the snapshot of the specified build result 
        /// </summary>
        /// <param name="argument"></param>
        private BuildSnapshotWrapper GetSnapshotForBRTargetOperation(BuildResultDragObject argument, IProgressMonitor monitor)
        {

            // Fetches the build result to read its BuildResultContributionsItemId, then loads the
            // build snapshot by that id; null when no id is found.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
            try
            {
                var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(argument.RepositoryURL);
                string buildSnapshotId = null;
                var buildResultWrappers = BuildClient.GetBuildResults(repo, argument.BuildDefinitonItemId, new string[] { argument.ItemId }, null);
                // The id is used only when exactly one build result comes back.
                if (null != buildResultWrappers && buildResultWrappers.Count == 1)
                {
                    buildSnapshotId = buildResultWrappers[0].BuildResultContributionsItemId;
                }
                monitor.Worked(50);
                if (!string.IsNullOrEmpty(buildSnapshotId))
                {
                    return BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, buildSnapshotId);
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// just in case we display any errors !
        /// </summary>
        /// <param name="argument"></param>
        /// <param name="result"></param>
        /// <param name="isCanceled"></param>
        /// <param name="exception"></param>
        private void GetSnapshotForBRTargetOperationDisplayCompleted(BuildResultDragObject argument, BuildSnapshotWrapper result, bool isCanceled, Exception exception)
        {
            // Cancel returns without touching the status; errors and a missing snapshot reset it.
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetControl: Entering GetSnapshotForBRTargetOperationDisplayCompleted");
            if (isCanceled) { return; }
            if (null != exception)
            {
                RTCTrace.Msg(TraceLevel.Error, exception.Message);
                SetTargetMsg();
                return;
            }
            if (null == result)
            {
                SetTargetMsg();
                return;
            }
            // The dragged build result's description is passed along with the snapshot.
            TargetInputDetails targetItem = new TargetInputDetails(result, argument.Description);
            if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
            {
                currentTargetsDisplayed.Add(targetItem);
            }
            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }

        #endregion

        #region Show Result Detail

        /// <summary>
        /// To show details for selected targets in peek view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowResultDetails_Click(object sender, RoutedEventArgs e)
        {
            // Opens the result view in the search view for the selected rows whose repository is
            // connected, passing the change sets of the last search and the source hierarchy;
            // nothing happens without a selection or a search view.
            if (null != TargetDisplayListBox.SelectedItems && TargetDisplayListBox.SelectedItems.Count > 0)
            {
                SearchView searchView = Searchview;
                if (searchView != null)
                {
                    var resultView = new LocateChangeSetResultView(searchView);
                    searchView.SetActivePage(resultView);
                    List<TargetListViewItem> selectedTargetsList = new List<TargetListViewItem>();
                    foreach (var item in TargetDisplayListBox.SelectedItems)
                    {
                        {
                            var selectedTarget = item as TargetListViewItem;
                            // Rows of disconnected repositories are left out of the details.
                            if (null != selectedTarget && selectedTarget.IsRepositoryConnected)
                            {
                                selectedTargetsList.Add(item as TargetListViewItem);
                            }
                        }
                    }
                    // Uses the checked change sets captured by the last search, not a fresh walk
                    // of the tree.
                    searchView.ShowResults(new LCSResultViewSearchData(
                                     "LCS", selectedTargetsList, currentCheckedChangeSets, GetChangeSetHierarchyfromTreeItems()));
                }
            }
        }



        /// <summary>
        /// Enables details whenever something is selected, as Convert.ToBoolean gives true for any
        /// non-zero count, then disables it again if the primary SelectedItem is an inaccessible
        /// target.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object selectedValues = TargetDisplayListBox.SelectedItem;
            ShowResultDetails.IsEnabled = Convert.ToBoolean(TargetDisplayListBox.SelectedItems.Count);
            for (int i = 0; i < TargetDisplayListBox.Items.Count; i++)
            {
                var item = TargetDisplayListBox.Items[i] as TargetListViewItem;
                // Only the row equal to SelectedItem is tested; other selected rows do not affect
                // the button.
                if (null != item && selectedValues == item && null != item.WorkspaceObject)
                {
                    var itemId = item.WorkspaceObject.ItemId;
                    ShowResultDetails.IsEnabled = inaccessibleTargetIdsList == null
                            || !inaccessibleTargetIdsList.Contains(itemId);
                }
            }
        }

        /// <summary>
        /// Resolves the search view through the Visual Studio global service provider; null when
        /// the service is not available.
        /// </summary>
        private SearchView Searchview
        {
            get
            {
                var sccProviderService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(com.ibm.team.scm.ui.SccProviderService)) as com.ibm.team.scm.ui.SccProviderService;
                if (null != sccProviderService)
                {
                    return sccProviderService.GetSearchView();
                }
                return null;
            }
        }

        #endregion

        #region Drag N Drop

        /// <summary>
        /// Refuses drops without the drag format and drags that start in this list box itself.
        /// </summary>
        private void TargetDisplayListBox_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("RTCDragDataFormat")
                            || (sender == e.Source))
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The payload is either an object array or a single drag object; each item then starts its
        /// own stream fetch or search, so dropping three objects may start three searches.
        /// </summary>
        private void TargetDisplayListBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent("RTCDragDataFormat"))
            {
                object[] selectedObjects = null;
                // A single drag object is wrapped into a one-element array so both payload shapes
                // share the loop.
                if (e.Data.GetData("RTCDragDataFormat") is Object[])
                {
                    selectedObjects = e.Data.GetData("RTCDragDataFormat") as Object[];
                }
                else if (e.Data.GetData("RTCDragDataFormat") is RTCDragObject)
                {
                    selectedObjects = new Object[1];
                    selectedObjects[0] = e.Data.GetData("RTCDragDataFormat");
                }
                if (selectedObjects != null)
                {
                    foreach (var item in selectedObjects)
                    {
                        // A project area is matched by item id among the connected project areas
                        // of its repository, and only that area's streams are fetched; a
                        // disconnected repository is ignored.
                        if (item is ProjectAreaDragObject)
                        {
                            var pad = item as ProjectAreaDragObject;
                            var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(pad.RepositoryURL);
                            if (null != repo && repo.State == TeamRepositoryState.Connected)
                            {
                                var projectAreaDTOs = ProcessClient.GetInstance().GetConnectedProjectAreas(repo, true);
                                if (null != projectAreaDTOs)
                                {
                                    foreach (var projectAreaDTO in projectAreaDTOs)
                                    {
                                        if (null != projectAreaDTO.DTO && null != projectAreaDTO.DTO.ItemId 
                                            && projectAreaDTO.DTO.ItemId.Equals(pad.ItemId))
                                        {
                                            // The first matching project area ends the loop.
                                            GetStreamsandAddToTargetListView(new List<ProjectAreaWorkingCopy> { projectAreaDTO });
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (item is RepositoryDragObject)
                        {
                            // A repository drop fetches streams for all of its connected project
                            // areas.
                            var rdo = item as RepositoryDragObject;
                            var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(rdo.RepositoryURL);
                            if (null != repo && repo.State == TeamRepositoryState.Connected)
                            {
                                var projectAreasList = ProcessClient.GetInstance().GetConnectedProjectAreas(repo, true);
                                if (null != projectAreasList)
                                {
                                    GetStreamsandAddToTargetListView(projectAreasList);
                                }
                            }
                        }
                        else if (item is TeamAreaDragObject)
                        {
                            // Team areas contribute the streams they own, fetched asynchronously.
                            GetStreamsOfTAandAddToTargetListView(item as TeamAreaDragObject);
                        }
                        else if (item is WorkspaceStreamDragObject)
                        {
                            var wsdo = item as WorkspaceStreamDragObject;
                            // The drag description becomes the target's label.
                            AddToTargetListView(new BasicWorkspaceDetails(wsdo.ItemId, wsdo.RepositoryURL, wsdo.Description, wsdo.IsStream, null));
                        }
                        else if (item is BaselineDragObject)
                        {
                            var bdo = item as BaselineDragObject;
                            if (null != bdo.BaselineWrapper && bdo.BaselineWrapper is BaselineWrapper)
                            {
                                AddToTargetListView(bdo.BaselineWrapper as BaselineWrapper);
                            }
                        }
                        else if (item is BuildResultDragObject)
                        {
                            // Build results contribute their snapshot, fetched asynchronously.
                            GetBuildSnapshotandAddToTargetView(item as BuildResultDragObject);
                        }
                        else if (item is SnapshotDragObject)
                        {
                            // Snapshot drops are added directly, deduplicated by item id, and
                            // searched.
                            TargetInputDetails targetItem = new TargetInputDetails(item as SnapshotDragObject);
                            if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
                            {
                                currentTargetsDisplayed.Add(targetItem);
                            }
                            GetResultsForTargetAndDisplay(currentTargetsDisplayed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same drop filter as the target list, applied to the source tree.
        /// </summary>
        private void SourceDisplayTreeView_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("RTCDragDataFormat")
                            || (sender == e.Source))
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Work items, skipping those already shown, and change sets are gathered into two batches
        /// so each type starts a single fetch; a query object starts its own fetch straight away.
        /// </summary>
        private void SourceDisplayTreeView_Drop(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent("RTCDragDataFormat"))
            {
                object[] selectedObjects = null;

                if (e.Data.GetData("RTCDragDataFormat") is Object[])
                {
                    selectedObjects = e.Data.GetData("RTCDragDataFormat") as Object[];
                }
                else if (e.Data.GetData("RTCDragDataFormat") is RTCDragObject)
                {
                    selectedObjects = new Object[1];
                    selectedObjects[0] = e.Data.GetData("RTCDragDataFormat");
                }
                if (selectedObjects != null)
                {
                    var workItemrepositoryURLToItemIDMap = new List<WorkItemWrapper>();
                    var changeSetWrappers = new List<ChangeSetData>();
                    foreach (var item in selectedObjects)
                    {
                        if (item is WorkItemDragObject)
                        {
                            var wdo = item as WorkItemDragObject;
                            // Work items already shown as roots are not fetched again.
                            if (!currentRootWorkItemsDisplayed.Contains(wdo.ItemId))
                            {
                                workItemrepositoryURLToItemIDMap.Add(new WorkItemWrapper(wdo.RepositoryURL, wdo.ItemId, wdo.Id));
                            }
                        }
                        else if (item is ChangeSetDragObject)
                        {
                            var csdo = item as ChangeSetDragObject;
                            changeSetWrappers.Add(new ChangeSetData(csdo.RepositoryURL, csdo.ItemId));

                        }
                        else if (item is WorkItemQueryDragObject)
                        {
                            // Query results later feed the same work item fetch as dropped work
                            // items.
                            GetQueryAndDisplay(item as WorkItemQueryDragObject);
                        }
                    }

                    // code assumes search context reads from the context - operation runner generics restrict multiple generic lists
                    if (workItemrepositoryURLToItemIDMap.Count > 0)
                    {
                        // One fetch covers all dropped work items across repositories.
                        GetChangeSetsForWorkItemsAndDisplay(workItemrepositoryURLToItemIDMap);
                    }
                    if (changeSetWrappers.Count > 0)
                    {
                        // One fetch covers all dropped change sets; only these start ticked in the
                        // tree.
                        GetWorkItemsForChangesetAndDisplay(changeSetWrappers);
                    }
                }
            }
        }

        #endregion
    }
}
