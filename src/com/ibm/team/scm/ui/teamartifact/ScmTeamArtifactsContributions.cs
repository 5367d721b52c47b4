/*
 * Connects SCM content to the team artifacts tree: the constructor subscribes this instance to
 * mediator events, and the handlers then supply child items on expansion, context menus, drag data
 * and drop actions. The root-expansion handlers run on a background thread and draw children from
 * three kinds of provider: one workspaces provider in data, created lazily under dataLock; one
 * sandbox provider; and one StreamDataProvider per project area in streamDataProviders. The active
 * flag follows add and remove events for the "SCM" domain, and the project-area and root-expansion
 * handlers return empty lists while it is false. Domain removal, disconnect and logout tear
 * providers down with Cleanup or RemoveSubscriptions, so a later expansion or domain add builds
 * them again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.events;
using Microsoft.Win32;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui.dragdrop;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.teamartifact.stream;
using com.ibm.team.scm.ui.teamartifact.workspace;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.filesystem.client.registry;
using System.IO;
using com.ibm.team.scm.ui.teamartifact.component;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.client;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Documents;

namespace com.ibm.team.scm.ui.teamartifact
{
    /// <summary>
    /// Fields here are reached both from UI event handlers and from background expansion threads,
    /// so provider creation and lookups take locks on dataLock, on the dictionary, or on the tree
    /// item and provider.
    /// </summary>
    class ScmTeamArtifactsContributions
    {
        /// <summary>
        /// Created on the first expansion of the workspaces root. It is set back to null after
        /// Cleanup when the SCM domain is removed, so the next expansion builds a new one.
        /// </summary>
        MWDataProvider data;
        /// <summary>
        /// Non-null only while the workspaces root is in the tree; UpdateMyWorkspacesRootInTAN
        /// relies on this so the root is never added twice or removed when absent.
        /// </summary>
        TreeItem MyWorkspaceItem;
        /// <summary>
        /// Same null-means-absent rule as MyWorkspaceItem, kept by UpdateSandboxHistoryRootInTAN
        /// for the sandbox root.
        /// </summary>
        TreeItem SandboxRootItem;
        /// <summary>
        /// Created once with the instance; each sandbox-root expansion points it at the expanding
        /// item before populating.
        /// </summary>
        SandboxDataProvider sandboxData = new SandboxDataProvider();

        /// <summary>
        /// Guards both the lazy creation of data and the population call made with it.
        /// </summary>
        Object dataLock = new Object();
        /// <summary>
        /// One provider per project area, keyed by the working copy. The dictionary object itself
        /// is the lock target. Entries are added on first project-area expansion or on SCM domain
        /// add, and removed on disconnect, logout or domain removal.
        /// </summary>
        Dictionary<ProjectAreaWorkingCopy, StreamDataProvider> streamDataProviders = new Dictionary<ProjectAreaWorkingCopy, StreamDataProvider>();
        /// <summary>
        /// Starts true; Domain_Added and Domain_Removed flip it for the "SCM" domain, and
        /// TeamArtifacts_Loaded passes it on to decide which roots exist.
        /// </summary>
        private bool active = true;

        /// <summary>
        /// Each subscription binds a handler of this instance to a shared mediator, so the instance
        /// receives tree events for as long as those mediators hold the delegates.
        /// </summary>
        internal ScmTeamArtifactsContributions()
        {
            // The GetChildrenInBackground handlers receive the expanding item and a progress
            // monitor and return its children; the handlers document that they run off the UI
            // thread.
            ProcessUIEventMediator.DefaultInstance.MyWorkspacesNodeExpanded += new PendingChildrenComputer.GetChildrenInBackground(this.TeamArtifactsUI_MyWorkspacesNodeExpanded);
            ProcessUIEventMediator.DefaultInstance.SandboxRootExpanded += new PendingChildrenComputer.GetChildrenInBackground(TeamArtifactsUI_SandboxRootExpanded);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += new MouseButtonEventHandler(this.TeamArtifacts_NodeDoubleClicked);
            ProcessUIEventMediator.DefaultInstance.ContextMenuOpening += new ContextMenuEventHandler(this.TeamArtifacts_ContextMenuOpening);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDeleteKeyClicked += new KeyEventHandler(this.TeamArtifacts_NodeDeleteKeyClicked);

            ProcessUIEventMediator.DefaultInstance.ProjectAreaNodeExpanded += new PendingChildrenComputer.GetChildrenInBackground(TeamArtifacts_ProjectAreaNodeExpanded);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactNodeExpanded += new PendingChildrenComputer.GetChildrenInBackground(TeamArtifacts_TeamArtifactNodeExpanded);

            ProcessEventMediator.DefaultInstance.ProjectAreaDisconnected += new EventHandler<ProjectAreaOperationEventArgs>(ProjectArea_Disconnected);
            ProcessEventMediator.DefaultInstance.ProjectAreaLoggedOut += new EventHandler<ProjectAreaOperationEventArgs>(ProjectArea_Loggedout);
            DomainUpdateEventMediator.DefaultInstance.DomainAdded += new System.EventHandler<DomainUpdateEventArgs>(Domain_Added);
            DomainUpdateEventMediator.DefaultInstance.DomainRemoved += new System.EventHandler<DomainUpdateEventArgs>(Domain_Removed);

            ProcessUIEventMediator.DefaultInstance.TeamArtifactsLoaded += new EventHandler<TreeLoadedEventArgs>(this.TeamArtifacts_Loaded);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsDomainAdded += new EventHandler<TeamArtifactsDomainChangeArgs>(this.TeamArtifacts_DomainAdded);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsDomainRemoved += new EventHandler<TeamArtifactsDomainChangeArgs>(this.TeamArtifacts_DomainRemoved);
            ProcessUIEventMediator.DefaultInstance.OnDragTreeViewItem += new MouseEventHandler(this.TeamArtifacts_OnDragSCMTreeItem);
            // The drop handler is static and uses only the data carried by the drag, not any state
            // of this instance.
            DragDropServiceUtil.DefaultInstance.RTCDropEvent += DefaultInstance_DropOnPC;
        }

        /// <summary>
        /// Only sandbox history entries react to a double-click. They run the set-current-sandbox
        /// command and mark the event handled; any other item is left to the default handling.
        /// </summary>
        void TeamArtifacts_NodeDoubleClicked(object sender, RoutedEventArgs e)
        {
            // The cast assumes the event source is a TreeView; any other source throws
            // InvalidCastException.
            TreeView tree = (TreeView)e.Source;
            TreeItem ti = tree.SelectedItem as TreeItem;
            if (ti == null)
                return;

            // Locks the item so this runs one at a time with other code that locks the same tree
            // item.
            lock (ti)
            {
                if (ti is SandboxHistoryTreeItem && ((SandboxHistoryTreeItem)ti).Type == SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM)
                {
                    SetSandboxCommandHandler h = new SetSandboxCommandHandler(tree, SandboxHistoryCommonCommands.SetCurrentSandbox);
                    h.ExecuteCommandExplicitly(this);

                    e.Handled = true;
                }
            }
        }

        /**
        * This method is called from the back ground thread - should not call any UI thread methods.  
        */
        List<TreeItem> TeamArtifacts_ProjectAreaNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            // While the SCM domain is removed, returns no children without touching the monitor or
            // creating a provider.
            if (!active)
                return new List<TreeItem>();
            // Budget of 10 units: 1 at the start, 8 handed to the provider constructor on first
            // expansion, and 1 in the finally block. On later expansions the 8 are never reported,
            // and Done closes the monitor at 2 of 10.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.FETCHING_STREAMS, 10);

            List<TreeItem> items = new List<TreeItem>();

            try
            {
                monitor.Worked(1);
                if (parent is TATreeItem)
                {
                    TATreeItem taTree = (TATreeItem)parent;
                    ProjectAreaWorkingCopy pa = null;
                    object projectItem = taTree.Handle;
                    if (projectItem is ProjectAreaWorkingCopy)
                    {
                        pa = projectItem as ProjectAreaWorkingCopy;
                        StreamDataProvider provider = null;
                        // Lock order is item, then dictionary, then provider.
                        // AddStreamsToProjectAreaNode and RemoveStreamsFromProjectAreaNode take
                        // the item and dictionary in the same order.
                        lock (taTree)
                        {
                            lock (streamDataProviders)
                            {
                                // The first expansion of a project area creates and registers its
                                // provider; later expansions reuse the registered one, so
                                // subscriptions are not duplicated.
                                if (!streamDataProviders.ContainsKey(pa))
                                {
                                    provider = new StreamDataProvider(taTree, new SubProgressMonitor(monitor, 8));
                                    streamDataProviders.Add(pa, provider);
                                }
                                else
                                    provider = streamDataProviders[pa];
                            }
                            if (provider != null)
                            {
                                lock (provider)
                                {
                                    // Streams are populated against the expanding item before the
                                    // root stream item is taken, and that root becomes the single
                                    // child returned.
                                    provider.PopulateStreams(taTree);
                                    items.Add(provider.GetRootStreamItem());
                                }
                            }
                        }
                    }
                }

            }
            finally
            {
                // Runs even if the provider throws, so the monitor is finished; the exception
                // still propagates to the caller.
                monitor.Worked(1);
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /**
        * This method is called from the back ground thread - should not call any UI thread methods.  
        */
        private List<TreeItem> TeamArtifactsUI_MyWorkspacesNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            if (!active)
                return new List<TreeItem>();

            // Budget of 120 units, for example 10 at the start, 50 for construction (or 50
            // reported directly when data already exists), 50 for population, and 10 in the
            // finally block, for 120 in total.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.COMPUTING_CHILDREN, 120);
            List<TreeItem> items = new List<TreeItem>();
            try
            {
                monitor.Worked(10);
                if (parent is TATreeItem)
                {
                    TATreeItem taTree = (TATreeItem)parent;

                    // With the lock held, two expansions that race cannot both create a provider,
                    // and group population runs one at a time.
                    lock (dataLock)
                    {
                        if (data == null)
                        {
                            // Construction receives its own 50-unit sub-monitor, so first-time
                            // setup shows as progress of its own.
                            data = new MWDataProvider(taTree, new SubProgressMonitor(monitor, 50));
                        }
                        else
                        {
                            monitor.Worked(50);
                        }
                        if (data != null)
                            items = data.PopulateAllWorkspaceGroups(new SubProgressMonitor(monitor, 50));
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// Follows the same pattern as the workspaces handler but takes no lock. Only 70 of its 120
        /// units are reported (10, 50, 10) before Done.
        /// </summary>
        List<TreeItem> TeamArtifactsUI_SandboxRootExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            if (!active) return new List<TreeItem>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.COMPUTING_CHILDREN, 120);

            List<TreeItem> items = new List<TreeItem>();
            try
            {
                monitor.Worked(10);
                if (parent is TATreeItem)
                {
                    TATreeItem taTree = (TATreeItem)parent;

                    if (!(sandboxData == null))
                    {
                        // The root is set on every expansion, before population, so the provider
                        // always works against the item now expanding.
                        sandboxData.SetSandboxRoot(taTree);
                        items = sandboxData.PopulateSandboxHistoryTree(new SubProgressMonitor(monitor, 50));
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /**
        * This method is called from the back ground thread - should not call any UI thread methods.  
        */
        List<TreeItem> TeamArtifacts_TeamArtifactNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            // Handles expansion of nodes below the roots and picks a provider by the type of the
            // item's Handle. Unlike the root handlers, it does not check active. The budget is 10
            // + 100 + 10 = 120 units.
            List<TreeItem> items = new List<TreeItem>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.COMPUTING_CHILDREN, 120);
            try
            {
                monitor.Worked(10);
                
                if (parent is ScmTreeItem)
                {
                    ScmTreeItem tItem = parent as ScmTreeItem;

                    #region Re-expand of workspace/sream
                    if (tItem.Handle is StreamWorkingCopy)
                    {
                        // Expects the stream to sit two levels under the project area item
                        // (project area, then the streams node, then the stream); if the
                        // grandparent is not a project area, nothing is fetched.
                        ProjectAreaWorkingCopy pa = tItem.Parent.Parent.Handle as ProjectAreaWorkingCopy;
                        if (pa != null)
                        {
                            // GetProvider throws KeyNotFoundException if the project area's
                            // provider was already removed, for example after a disconnect.
                            StreamDataProvider provider = GetProvider(pa);
                            //indicates we need to refetch components
                            items = provider.RepopulateStream(tItem, new SubProgressMonitor(monitor, 100));
                        }
                    }
                    else if (tItem.Handle is WorkspaceWorkingCopy)
                    {
                        // Workspaces, repository-side component folders and components use static
                        // MWDataProvider methods; only the repository node uses the instance held
                        // in data.
                        items = MWDataProvider.RepopulateWorkspace(tItem, new SubProgressMonitor(monitor, 100));
                    }
                    //My workspace user repository node
                    else if (tItem.Handle is ITeamRepository)
                    {
                        // data is the instance built when the workspaces root expanded, and it is
                        // shared with that handler.
                        items = data.PopulateWorkspacesAndComponentsForRepository(tItem, new SubProgressMonitor(monitor, 100));
                    }
                    //project area component folder
                    else if (tItem.Handle is ComponentFolderWorkingCopy)
                    {
                        // A component folder hangs under either a repository node or a
                        // project-area node; which one is decided by the parent's Handle type.
                        TreeItem teamRepoOrProjArea = tItem.Parent;//get to user repo or project area

                        if (teamRepoOrProjArea != null)
                        {
                            if (teamRepoOrProjArea.Handle is ITeamRepository)
                            {
                                items = MWDataProvider.PopulateComponentsForFolder(tItem, new SubProgressMonitor(monitor, 100));
                            }
                            else //project area folder
                            {
                                // On the project-area side the project area is the folder's
                                // grandparent, so its provider comes from the dictionary.
                                ProjectAreaWorkingCopy proj = teamRepoOrProjArea.Parent.Handle as ProjectAreaWorkingCopy;
                                if (proj != null)
                                {
                                    StreamDataProvider p = GetProvider(proj);
                                    items = p.PopulateComponentsForFolder(tItem, new SubProgressMonitor(monitor, 100));
                                }
                            }
                        }
                    }
                    //project area component
                    else if (tItem.Handle is ComponentWorkingCopy)
                    {
                        items = MWDataProvider.PopulateSubcomponents(tItem, new SubProgressMonitor(monitor, 100));
                    }
                    //stream components dummy handle
                    else if (tItem.Handle == ScmTreeItem.StreamsDummyHandle)
                    {
                        ProjectAreaWorkingCopy pa = tItem.Parent.Handle as ProjectAreaWorkingCopy;
                        if (pa != null)
                        {
                            StreamDataProvider p = GetProvider(pa);
                            //indicates we need to refetch components
                            items = p.RepopulateStreamsAndComponents(tItem, new SubProgressMonitor(monitor, 100));
                        }
                    }
                    #endregion
                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }
            return items;
        }

        /// <summary>
        /// Reads the provider registered for the project area under the streamDataProviders lock;
        /// the indexer throws KeyNotFoundException if none is registered.
        /// </summary>
        private StreamDataProvider GetProvider(ProjectAreaWorkingCopy pa)
        {
            lock (streamDataProviders)
            {
                return streamDataProviders[pa];
            }
        }

        // <summary>
        // This could be used to handle delete key press on Team Artifacts TreeView item.
        // Right now does nothing.
        // </summary>
        // <param name="sender"></param>
        // <param name="e"></param>
        void TeamArtifacts_NodeDeleteKeyClicked(object sender, KeyEventArgs e)
        {
            CustomTreeView tree = (CustomTreeView)e.Source;
            List<Object> selectedItems = tree.GetSelectedItems();
        }

        /// <summary>
        /// Only the first selected item decides which menu is built. Each branch checks both the
        /// item's Type and its Handle, and any combination not matched gets no menu.
        /// </summary>
        void TeamArtifacts_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            CustomTreeView tree = (CustomTreeView)e.Source;
            List<Object> selectedItems = tree.GetSelectedItems();

            // With an empty selection, no menu is built.
            if (selectedItems.Count == 0)
                return;
            Object item = selectedItems[0];
            if (item is ScmTreeItem)
            {
                ScmTreeItem treeItem = (ScmTreeItem)item;
                switch (treeItem.Type)
                {
                    case ScmTreeItemType.WORKSPACE_GROUP:
                        {
                            Object Handle = treeItem.Handle;
                            if (Handle is ITeamRepository)
                            {
                                WorkspaceGroupContextMenu.CreateWorkspaceGroupContextMenu(e, tree);
                            }
                        }
                        break;
                    case ScmTreeItemType.WORKSPACE:
                        {
                            Object Handle = treeItem.Handle;
                            if (Handle is WorkspaceWorkingCopy)
                            {
                                WorkspaceContextMenu.ExportWorkspaceContextMenu(e, tree);
                            }
                        }
                        break;
                    case ScmTreeItemType.STREAM:
                        {
                            Object Handle = treeItem.Handle;
                            if (Handle is StreamWorkingCopy)
                            {
                                StreamContextMenu.ExportWorkspaceContextMenu(e, tree);
                            }
                        }
                        break;
                    case ScmTreeItemType.STREAMS:
                        {
                            StreamsContextMenu.CreateStreamsContextMenu(e, tree);
                        }
                        break;
                    case ScmTreeItemType.COMPONENT:
                        {
                            // A component gets a menu only when its parent is a workspace, stream,
                            // component folder or component; under any other parent the menu is
                            // skipped.
                            if (treeItem.Handle is ComponentWorkingCopy || treeItem.Handle is IHierarchicalComponentWorkingCopy)
                            {
                                Object parentHandle = treeItem.Parent.Handle;
                                if ((parentHandle is WorkspaceWorkingCopy ||
                                    parentHandle is StreamWorkingCopy ||
                                    parentHandle is ComponentFolderWorkingCopy ||
                                    parentHandle is ComponentWorkingCopy))
                                {
                                    ComponentContextMenu.ExportComponentContextMenu(e, tree);
                                }
                            }
                        }
                        break;
                }
            }
            else if (item is SandboxHistoryTreeItem)
            {
                SandboxHistoryTreeItem sItem = (SandboxHistoryTreeItem)item;
                switch (sItem.Type)
                {
                    case SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM:

                        Object Handle = sItem.Handle;
                        if (Handle is SandboxWorkingCopy)
                        {
                            // DisplayName is used as a directory path. If that directory is gone
                            // and exactly one item is selected, the user is asked to remove the
                            // stale entry instead of being shown a menu; otherwise the normal
                            // sandbox menu is built.
                            if (!Directory.Exists((Handle as SandboxWorkingCopy).DisplayName) && selectedItems.Count == 1)
                            {

                                MessageBoxResult result = MessageDialog.YesNo(tree, ScmUIResources.REMOVE_SANDBOX_TITLE, String.Format(ScmUIResources.REMOVE_SANDBOX_MESSAGE, (Handle as SandboxWorkingCopy).DisplayName), MessageBoxResult.Yes);
                                // Declining leaves both the tree item and the history entry in
                                // place.
                                if (result != MessageBoxResult.Yes)
                                    return;

                                ((sItem as SandboxHistoryTreeItem).Parent as TreeItem).Remove(sItem as SandboxHistoryTreeItem);
                                // The entry is removed from the tree first, then from the shared
                                // sandbox history.
                                SandboxHistoryManager.DefaultInstance.RemoveHistoryEntry(Handle as SandboxWorkingCopy);

                            }
                            else
                            {
                                SandboxContextMenu.ExportSandboxContextMenu(e, tree);
                            }
                        }
                        break;
                }
            }
            else if (item is TATreeItem)
            {
                TATreeItem taItem = (TATreeItem)item;
                switch (taItem.Type)
                {
                    case TATreeItemType.MY_WORKSPACES:
                        {
                            MyWorkspacesContextMenu.CreateMyWorkspacesContextMenu(e, tree);
                        }
                        break;
                    case TATreeItemType.SANDBOX_ROOT:
                        SandboxRootContextMenu.CreateSandboxRootContextMenu(e, tree);
                        break;
                }
            }
        }

        /// <summary>
        /// For each project area in the event that has a provider, drops its subscriptions, removes
        /// it from the dictionary and removes the project area from the workspace registry. Project
        /// areas without a provider are skipped entirely, including the registry step.
        /// </summary>
        private void ProjectArea_Disconnected(object sender, ProjectAreaOperationEventArgs e)
        {
            List<ProjectAreaWorkingCopy> projects = e.GetProjectAreas();
            foreach (ProjectAreaWorkingCopy project in projects)
            {
                // Done under the streamDataProviders lock, like the expansion paths.
                lock (streamDataProviders)
                {
                    if (streamDataProviders.ContainsKey(project))
                    {
                        StreamDataProvider dataProvider = streamDataProviders[project];
                        dataProvider.RemoveSubscriptions();
                        streamDataProviders.Remove(project);
                        WorkspaceRegistry.DefaultInstance.RemoveProjectArea(project);
                    }
                }
            }
        }

        /// <summary>
        /// Logout is handled exactly like a disconnect.
        /// </summary>
        private void ProjectArea_Loggedout(object sender, ProjectAreaOperationEventArgs e)
        {
            ProjectArea_Disconnected(sender, e);
        }
        /**
        * this happens when the domain is added back to the tree 
        */
        private void Domain_Added(object sender, DomainUpdateEventArgs e)
        {
            // Matches "SCM" exactly and with case, whereas TeamArtifacts_DomainAdded ignores case.
            if (e.domainName.Equals("SCM")) //$NON-NLS-1$
                this.active = true;
        }

        /// <summary>
        /// this happens when the domain is removed from the tree.
        /// update active with the false flag.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Domain_Removed(object sender, DomainUpdateEventArgs e)
        {
            if (e.domainName.Equals("SCM")) //$NON-NLS-1$
                this.active = false;
        }

        /// <summary>
        /// When the tree loads, the workspaces and sandbox roots are added or removed to match the
        /// current active flag.
        /// </summary>
        private void TeamArtifacts_Loaded(object sender, TreeLoadedEventArgs e)
        {
            TreeItems items = e.items;
            UpdateMyWorkspacesRootInTAN(active, items);
            UpdateSandboxHistoryRootInTAN(active, items); 
        }

        /// <summary>
        /// Idempotent: the root is added only when SandboxRootItem is null and removed only when it
        /// is set, so repeated loads leave at most one sandbox root.
        /// </summary>
        private void UpdateSandboxHistoryRootInTAN(bool isActive, TreeItems items)
        {
            lock (items)
            {
                if (isActive)
                {
                    if (SandboxRootItem == null)
                    {
                        // A handle of its own gives this root an identity separate from the
                        // workspaces root.
                        SandboxRootItem = new TATreeItem(ScmUIResources.SANDBOX_ROOT, TATreeItemType.SANDBOX_ROOT, null, sandboxRootDummyHandle);
                        // The new root starts with a placeholder as its only child, added before
                        // the root goes into the tree.
                        SandboxRootItem.Add(new UnresolvedChildrenPlaceholderItem(SandboxRootItem));
                        items.Add(SandboxRootItem);
                    }                    
                }
                else if (SandboxRootItem != null)
                {
                    items.Remove(SandboxRootItem);
                    SandboxRootItem = null;
                }
            }
        }

        // <summary>
        // Adds or removes the My Workspaces item based on whether the SCM domain is 
        // active or not.
        // </summary>
        // <param name="isActive">The SCM's active state</param>
        // <param name="items">The Team Artifacts tree items to operate on</param>
        private void UpdateMyWorkspacesRootInTAN(bool isActive, TreeItems items)
        {
            lock (items)
            {
                if (isActive)
                {
                    if (MyWorkspaceItem == null)
                    {
                        // Uses the dedicated myWorkspacesDummHandle and gets a placeholder child,
                        // just like the sandbox root.
                        MyWorkspaceItem = new TATreeItem(ScmUIResources.MY_WORKSPACES_TITLE, TATreeItemType.MY_WORKSPACES, null, myWorkspacesDummHandle);
                        MyWorkspaceItem.Add(new UnresolvedChildrenPlaceholderItem(MyWorkspaceItem));
                        items.Add(MyWorkspaceItem);
                    }
                }
                else if (MyWorkspaceItem != null)
                {
                    items.Remove(MyWorkspaceItem);
                    MyWorkspaceItem = null;
                }
            }
        }

        /// <summary>
        /// Each instance owns two distinct handle objects; field initializers run before the
        /// constructor, so both exist before any root is created.
        /// </summary>
        DummyHandle myWorkspacesDummHandle =new DummyHandle();
        DummyHandle sandboxRootDummyHandle = new DummyHandle();
        /// <summary>
        /// On SCM domain add (case ignored), restores the workspaces root and adds stream nodes to
        /// every project area item currently at the top level. The sandbox root is not touched
        /// here.
        /// </summary>
        private void TeamArtifacts_DomainAdded(object sender, TeamArtifactsDomainChangeArgs e)
        {
            TreeItems items = e.items;
            if (e.domainName.Equals("SCM", StringComparison.OrdinalIgnoreCase)) //$NON-NLS-1$
            {
                UpdateMyWorkspacesRootInTAN(true, items);
                foreach (TreeItem tiItem in items)
                {
                    if (tiItem is TATreeItem)
                    {
                        TATreeItem taItem = tiItem as TATreeItem;
                        if (taItem.Type == TATreeItemType.PROJECT_AREA)
                        {
                            AddStreamsToProjectAreaNode(taItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a provider only when none is registered, and passes a null monitor. If a
        /// provider already exists, provider stays null and no streams node is inserted, so an
        /// existing node is not duplicated.
        /// </summary>
        private void AddStreamsToProjectAreaNode(TATreeItem taItem)
        {
            object projectItem = taItem.Handle;
            if (projectItem is ProjectAreaWorkingCopy)
            {
                ProjectAreaWorkingCopy pa = projectItem as ProjectAreaWorkingCopy;
                StreamDataProvider provider = null;

                lock (taItem)
                {
                    lock (streamDataProviders)
                    {
                        if (!streamDataProviders.ContainsKey(pa))
                        {
                            provider = new StreamDataProvider(taItem, null);
                            streamDataProviders.Add(pa, provider);
                        }
                    }
                    if (provider != null)
                    {
                        lock (provider)
                        {
                            provider.PopulateStreams(taItem);
                            // InsertByName places the root stream item among the project area's
                            // children by name instead of appending it.
                            TreeItem.InsertByName(taItem, provider.GetRootStreamItem());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On SCM domain removal (case ignored), removes the workspaces root, cleans up and drops
        /// data, and strips the streams node from each top-level project area. The sandbox root is
        /// left in place.
        /// </summary>
        private void TeamArtifacts_DomainRemoved(object sender, TeamArtifactsDomainChangeArgs e)
        {
            TreeItems items = e.items;
            if (e.domainName.Equals("SCM", StringComparison.OrdinalIgnoreCase)) //$NON-NLS-1$
            {
                UpdateMyWorkspacesRootInTAN(false, items);

                // Now remove any content children from the tree
                if (data != null)
                    data.Cleanup();
                data = null;


                foreach (TreeItem tiItem in items)
                {
                    if (tiItem is TATreeItem)
                    {
                        TATreeItem taItem = tiItem as TATreeItem;
                        if (taItem.Type == TATreeItemType.PROJECT_AREA)
                        {
                            RemoveStreamsFromProjectAreaNode(taItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the item and dictionary locks in the same order as the expansion path. It
        /// unsubscribes and drops any registered provider, then removes the child found under the
        /// ScmUIResources.STREAMS name, whether or not a provider existed.
        /// </summary>
        private void RemoveStreamsFromProjectAreaNode(TATreeItem taItem)
        {
            object projectItem = taItem.Handle;
            if (projectItem is ProjectAreaWorkingCopy)
            {
                ProjectAreaWorkingCopy pa = projectItem as ProjectAreaWorkingCopy;
                StreamDataProvider provider = null;

                lock (taItem)
                {
                    lock (streamDataProviders)
                    {
                        if (streamDataProviders.ContainsKey(pa))
                        {
                            //Remove all subscriptions
                            provider = streamDataProviders[pa];
                            provider.RemoveSubscriptions();
                            streamDataProviders.Remove(pa);
                            provider = null;
                        }
                    }
                    //Remove workspace streams node
                    TreeItem twoStreams = taItem.FindSubItem(ScmUIResources.STREAMS);
                    if (twoStreams != null)
                        taItem.Remove(twoStreams);
                }
            }
        }
        /// <summary>
        /// Builds one drag object per selected stream or workspace. Streams use their repository's
        /// URI, DisplayName and true; workspaces use the parent's URI, DTO.Name and false. Other
        /// selected items are ignored.
        /// </summary>
        private void TeamArtifacts_OnDragSCMTreeItem(object sender, MouseEventArgs e)
        {
            CustomTreeView tree = e.Source as CustomTreeView;
            if (tree == null)
                return;
            if ((List<object>)(tree.GetSelectedItems()) != null)
            {
                List<Object> selectedItems = tree.GetSelectedItems();
                // Capacity is set to the selection count, since at most one drag object is made
                // per selected item.
                List<WorkspaceStreamDragObject> list = new List<WorkspaceStreamDragObject>(selectedItems.Count);

                foreach (object item in selectedItems)
                {
                    if (item is ScmTreeItem)
                    {
                        ScmTreeItem treeItem = item as ScmTreeItem;
                        if (treeItem.Type == ScmTreeItemType.STREAM || treeItem.Type == ScmTreeItemType.WORKSPACE)
                        {
                            object scmItem = treeItem.Handle;
                            if (scmItem is StreamWorkingCopy)
                            {
                                StreamWorkingCopy stream = scmItem as StreamWorkingCopy;
                                list.Add(new WorkspaceStreamDragObject(stream.DTO.ItemId, stream.Repository.ConnectionInfo.RepositoryURI, stream.DisplayName, true));
                            }
                            else if (scmItem is WorkspaceWorkingCopy)
                            {
                                WorkspaceWorkingCopy workspace = scmItem as WorkspaceWorkingCopy;
                                list.Add(new WorkspaceStreamDragObject(workspace.DTO.ItemId, workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.Name, false));
                            }
                        }
                    }
                }
                
                try
                {
                    DataObject obj = new DataObject();
                    // A drag starts only when at least one stream or workspace was selected. The
                    // tree itself is stored under the CustomTreeView type name so the drop handler
                    // can read it back.
                    if (list.Count > 0)
                    {
                        obj.SetData("RTCDragDataFormat", list.ToArray());
                        obj.SetData(typeof(CustomTreeView).FullName, tree);

                        e.Handled = true;
                        // In WPF, DoDragDrop returns only when the drag operation ends, so the
                        // drop handling runs before this call returns.
                        DragDrop.DoDragDrop(tree, obj, DragDropEffects.Copy);
                    }

                }
                catch (Exception ex)
                {
                    // Failures during the drag are written to the trace as a warning and are not
                    // rethrown.
                    RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :DefaultInstance_OnDragSCMTreeItem " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads back the tree stored under the CustomTreeView type name; a drop from anywhere else
        /// finds no tree and returns. It acts on the tree's single SelectedItem, not on the drag
        /// array: a stream is tracked as a stream, a workspace as a workspace.
        /// </summary>
        static void DefaultInstance_DropOnPC(Object sender, RTCDragEventArgs e)
        {
            TreeView tree = e.DragEventArgs.Data.GetData(typeof(CustomTreeView).FullName) as TreeView;

            e.DragEventArgs.Data.GetData(typeof(String));
            if (tree == null)
                return;
            if (tree.SelectedItem is ScmTreeItem)
            {
                ScmTreeItem selectedItem = tree.SelectedItem as ScmTreeItem;

                if (selectedItem.Type == ScmTreeItemType.STREAM)
                {
                    TrackStreamCommandHandler trackHandler = new TrackStreamCommandHandler(tree);
                    trackHandler.ExecuteCommandExplicitly(sender);
                }
                else if (selectedItem.Type == ScmTreeItemType.WORKSPACE)
                {
                    TrackWorkspaceCommandHandler trackHandler = new TrackWorkspaceCommandHandler(tree);
                    trackHandler.ExecuteCommandExplicitly(sender);
                }
            }
        }
    }
}
