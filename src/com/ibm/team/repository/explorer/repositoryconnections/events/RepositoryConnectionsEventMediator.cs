using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;

namespace com.ibm.team.repository.explorer.repositoryconnections.events
{
    /// <summary>
    /// Process-wide hub of the repository connections tree of the shell folder: the tree raises
    /// its node expansions, clicks, keys, drags, context menus and closings here, and the source
    /// control and work item contributions subscribe, without holding references to each other.
    /// </summary>
    public sealed class RepositoryConnectionsEventMediator
    {
        private static RepositoryConnectionsEventMediator _instance;
        private static readonly object LockInstance = new object();

        private RepositoryConnectionsEventMediator()
        {
        }

        public static RepositoryConnectionsEventMediator DefaultInstance
        {
            get
            {
                lock (LockInstance)
                {
                    if (_instance == null)
                    {
                        _instance = new RepositoryConnectionsEventMediator();
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Contributors of the children of a project area node.
        /// </summary>
        public event PendingChildrenComputer.GetChildrenInBackground ProjectAreaWindowsRTCExpanded;

        /// <summary>
        /// The children all contributors give for the expanded node, sorted; an empty list when
        /// nobody contributes.
        /// </summary>
        public List<TreeItem> RaiseProjectAreaWindowsRTCExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            PendingChildrenComputer.GetChildrenInBackground handler = ProjectAreaWindowsRTCExpanded;
            if (handler != null)
            {
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(handler.GetInvocationList(), parent, monitor);
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            return new List<TreeItem>();
        }

        /// <summary>
        /// Contributors of the children of the My Workspaces node.
        /// </summary>
        public event PendingChildrenComputer.GetChildrenInBackground MyWorkspacesWindowsRTCExpanded;

        /// <summary>
        /// The children all contributors give for the expanded node, sorted; an empty list when
        /// nobody contributes.
        /// </summary>
        public List<TreeItem> RaiseMyWorkspacesWindowsRTCExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            PendingChildrenComputer.GetChildrenInBackground handler = MyWorkspacesWindowsRTCExpanded;
            if (handler != null)
            {
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(handler.GetInvocationList(), parent, monitor);
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            return new List<TreeItem>();
        }

        /// <summary>
        /// Contributors of the children of the sandboxes node.
        /// </summary>
        public event PendingChildrenComputer.GetChildrenInBackground SandboxRootWindowsRTCExpanded;

        /// <summary>
        /// The children all contributors give for the expanded node, sorted; an empty list when
        /// nobody contributes.
        /// </summary>
        public List<TreeItem> RaiseSandboxRootWindowsRTCExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            PendingChildrenComputer.GetChildrenInBackground handler = SandboxRootWindowsRTCExpanded;
            if (handler != null)
            {
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(handler.GetInvocationList(), parent, monitor);
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            return new List<TreeItem>();
        }

        /// <summary>
        /// Contributors of the children of the work item history node.
        /// </summary>
        public event PendingChildrenComputer.GetChildrenInBackground WorkItemHistoryWindowsRTCExpanded;

        /// <summary>
        /// The children all contributors give for the expanded node, sorted; an empty list when
        /// nobody contributes.
        /// </summary>
        public List<TreeItem> RaiseWorkItemHistoryWindowsRTCExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            PendingChildrenComputer.GetChildrenInBackground handler = WorkItemHistoryWindowsRTCExpanded;
            if (handler != null)
            {
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(handler.GetInvocationList(), parent, monitor);
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            return new List<TreeItem>();
        }

        /// <summary>
        /// Contributors of the children of any other node whose children are computed again.
        /// </summary>
        public event PendingChildrenComputer.GetChildrenInBackground WindowsRTCNodeExpanded;

        /// <summary>
        /// The children all contributors give for the expanded node, sorted; an empty list when
        /// nobody contributes.
        /// </summary>
        public List<TreeItem> RaiseWindowsRTCNodeExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            PendingChildrenComputer.GetChildrenInBackground handler = WindowsRTCNodeExpanded;
            if (handler != null)
            {
                List<TreeItem> childrenItems = PendingChildrenComputer.RaiseChildrenComputation(handler.GetInvocationList(), parent, monitor);
                childrenItems.Sort(new TreeItemComparator());
                return childrenItems;
            }
            return new List<TreeItem>();
        }

        public event ContextMenuEventHandler ContextMenuWindowsRTCOpening;

        public void RaiseContextMenuWindowsRTCOpeningEvent(object sender, ContextMenuEventArgs e)
        {
            ContextMenuEventHandler handler = ContextMenuWindowsRTCOpening;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event MouseButtonEventHandler WindowsRTCNodeDoubleClicked;

        public void RaiseWindowsRTCNodeDoubleClickedEvent(object sender, MouseButtonEventArgs e)
        {
            MouseButtonEventHandler handler = WindowsRTCNodeDoubleClicked;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event KeyEventHandler WindowsRTCNodeEnterKeyClicked;

        public void RaiseWindowsRTCNodeEnterKeyClickedEvent(object sender, KeyEventArgs e)
        {
            KeyEventHandler handler = WindowsRTCNodeEnterKeyClicked;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event KeyEventHandler WindowsRTCNodeDeleteKeyClicked;

        public void RaiseWindowsRTCNodeDeleteKeyClickedEvent(object sender, KeyEventArgs e)
        {
            KeyEventHandler handler = WindowsRTCNodeDeleteKeyClicked;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event MouseEventHandler OnDragTreeViewItem;

        public void RaiseOnDragTreeViewItemEvent(object sender, MouseEventArgs e)
        {
            MouseEventHandler handler = OnDragTreeViewItem;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Raised when the top-level nodes of the tree are loaded.
        /// </summary>
        public event EventHandler<TreeLoadedEventArgs> WindowsRTCConnectionsLoaded;

        public void RaiseWindowsRTCConnectionsLoaded(TreeLoadedEventArgs args)
        {
            EventHandler<TreeLoadedEventArgs> handler = WindowsRTCConnectionsLoaded;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raised when the tree closes, with its My Workspaces node as the sender.
        /// </summary>
        public event EventHandler MyWorkspacesWindowClosingEvent;

        public void RaiseMyWorkspacesWindowClosingEvent(TreeItem node)
        {
            EventHandler handler = MyWorkspacesWindowClosingEvent;
            if (handler != null)
            {
                handler(node, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised when the tree closes, with its sandboxes node as the sender.
        /// </summary>
        public event EventHandler MySandboxesWindowClosingEvent;

        public void RaiseMySandboxesWindowClosingEvent(TreeItem node)
        {
            EventHandler handler = MySandboxesWindowClosingEvent;
            if (handler != null)
            {
                handler(node, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised when the tree closes, with its work item history node as the sender.
        /// </summary>
        public event EventHandler WorkItemHistoryWindowClosingEvent;

        public void RaiseWorkItemHistoryWindowClosingEvent(TreeItem node)
        {
            EventHandler handler = WorkItemHistoryWindowClosingEvent;
            if (handler != null)
            {
                handler(node, EventArgs.Empty);
            }
        }
    }
}
