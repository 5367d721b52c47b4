using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.events {

    /// <summary>
    /// Implementation of an Event Mediator to allow for communication and control flow
    /// between the different pane's of the SandboxExplorer and other components.
    /// </summary>
    public class SandboxExplorerEventMediator {

        /// <summary>
        /// The constructor is private so that DefaultInstance is the only way to get a mediator,
        /// and every pane shares one set of event subscribers.
        /// </summary>
        private SandboxExplorerEventMediator() { }

        /// <summary>
        /// Return the SandboxExplorer singleton instance.
        /// </summary>
        public static SandboxExplorerEventMediator DefaultInstance {
            get {
                // The check and the creation both run under the lock, so two threads that ask at
                // the same time still get the same instance.
                lock (lockInstance) {
                    if (instance == null) {
                        instance = new SandboxExplorerEventMediator();
                    }
                }
                // Once it is created the instance is never replaced, so reading it outside the
                // lock returns the same object every time.
                return instance;
            }
        }

        #region Sandbox Explorer Node Expansion Event Handler

        /// <summary>
        /// Method used to raise node expansion events.
        /// </summary>
        /// <param name="parent">the tree item that was expanded</param>
        /// <param name="monitor">the progress monitor for the operation</param>
        /// <returns>the children of the tree item that was expanded, calculated in
        ///          the background</returns>
        public List<TreeItem> RaiseSandboxNodeExpandedEvent(TreeItem parent, IProgressMonitor monitor) {
            // Each subscriber is handed to PendingChildrenComputer separately, through the
            // invocation list, so that all of their children results are collected. Invoking the
            // delegate directly would keep only the last handler's return value.
            if (this.SandboxExplorerNodeExpanded != null) {
                return PendingChildrenComputer.RaiseChildrenComputation(this.SandboxExplorerNodeExpanded.GetInvocationList(), parent, monitor);
            }
            // With no subscribers, the caller gets an empty list rather than null, so expanding a
            // node simply shows no children.
            return new List<TreeItem>();
        }

        /// <summary>
        /// Node expansion event handler
        /// </summary>
        public event PendingChildrenComputer.GetChildrenInBackground SandboxExplorerNodeExpanded;

        #endregion

        #region Explore Sandbox Event Handlers

        /// <summary>
        /// Event handler for sandbox exploration
        /// </summary>
        public event EventHandler<SandboxEventArgs> UserInitiatedExplore;

        /// <summary>
        /// Method used to raise sandbox exploration events
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="sandbox">the sandbox to explore</param>
        public void OnUserInitiatedExplore(Object sender, string sandbox) {
            if (UserInitiatedExplore != null) {
                // Only a path string is passed in here, so it is wrapped in a new
                // SandboxWorkingCopy. Subscribers therefore never receive the caller's own object.
                UserInitiatedExplore(sender, new SandboxEventArgs(new common.SandboxWorkingCopy(sandbox)));
            }
        }

        /// <summary>
        /// Event handler for sandbox exploration
        /// </summary>
        public event EventHandler<SandboxOperationWithProgressEventArgs> ExploreSandbox;

        /// <summary>
        /// Method used to raise sandbox exploration events
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="sandbox">the sandbox to explore</param>
        /// <param name="monitor">the progress monitor for the operation</param>
        public void OnExploreSandbox(Object sender, common.SandboxWorkingCopy sandbox, IProgressMonitor monitor) {
            if (ExploreSandbox != null) {
                ExploreSandbox(sender, new SandboxOperationWithProgressEventArgs(sandbox, monitor));
            }
        }

        #endregion

        #region Expand/Collapse All Nodes Event Handlers


        /// <summary>
        /// Event handler for expanding all nodes
        /// </summary>
        public event EventHandler<SandboxEventArgs> ExpandAllNodes;

        /// <summary>
        /// Method used to raise events for expanding all nodes
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="sandbox">the sandbox to explore</param>
        public void RaiseExpandAllNodesEvent(Object sender, common.SandboxWorkingCopy sandbox) {
            if (ExpandAllNodes != null) {
                ExpandAllNodes(sender, new SandboxEventArgs(sandbox));
            }
        }

        /// <summary>
        /// Event handler for collapsing all nodes
        /// </summary>
        public event EventHandler CollapseAllNodes;

        /// <summary>
        /// Method used to raise events for collapsing all nodes
        /// </summary>
        /// <param name="tree">the tree that is to have all nodes collapsed</param>
        /// <param name="e">event arguments</param>
        public void RaiseCollapseAllNodesEvent(System.Windows.Controls.TreeView tree, EventArgs e) {
            // The tree is passed as the sender, so handlers can tell which TreeView to collapse
            // without any extra argument.
            if (CollapseAllNodes != null) {
                CollapseAllNodes(tree, e);
            }
        }
        #endregion

        #region Refresh Events

        /// <summary>
        /// Event handler for refreshing items
        /// </summary>
        public event EventHandler<RefreshItemsEventArgs> RefreshItems;

        /// <summary>
        /// Method used to raise refresh item events
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="sandbox">the sandbox to refresh</param>
        /// <param name="refreshItems">the list of items to be refreshed</param>
        /// <param name="monitor">the progress monitor for the operation</param>
        public void OnRefreshItems(Object sender, common.SandboxWorkingCopy sandbox, List<string> refreshItems, IProgressMonitor monitor) {
            // The null check means raising the event with no subscribers does nothing. The list
            // and monitor are passed through as given, so handlers see any later changes the
            // caller makes to the list.
            if (RefreshItems != null) {
                RefreshItems(sender, new RefreshItemsEventArgs(sandbox, refreshItems, monitor));
            }
        }

        /// <summary>
        /// Event handler for refreshing a folder
        /// </summary>
        public event EventHandler<RefreshFolderEventArgs> RefreshFolders;

        /// <summary>
        /// Method used to raise folder refresh events
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="sandbox">the sandbox to refresh</param>
        /// <param name="refreshFolders">the list of folders to be refreshed</param>
        /// <param name="monitor">the progress monitor for the operation</param>
        public void OnRefreshFolders(Object sender, common.SandboxWorkingCopy sandbox, List<string> refreshFolders, IProgressMonitor monitor) {
            if (RefreshFolders != null) {
                RefreshFolders(sender, new RefreshFolderEventArgs(sandbox, refreshFolders, monitor));
            }
        }

        /// <summary>
        /// Event handler for new unresolved items
        /// </summary>
        public event EventHandler<RefreshItemsEventArgs> NewUnresolvedItems;

        /// <summary>
        /// Method used to raise new unresolved item events
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="sandbox">the sandbox to refresh</param>
        /// <param name="newUnresolvedItems">the list of unresolved items</param>
        /// <param name="monitor">the progress monitor for the operation</param>
        public void OnNewUnresolvedItems(Object sender, common.SandboxWorkingCopy sandbox, List<string> newUnresolvedItems, IProgressMonitor monitor) {
            // Unresolved items reuse RefreshItemsEventArgs, so a single handler shape can serve
            // refresh, incoming and conflict events alike.
            if (NewUnresolvedItems != null) {
                NewUnresolvedItems(sender, new RefreshItemsEventArgs(sandbox, newUnresolvedItems, monitor));
            }
        }

        /// <summary>
        /// Event handler for incoming changes
        /// </summary>
        public event EventHandler<RefreshItemsEventArgs> IncomingChanges;

        /// <summary>
        /// Method to raise incoming change events
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="sandbox">the sandbox of the incoming changes</param>
        /// <param name="incomingChanges">the list of incoming changes</param>
        /// <param name="monitor">the progress monitor for the operation</param>
        public void OnIncomingChanges(Object sender, common.SandboxWorkingCopy sandbox, List<string> incomingChanges, IProgressMonitor monitor) {
            if (IncomingChanges != null) {
                IncomingChanges(sender, new RefreshItemsEventArgs(sandbox, incomingChanges, monitor));
            }
        }

        /// <summary>
        /// Event handler for conflict changes
        /// </summary>
        public event EventHandler<RefreshItemsEventArgs> ConflictChanges;

        /// <summary>
        /// Method used to raise conflict change events
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="sandbox">the sandbox of the conflict changes</param>
        /// <param name="conflictChanges">the list of conflict changes</param>
        /// <param name="monitor">the progress monitor for the operation</param>
        public void OnConflictChanges(Object sender, common.SandboxWorkingCopy sandbox, List<string> conflictChanges, IProgressMonitor monitor) {
            if (ConflictChanges != null) {
                ConflictChanges(sender, new RefreshItemsEventArgs(sandbox, conflictChanges, monitor));
            }
        }

        /// <summary>
        /// Event handler for local conflict changes
        /// </summary>
        public event EventHandler<RefreshItemsEventArgs> LocalConflictChanges;

        /// <summary>
        /// Method used to raise local conflict change events
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="sandbox">the sandbox of the conflict changes</param>
        /// <param name="localConflictChanges">the list of conflict changes</param>
        /// <param name="monitor">the progress monitor for the operation</param>
        public void OnLocalConflictChanges(Object sender, common.SandboxWorkingCopy sandbox, List<string> localConflictChanges, IProgressMonitor monitor) {
            // Local conflicts are a separate event from ConflictChanges, so subscribers to one are
            // not notified about the other.
            if (LocalConflictChanges != null) {
                LocalConflictChanges(sender, new RefreshItemsEventArgs(sandbox, localConflictChanges, monitor));
            }
        }

        /// <summary>
        /// Event handler for jazz properties
        /// </summary>
        public event EventHandler<JazzPropertiesEventArgs> JazzProperties;

        /// <summary>
        /// Method used to raise jazz properties events
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="paths">paths to the items for jazz properties.</param>
        public void OnJazzProperties(Object sender, IList<string> paths) {
            // The paths are wrapped as given, so an empty list still raises the event.
            if (JazzProperties != null) {
                JazzProperties(sender, new JazzPropertiesEventArgs(paths));
            }
        }

        #endregion

        // This class is a singleton
        private static SandboxExplorerEventMediator instance = null;
        // Lock object for instance creation
        private static object lockInstance = new object();
    }
}
