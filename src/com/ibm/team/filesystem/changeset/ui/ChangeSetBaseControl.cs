/*
 * Base WPF control for change set explorer views. LoadResults stores a RawChangeSetDataProvider,
 * calls the reset hooks, and registers this control in the static ChangesetTreeItem.control that
 * the template selector uses for resource lookup. It then runs WorkerRun through an
 * OperationRunner behind a progress dialog, with WorkerCompleted as the completion callback. The
 * base versions of these hooks do nothing and are meant to be overridden. The class also provides
 * pruning of "only in" group nodes, recursive expansion, showing and hiding of an unresolved-path
 * element, and mouse and dialog handlers that act on the tree selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using MessageBox = System.Windows.MessageBox;
using Magic = System.Diagnostics;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Base control for representing Change Sets and Change Set data
    /// </summary>
    public class ChangeSetBaseControl : UserControl
    {
        protected delegate void UnresolvedPathControl();

        /// <summary>
        /// Assigned through the TreeViewItem setter; OnMouseDoubleClick reads its SelectedItem, so
        /// a subclass must set it before double-clicks are handled.
        /// </summary>
        TreeView treeView;
        ChangeSetExplorerView changeSetView;
        /// <summary>
        /// Null until LoadResults runs; RepositoryURL and OnResolvePaths dereference it, so both
        /// require a prior load.
        /// </summary>
        protected RawChangeSetDataProvider rawDataProvider;

        public ChangeSetBaseControl() 
        {
            treeView = null;
            changeSetView = null;
            this.rawDataProvider = null;
        }

        protected TreeView TreeViewItem
        {
            set
            {
                this.treeView = value;
            }
        }

        protected ChangeSetExplorerView ChangeSetView
        {
            get
            {
                return changeSetView;
            }
            set
            {
                changeSetView = value;
            }
        }

        /// <summary>
        /// Load the fetched data into UI.
        /// </summary>
        /// <param name="rawData"></param>
        public virtual void LoadResults(RawChangeSetDataProvider rawData)
        {
            // By default the existing tree collection is cleared before reloading.
            LoadResults(rawData, true);
        }

        
        /// <summary>
        /// Load the fetched data into UI.
        /// </summary>
        /// <param name="rawData"></param>
        /// <param name="clearCollection"></param>
        public void LoadResults(RawChangeSetDataProvider rawData, bool clearCollection)
        {
            //
            // Show the UI with Wait cursor while data is loading.
            // 
            ChangeSetView.Cursor = System.Windows.Input.Cursors.Wait;
            // The provider is stored before the reset hooks run, so overrides can already read it.
            this.rawDataProvider = rawData;
            ResetUnresolvedControl();
            if (clearCollection)
            {
                ResetDataContext();
            }
            // Static and shared by all instances, so the control loaded most recently supplies the
            // templates.
            ChangesetTreeItem.control = this;
            RunLoadOperation(rawData);
        }

        /// <summary>
        ///  Implement the whole control behavior
        /// </summary>
        /// <param name="input"></param>
        protected void RunLoadOperation(RawChangeSetDataProvider input)
        {
            // The progress dialog is owned by the explorer view, which must therefore be set
            // before loading.
            IProgressViewer prog = new ProgressMonitorDialog(this.ChangeSetView, ChangeSetExplorerResources.ChangeSets);
            OperationRunner<RawChangeSetDataProvider, object> runner = new OperationRunner<RawChangeSetDataProvider, object>(prog);
            runner.Run(new OperationRunner<RawChangeSetDataProvider, object>.RunWithProgress(WorkerRun),
                input, new OperationRunner<RawChangeSetDataProvider, object>.RunCompleted(WorkerCompleted));
        }

        /// <summary>
        /// Runs with a progress monitor and returns a result that is handed to WorkerCompleted; the
        /// base returns null.
        /// </summary>
        protected virtual object WorkerRun(RawChangeSetDataProvider arg, IProgressMonitor monitor)
        {
            return null;
        }

        protected virtual void WorkerCompleted(RawChangeSetDataProvider input, object result, bool isCancelled, System.Exception error)
        {           
        }

        /// <summary>
        /// Remove a node, if its an empty "onlyIn" node. For the rest, do nothing.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        protected static bool RemoveOnlyInNode(ChangesetTreeItems collection, ChangesetTreeItem node)
        {
            bool removed = false;
            // Only empty OnlyInGroupItem nodes are removed; a null collection or any other node
            // gives false.
            if (collection != null && (node is OnlyInGroupItem) && node.Count == 0)
            {
                removed = collection.Remove(node);
            }
            return removed;
        }

        /// <summary>
        /// Adjusts the component item tree. Basically:
        /// It removes the "OnlyIn" nodes, and if there are no nodes left as its children, removes the nodes
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="onlyNode1"></param>
        /// <param name="onlyNode2"></param>
        /// <returns></returns>
        protected static void PruneTopLevelTree(ChangesetTreeItems collection, ChangesetTreeItem onlyNode1, ChangesetTreeItem onlyNode2)
        {
            // Both candidates are tried first, so empty groups disappear before children are
            // moved.
            bool removed1 = RemoveOnlyInNode(collection, onlyNode1);
            bool removed2 = RemoveOnlyInNode(collection, onlyNode2);

            // When the first group is gone or absent, the second group's children move up into the
            // collection and the group itself is removed. For example, an empty "only in A" group
            // and an "only in B" group with 3 change sets leave those 3 change sets at the top
            // level.
            if (removed1 || onlyNode1 == null)
            {
                // Remove the node and its parent. 
                // Attach the children of node2 to the collection
                if (onlyNode2 != null)
                {
                    foreach (ChangesetTreeItem item in onlyNode2)
                    {
                        // Reparenting to the group's parent keeps each moved item's Parent link
                        // consistent with its new position.
                        item.Parent = onlyNode2.Parent;
                        collection.Add(item);
                    }
                    collection.Remove(onlyNode2);
                }
            }
            // Mirror of the case above: when the second group is gone or absent, the first group's
            // children move up.
            if (removed2 || onlyNode2 == null)
            {
                // Remove the node and its parent. 
                // Attach the children of node1 to the collection
                if (onlyNode1 != null)
                {
                    foreach (ChangesetTreeItem item in onlyNode1)
                    {
                        item.Parent = onlyNode1.Parent;
                        collection.Add(item);
                    }
                    collection.Remove(onlyNode1);
                }
            }
        }

        public virtual void ResetDataContext()
        {
        }

        public virtual void ResetUnresolvedControl()
        {
        }

        protected void HideUnresolvedPath(FrameworkElement controlElement)
        {
            // A height of zero hides the element while keeping it in the layout.
            controlElement.Height = 0d;
        }

        protected void ShowUnresolvedPath(FrameworkElement controlElement)
        {
            // In WPF, NaN means automatic height, which restores the element's natural size.
            controlElement.Height = double.NaN;
        }

        public virtual string PageID
        {
            get
            {
                // Default page id; subclasses override it for their own pages.
                return "com.ibm.team.filesystem.ui.changesetexplorer.initial";
            }
        }

        #region Expand
        internal virtual List<ChangesetTreeItem> GetSelectedItems()
        {
            return new List<ChangesetTreeItem>(0);
        }

        internal virtual ChangesetTreeItem GetSelectedItem()
        {
            return null;
        }

        internal virtual void ExpandView(bool onlyToChangesets)
        {
        }

        /// <summary>
        /// Recursively turns on the Expand property on all the children of the given node
        /// </summary>
        /// <param name="item"></param>
        public void ExpandChildren(ChangesetTreeItem item, bool onlyToChangesets)
        {
            // With onlyToChangesets, recursion stops at any node that is not a group, related
            // group, component or change set. Change sets are therefore expanded, but a folder
            // beneath one stays collapsed.
            if(onlyToChangesets
                && !(item.Type == ChangesetTreeItemType.GROUP
                || item.Type == ChangesetTreeItemType.RELATED_GROUP
                || item.Type == ChangesetTreeItemType.COMPONENT
                || item.Type == ChangesetTreeItemType.CHANGESET))
            {
                return;
            }
            item.Expanded = true;
            for (int i = 0; i < item.Count; i++)
            {
                ChangesetTreeItem child = item[i];
                ExpandChildren(child, onlyToChangesets);
            }
        }
        #endregion

        /// <summary>
        /// Requires LoadResults to have run, because it reads from the stored provider.
        /// </summary>
        public String RepositoryURL
        {
            get
            {
                return rawDataProvider.RepositoryURL;
            }
        }

        protected void OnResolvePaths(object sender, RoutedEventArgs e)
        {
            try
            {
                ResolvePathDialog vDlg = new ResolvePathDialog(null, rawDataProvider.RepositoryURL);
                String contextID = null;
                bool? ok = WPFUtil.ShowModalDialog(vDlg);
                if (ok.Value)
                {
                    contextID = vDlg.GetSelectedItem();
                    if (contextID != null)
                    {
                        // Writes the chosen context into the current input configuration, and
                        // ShowChangeSets reloads the explorer with it.
                        var config = this.ChangeSetView.GetCurrentInputConfig();
                        config.ContextID = contextID;
                        config.ContextIDType = vDlg.GetSelectedItemType();
                        this.ChangeSetView.ShowChangeSets(config);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is traced and then reported to the user through the exception
                // handler.
                RTCTrace.Msg(Magic.TraceLevel.Warning, "Problem Resolving Paths with Changesets :" + ex.ToString());
                ExceptionHandler.HandleException(this, ChangeSetExplorerResources.ExploreChangeSets,
                                                    ChangeSetExplorerResources.ProblemRefreshChangeSets, ex);
            }
        }

        protected void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject clickedItem = e.OriginalSource as DependencyObject;
            // Walks up the visual tree from the clicked element to its TreeViewItem; reaching null
            // means the click was outside any item, so it is ignored.
            while ((clickedItem != null) && (clickedItem as TreeViewItem == null))
            {
                clickedItem = VisualTreeHelper.GetParent(clickedItem);
            }
            if (clickedItem == null)
            {
                return;
            }

            // Acts on the tree's current selection rather than the clicked element; only FILE
            // items open the compare editor.
            ChangesetTreeItem selectedItem = this.treeView.SelectedItem as ChangesetTreeItem;
            if (selectedItem != null && selectedItem.Type == ChangesetTreeItemType.FILE)
            {
                OpenInCompareEditorHandler handler = new OpenInCompareEditorHandler(this);
                handler.ExecuteCommandExplicitly(selectedItem);
            }
            // Marking the event handled stops it from bubbling up to enclosing TreeViewItems and
            // being processed again.
            e.Handled = true;
        }

        protected void OnMouseRightButtonDown(object sender, RoutedEventArgs e)
        {
            // Right-click selects the item under the pointer so that context menu commands act on
            // it.
            TreeViewItem parent = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (parent != null)
            {
                parent.IsSelected = true;
            }
        }
    }
}
