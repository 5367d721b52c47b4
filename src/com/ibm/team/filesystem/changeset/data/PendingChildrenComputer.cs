/*
 * Loads a tree node's children on demand. A node whose only child is an
 * UnresolvedChildrenPlaceholderItem counts as not yet loaded. When such a node is expanded, the
 * placeholder is swapped for a pending item, and the ChildrenProviders subscribers plus any
 * providers the placeholder adds run in the background through an OperationRunner. Progress is
 * shown by renaming the pending item through the dispatcher. On completion the parent's children
 * are replaced by the results, or the pending item is replaced by a placeholder that shows a
 * cancellation or error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.filesystem.changeset.data
{
    public class PendingChildrenComputer
    {
        /// <summary>
        /// RaiseChildrenComputation calls every provider through DynamicInvoke with exactly these
        /// two arguments. Any delegate it receives, including one added by a placeholder, must
        /// accept them.
        /// </summary>
        public delegate List<ChangesetTreeItem> GetChildrenInBackground(
            ChangesetTreeItem parent, IProgressMonitor monitor);
        
        private readonly Dispatcher dispatcher;

        public event GetChildrenInBackground ChildrenProviders;

        /// <summary>
        /// Optional post-processing, run on the result list after the children have been added. Its
        /// bool result is ignored, and any exception it throws is only traced.
        /// </summary>
        private Func<List<ChangesetTreeItem>, bool> ApplyFilter;

        public PendingChildrenComputer(Func<List<ChangesetTreeItem>, bool> FilterMethod, 
            Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            this.ApplyFilter = FilterMethod;
        }

       
        public static bool HasUnresolvedChildren(ChangesetTreeItem parent)
        {
            return getUnresolvedChildrenPlaceholderItem(parent) != null;
        }

        /*
         * Returns the placeholder item (if parent has no children, 
         * yet may have children provider) or null if it has none.
         */
        public static UnresolvedChildrenPlaceholderItem getUnresolvedChildrenPlaceholderItem(
            ChangesetTreeItem parent)
        {
            // Requires exactly one child, and that child must be a placeholder. A node with no
            // children, or with the pending item in slot 0, gives null, so expanding a node that
            // is already being computed starts nothing.
            if (parent.Count == 1)
                return parent[0] as UnresolvedChildrenPlaceholderItem;
            else
                return null;
        }

        

        /// <summary>
        /// Expects the event to come from a TreeViewItem whose Header is a ChangesetTreeItem; any
        /// other source makes a cast throw. Marking the event handled stops later handlers on the
        /// bubbling route from seeing this expansion.
        /// </summary>
        public void OnNodeExpanded(object sender, RoutedEventArgs e)
        {
            var item = (TreeViewItem)e.OriginalSource;
            var childComputer = (ChangesetTreeItem)item.Header;
            if (childComputer != null)
            {
                StartPendingChildrenComputation(childComputer);
            }
            e.Handled = true;
        }

        public void StartPendingChildrenComputation(ChangesetTreeItem parent)
        {
            if (HasUnresolvedChildren(parent))
            {
                // The placeholder is captured before slot 0 is overwritten, so the background work
                // can still give it the provider list.
                var placeholderItem = getUnresolvedChildrenPlaceholderItem(parent);
                var pendingChildrenChangesetTreeItem = new PendingChildrenChangesetTreeItem(parent);

                // We cannot insert the item anywhere somewhere else
                // because taking the position 0 which is required
                // by the ObservableCollection.
                parent[0] = pendingChildrenChangesetTreeItem;

                // The viewer queues progress updates on the dispatcher and shows them by renaming
                // the pending item.
                var progressViewer = new TreeNodeProgressViewer(dispatcher, pendingChildrenChangesetTreeItem);
                var sigma = new OperationRunner<ChangesetTreeItem, List<ChangesetTreeItem>>(progressViewer);

                sigma.Run(new OperationRunner<ChangesetTreeItem,List<ChangesetTreeItem>>.RunWithProgress(
                                    (p, m) => ComputeChildrenInBackground(p, m, placeholderItem)),
                                    parent,
                                    new OperationRunner<ChangesetTreeItem, List<ChangesetTreeItem>>.RunCompleted(ComputationCompleted));
             }
        }

        private List<ChangesetTreeItem> ComputeChildrenInBackground(ChangesetTreeItem parent, IProgressMonitor monitor,
            UnresolvedChildrenPlaceholderItem childProviderPlaceholderItem)
        {
            // Gathers the event's subscribers first, then passes the list to the placeholder
            // before counting it.
            var delegates = new List<Delegate>();
            if (ChildrenProviders != null)
            {
                delegates.AddRange(ChildrenProviders.GetInvocationList());
            }
            
            if (childProviderPlaceholderItem != null)
            {
                childProviderPlaceholderItem.AddChildrenProviderDelegates(delegates);
            }

            if (delegates.Count > 0)
            {
                return RaiseChildrenComputation(delegates.ToArray(), parent, monitor);
            }

            // When there are no providers, the monitor is finished and an empty list is returned.
            // Completion then clears the parent, so the pending item disappears and the node shows
            // no children.
            ProgressMonitorUtil.Done(monitor);
            return new List<ChangesetTreeItem>();
        }

        /*
         * Warning: This method is also used by UnresolvedChildrenPlaceholderItem.
         * Do not use any fields/properties of this class.
         */
        public static List<ChangesetTreeItem> RaiseChildrenComputation(Delegate[] delegates, 
            ChangesetTreeItem parent, IProgressMonitor monitor)
        {
            var newItems = new List<ChangesetTreeItem>();
            // The total work equals the number of providers, and each provider gets a one-unit
            // SubProgressMonitor. Example: with four providers, each finished provider advances
            // progress by a quarter.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ComputingChildren, delegates.Length);
            Exception firstException = null;
            foreach (Delegate d in delegates)
            {
                try
                {
                    List<ChangesetTreeItem> result =
                        d.DynamicInvoke(new object[] { parent, new SubProgressMonitor(monitor, 1) }) as List<ChangesetTreeItem>;
                    if (result != null)
                    {
                        newItems.AddRange(result);
                    }
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                catch (Exception exception)
                {
                    // DynamicInvoke wraps a provider's exception in TargetInvocationException, so
                    // the inner exception is unwrapped before it is checked and traced.
                    // Cancellation is rethrown and ends the loop. Any other failure is traced and
                    // the loop moves on to the next provider.
                    if (exception is TargetInvocationException)
                        exception = exception.InnerException;
                    if (exception is OperationCanceledException)
                        throw;
                    firstException = exception;
                    RTCTrace.Msg(TraceLevel.Warning, "Exception thrown in ChildrenProviders: " + exception);
                }
            }
            monitor.Done();

            // A failure surfaces only when no provider produced any items. The exception thrown is
            // the last one caught, because each failure overwrites the previous one. Example: if A
            // returns two items and B throws, the two items are returned and B's error is only
            // traced.
            if (newItems.Count == 0 && firstException != null)
                throw firstException;

            return newItems;
        }

        /// <summary>
        /// isCanceled is checked before exception. In both failure branches only slot 0 is
        /// replaced, so the parent again holds exactly one placeholder and a later expansion starts
        /// a fresh computation.
        /// </summary>
        private void ComputationCompleted(ChangesetTreeItem parent, List<ChangesetTreeItem> result,
            bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                // Overwrite "pending item" with a simple "no children" item
                var childrenPlaceholderItem = new UnresolvedChildrenPlaceholderItem(
                    parent, ChangeSetExplorerResources.OperationCanceled);
                parent[0] = childrenPlaceholderItem;
            }
            else if (exception != null)
            {
                // Overwrite "pending item" with a simple "no children" item
                var childrenPlaceholderItem = new UnresolvedChildrenPlaceholderItem(
                    parent, ChangeSetExplorerResources.ProblemFetchingChildren);
                parent[0] = childrenPlaceholderItem;

                RTCTrace.Msg(TraceLevel.Warning,
                    String.Format("Problem while fetching children of {0}: {1}", parent.Name, exception));
            }
            else
            {
                // Clear removes the pending item before the results are added one by one. An empty
                // result leaves the node with no children and no placeholder, so expanding it
                // again starts no computation.
                parent.Clear();
                foreach (ChangesetTreeItem item in result)
                {
                    parent.Add(item);
                }

                try
                {
                    if (ApplyFilter != null && result != null)
                        ApplyFilter(result);
                }
                catch (Exception e)
                {
                    RTCTrace.Exception(e);
                }
            }
        }


        /// <summary>
        /// Shown while children load. Its UNRESOLVED type gives it a null default icon, and it has
        /// no handle. Cancel raises CancelHandler with null event args.
        /// </summary>
        public class PendingChildrenChangesetTreeItem : ChangesetTreeItem
        {
            public event EventHandler CancelHandler;

            public PendingChildrenChangesetTreeItem(ChangesetTreeItem parent)
                : base(ChangeSetExplorerResources.Pending, parent, ChangesetTreeItemType.UNRESOLVED, null)
            {
            }

            public void Cancel()
            {
                if (CancelHandler != null)
                    CancelHandler(this, null);
            }
        }

        public class TreeNodeProgressViewer : IProgressViewer
        {
            private readonly Dispatcher dispatcher;

            private readonly PendingChildrenChangesetTreeItem item;

            /// <summary>
            /// progressPercentage holds the newest value, and updatePending records that a UI
            /// update is already queued. Both are read and written only under updateLock, since
            /// ProgressChanged and UpdateStatusMessage may run on different threads.
            /// </summary>
            private double progressPercentage = 0;
            private bool updatePending = false;

            private readonly object updateLock = new object();

            public TreeNodeProgressViewer(
                Dispatcher dispatcher, PendingChildrenChangesetTreeItem item)
            {
                this.dispatcher = dispatcher;
                this.item = item;
            }

            /// <summary>
            /// Attaches a non-null cancel handler to the pending item, so calling Cancel on that
            /// item invokes it.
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
            /// Coalesces updates: at most one Background-priority dispatcher call is queued at a
            /// time, and it shows whatever value is newest when it runs. Example: reports of 10, 20
            /// and 35 that arrive before the dispatcher runs produce one rename showing 35.
            /// </summary>
            public void ProgressChanged(double progress, String task, String subTask)
            {
                lock (updateLock)
                {
                    progressPercentage = progress;
                    if (!updatePending)
                    {
                        dispatcher.BeginInvoke(
                            DispatcherPriority.Background,
                            new ThreadStart(UpdateStatusMessage));
                        updatePending = true;
                    }
                }
            }

            private void UpdateStatusMessage()
            {
                lock (updateLock)
                {
                    // The cast truncates, so 35.7 is shown as 35. Clearing updatePending inside
                    // the lock lets the next report queue a new update.
                    item.Name=String.Format(ChangeSetExplorerResources.PendingWithPercentageLeft, (int) progressPercentage);
                    updatePending = false;
                }
            }

            /// <summary>
            /// Does nothing here. The pending item is replaced in ComputationCompleted instead.
            /// </summary>
            public void Finish(bool cancelled)
            {
            }

            public void ShowUnhandledException(string exceptionMessage, Exception e)
            {
            }
        }
    }
}
