/*
 * Loads the children of a tree node in the background when the node is expanded. A node that still
 * needs its children has an UnresolvedChildrenPlaceholderItem as its first child. On expansion
 * that placeholder is swapped for a pending row, the other existing children are saved in
 * existingNodes, and an OperationRunner calls the computer's own ChildrenProviders plus those
 * attached to the placeholder. Progress is shown by rewriting the pending row's name through the
 * dispatcher. When the run ends, ComputationCompleted either restores a placeholder saying the run
 * was cancelled or failed, or replaces the children with the computed ones followed by the saved
 * ones and then applies the filter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui.usercontrols;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.util;
using System.Reflection;
using System.Windows;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.data
{
    public class PendingChildrenComputer
    {
        /// <summary>
        /// Row shown while children are computed. While it sits first, HasUnresolvedChildren is
        /// false, so expanding the node again starts no second run.
        /// </summary>
        public class PendingChildrenChangesetTreeItem : ChangesetTreeItem
        {
            public PendingChildrenChangesetTreeItem(ChangesetTreeItem parent) :base(FilesystemUILibraryResources.Pending, parent, ChangesetTreeItemType.UNRESOLVED, null)
            {
            }

            public event EventHandler CancelHandler;

            /// <summary>
            /// Raises CancelHandler with null event args; the handlers are attached by
            /// TreeNodeProgressViewer.Show.
            /// </summary>
            public void Cancel()
            {
                if (CancelHandler != null)
                {
                    CancelHandler(this, null);
                }
            }
        }

        public class TreeNodeProgressViewer : IProgressViewer
        {
            private readonly System.Windows.Threading.Dispatcher dispatcher;
            private readonly PendingChildrenChangesetTreeItem item;
            private double progressPercentage = 0.0;
            private bool updatePending = false;
            private readonly Object updateLock = new Object();

            public TreeNodeProgressViewer(System.Windows.Threading.Dispatcher dispatcher, PendingChildrenChangesetTreeItem item)
            {
                this.dispatcher = dispatcher;
                this.item = item;
            }

            /// <summary>
            /// Only the cancel handler is used: it is chained to the pending row, so calling Cancel
            /// on the row runs it. The blocking flag is ignored.
            /// </summary>
            public void Show(bool blocking, EventHandler cancelHandler)
            {
                if (cancelHandler != null)
                {
                    item.CancelHandler += cancelHandler;
                }
            }

            public void Start()
            {
            }

            /// <summary>
            /// Can be called from the worker thread. The lock guards the latest percentage and the
            /// pending flag, and at most one UpdateStatusMessage is queued at Background priority
            /// until it runs. Example: progress values 10, 20 and 30 arriving before the dispatcher
            /// gets to it queue one update, which shows 30.
            /// </summary>
            public void ProgressChanged(double progress, string task, string subTask)
            {
                lock (updateLock)
                {
                    this.progressPercentage = progress;
                    if (!this.updatePending)
                    {
                        dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
                        this.updatePending = true;
                    }
                }
            }

            /// <summary>
            /// Runs through the dispatcher. The percentage is truncated to an int, so 42.9 shows as
            /// 42, and clearing the flag lets the next ProgressChanged queue another update.
            /// </summary>
            private void UpdateStatusMessage()
            {
                lock (updateLock)
                {
                    item.Name = string.Format(FilesystemUILibraryResources.PendingWithPercentageLeft, (int)this.progressPercentage);
                    this.updatePending = false;
                }
            }

            public void Finish(bool cancelled)
            {
            }

            public void ShowUnhandledException(string exceptionMessage, Exception e)
            {
            }
        }

        //compute children of a given node, returns null when no children are provided
        public delegate List<ChangesetTreeItem> GetChildrenInBackground(ChangesetTreeItem parent, IProgressMonitor monitor);

        /// <summary>
        /// Providers run for every node expanded through this computer, ahead of any provider
        /// attached to that node's placeholder.
        /// </summary>
        public event GetChildrenInBackground ChildrenProviders;

        private readonly System.Windows.Threading.Dispatcher dispatcher;

        /// <summary>
        /// Called on the computed list after it has been added to the node; any exception from it
        /// is traced and swallowed.
        /// </summary>
        private Func<List<ChangesetTreeItem>, bool> ApplyFilter;

        /// <summary>
        /// The dispatcher is passed to each progress viewer so that changes to the pending row's
        /// name run on it.
        /// </summary>
        public PendingChildrenComputer(Func<List<ChangesetTreeItem>, bool> FilterMethod, System.Windows.Threading.Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            this.ApplyFilter = FilterMethod;
        }

        public static bool HasUnresolvedChildren(ChangesetTreeItem parent)
        {
            return getUnresolvedChildrenPlaceholderItem(parent) != null;
        }

        /// <summary>
        /// Only the first child is checked. An empty node, or one whose first child is any other
        /// item such as a pending row, gives null.
        /// </summary>
        public static UnresolvedChildrenPlaceholderItem getUnresolvedChildrenPlaceholderItem(ChangesetTreeItem parent)
        {
            return parent.Count == 0 ? null : parent[0] as UnresolvedChildrenPlaceholderItem;
        }

        /// <summary>
        /// Expects a routed event whose original source is a TreeViewItem with a ChangesetTreeItem
        /// header; other sources make a cast throw. Setting Handled stops further routing, so the
        /// same expansion is not handled again on the way up.
        /// </summary>
        public void OnNodeExpanded(object sender, System.Windows.RoutedEventArgs e)
        {
            ChangesetTreeItem parent = (ChangesetTreeItem)((TreeViewItem)e.OriginalSource).Header;

            if (parent != null)
            {
                StartPendingChildrenComputation(parent);
            }
            e.Handled = true;
        }

        //Stores all the existing children of the given node in a Dictionary, since these cannot be a part of task
        //Since we are removing this from the UI thread for computation
        private Dictionary<String, List<ChangesetTreeItem>> existingNodes = new Dictionary<string, List<ChangesetTreeItem>>();
        /// <summary>
        /// Does nothing unless the first child is an unresolved placeholder. The placeholder is
        /// kept in a local because its slot is overwritten before the background work reads its
        /// providers.
        /// </summary>
        public void StartPendingChildrenComputation(ChangesetTreeItem parent)
        {
            if (HasUnresolvedChildren(parent))
            {
                UnresolvedChildrenPlaceholderItem placeholder = getUnresolvedChildrenPlaceholderItem(parent);
                PendingChildrenChangesetTreeItem pendingItem = new PendingChildrenChangesetTreeItem(parent);

                //Replace placeholder with pending item
                parent[0] = pendingItem;

                // Saves the children after the pending row under the parent's ItemId so they can
                // be re-added after Clear. A Dictionary key cannot be null, so the expanded node
                // must be a component, baseline or change set with its id set.
                if (parent.Count > 0)
                {
                    existingNodes[parent.ItemId] = new List<ChangesetTreeItem>();
                    foreach (ChangesetTreeItem existingItem in parent.SubItems)
                    {
                        if (!(existingItem is PendingChildrenChangesetTreeItem))
                        {
                            existingNodes[parent.ItemId].Add(existingItem);
                        }
                    }
                }
                
                // The viewer ties progress and cancellation to the pending row;
                // ComputationCompleted receives the same parent when the run ends.
                OperationRunner<ChangesetTreeItem, List<ChangesetTreeItem>> runner =
                    new OperationRunner<ChangesetTreeItem, List<ChangesetTreeItem>>(new TreeNodeProgressViewer(dispatcher, pendingItem));

                runner.Run((p, m) => ComputeChildrenInBackground(p, m, placeholder), parent, ComputationCompleted);
            }
        }

        /// <summary>
        /// Global providers come first, then the placeholder's. With none at all, the monitor is
        /// finished and an empty list is returned, so the node keeps only its saved children.
        /// </summary>
        private List<ChangesetTreeItem> ComputeChildrenInBackground(ChangesetTreeItem parent, IProgressMonitor monitor,
            UnresolvedChildrenPlaceholderItem placeholder)
        {
            List<Delegate> allProviders = new List<Delegate>();

            if (ChildrenProviders != null)
            {
                allProviders.AddRange(ChildrenProviders.GetInvocationList());
            }

            if (placeholder != null)
            {
                placeholder.AddChildrenProviderDelegates(allProviders);
            }

            if (allProviders.Count > 0)
            {
                return PendingChildrenComputer.RaiseChildrenComputation(allProviders.ToArray(), parent, monitor);
            }
            else
            {
                ProgressMonitorUtil.Done(monitor);
                return new List<ChangesetTreeItem>();
            }
        }

        /// <summary>
        /// Computes the children for the given ChangesetTreeItem parent, by calling all the delegates provided. 
        /// If all delegates throw exception, the first exception is thrown.
        /// If any delegate computes and does not throw exception, its result is used.
        /// Exceptions of other delegates are logged, but ignored.
        /// </summary>
        /// <param name="delegates">The delegates to compute the children</param>
        /// <param name="parent">The parent ChangesetTreeItem for which the children are omputed</param>
        /// <param name="monitor">The progress monitor to use for the computation</param>
        public static List<ChangesetTreeItem> RaiseChildrenComputation(Delegate[] delegates, ChangesetTreeItem parent, IProgressMonitor monitor)
        {
            // Each provider gets a sub-monitor worth one unit of a total equal to the provider
            // count, so with four providers each fills a quarter.
            List<ChangesetTreeItem> allProvidersUnion = new List<ChangesetTreeItem>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.ComputingChildren, delegates.Length);
            Exception recentException = null;

            foreach (Delegate i in delegates)
            {
                try
                {
                    // DynamicInvoke needs each delegate to take a ChangesetTreeItem and an
                    // IProgressMonitor. A null result, or one that is not a
                    // List<ChangesetTreeItem>, adds nothing.
                    List<ChangesetTreeItem> result = i.DynamicInvoke(new object[2] { parent, new SubProgressMonitor(monitor, 1) }) as List<ChangesetTreeItem>;

                    if (result != null)
                    {
                        allProvidersUnion.AddRange(result);
                    }
                    // Cancellation is checked between providers, after each one that returned
                    // normally.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                catch (Exception e)
                {
                    if (e is TargetInvocationException)
                    {
                        // DynamicInvoke throws a TargetInvocationException if there is a problem.  The actual exception is wrapped.  We want the actual one. So,
                        // unwrap it
                        e = e.InnerException;
                    }

                    // A cancellation is rethrown and ends the loop, instead of being logged like
                    // other failures.
                    if (e is OperationCanceledException)
                    {
                        throw;
                    }

                    // Only the latest failure is kept; each new one overwrites the one before.
                    recentException = e;
                    RTCTrace.Msg(TraceLevel.Warning, "Exception thrown in ChildrenProviders: " + e);
                }
            }

            monitor.Done();

            // Failures surface only when nothing was gathered. Example: with three providers where
            // the first two throw and the third returns an empty list, the union is empty and the
            // second provider's exception is thrown. Had the third returned one item, that item
            // would be returned and both failures only traced.
            if (allProvidersUnion.Count == 0 && recentException != null)
            {
                throw recentException;
            }

            return allProvidersUnion;
        }

        /// <summary>
        /// On cancel or failure the pending row in slot 0 is replaced by a placeholder carrying a
        /// message. That new placeholder has no providers of its own, so a later expansion asks
        /// only the global providers. The saved entry in existingNodes stays until the next
        /// expansion overwrites it.
        /// </summary>
        private void ComputationCompleted(ChangesetTreeItem parent, List<ChangesetTreeItem> result, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                UnresolvedChildrenPlaceholderItem placeholder = new UnresolvedChildrenPlaceholderItem(parent, FilesystemUILibraryResources.OperationCanceled);
                parent[0] = placeholder;
            }
            else if (exception != null)
            {
                UnresolvedChildrenPlaceholderItem placeholder = new UnresolvedChildrenPlaceholderItem(parent, FilesystemUILibraryResources.ProblemFetchingChildren);
                parent[0] = placeholder;
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Problem while fetching children of {0}: {1}",
                                                    parent.Name, exception));
            }
            else
            {
                // Clear also drops the pending row; computed children come first, then the saved
                // ones.
                parent.Clear();
                foreach (ChangesetTreeItem rowData in result)
                {
                    parent.Add(rowData);
                }

                //Add existing nodes that were not part of computation to the tree node
                if (existingNodes.ContainsKey(parent.ItemId))
                {
                    foreach (ChangesetTreeItem existingItem in existingNodes[parent.ItemId])
                    {
                        parent.Add(existingItem);
                    }
                    // The entry is removed so the dictionary does not keep nodes from finished
                    // runs.
                    existingNodes[parent.ItemId].Clear();
                    existingNodes.Remove(parent.ItemId);
                }

                // The filter sees only the computed list, not the saved children added after it.
                try
                {
                    //Apply the filter on the result, ignoring any exceptions
                    if (ApplyFilter != null && result != null)
                    {
                        ApplyFilter(result);
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Exception(e);
                }
            }
        }
    }

}
