/*
 * Acts as one shared hub where tree, dashboard and input code raise UI events and other code
 * subscribes to them, so publishers and listeners never reference each other. Every event keeps
 * its handlers in a private delegate field, and its add and remove accessors update that field
 * with a lock-free compare-and-swap loop. The expansion events pass all subscribers to
 * PendingChildrenComputer and return the child items sorted. The dashboard event hands its
 * subscribers to the caller's ExpanderChildrenComputer. The loaded and domain events call each
 * handler in isolation, logging and skipping any that throw, and the rest forward the caller's
 * sender and arguments directly; callers reach all of it through DefaultInstance, which builds the
 * single object on first use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.events
{
    /// <summary>
    /// Holds only instance fields for handlers, but the one instance sits in a static field that
    /// this class never clears, so each subscribed handler and its target object stay reachable
    /// until the subscriber removes it.
    /// </summary>
    public class ProcessUIEventMediator
    {
        /// <summary>
        /// Private so that DefaultInstance is the only way to get an object; no other code can
        /// create a second mediator with its own separate, unconnected handler lists.
        /// </summary>
        private ProcessUIEventMediator()
        {

        }

        /// <summary>
        /// Starts null so nothing is built until the first DefaultInstance call; after that it
        /// holds the same object and is never reset here.
        /// </summary>
        private static ProcessUIEventMediator instance = null;
        /// <summary>
        /// Dedicated private lock object for the creation check, so no outside code can lock on it
        /// and hold up DefaultInstance.
        /// </summary>
        private static object lockInstance = new object();

        public static ProcessUIEventMediator DefaultInstance
        {
            get
            {
                // The lock turns the null test and the creation into one step, so two threads
                // asking at once cannot each build a mediator and end up subscribing to different
                // objects.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ProcessUIEventMediator();
                    }
                }

                // Returned outside the lock; once assigned, the field is not changed again, so
                // every caller after the first gets the same object.
                return instance;
            }
        }

        /// <summary>
        /// Null means no subscribers; Combine and Remove never alter a delegate in place but build
        /// a new one, which the accessors then store here.
        /// </summary>
        PendingChildrenComputer.GetChildrenInBackground m_ProjectAreaNodeExpanded;

        public event PendingChildrenComputer.GetChildrenInBackground ProjectAreaNodeExpanded
        {
            add
            {
                // Lock-free add: read the current list, build a combined delegate, and store it
                // only if the field still holds what was read. Example: thread A reads null and
                // builds a delegate with only its own handler, while thread B stores its handler
                // first; A's CompareExchange then returns B's delegate instead of null, so A
                // loops, combines onto B's delegate and stores both handlers.
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_ProjectAreaNodeExpanded;
                // The value this attempt is based on; the swap succeeds only while the field still
                // equals it.
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    // Combine with a null first argument returns value itself, so the first
                    // subscription needs no special case.
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Combine(assumed, value);
                    // CompareExchange returns whatever was in the field; when that equals assumed,
                    // the new delegate was stored and the loop ends, otherwise the returned value
                    // seeds the next try.
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_ProjectAreaNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                // Same retry loop for removal. Delegate.Remove drops the last matching occurrence
                // of the handler, returns the list unchanged if the handler was never added, and
                // yields null once the last handler is gone, which the raise method treats as no
                // subscribers.
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_ProjectAreaNodeExpanded;
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_ProjectAreaNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Hands the parent node, the progress monitor and every subscriber to
        /// PendingChildrenComputer. It then sorts the list that comes back with TreeItemComparator,
        /// so callers get children in comparator order rather than in the order they were computed.
        /// </summary>
        public List<TreeItem> RaiseProjectAreaNodeExpandedEvent(TreeItem parent, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            if (m_ProjectAreaNodeExpanded != null)
            {
                // GetInvocationList yields one entry per subscription, in subscription order. Each
                // handler can then be run on its own, whereas invoking the multicast delegate
                // would keep only the last handler's return value.
                Delegate[] invocationList = m_ProjectAreaNodeExpanded.GetInvocationList();
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(invocationList, parent, monitor);
                // Sorts in place, so the returned object is the list RaiseChildrenComputation
                // produced, reordered.
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            // With no subscribers the caller gets a fresh empty list, never null, so it can
            // iterate or add to the result without a null check.
            return new List<TreeItem>();   
        }

        /// <summary>
        /// Handler list for team artifact node expansion, kept apart from the project area list so
        /// each node type reaches only its own subscribers.
        /// </summary>
        PendingChildrenComputer.GetChildrenInBackground m_TeamArtifactNodeExpanded;

        public event PendingChildrenComputer.GetChildrenInBackground TeamArtifactNodeExpanded
        {
            add
            {
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_TeamArtifactNodeExpanded;
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamArtifactNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_TeamArtifactNodeExpanded;
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamArtifactNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Team artifact children are computed and sorted exactly as for project areas; only the
        /// handler list differs.
        /// </summary>
        public List<TreeItem> RaiseTeamArtifactNodeExpandedEvent(TreeItem parent, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            if (m_TeamArtifactNodeExpanded != null)
            {
                Delegate[] invocationList = m_TeamArtifactNodeExpanded.GetInvocationList();
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(invocationList, parent, monitor);
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            return new List<TreeItem>();  
        }

        /// <summary>
        /// Plain EventHandler, unlike the neighbouring expansion events: handlers return nothing,
        /// so raising it produces no child list.
        /// </summary>
        EventHandler m_MyTeamAreasNodeExpanded;

        public event EventHandler MyTeamAreasNodeExpanded
        {
            add
            {
                EventHandler oldHandler = m_MyTeamAreasNodeExpanded;
                EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_MyTeamAreasNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                EventHandler oldHandler = m_MyTeamAreasNodeExpanded;
                EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_MyTeamAreasNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Invokes the combined delegate directly, so handlers run in subscription order on the
        /// calling thread, and an exception from one skips the rest and reaches the caller.
        /// </summary>
        public void RaiseMyTeamAreasNodeExpandedEvent(object sender, EventArgs e)
        {
            if (m_MyTeamAreasNodeExpanded != null)
            {
                m_MyTeamAreasNodeExpanded(sender, e);
            }
        }

        /// <summary>
        /// Handler list for workspace node expansion; each handler returns child items for the
        /// given parent.
        /// </summary>
        PendingChildrenComputer.GetChildrenInBackground m_MyWorkspacesNodeExpanded;

        public event PendingChildrenComputer.GetChildrenInBackground MyWorkspacesNodeExpanded
        {
            add
            {
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_MyWorkspacesNodeExpanded;
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_MyWorkspacesNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_MyWorkspacesNodeExpanded;
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_MyWorkspacesNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Workspace children come back sorted by TreeItemComparator, or as a new empty list when
        /// nobody has subscribed.
        /// </summary>
        public List<TreeItem> RaiseMyWorkspacesNodeExpandedEvent(TreeItem parent, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            if (m_MyWorkspacesNodeExpanded != null)
            {
                Delegate[] invocationList = m_MyWorkspacesNodeExpanded.GetInvocationList();
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(invocationList, parent, monitor);
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            return new List<TreeItem>();   
        }

        /// <summary>
        /// Handler list for sandbox root expansion, separate from the workspace list even though
        /// both use the same delegate type.
        /// </summary>
        PendingChildrenComputer.GetChildrenInBackground m_SandboxRootExpanded;

        public event PendingChildrenComputer.GetChildrenInBackground SandboxRootExpanded
        {
            add
            {
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_SandboxRootExpanded;
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_SandboxRootExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_SandboxRootExpanded;
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_SandboxRootExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Same collect-and-sort flow as the other expansion raisers, applied to the sandbox root's
        /// handlers.
        /// </summary>
        public List<TreeItem> RaiseSandboxRootExpandedEvent(TreeItem parent, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            if (m_SandboxRootExpanded != null)
            {
                Delegate[] invocationList = m_SandboxRootExpanded.GetInvocationList();
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(invocationList, parent, monitor);
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            return new List<TreeItem>();   
        }

        /// <summary>
        /// Backs ContextMenuOpening; the add and remove accessors below keep it in step with the
        /// other events' lock-free updates.
        /// </summary>
        ContextMenuEventHandler m_ContextMenuOpeningEvent;

        public event ContextMenuEventHandler ContextMenuOpening
        {
            add
            {
                ContextMenuEventHandler oldHandler = m_ContextMenuOpeningEvent;
                ContextMenuEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    ContextMenuEventHandler newHandler = (ContextMenuEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_ContextMenuOpeningEvent, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                ContextMenuEventHandler oldHandler = m_ContextMenuOpeningEvent;
                ContextMenuEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    ContextMenuEventHandler newHandler = (ContextMenuEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_ContextMenuOpeningEvent, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Passes the caller's WPF ContextMenuEventArgs object itself to each handler, so a handler
        /// that sets Handled changes the caller's routed event too.
        /// </summary>
        public void RaiseContextMenuOpeningEvent(object sender, ContextMenuEventArgs e)
        {
            if (m_ContextMenuOpeningEvent != null)
            {
                m_ContextMenuOpeningEvent(sender, e);
            }
        }

        /// <summary>
        /// The field name differs from the event it backs, TeamArtifactsNodeDoubleClicked; both
        /// refer to this one handler list.
        /// </summary>
        MouseButtonEventHandler m_DoubleClickedEvent;

        public event MouseButtonEventHandler TeamArtifactsNodeDoubleClicked
        {
            add
            {
                MouseButtonEventHandler oldHandler = m_DoubleClickedEvent;
                MouseButtonEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    MouseButtonEventHandler newHandler = (MouseButtonEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_DoubleClickedEvent, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                MouseButtonEventHandler oldHandler = m_DoubleClickedEvent;
                MouseButtonEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    MouseButtonEventHandler newHandler = (MouseButtonEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_DoubleClickedEvent, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Raises TeamArtifactsNodeDoubleClicked. All handlers share one MouseButtonEventArgs, so a
        /// Handled flag set by an early handler is seen by later handlers and by the caller.
        /// </summary>
        public void RaiseDoubleClickedEvent(object sender, MouseButtonEventArgs e)
        {
            if (m_DoubleClickedEvent != null)
            {
                m_DoubleClickedEvent(sender, e);
            }
        }

        /// <summary>
        /// Backs TeamArtifactsNodeEnterKeyClicked; the delete-key event keeps a separate list, so
        /// subscribing to one never delivers the other.
        /// </summary>
        KeyEventHandler m_EnterKeyClickedEvent;

        public event KeyEventHandler TeamArtifactsNodeEnterKeyClicked
        {
            add
            {
                KeyEventHandler oldHandler = m_EnterKeyClickedEvent;
                KeyEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    KeyEventHandler newHandler = (KeyEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_EnterKeyClickedEvent, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                KeyEventHandler oldHandler = m_EnterKeyClickedEvent;
                KeyEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    KeyEventHandler newHandler = (KeyEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_EnterKeyClickedEvent, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// The key in e is not checked here; whatever KeyEventArgs the caller passes reaches the
        /// Enter handlers unchanged.
        /// </summary>
        public void RaiseEnterKeyClickedEvent(object sender, KeyEventArgs e)
        {
            if (m_EnterKeyClickedEvent != null)
            {
                m_EnterKeyClickedEvent(sender, e);
            }
        }

        /// <summary>
        /// Separate list for TeamArtifactsNodeDeleteKeyClicked, updated by the same
        /// compare-and-swap loop.
        /// </summary>
        KeyEventHandler m_DeleteKeyClickedEvent;

        public event KeyEventHandler TeamArtifactsNodeDeleteKeyClicked
        {
            add
            {
                KeyEventHandler oldHandler = m_DeleteKeyClickedEvent;
                KeyEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    KeyEventHandler newHandler = (KeyEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_DeleteKeyClickedEvent, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                KeyEventHandler oldHandler = m_DeleteKeyClickedEvent;
                KeyEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    KeyEventHandler newHandler = (KeyEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_DeleteKeyClickedEvent, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Like the Enter variant, forwards e without inspecting the key, but only to the
        /// delete-key handlers.
        /// </summary>
        public void RaiseDeleteKeyClickedEvent(object sender, KeyEventArgs e)
        {
            if (m_DeleteKeyClickedEvent != null)
            {
                m_DeleteKeyClickedEvent(sender, e);
            }
        }

        /// <summary>
        /// Work item history children use the same background child computation delegate as the
        /// tree nodes above.
        /// </summary>
        PendingChildrenComputer.GetChildrenInBackground m_WorkItemHistoryNodeExpanded;

        public event PendingChildrenComputer.GetChildrenInBackground WorkItemHistoryNodeExpanded
        {
            add
            {
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_WorkItemHistoryNodeExpanded;
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_WorkItemHistoryNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                PendingChildrenComputer.GetChildrenInBackground oldHandler = m_WorkItemHistoryNodeExpanded;
                PendingChildrenComputer.GetChildrenInBackground assumed;
                do
                {
                    assumed = oldHandler;
                    PendingChildrenComputer.GetChildrenInBackground newHandler = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_WorkItemHistoryNodeExpanded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// The fully qualified return type is the same List&lt;TreeItem&gt; the other expansion
        /// raisers return. Results are sorted by TreeItemComparator, and an empty list comes back
        /// when no handler is registered.
        /// </summary>
        public System.Collections.Generic.List<com.ibm.team.foundation.ui.TreeItem> RaiseWorkItemHistoryNodeExpanded(TreeItem parent, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            if (m_WorkItemHistoryNodeExpanded != null)
            {
                Delegate[] invocationList = m_WorkItemHistoryNodeExpanded.GetInvocationList();
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(invocationList, parent, monitor);
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            return new List<TreeItem>();
        }

        // drag-drop event
        MouseEventHandler m_OnDragTreeViewItem;

        /// <summary>
        /// Drag event whose handlers receive the tree view item's MouseEventArgs as given by the
        /// caller.
        /// </summary>
        public event MouseEventHandler OnDragTreeViewItem
        {
            add
            {
                MouseEventHandler oldHandler = m_OnDragTreeViewItem;
                MouseEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    MouseEventHandler newHandler = (MouseEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_OnDragTreeViewItem, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                MouseEventHandler oldHandler = m_OnDragTreeViewItem;
                MouseEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    MouseEventHandler newHandler = (MouseEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_OnDragTreeViewItem, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Handlers run synchronously, so the caller does not continue its mouse handling until
        /// every handler has returned.
        /// </summary>
        public void RaiseOnDragTreeViewItemEvent(object sender, MouseEventArgs e)
        {
            if (m_OnDragTreeViewItem != null)
            {
                m_OnDragTreeViewItem(sender, e);
            }
        }

        /// <summary>
        /// Raised only through the isolating loop in RaiseTeamArtifactsLoaded, never by calling the
        /// delegate directly.
        /// </summary>
        EventHandler<TreeLoadedEventArgs> m_TeamArtifactsLoaded;
        public event EventHandler<TreeLoadedEventArgs> TeamArtifactsLoaded
        {
            add
            {
                EventHandler<TreeLoadedEventArgs> oldHandler = m_TeamArtifactsLoaded;
                EventHandler<TreeLoadedEventArgs> assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler<TreeLoadedEventArgs> newHandler = (EventHandler<TreeLoadedEventArgs>)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamArtifactsLoaded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                EventHandler<TreeLoadedEventArgs> oldHandler = m_TeamArtifactsLoaded;
                EventHandler<TreeLoadedEventArgs> assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler<TreeLoadedEventArgs> newHandler = (EventHandler<TreeLoadedEventArgs>)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamArtifactsLoaded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Runs each subscriber separately, wrapped in info-level trace messages that show when the
        /// raise began and ended.
        /// </summary>
        public void RaiseTeamArtifactsLoaded(TreeLoadedEventArgs args)
        {
            // Logged before the null check, so the trace records the raise even when nobody is
            // subscribed.
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsLoaded: Raising TAN Loaded");
            if (m_TeamArtifactsLoaded != null)
            {
                Delegate[] delegates = m_TeamArtifactsLoaded.GetInvocationList();

                // One handler per iteration, each with its own try block, so a handler that throws
                // does not stop the ones after it.
                foreach (var singleInvoke in delegates)
                {
                    try
                    {
                        // DynamicInvoke is late-bound and sends the mediator itself as sender, not
                        // whatever caused the load. A handler's exception arrives wrapped in
                        // TargetInvocationException, whose ToString below still includes the inner
                        // exception.
                        singleInvoke.DynamicInvoke(new object[] { this, args } );
                    }
                    catch (System.Exception e)
                    {
                        // The failing handler stays subscribed and will be called again on the
                        // next raise; only a warning is recorded.
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessUIEventMediator::RaiseTeamArtifactsLoaded: Error responding to TAN Loaded : " + e.ToString());
                    }
                }
            }
            // Reached even when every handler threw, because each failure is caught inside the
            // loop.
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsLoaded: Completed TAN Loaded");
        }

        /// <summary>
        /// Handlers for the domain-added notification, raised with the same per-handler isolation
        /// as the loaded event.
        /// </summary>
        EventHandler<TeamArtifactsDomainChangeArgs> m_TeamArtifactsDomainAdded;
        public event EventHandler<TeamArtifactsDomainChangeArgs> TeamArtifactsDomainAdded
        {
            add
            {
                EventHandler<TeamArtifactsDomainChangeArgs> oldHandler = m_TeamArtifactsDomainAdded;
                EventHandler<TeamArtifactsDomainChangeArgs> assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler<TeamArtifactsDomainChangeArgs> newHandler = (EventHandler<TeamArtifactsDomainChangeArgs>)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamArtifactsDomainAdded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                EventHandler<TeamArtifactsDomainChangeArgs> oldHandler = m_TeamArtifactsDomainAdded;
                EventHandler<TeamArtifactsDomainChangeArgs> assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler<TeamArtifactsDomainChangeArgs> newHandler = (EventHandler<TeamArtifactsDomainChangeArgs>)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamArtifactsDomainAdded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Each handler gets this mediator as sender and the caller's args. Handler failures are
        /// traced as warnings instead of propagating, so the caller cannot tell from here that a
        /// subscriber failed.
        /// </summary>
        public void RaiseTeamArtifactsDomainAdded(TeamArtifactsDomainChangeArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsDomainAdded: Raising TAN domain added");
            if (m_TeamArtifactsDomainAdded != null)
            {
                Delegate[] delegates = m_TeamArtifactsDomainAdded.GetInvocationList();

                foreach (var singleInvoke in delegates)
                {
                    try
                    {
                        // The object array must match the handler's (sender, args) parameters;
                        // DynamicInvoke checks the count and types at run time rather than at
                        // compile time.
                        singleInvoke.DynamicInvoke(new object[] {this, args } );
                    }
                    catch (System.Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessUIEventMediator::RaiseTeamArtifactsDomainAdded: Error responding to TAN domain added : " + e.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsDomainAdded: Completed TAN domain added");
        }

        /// <summary>
        /// Separate handler list for domain removal; subscribing to the added event does not
        /// deliver removals.
        /// </summary>
        EventHandler<TeamArtifactsDomainChangeArgs> m_TeamArtifactsDomainRemoved;
        public event EventHandler<TeamArtifactsDomainChangeArgs> TeamArtifactsDomainRemoved
        {
            add
            {
                EventHandler<TeamArtifactsDomainChangeArgs> oldHandler = m_TeamArtifactsDomainRemoved;
                EventHandler<TeamArtifactsDomainChangeArgs> assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler<TeamArtifactsDomainChangeArgs> newHandler = (EventHandler<TeamArtifactsDomainChangeArgs>)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamArtifactsDomainRemoved, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                EventHandler<TeamArtifactsDomainChangeArgs> oldHandler = m_TeamArtifactsDomainRemoved;
                EventHandler<TeamArtifactsDomainChangeArgs> assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler<TeamArtifactsDomainChangeArgs> newHandler = (EventHandler<TeamArtifactsDomainChangeArgs>)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamArtifactsDomainRemoved, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Mirrors RaiseTeamArtifactsDomainAdded for removals: the invocation list is copied first,
        /// so handlers added or removed during the loop do not change who is called this time.
        /// </summary>
        public void RaiseTeamArtifactsDomainRemoved(TeamArtifactsDomainChangeArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsDomainRemoved: Raising TAN Domain removed");
            if (m_TeamArtifactsDomainRemoved != null)
            {
                Delegate[] delegates = m_TeamArtifactsDomainRemoved.GetInvocationList();

                foreach (var singleInvoke in delegates)
                {
                    try
                    {
                        // Sender is this mediator, so a handler needing the removed domain must
                        // read it from args.
                        singleInvoke.DynamicInvoke(new object[] { this, args });
                    }
                    catch (System.Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessUIEventMediator::RaiseTeamArtifactsDomainRemoved: Error responding to TAN domain removed : " + e.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsDomainRemoved: Completed TAN domain removed");
        }

        /// <summary>
        /// Dashboard contributions use ExpanderChildrenComputer's delegate type rather than the
        /// tree's child computation delegate.
        /// </summary>
        ExpanderChildrenComputer.GetContributedSections m_TeamDashboardLoaded;

        public event ExpanderChildrenComputer.GetContributedSections TeamDashboardLoaded
        {
            add
            {
                ExpanderChildrenComputer.GetContributedSections oldHandler = m_TeamDashboardLoaded;
                ExpanderChildrenComputer.GetContributedSections assumed;
                do
                {
                    assumed = oldHandler;
                    ExpanderChildrenComputer.GetContributedSections newHandler = (ExpanderChildrenComputer.GetContributedSections)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamDashboardLoaded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                ExpanderChildrenComputer.GetContributedSections oldHandler = m_TeamDashboardLoaded;
                ExpanderChildrenComputer.GetContributedSections assumed;
                do
                {
                    assumed = oldHandler;
                    ExpanderChildrenComputer.GetContributedSections newHandler = (ExpanderChildrenComputer.GetContributedSections)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_TeamDashboardLoaded, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Unlike the tree expansion raisers, this passes the handler list to the caller-supplied
        /// sectionProvider and returns its result unsorted. sectionProvider is used only when at
        /// least one handler exists; otherwise a new empty list is returned and the provider is
        /// ignored.
        /// </summary>
        public List<AbstractExpanderItem> RaiseTeamDashboardLoadedEvent(ExpanderChildrenComputer sectionProvider, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            if (m_TeamDashboardLoaded != null)
            {
                Delegate[] invocationList = m_TeamDashboardLoaded.GetInvocationList();
                return sectionProvider.PopulateContributedSections(invocationList, monitor);
            }
            return new List<AbstractExpanderItem>();
        }

        /// <summary>
        /// Handlers receive the tree to act on as sender rather than in the event arguments.
        /// </summary>
        EventHandler m_CollapseAllNodes;

        public event EventHandler CollapseAllNodes
        {
            add
            {
                EventHandler oldHandler = m_CollapseAllNodes;
                EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_CollapseAllNodes, newHandler, assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                EventHandler oldHandler = m_CollapseAllNodes;
                EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref m_CollapseAllNodes, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// The TreeView is passed as sender, so handlers find the target tree by casting sender;
        /// the EventArgs carries nothing further.
        /// </summary>
        public void RaiseCollapseAllNodesEvent(TreeView tree, EventArgs e)
        {
            if (m_CollapseAllNodes != null)
            {
                m_CollapseAllNodes(tree, e);
            }
        }
    }
}
