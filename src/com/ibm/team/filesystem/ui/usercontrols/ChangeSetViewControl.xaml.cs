/*
 * Displays change sets in a tree, with a text filter, checkboxes for picking change sets, and
 * reload logic that recovers from an expired login. LoadResults clears the filter, remembers the
 * parent and hands off to the base class. WorkerCompleted then receives the outcome of the load
 * and either prompts for login and reloads, reports the error, or binds the tree to the collected
 * items. GetPickedChangeSets and SelectAllChangeSets walk the items below each top-level entry,
 * while the selection getters read the tree's current selection. Dispose undoes the handler and
 * event subscriptions.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.filesystem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for ChangeSetViewControl.xaml
    /// </summary>
    public partial class ChangeSetViewControl : ChangeSetBaseControl
    {
        /// <summary>
        /// Parent passed to the last LoadResults call, reused when a load is rerun after login.
        /// </summary>
        private DependencyObject parent;

        public ChangeSetViewControl()
        {
            this.InitializeComponent();
            this.TreeViewItem = this.changeSetChangeView;
            // Expanding a node lets pendingChildrenComputer supply its children, and collapsing
            // goes to this control's own handler; Dispose removes both handlers again.
            this.changeSetChangeView.AddHandler(System.Windows.Controls.TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            this.changeSetChangeView.AddHandler(System.Windows.Controls.TreeViewItem.CollapsedEvent, new RoutedEventHandler(this.OnNodeCollapsed));
            this.viewHint = WrapperViewContext.WORK_ITEM_ADAPTER;
        }

        /// <summary>
        /// Always returns true and only hides non-matching change-set nodes. Nothing happens when
        /// the filter text is null or empty, when treeItems is null, or when called off the
        /// control's thread (CheckAccess is false).
        /// </summary>
        protected override bool ApplyFilter(List<ChangesetTreeItem> treeItems)
        {
            if (string.IsNullOrEmpty(this.filterText) || treeItems == null)
            {
                return true;
            }
            if (this.CheckAccess())
            {
                // Lower-cased once here, and Match receives this lowered text for every item.
                string filterText = this.filterText.ToLower();

                foreach (ChangesetTreeItem top in treeItems)
                {
                    // only remove change sets
                    if (top.Type == ChangesetTreeItemType.CHANGESET)
                    {
                        if (!this.Match(top, filterText))
                        {
                            // Only top-level items are examined, so a non-matching CHANGESET node
                            // is hidden as a whole through its tree container.
                            FilterNode(CustomTreeView.ContainerFromItem(changeSetChangeView, top));
                        }
                    }
                }
            }
            return true;
        }

        public override void LoadResults(DependencyObject parent, RawChangeSetDataProvider rawData)
        {
            // clear any filter text since we are about to build everything from scratch anyway
            this.PurgeFilter();

            // Stored before the base load starts so that WorkerCompleted can rerun the load with
            // the same parent.
            this.parent = parent;

            base.LoadResults(parent, rawData);
        }

        protected override void WorkerCompleted(RawChangeSetDataProvider input, object result, bool isCancelled, Exception error)
        {
            // A cancelled load leaves the tree's data context untouched.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                // The repository is marked as needing login before the prompt runs. If the user
                // ends up logged in, the load restarts with the same input and this call returns
                // without binding; otherwise execution falls through and binds whatever items were
                // collected.
                if (error is AuthenticationRequiredException)
                {
                    ITeamRepository repo = ((RepositoryConnectionException)error).Repository;
                    repo.State = TeamRepositoryState.LoginRequired;
                    repo.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_REQUIRED;
                    CommonLoginUtils.Login(this, repo);
                    if (repo != null && repo.State == TeamRepositoryState.LoggedIn)
                    {
                        this.RunLoadOperation(this.parent, input);
                        return;
                    }
                }
                else
                {
                    // Any other error is reported and nothing is bound.
                    ExceptionHandler.Handle(FilesystemUILibraryResources.ChangeSets, FilesystemUILibraryResources.ProblemComputingChangeSets, error);
                    return;
                }
            }

            // An empty result gets a single UNKNOWN placeholder row carrying the no-change-sets
            // message, rather than showing a blank tree.
            if (this._treeItemsCollection.Count == 0)
            {
                this._treeItemsCollection.Add(new ChangesetTreeItem(FilesystemUILibraryResources.NoChangeSetsToDisplay, null, ChangesetTreeItemType.UNKNOWN, null));
            }

            this.changeSetChangeView.DataContext = this._treeItemsCollection;
        }

        /// <summary>
        /// Both are replaced with fresh empty collections, so the control's DataContext and the
        /// backing collection end up as separate objects.
        /// </summary>
        public override void ResetDataContext()
        {
            this.DataContext = new ChangesetTreeItems();
            this._treeItemsCollection = new ChangesetTreeItems();
        }

        public override void ResetUnresolvedControl()
        {

        }

        /// <summary>
        /// Collects checked items one level down, from what each top-level entry enumerates;
        /// top-level entries themselves are never tested.
        /// </summary>
        public List<ChangesetTreeItem> GetPickedChangeSets()
        {
            List<ChangesetTreeItem> changesets = new List<ChangesetTreeItem>();
            foreach (ChangesetTreeItem treeItem in this._treeItemsCollection)
            {
                foreach (ChangesetTreeItem changeSetTreeItem in treeItem)
                {
                    if (changeSetTreeItem.IsChecked)
                    {
                        changesets.Add(changeSetTreeItem);
                    }
                }
            }
            return changesets;
        }

        /// <summary>
        /// Touches the same one-level-down items that GetPickedChangeSets reads, so selecting all
        /// and then reading the picks returns every one of them.
        /// </summary>
        public void SelectAllChangeSets(bool select)
        {
            foreach (ChangesetTreeItem treeItem in this._treeItemsCollection)
            {
                foreach (ChangesetTreeItem changeSetTreeItem in treeItem)
                {
                    changeSetTreeItem.IsChecked = select;
                }
            }
        }

        /// <summary>
        /// Selected objects that are not ChangesetTreeItem are dropped, so the result can be
        /// shorter than the selection.
        /// </summary>
        public override List<ChangesetTreeItem> GetSelectedItems()
        {
            List<object> selectedObjects = this.changeSetChangeView.GetSelectedItems();
            if (selectedObjects.Count == 0)
            {
                return new List<ChangesetTreeItem>(0);
            }
            else
            {
                List<ChangesetTreeItem> selectedItems = new List<ChangesetTreeItem>(selectedObjects.Count);
                foreach (object o in selectedObjects)
                {
                    ChangesetTreeItem cst = o as ChangesetTreeItem;
                    if (cst != null)
                    {
                        selectedItems.Add(cst);
                    }
                }

                return selectedItems;
            }
        }

        /// <summary>
        /// Returns null either when nothing is selected or when the first selected object is not a
        /// ChangesetTreeItem.
        /// </summary>
        protected override ChangesetTreeItem GetSelectedItem()
        {
            List<object> selectedObjects = this.changeSetChangeView.GetSelectedItems();
            if (selectedObjects.Count == 0)
            {
                return null;
            }
            else
            {
                return selectedObjects[0] as ChangesetTreeItem;
            }
        }

        /// <summary>
        /// Removing freshly created delegates works because delegates compare equal by target and
        /// method.
        /// </summary>
        public void Dispose()
        {
            this.pendingChildrenComputer.ChildrenProviders -= this.ComputeChildrenForPendingNodes;
            this.changeSetChangeView.RemoveHandler(System.Windows.Controls.TreeViewItem.CollapsedEvent, new RoutedEventHandler(this.OnNodeCollapsed));
            this.changeSetChangeView.RemoveHandler(System.Windows.Controls.TreeViewItem.ExpandedEvent, new RoutedEventHandler(this.pendingChildrenComputer.OnNodeExpanded));
            ScmEventMediator.DefaultInstance.ChangeSetsRefreshed -= HandleChangeSetsRefreshEvent;
        }
    }
}
