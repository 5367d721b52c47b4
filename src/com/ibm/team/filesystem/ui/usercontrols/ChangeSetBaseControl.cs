/*
 * A WPF user control base that loads a tree of change-set items in a background operation and
 * gives subclasses shared behaviour: expanding and collapsing, regex text matching for filters,
 * wrapping tree items for commands, and refreshing change sets when the shared event mediator
 * reports them changed. LoadResults stores the data provider, calls the reset hooks and hands
 * WorkerRun to an OperationRunner with a progress dialog; WorkerRun fills _treeItemsCollection
 * according to the open mode, and WorkerCompleted is an empty hook. Children of lazy nodes come
 * from ComputeChildrenForPendingNodes, which the PendingChildrenComputer calls and which passes
 * its results through the ApplyFilter hook. A refresh event runs RunUpdate to refetch only the
 * change sets that are in the tree and belong to the event's repository, and UpdateComplete then
 * rewrites the matching items. Refreshing, wrapping, RepositoryURL and child computation all read
 * rawDataProvider, so LoadResults must run before any of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;

using com.ibm.team.filesystem.ui.data;
using PendingChildrenComputer = com.ibm.team.filesystem.ui.data.PendingChildrenComputer;
using UnresolvedChildrenPlaceholderItem = com.ibm.team.filesystem.ui.data.UnresolvedChildrenPlaceholderItem;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.ui.events;
using System.Windows.Media.Animation;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.scm.common.events;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.process.common;
using Microsoft.Win32;
using System.Diagnostics;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.preferences;


namespace com.ibm.team.filesystem.ui.usercontrols
{
    public class ChangeSetBaseControl : UserControl
    {
        //Members
        protected readonly static object filterListModifyLock = new object();
        /// <summary>
        /// Only the TreeViewItem setter assigns this field. OnMouseDoubleClick reads SelectedItem
        /// from it, so it must be set before a double click reaches that handler.
        /// </summary>
        protected TreeView treeView;
        /// <summary>
        /// The one provider shared by loading, child computation, wrapping and refresh.
        /// ComputeChildrenForPendingNodes changes its IsIncoming flag per node, so its value
        /// depends on the last node that was expanded.
        /// </summary>
        protected RawChangeSetDataProvider rawDataProvider;
        /// <summary>
        /// Copied onto each component, file and baseline wrapper that GetWrapper builds. This class
        /// never assigns it.
        /// </summary>
        protected WrapperViewContext viewHint;
        /// <summary>
        /// Root items for the view. WorkerRun fills it only when it is empty, and Accept mode
        /// replaces the whole object with a new collection.
        /// </summary>
        protected ChangesetTreeItems _treeItemsCollection;
        /// <summary>
        /// Tree view items hidden by FilterNode, kept so UnFilterView can show them again. The list
        /// is null until the first FilterNode call and goes back to null after PurgeFilter.
        /// </summary>
        protected List<TreeViewItem> filteredTreeItems;
        /// <summary>
        /// This class only clears the current filter text; it never reads it.
        /// </summary>
        protected string filterText;
        /// <summary>
        /// Readonly and created in the constructor. It is tied to this control's Dispatcher and to
        /// ApplyFilter.
        /// </summary>
        protected readonly PendingChildrenComputer pendingChildrenComputer;

        /// <summary>
        /// Sets up the child computer and the refresh subscription. Loading data is left to
        /// LoadResults.
        /// </summary>
        public ChangeSetBaseControl()
        {
            treeView = null;
            rawDataProvider = null;
            _treeItemsCollection = new ChangesetTreeItems();
            // The computer receives the ApplyFilter hook and the Dispatcher.
            // ComputeChildrenForPendingNodes is registered as its provider, so subclass overrides
            // of both virtual methods take effect through it.
            pendingChildrenComputer = new PendingChildrenComputer(ApplyFilter, this.Dispatcher);
            pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;
            // The handler is attached to the shared default mediator, detached when the control
            // is unloaded and attached again when it is loaded.
            ScmEventMediator.DefaultInstance.ChangeSetsRefreshed += HandleChangeSetsRefreshEvent;
            // Removing the handler before adding it keeps exactly one subscription, whether Loaded
            // follows the constructor's own subscription or a previous Unloaded. Removing a
            // handler that is not attached does nothing.
            Loaded += (s, args) =>
            {
                ScmEventMediator.DefaultInstance.ChangeSetsRefreshed -= HandleChangeSetsRefreshEvent;
                ScmEventMediator.DefaultInstance.ChangeSetsRefreshed += HandleChangeSetsRefreshEvent;
            };
            // Detaching on unload keeps the static mediator from calling into a control that has
            // left the visual tree.
            Unloaded += (s, args) => ScmEventMediator.DefaultInstance.ChangeSetsRefreshed -= HandleChangeSetsRefreshEvent;
        }

        /// <summary>
        /// This write-only property is named TreeViewItem but holds a TreeView. Subclasses use it
        /// to hand over the tree whose selection the double-click handler reads.
        /// </summary>
        protected TreeView TreeViewItem
        {
            set
            {
                treeView = value;
            }
        }

        /// <summary>
        /// Virtual shortcut that always asks the overload to run the ResetDataContext hook before
        /// loading.
        /// </summary>
        public virtual void LoadResults(DependencyObject parent, RawChangeSetDataProvider rawData)
        {
            LoadResults(parent, rawData, true);
        }

        /* Prevents unknown exceptions where the UI is expecting something in the item data provider.
         * This method loads the tree items (based on the specified options) and packs them into "treeItemsCollection" [Root] Changeset Holder,
         * so that we can make available items availabe for Data Binding.
         */
        public void LoadResults(DependencyObject parent, RawChangeSetDataProvider rawData, bool clearCollection)
        {
            // Stored before the operation starts because the Accept branch of WorkerRun and every
            // later child computation read the field, not the argument.
            this.rawDataProvider = rawData;

            // Both reset hooks are empty in this class. They let subclasses clear UI state before
            // new data arrives.
            ResetUnresolvedControl();
            // Only ResetDataContext depends on the flag. _treeItemsCollection itself is not
            // cleared here, so an earlier result that is not empty makes WorkerRun skip fetching.
            if (clearCollection)
            {
                ResetDataContext();
            }

            // Set Static Reference...
            ChangesetTreeItem.control = this;
            // Passes the same provider on as the operation input.
            RunLoadOperation(parent, rawData);
        }

        /// <summary>
        /// Function to run fetch of data asynchronously
        /// </summary>
        protected void RunLoadOperation(DependencyObject parent, RawChangeSetDataProvider input)
        {
            // OperationRunner calls WorkerRun with the input and a monitor tied to a progress
            // dialog parented to the given element, then passes the outcome to WorkerCompleted.
            OperationRunner<RawChangeSetDataProvider, object>
                runner = new OperationRunner<RawChangeSetDataProvider, object>(new ProgressMonitorDialog(parent, FilesystemUILibraryResources.ChangeSets));
            runner.Run(WorkerRun, input, WorkerCompleted);
        }

        //We need to load the data in the background! Get data from server
        protected object WorkerRun(RawChangeSetDataProvider arg, IProgressMonitor monitor)
        {
            // The monitor gets 100 units. In Compare mode the two sides take 50 each. When
            // CompareComponentID is set, they take 25 each and fetchComponentChildren takes two
            // more parts of 25, which also adds up to 100.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingChangeSets, 100);

            try
            {
                // Fetching happens only when the root collection is empty. A collection left over
                // from an earlier load is kept as it is.
                if (NeedsRecalculation())
                {
                    _treeItemsCollection.Clear();

                    // Compare builds one "only in" holder per side, LinkedGroup and the default
                    // case fill the roots straight from the workspace or stream context, and
                    // Accept builds a flattened list of change sets under each component.
                    switch (arg.OpenMode)
                    {
                        case ChangeSetConfigInput.OpenMode.Compare:
                            // -- Get Content for Holder1 (TreeView Item 1) and Holder2 (TreeView Item 2) for the COMPARE operation...
                            arg.IsIncoming = false;
                            ChangesetTreeItem holder1 = null;
                            ChangesetTreeItem holder2 = null;

                            int monitorSize = 50;
                            // A non-empty CompareComponentID makes the first component under each
                            // holder fetch its children during this operation rather than later.
                            bool fetchChildrenOfComponents = !string.IsNullOrEmpty(arg.CompareComponentID);

                            if (fetchChildrenOfComponents)
                            {
                                monitorSize = 25;
                            }

                            // Each holder is added to the root collection before it is filled. Its
                            // label is the OnlyInGroup text formatted with that side's group name.
                            holder1 = new OnlyInGroupItem(string.Format(FilesystemUILibraryResources.OnlyInGroup, arg.OnlyInGroupNameA));
                            _treeItemsCollection.Add(holder1);
                            TreeUtils.GetComponents(_treeItemsCollection, holder1, arg, arg.ContainerAItemId, arg.ContainerAItemType, arg.WorkspaceAItemId, new SubProgressMonitor(monitor, monitorSize));
                            arg.IsIncoming = true;
                            holder2 = new OnlyInGroupItem(string.Format(FilesystemUILibraryResources.OnlyInGroup, arg.OnlyInGroupNameB));
                            _treeItemsCollection.Add(holder2);
                            TreeUtils.GetComponents(_treeItemsCollection, holder2, arg, arg.ContainerBItemId, arg.ContainerBItemType, arg.WorkspaceBItemId, new SubProgressMonitor(monitor, monitorSize));

                            if (fetchChildrenOfComponents)
                            {
                                // Uses the monitor budget left over from the two 25-unit side
                                // fetches.
                                fetchComponentChildren(holder1, holder2, monitor);
                            }

                            // Decorate moved components
                            checkMovedComponents(holder1, holder2, arg);
                            // -- Now prune top level tree
                            PruneTopLevelTree(_treeItemsCollection, holder1, holder2);

                            break;
                        case ChangeSetConfigInput.OpenMode.LinkedGroup:
                            // The workspace or stream context ID serves as both container and
                            // workspace, with container type "workspace". No holder is used, so
                            // components sit at the root.
                            TreeUtils.GetComponents(_treeItemsCollection, null, arg, arg.GetWorkspaceStreamContext(), "workspace", arg.GetWorkspaceStreamContext(), new SubProgressMonitor(monitor, 100));
                            break;
                        // The tree is built in a separate collection. Each root component's
                        // children are then swapped for the plain change-set list from
                        // PopulateChangeSetsAndBaselines.
                        case ChangeSetConfigInput.OpenMode.Accept:
                            ChangesetTreeItems localTreeItems = new ChangesetTreeItems();
                            TreeUtils.GetComponents(localTreeItems, null, arg, arg.GetWorkspaceStreamContext(), "workspace", arg.GetWorkspaceStreamContext(), new SubProgressMonitor(monitor, 100));

                            //Filter using results into localTreeItems
                            foreach (ChangesetTreeItem localRootItem in localTreeItems)
                            {
                                // Reads rawDataProvider, which is the same object as arg because
                                // LoadResults stored it before starting the operation.
                                List<ChangesetTreeItem> changeSets = TreeUtils.PopulateChangeSetsAndBaselines(localTreeItems, rawDataProvider, localRootItem, localRootItem.ComponentID, monitor);

                                //REMOVE all children from localRootItem
                                localRootItem.Clear();
                                // Each component in this mode is expanded, and each change set
                                // gets the check-box visibility that the input asks for.
                                localRootItem.Expanded = true;

                                foreach (ChangesetTreeItem changeSet in changeSets)
                                {
                                    changeSet.ShowCheck = arg.ShowCheck;
                                    localRootItem.Add(changeSet);
                                }
                            }

                            // Replaces the collection object instead of filling the existing one.
                            // Code holding the old collection does not see these items.
                            _treeItemsCollection = localTreeItems;
                            break;

                        default:
                            TreeUtils.GetComponents(_treeItemsCollection, null, arg, arg.GetWorkspaceStreamContext(), "workspace", arg.GetWorkspaceStreamContext(), new SubProgressMonitor(monitor, 100));
                            break;
                    }

                }
            }
            finally
            {
                // Runs even when a fetch throws, so the progress monitor always ends before the
                // exception reaches the runner.
                monitor.Done();
            }

            // The result is always null. Subclasses read the tree from _treeItemsCollection in
            // WorkerCompleted.
            return null;
        }

        //Virtual function to be overridden by children.
        protected virtual void WorkerCompleted(RawChangeSetDataProvider input, object result, bool isCancelled, Exception error)
        {
        }

        /// <summary>
        /// True for a missing or empty collection. WorkerRun skips all fetching when this is false.
        /// </summary>
        private bool NeedsRecalculation()
        {
            return (_treeItemsCollection == null || (_treeItemsCollection.Count == 0));
        }

        /// <summary>
        /// For each side, builds a map from component item ID to every parent ID under which that
        /// component appears. A component is marked as moved when the other side has it under none
        /// of the same parents. Example: component C under P1 in A and under P2 in B gets both
        /// names rewritten, A's naming group B and B's naming group A. A component found on only
        /// one side is left alone.
        /// </summary>
        private void checkMovedComponents(ChangesetTreeItem holder1, ChangesetTreeItem holder2, RawChangeSetDataProvider arg)
        {
            Dictionary<string, List<string>> col1ComponentParentInfo = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> col2ComponentParentInfo = new Dictionary<string, List<string>>();
            populateComponentParents(holder1, col1ComponentParentInfo);
            populateComponentParents(holder2, col2ComponentParentInfo);
            decorateMovedComponent(holder1, col2ComponentParentInfo, arg.OnlyInGroupNameB);
            decorateMovedComponent(holder2, col1ComponentParentInfo, arg.OnlyInGroupNameA);
        }

        /// <summary>
        /// Walks SubItems depth first. A component that appears several times collects several
        /// parent IDs, and a component without a parent records null, so two top-level occurrences
        /// still count as the same place.
        /// </summary>
        private void populateComponentParents(ChangesetTreeItem selectedItem, Dictionary<string, List<string>> comp2ParentInfo)
        {
            if (selectedItem != null)
            {
                if (selectedItem.Type == ChangesetTreeItemType.COMPONENT)
                {
                    string parentItemId = selectedItem.Parent != null ? selectedItem.Parent.ItemId : null;
                    if (!comp2ParentInfo.ContainsKey(selectedItem.ItemId))
                    {
                        comp2ParentInfo.Add(selectedItem.ItemId, new List<string> { parentItemId });
                    }
                    else
                    {
                        comp2ParentInfo[selectedItem.ItemId].Add(parentItemId);
                    }
                }
                foreach (ChangesetTreeItem child in selectedItem.SubItems)
                {
                    populateComponentParents(child, comp2ParentInfo);
                }
            }

        }

        /// <summary>
        /// Walks the same way as populateComponentParents and checks each component against the
        /// other side's map.
        /// </summary>
        private void decorateMovedComponent(ChangesetTreeItem selectedItem, Dictionary<string, List<string>> compToParentInfo, string otherGroupName)
        {
            if (selectedItem != null)
            {
                if (selectedItem.Type == ChangesetTreeItemType.COMPONENT)
                {
                    string parentItemId = selectedItem.Parent != null ? selectedItem.Parent.ItemId : null;
                    if (compToParentInfo.ContainsKey(selectedItem.ItemId) &&
                        !compToParentInfo[selectedItem.ItemId].Contains(parentItemId))
                    {
                        // Rewrites the display name with the moved-component message, using the
                        // current name and the other group's name.
                        selectedItem.Name = string.Format(FilesystemUILibraryResources.ChangeExplorerView_Component_Moved_Message, selectedItem.Name, otherGroupName);
                    }
                }
                foreach (ChangesetTreeItem child in selectedItem.SubItems)
                {
                    decorateMovedComponent(child, compToParentInfo, otherGroupName);
                }
            }
        }

        /// <summary>
        /// Eagerly computes children for only the first item of each holder, each with a 25-unit
        /// part of the monitor. A holder that is null or empty is skipped.
        /// </summary>
        private void fetchComponentChildren(ChangesetTreeItem holder1, ChangesetTreeItem holder2, IProgressMonitor monitor)
        {
            ChangesetTreeItem item1 = null;
            ChangesetTreeItem item2 = null;

            if (holder1 != null && holder1.Count > 0)
            {
                item1 = holder1[0];
                ComputeChildrenForPendingNodes(item1, new SubProgressMonitor(monitor, 25));
                // If the first child is still the unresolved placeholder after computing, it is
                // removed so the node does not keep showing a pending entry.
                if (item1[0] is UnresolvedChildrenPlaceholderItem)
                {
                    item1.Remove(item1[0]);
                }
            }
            if (holder2 != null && holder2.Count > 0)
            {
                item2 = holder2[0];
                ComputeChildrenForPendingNodes(item2, new SubProgressMonitor(monitor, 25));
                if (item2[0] is UnresolvedChildrenPlaceholderItem)
                {
                    item2.Remove(item2[0]);
                }
            }
        }

        /// <summary>
        /// Chooses how to fetch children from the parent's type. Change-set, baseline and
        /// related-group nodes use their own IDs. Component nodes use LinkedGroup mode to decide
        /// between related-node and change-set-with-baseline listings. Any other type gets an empty
        /// list.
        /// </summary>
        protected virtual List<ChangesetTreeItem> ComputeChildrenForPendingNodes(ChangesetTreeItem parent, IProgressMonitor monitor)
        {
            // A null parent returns an empty list without touching the monitor.
            if (parent == null)
                return new List<ChangesetTreeItem>();

            try
            {
                List<ChangesetTreeItem> items = null;

                switch (parent.Type)
                {
                    case ChangesetTreeItemType.RELATED_GROUP:
                        {
                            items = TreeUtils.PopulateRelatedChangeSets(this._treeItemsCollection, rawDataProvider, parent, parent.ChangeSetID, parent.ComponentID, monitor);
                        }
                        break;
                    case ChangesetTreeItemType.COMPONENT:
                        {
                            // The shared provider takes the node's incoming flag before the fetch,
                            // so a component from side B of a compare is fetched as incoming,
                            // whatever was set earlier.
                            rawDataProvider.IsIncoming = parent.IsIncoming;
                            if (rawDataProvider.OpenMode == ChangeSetConfigInput.OpenMode.LinkedGroup)
                            {
                                items = TreeUtils.PopulateChangeSetsAsRelatedNode(this._treeItemsCollection, rawDataProvider, parent, parent.ComponentID, monitor);
                            }
                            else
                            {
                                items = TreeUtils.PopulateChangeSetsAndBaselines(this._treeItemsCollection, rawDataProvider, parent, parent.ComponentID, monitor);
                            }

                        }
                        break;
                    case ChangesetTreeItemType.BASELINE:
                        {
                            rawDataProvider.IsIncoming = parent.IsIncoming;
                            items = TreeUtils.PopulateChangeSetsUnderBaselines(this._treeItemsCollection, rawDataProvider, parent, monitor);
                        }
                        break;
                    case ChangesetTreeItemType.CHANGESET:
                        {
                            items = TreeUtils.LoadChangeSet(this._treeItemsCollection, rawDataProvider, parent.ChangeSetID, parent, monitor);
                        }
                        break;
                    default: return new List<ChangesetTreeItem>();
                }

                // Filtering runs on the new children before they are returned to the computer. A
                // null result is returned as null without filtering.
                if (items != null)
                {
                    ApplyFilter(items);
                }
                return items;
            }
            finally
            {
                // Also runs for the default case's early return, so the monitor is ended for every
                // non-null parent.
                monitor.Done();
            }
        }

        //Try to remove OnlyInNode from the RootNode. this is used to make the View not to show OnlyIn in case we can find the same item in anything else. 
        protected static bool RemoveOnlyInNode(ChangesetTreeItems collection, ChangesetTreeItem node)
        {
            bool returnVal = false;

            if (collection != null && (node is OnlyInGroupItem) && node.Count == 0)
            {
                returnVal = collection.Remove(node);
            }

            return returnVal;
        }

        /// <summary>
        /// When one side's holder is empty or absent, the other side's children are lifted to the
        /// top level and its holder is removed. Example: A has no children and B has two; A is
        /// removed, B's two children are added to the root with Parent set to B's parent, and B is
        /// removed. If both sides have children, both holders stay. If both are empty, both are
        /// removed.
        /// </summary>
        protected static void PruneTopLevelTree(ChangesetTreeItems collection, ChangesetTreeItem onlyNode1, ChangesetTreeItem onlyNode2)
        {
            bool noPendingChanges1 = RemoveOnlyInNode(collection, onlyNode1);
            bool noPendingChanges2 = RemoveOnlyInNode(collection, onlyNode2);

            if (noPendingChanges1 || onlyNode1 == null)
            {
                //Pull up changes from onlyNode2
                if (onlyNode2 != null)
                {
                    foreach (ChangesetTreeItem child in onlyNode2)
                    {
                        child.Parent = onlyNode2.Parent;     //We need to fix the Parent, so that it is not the OnlyInNode only.
                        collection.Add(child);
                    }

                    collection.Remove(onlyNode2);
                }
            }

            if (noPendingChanges2 || onlyNode2 == null)
            {
                //Pull up changes from onlyNode1
                if (onlyNode1 != null)
                {
                    foreach (ChangesetTreeItem child in onlyNode1)
                    {
                        child.Parent = onlyNode1.Parent;     //We need to fix the Parent, so that it is not the OnlyInNode only.
                        collection.Add(child);
                    }

                    collection.Remove(onlyNode1);
                }
            }
        }

        /// <summary>
        /// With onlyToChangesets, recursion stops at any node that is not a group, related group,
        /// component or baseline, and that node is not expanded itself. Change sets therefore
        /// become visible but stay closed. Without the flag, every descendant is expanded.
        /// </summary>
        public void ExpandChildren(ChangesetTreeItem item, bool onlyToChangesets)
        {
            if (onlyToChangesets)
            {
                if ((item.Type != ChangesetTreeItemType.GROUP) &&
                    (item.Type != ChangesetTreeItemType.RELATED_GROUP) &&
                    (item.Type != ChangesetTreeItemType.COMPONENT) &&
                    (item.Type != ChangesetTreeItemType.BASELINE))
                {
                    return;
                }
            }


            item.Expanded = true;
            for (int i = 0; i < item.Count; i++)
            {
                ChangesetTreeItem child = item[i];
                ExpandChildren(child, onlyToChangesets);
            }
        }

        /// <summary>
        /// Expands each valid root. An empty tree does nothing.
        /// </summary>
        public void ExpandView(bool onlyToChangesets)
        {
            List<ChangesetTreeItem> roots = GetValidNodes();

            if (roots == null || roots.Count == 0)
            {
                return;
            }

            foreach (ChangesetTreeItem root in roots)
            {
                ExpandChildren(root, onlyToChangesets);
            }
        }

        /// <summary>
        /// Collapses each valid root and its whole subtree.
        /// </summary>
        public void CollapseView()
        {
            List<ChangesetTreeItem> roots = GetValidNodes();

            if (roots == null || roots.Count == 0)
            {
                return;
            }

            foreach (ChangesetTreeItem root in roots)
            {
                CollapseChildren(root);
            }
        }

        /// <summary>
        /// Post-order: descendants are collapsed before their parent, so no subtree keeps an
        /// expanded state under a closed node.
        /// </summary>
        private static void CollapseChildren(ChangesetTreeItem item)
        {
            foreach (ChangesetTreeItem child in item)
            {
                CollapseChildren(child);
            }

            item.Expanded = false;
        }

        /// <summary>
        /// Leaves out roots of type UNKNOWN, so placeholder roots are never expanded or collapsed.
        /// Returns an empty list, never null.
        /// </summary>
        private List<ChangesetTreeItem> GetValidNodes()
        {
            List<ChangesetTreeItem> validRoots = new List<ChangesetTreeItem>();

            foreach (ChangesetTreeItem root in _treeItemsCollection)
            {
                if (root.Type != ChangesetTreeItemType.UNKNOWN)
                {
                    validRoots.Add(root);
                }
            }

            return validRoots;
        }

        /// <summary>
        /// Tries comment and author, then date, then work items and links, then the names in the
        /// item's subtree, and stops at the first hit. The item's Handle must be a ChangeSetSyncDTO
        /// because the first check dereferences it.
        /// </summary>
        protected bool Match(ChangesetTreeItem treeItem, string matchStr)
        {
            ChangeSetSyncDTO dto = treeItem.Handle as ChangeSetSyncDTO;

            if (MatchChangesetCommentAndUser(dto, matchStr))
            {
                return true;
            }

            if (MatchChangesetDate(dto, matchStr))
            {
                return true;
            }

            if (MatchChangesetWorkItems(dto, matchStr))
            {
                return true;
            }

            if (MatchChangesetChanges(treeItem, matchStr))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the item's own name and then its descendants depth first, stopping at the first
        /// matching name.
        /// </summary>
        protected bool MatchChangesetChanges(ChangesetTreeItem treeItem, string matchStr)
        {
            if (treeItem != null)
            {
                if (MatchFound(matchStr, treeItem.Name))
                {
                    return true;
                }

                foreach (ChangesetTreeItem child in treeItem)
                {
                    if (MatchChangesetChanges(child, matchStr))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Matches against the formatted date text as shown, not against a date value.
        /// </summary>
        protected bool MatchChangesetDate(ChangeSetSyncDTO dto, string matchStr)
        {
            return (dto.LastChangeFormattedDate != null && MatchFound(matchStr, dto.LastChangeFormattedDate));
        }

        /// <summary>
        /// Checks work item labels first and then the local descriptions of OSLC links. Entries
        /// whose text is null are skipped.
        /// </summary>
        protected bool MatchChangesetWorkItems(ChangeSetSyncDTO dto, string matchStr)
        {
            if (dto.WorkItems != null)
            {
                foreach (WorkItemSyncDTO workItem in dto.WorkItems)
                {
                    if (workItem.Label != null && MatchFound(matchStr, workItem.Label))
                    {
                        return true;
                    }
                }
            }

            if (dto.OslcLinks != null)
            {
                foreach (OslcLinkDTO link in dto.OslcLinks)
                {
                    if (link.LocalDescription != null && MatchFound(matchStr, link.LocalDescription))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True if either the comment or the author name matches. A null field counts as no match.
        /// </summary>
        protected bool MatchChangesetCommentAndUser(ChangeSetSyncDTO dto, string matchStr)
        {
            return ((dto.ChangeSetComment != null && MatchFound(matchStr, dto.ChangeSetComment)) || (dto.AuthorContributorName != null && MatchFound(matchStr, dto.AuthorContributorName)));
        }

        /// <summary>
        /// The search text is used as a case-insensitive regular expression, not a literal. "fix"
        /// matches "Fixed", and "a.c" matches "abc". A null search text returns false. The Regex
        /// constructor throws ArgumentException for an invalid pattern, and IsMatch throws on a
        /// null candidate.
        /// </summary>
        protected static bool MatchFound(string searchText, string candidate)
        {
            if (searchText != null)
            {
                Regex r = new Regex(searchText, RegexOptions.IgnoreCase);
                return r.IsMatch(candidate);
            }

            return false;
        }

        /// <summary>
        /// Selects the tree item under the pointer, so the item that was right-clicked becomes the
        /// selection. A click outside any tree item changes nothing.
        /// </summary>
        protected void OnMouseRightButtonDown(object sender, RoutedEventArgs e)
        {
            TreeViewItem node = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);

            if (node != null)
            {
                node.IsSelected = true;
            }
        }

        /*
         * handle double click to compare selected matching components
         * */
        protected void OnMouseDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked element. If no TreeViewItem is found, the
            // method returns without marking the event handled.
            DependencyObject dep = e.OriginalSource as DependencyObject;

            while ((dep != null) && (!(dep is TreeViewItem)))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            if (dep == null)
            {
                return;
            }

            // Acts on the tree's current selection rather than the container that was found. Only
            // FILE items open a compare.
            ChangesetTreeItem curr = treeView.SelectedItem as ChangesetTreeItem;

            if (curr != null && curr.Type == ChangesetTreeItemType.FILE)
            {
                // The compare options decide whether the external compare tool or the built-in
                // compare editor opens the file.
                if (((IExternalCompareConfiguration)OpenCompareEditor.Options).UseExternalEditor)
                {
                    new OpenInExternalCompareToolHandler(this).ExecuteCommandExplicitly(curr);
                }
                else
                {
                    new OpenInCompareEditorHandler(this).ExecuteCommandExplicitly(curr);
                }
            }
            // The event is marked handled for any double click inside a tree item, whether or not
            // a compare opened.
            e.Handled = true;
        }

        /// <summary>
        /// Tries in this order: a change-set DTO handle, then component or sub-component, then a
        /// file with an owning workspace, then a baseline. Anything else, or a case whose needed
        /// data is missing, returns null.
        /// </summary>
        protected Wrapper GetWrapper(ChangesetTreeItem treeItem)
        {
            if (treeItem == null)
            {
                return null;
            }
            if (treeItem.Handle is ChangeSetSyncDTO)
            {
                ChangeSetSyncDTO changeSetSync = treeItem.Handle as ChangeSetSyncDTO;
                // Converts each work item DTO into WorkItemDataInChangeset with the label as
                // summary. A change set without work items gets an empty list, not null.
                List<WorkItemDataInChangeset> workItemList = new List<WorkItemDataInChangeset>();

                if (changeSetSync.WorkItems != null && changeSetSync.WorkItems.Length > 0)
                {
                    foreach (WorkItemSyncDTO workItem in changeSetSync.WorkItems)
                    {
                        WorkItemDataInChangeset workItemData = new WorkItemDataInChangeset();
                        workItemData.Summary = workItem.Label;
                        workItemData.Id = workItem.Id;
                        workItemData.WorkItemItemId = workItem.WorkItemItemId;
                        workItemList.Add(workItemData);
                    }
                }

                // Uses the item's own owning workspace first, then its ContextID when
                // ContextIDType is exactly "workspace" with a case-sensitive match. Otherwise the
                // wrapper gets no workspace.
                string owningWorkspaceID = null;
                if (treeItem.OwningWorkspaceID != null)
                {
                    owningWorkspaceID = treeItem.OwningWorkspaceID;
                }
                else if ("workspace".Equals(treeItem.ContextIDType))
                {
                    owningWorkspaceID = treeItem.ContextID;
                }
                return new ChangeSetWrapper(changeSetSync.RepositoryUrl,
                    owningWorkspaceID,
                    changeSetSync.ComponentItemId,
                    changeSetSync.ComponentName,
                    changeSetSync.ChangeSetItemId,
                    changeSetSync.ChangeSetComment,
                    changeSetSync.AuthorContributorItemId,
                    changeSetSync.AuthorContributorName,
                    changeSetSync.LastChangeFormattedDate,
                    null,
                    WrapperContext.READ_ONLY,
                    workItemList);
            }
            // A component without a ComponentID falls through to the later checks, which return
            // null for these types.
            if (treeItem.Type == ChangesetTreeItemType.COMPONENT ||
                treeItem.Type == ChangesetTreeItemType.SUB_COMPONENT)
            {
                if (!String.IsNullOrEmpty(treeItem.ComponentID))
                {
                    // Unlike the change-set branch, this comparison ignores case. Only a workspace
                    // context passes the provider's ContextID on to the wrapper.
                    if ("workspace".Equals(rawDataProvider.ContextIDType, StringComparison.OrdinalIgnoreCase))
                    {
                        return new ComponentWrapper(rawDataProvider.RepositoryURL, treeItem.ComponentID, treeItem.Name, null, treeItem.IsInaccessible, rawDataProvider.ContextID)
                        {
                            ViewHint = viewHint
                        };
                    }
                    else
                    {
                        return new ComponentWrapper(rawDataProvider.RepositoryURL, treeItem.ComponentID, treeItem.Name, null, treeItem.IsInaccessible)
                        {
                            ViewHint = viewHint
                        };
                    }
                }
            }
            // Files need an owning workspace, an enclosing COMPONENT item and a ChangeSyncDTO. The
            // file wrapper is built from the change's versionable ID, name and after-state ID.
            if (treeItem.Type == ChangesetTreeItemType.FILE &&
                 !String.IsNullOrEmpty(treeItem.OwningWorkspaceID))
            {
                //Look for component
                ChangesetTreeItem componentItem = treeItem.FindItemOfType(ChangesetTreeItemType.COMPONENT);
                ChangeSyncDTO changeDTO = treeItem.FindHandleOfType<ChangeSyncDTO>();

                if (componentItem != null && changeDTO != null)
                {
                    return new FileItemWrapper(new ComponentWrapper(rawDataProvider.RepositoryURL, componentItem.ComponentID, componentItem.Name, treeItem.OwningWorkspaceID, null), changeDTO.VersionableItemId, changeDTO.VersionableName, changeDTO.AfterStateId, changeDTO)
                    {
                        ViewHint = viewHint
                    };
                }
            }
            // Baselines need an enclosing component. The inner component wrapper gets no
            // workspace.
            if (treeItem.Type == ChangesetTreeItemType.BASELINE)
            {
                ChangesetTreeItem componentItem = treeItem.FindItemOfType(ChangesetTreeItemType.COMPONENT);

                if (componentItem != null)
                {
                    return new BaselineWrapper(new ComponentWrapper(rawDataProvider.RepositoryURL, componentItem.ComponentID, componentItem.Name, null), treeItem.BaselineID, treeItem.BaselineItemId, treeItem.BaselineName, null, null)
                    {
                        ViewHint = viewHint
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// The hook that both the PendingChildrenComputer and ComputeChildrenForPendingNodes call
        /// with newly computed children. The return value is not read anywhere in this class.
        /// </summary>
        protected virtual bool ApplyFilter(List<ChangesetTreeItem> treeItems)
        {
            //Virtual Method to be implemented by children if they need Filtering
            return false;
        }

        /*
         *Handle Caching of Filtered nodes 
         * */
        protected void FilterNode(TreeViewItem treeViewItem)
        {
            lock (filterListModifyLock)
            {
                if (treeViewItem != null)
                {
                    treeViewItem.Visibility = Visibility.Collapsed;

                    if (filteredTreeItems == null)
                    {
                        filteredTreeItems = new List<TreeViewItem>();
                    }

                    filteredTreeItems.Add(treeViewItem);
                }
            }
        }

        /// <summary>
        /// Clears the filter text, makes each recorded item visible again and then drops the list.
        /// When nothing was recorded, only the text is cleared.
        /// </summary>
        protected void UnFilterView()
        {
            filterText = null;
            if (filteredTreeItems != null)
            {
                foreach (TreeViewItem filteredItem in filteredTreeItems)
                {
                    filteredItem.Visibility = Visibility.Visible;
                }
                filteredTreeItems.Clear();
                PurgeFilter();
            }
        }

        /// <summary>
        /// Drops the record without restoring visibility, so items hidden until now stay collapsed
        /// once they are forgotten.
        /// </summary>
        protected void PurgeFilter()
        {
            filterText = null;
            filteredTreeItems = null;
        }

        //UI thread Changes
        public virtual void ResetDataContext()
        {
        }

        /// <summary>
        /// Empty hook that LoadResults calls before every load.
        /// </summary>
        public virtual void ResetUnresolvedControl()
        {
        }

        protected delegate void UnresolvedPathControl();

        /// <summary>
        /// A height of 0 hides the element and frees its space without removing it from the tree.
        /// </summary>
        protected void HideUnresolvedPath(FrameworkElement controlElement)
        {
            controlElement.Height = 0;
        }

        protected void ShowUnresolvedPath(FrameworkElement controlElement)
        {
            // In WPF, NaN means automatic height, so the element sizes to its content again.
            controlElement.Height = double.NaN;
        }

        /// <summary>
        /// The base has no selection and returns a new empty list, never null.
        /// </summary>
        public virtual List<ChangesetTreeItem> GetSelectedItems()
        {
            return new List<ChangesetTreeItem>(0);
        }

        protected virtual ChangesetTreeItem GetSelectedItem()
        {
            return null;
        }

        /// <summary>
        /// Reads through rawDataProvider, so this getter fails before LoadResults has run.
        /// </summary>
        public string RepositoryURL
        {
            get { return rawDataProvider.RepositoryURL; }
        }

        protected void OnNodeCollapsed(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Runs RunUpdate under a status viewer from the current client UI provider, then passes
        /// the outcome to UpdateComplete.
        /// </summary>
        protected virtual void HandleChangeSetsRefreshEvent(object sender, ChangeSetOperationEventArgs e)
        {
            OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>
                        runner = new OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, FilesystemUILibraryResources.RefreshView));
            runner.Run(RunUpdate, e, UpdateComplete);
        }

        /// <summary>
        /// The 100 units split into 10 for getting the REST client and 80 for the fetch. The client
        /// is obtained even when nothing needs to be fetched.
        /// </summary>
        protected ChangeSetSyncDTO[] RunUpdate(ChangeSetOperationEventArgs argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.RefreshView, 100);

            IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
            // Only IDs that are in the tree and belong to the event's repository are requested.
            List<string> changeSetsToFetch = GetChangeSetsToRefresh(rawDataProvider.RepositoryURL, argument);

            if (changeSetsToFetch != null && changeSetsToFetch.Count > 0)
            {
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = changeSetsToFetch.ToArray();
                parms.repositoryUrl = rawDataProvider.RepositoryURL;
                // Asks for change-set summaries only, without changes or folder lists. UpdateItem
                // needs only the name, work items, comment and glyph data.
                parms.settings = new ParmsResolveChangeSet()
                {
                    includeChanges = false,
                    includeFoldersInChangeLists = false
                };

                return ChangeSetExplorerUtil.GetChangeSets(client, parms, new SubProgressMonitor(monitor, 80));
            }

            // Null means there is nothing to fetch, and UpdateComplete treats it as a silent
            // return.
            return null;
        }

        /// <summary>
        /// A cancelled run or an empty result returns quietly. An error is reported and the tree is
        /// left unchanged. Otherwise each returned DTO updates the tree item with the same
        /// change-set ID.
        /// </summary>
        protected virtual void UpdateComplete(ChangeSetOperationEventArgs argument, ChangeSetSyncDTO[] result, bool isCanceled, Exception error)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(FilesystemUILibraryResources.ChangeSets, FilesystemUILibraryResources.ProblemRefreshChangeSets, error);
                    return;
                }

                if (result == null || result.Length == 0)
                {
                    return;
                }

                List<ChangesetTreeItem> changeSets = GetChangeSetsInTree(_treeItemsCollection);

                if (changeSets != null && changeSets.Count > 0)
                {
                    // Maps change-set ID to tree item. When an ID appears more than once in the
                    // tree, the last item found replaces the earlier ones, so only that one is
                    // updated.
                    Hashtable changeSetsMap = new Hashtable();
                    foreach (ChangesetTreeItem changeSet in changeSets)
                    {
                        changeSetsMap[changeSet.ChangeSetID] = changeSet;
                    }

                    foreach (ChangeSetSyncDTO dto in result)
                    {
                        if (changeSetsMap.ContainsKey(dto.ChangeSetItemId))
                        {
                            UpdateItem(changeSetsMap[dto.ChangeSetItemId] as ChangesetTreeItem, dto);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while updating is traced as a warning and also reported to the user.
                RTCTrace.Msg(TraceLevel.Warning, "Problem Updaing ChangeSets: " + e.ToString());
                ExceptionHandler.HandleException(this, FilesystemUILibraryResources.ExploreChangeSets, FilesystemUILibraryResources.ProblemRefreshChangeSets, e);
            }
        }

        /// <summary>
        /// Rebuilds the display name and glyph from the new DTO. It then copies the work items and
        /// comment into the DTO the item already holds, so later matching and wrapping see the new
        /// values.
        /// </summary>
        protected static void UpdateItem(ChangesetTreeItem selectedItem, ChangeSetSyncDTO dto)
        {
            if (selectedItem != null && dto != null)
            {
                selectedItem.Name = TreeUtils.GetChangeSetDisplayString(dto.AuthorContributorName, TreeUtils.GetWorkItemString(dto), dto.ChangeSetComment);
                TreeUtils.SetChangeSetGlyph(selectedItem, dto);

                // When the handle is not a ChangeSetSyncDTO, only the name and glyph change.
                ChangeSetSyncDTO refreshItem = selectedItem.Handle as ChangeSetSyncDTO;
                if (refreshItem != null)
                {
                    refreshItem.WorkItems = dto.WorkItems;
                    refreshItem.ChangeSetComment = dto.ChangeSetComment;


                    //Save memory, and enforce refresh to be handled by direct calls to refreshConfigAPI.
                    dto.WorkItems = null;
                }
            }
        }

        /// <summary>
        /// Intersects the event's IDs with the change sets in the tree and keeps those whose DTO
        /// repository URL equals the event's URL under a case-sensitive comparison. Example: the
        /// tree holds X and Y, and the event lists Y and Z from the same repository, so only Y is
        /// fetched. An ID repeated in the event list is added once per occurrence.
        /// </summary>
        protected List<string> GetChangeSetsToRefresh(string rURL, ChangeSetOperationEventArgs refreshedChangeSets)
        {
            List<ChangesetTreeItem> changeSets = GetChangeSetsInTree(_treeItemsCollection);
            List<string> changeSetsToFetch = new List<string>();

            if (changeSets != null && changeSets.Count > 0)
            {
                Hashtable changeSetsMap = new Hashtable();
                foreach (ChangesetTreeItem changeSet in changeSets)
                {
                    changeSetsMap[changeSet.ChangeSetID] = changeSet;
                }

                foreach (string id in refreshedChangeSets.ChangeSetIdList)
                {
                    if (changeSetsMap.ContainsKey(id))
                    {
                        ChangesetTreeItem item = changeSetsMap[id] as ChangesetTreeItem;
                        ChangeSetSyncDTO dto = item.Handle as ChangeSetSyncDTO;
                        if (item != null && dto != null && dto.RepositoryUrl.Equals(refreshedChangeSets.RepositoryURL))
                        {
                            changeSetsToFetch.Add(id);
                        }
                    }
                }
            }

            return changeSetsToFetch;
        }

        /// <summary>
        /// At the root level, walks into components, baselines, groups and related groups and
        /// collects each change-set item found. Any other type is skipped.
        /// </summary>
        protected List<ChangesetTreeItem> GetChangeSetsInTree(ChangesetTreeItems collection)
        {
            List<ChangesetTreeItem> changeSets = new List<ChangesetTreeItem>();

            if (collection != null && collection.Count > 0)
            {
                foreach (ChangesetTreeItem item in collection)
                {
                    if (item.Type == ChangesetTreeItemType.CHANGESET)
                    {
                        changeSets.Add(item);
                    }
                    else if (item.Type == ChangesetTreeItemType.COMPONENT ||
                        item.Type == ChangesetTreeItemType.BASELINE ||
                        item.Type == ChangesetTreeItemType.GROUP ||
                        item.Type == ChangesetTreeItemType.RELATED_GROUP)
                    {
                        changeSets.AddRange(GetChangeSetsInTree(item));
                    }
                }
            }

            return changeSets;
        }

        /// <summary>
        /// The per-item overload walks into components, baselines and related groups but not into
        /// groups. Change sets under a group found below the root level are therefore not
        /// collected.
        /// </summary>
        protected List<ChangesetTreeItem> GetChangeSetsInTree(ChangesetTreeItem collection)
        {
            List<ChangesetTreeItem> changeSets = new List<ChangesetTreeItem>();

            if (collection != null && collection.Count > 0)
            {
                foreach (ChangesetTreeItem item in collection)
                {
                    if (item.Type == ChangesetTreeItemType.CHANGESET)
                    {
                        changeSets.Add(item);
                    }
                    else if (item.Type == ChangesetTreeItemType.COMPONENT ||
                        item.Type == ChangesetTreeItemType.BASELINE)
                    {
                        changeSets.AddRange(GetChangeSetsInTree(item));
                    }
                    else if (item.Type == ChangesetTreeItemType.RELATED_GROUP)
                    {
                        changeSets.AddRange(GetChangeSetsInTree(item));
                    }
                }
            }

            return changeSets;
        }

    }

    //End of Class
}
