/*
 * Builds and keeps current the My Workspaces tree. A root item holds one group item per
 * repository. Each group holds an optional Components folder plus the current contributor's
 * workspaces, and each workspace holds its component items. New items get an
 * UnresolvedChildrenPlaceholderItem, so their children are fetched later through the Populate
 * methods. The constructor fills the shared static WorkspaceRegistry and then subscribes to
 * repository, SCM and sync events. Each handler updates the registry cache first and then patches
 * the tree, usually inside an OperationRunner with a hidden progress viewer. Cleanup must be
 * called to detach the handlers, because the mediators keep references to this instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using com.ibm.team.filesystem.client.registry;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using System.Windows.Controls;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.ui.teamartifact.workspace
{
    /// <summary>
    /// Provides the data for each element in the My Workspaces tree view, including child folders, workspaces, etc.
    /// 
    /// Creates the children TreeItems for a parent TreeItem. Also keeps the TreeItems up-to-date, by
    /// adding subscriptions to events. 
    /// </summary>
    public class MWDataProvider
    {
        // For subscription to workspace changes
        private static ScmEventMediator scmEventMediator = ScmEventMediator.DefaultInstance;
        /// <summary>
        /// Shared by every provider instance. The populate methods read workspaces and components
        /// from it, and the event handlers write changes into it before touching the tree, so tree
        /// rebuilds pick up the new data.
        /// </summary>
        private static WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;
        private static object lockPopulateChildren = new object();
        /// <summary>
        /// Singleton that records which workspaces and components are loaded locally. It drives the
        /// "loaded" suffix on workspace names and the loaded or unloaded component icons. The sync
        /// events are subscribed only when it is non-null.
        /// </summary>
        private static SyncCache syncCache = SyncCache.Instance;

        /// <summary>
        /// The tree item whose children are the workspace groups. Every lookup in the handlers
        /// starts here, and WorkspaceGroups_Refreshed locks on it while it resets the children.
        /// </summary>
        private TreeItem rootItem;
        private readonly ITeamRepositoryEventMediator repositoryEventMediator = TeamPlatform.GetTeamRepositoryEventMediator();
        /// <summary>
        /// When true, each repository group gets a Components folder item listing the components
        /// owned by the current contributor, next to its workspace items.
        /// </summary>
        private bool populateComponentFolderData = true;

        /// <summary>
        /// Created in the constructor and used only by Cleanup, which unregisters its events.
        /// </summary>
        private readonly ComponentHierarchySynchronizationHelper synchronizationHelper;

        /// <summary>
        /// Runs registry initialization synchronously on the caller's monitor before anything else,
        /// so the registry already holds the workspaces when the first events arrive or the tree is
        /// expanded.
        /// </summary>
        public MWDataProvider(TreeItem myWorkspaceTreeItem, bool populateComponentFolders, IProgressMonitor monitor)
        {
            // Making sure registry has all the workspaces, so that MWMenuUtil can do the right thing.
            registry.InitializeWorkspaces(monitor);
            
            // The fields are assigned before SetupSubscriptions, so a handler that fires right
            // after subscribing already sees rootItem and the folder flag.
            rootItem = myWorkspaceTreeItem;
            populateComponentFolderData = populateComponentFolders;
            synchronizationHelper = new ComponentHierarchySynchronizationHelper();
            
            SetupSubscriptions();
        }

        /// <summary>
        /// Convenience overload that always shows the Components folder.
        /// </summary>
        public MWDataProvider(TreeItem myWorkspaceTreeItem, IProgressMonitor monitor)
        : this(myWorkspaceTreeItem, true, monitor)
        {
        }

        /// <summary>
        /// Do all of your event subscriptions in one place
        /// </summary>
        private void SetupSubscriptions()
        {
            // Repository lifecycle events add, rename, empty or remove whole workspace-group items
            // under rootItem.
            repositoryEventMediator.RepositoryLoggedIn += Repository_LoggedIn;
            repositoryEventMediator.RepositoryLoggedOut += Repository_LoggedOut;
            repositoryEventMediator.RepositoryAdded += Repository_Added;
            repositoryEventMediator.RepositoryRemoved += Repository_Removed;

            // Workspace events keep the registry and the workspace items in step. A rename
            // re-sorts the item among its siblings.
            scmEventMediator.WorkspaceCreated += Workspace_Added;
            scmEventMediator.WorkspaceDeleted += Workspace_Deleted;
            scmEventMediator.WorkspaceRenamed += Workspace_Renamed;

            // This is the same null test that RemoveSubscriptions uses, so subscribe and
            // unsubscribe stay paired. Because syncCache is static, the result is fixed for the
            // life of the process.
            if (syncCache != null)
            {
                SyncEventsMediator.DefaultInstance.LoadedComponentsEvent += Components_LoadedUnloaded;
                SyncEventsMediator.DefaultInstance.DirtyComponentsEvent += Components_DirtyBaseline;
            }
            // Component events replace the workspace's cached component list and rebuild that
            // workspace's children in the background. Ownership and access changes also rebuild
            // the Components folder.
            scmEventMediator.ComponentAdded += Component_Added;
            scmEventMediator.ComponentCreated += Component_Created;
            scmEventMediator.ComponentDeleted += Component_Deleted;
            // A rename is handled as a general update, which renames every matching component item
            // in the tree and re-sorts it.
            scmEventMediator.ComponentRenamed += Component_Updated;
            scmEventMediator.ComponentOwnerChanged += Component_OwnerChanged;
            scmEventMediator.ComponentAccessChanged += Component_AccessChanged;
            scmEventMediator.ComponentHierarchyChanged += Component_HierarchyChanged;
            scmEventMediator.RefreshComponentsForWorkspace += RefreshComponentsForWorkspace;

            // Refresh events reload a single workspace, a single group or all groups.
            // BaselineUpdated renames the component items that show the affected baseline.
            scmEventMediator.WorkspaceRefreshed += Workspace_Refreshed;
            scmEventMediator.WorkspaceGroupRefreshed += WorkspaceGroup_Refreshed;
            scmEventMediator.WorkspaceGroupsRefreshed += WorkspaceGroups_Refreshed;
            scmEventMediator.WorkspaceOwnerChanged += Workspace_OwnerChanged;
            scmEventMediator.BaselineUpdated += Baseline_Updated;
        }

        /// <summary>
        /// Get rid of all the subscriptions we currently have
        /// </summary>
        public void RemoveSubscriptions()
        {
            // Each -= has to match a += in SetupSubscriptions. A handler left attached keeps this
            // provider reachable from the mediator and keeps it editing a tree that may no longer
            // be shown.
            repositoryEventMediator.RepositoryLoggedIn -= Repository_LoggedIn;
            repositoryEventMediator.RepositoryLoggedOut -= Repository_LoggedOut;
            repositoryEventMediator.RepositoryAdded -= Repository_Added;
            repositoryEventMediator.RepositoryRemoved -= Repository_Removed;

            scmEventMediator.WorkspaceCreated -= Workspace_Added;
            scmEventMediator.WorkspaceDeleted -= Workspace_Deleted;
            scmEventMediator.WorkspaceRenamed -= Workspace_Renamed;

            // Same guard as at subscription time, so the sync handlers are only removed if they
            // were added.
            if (syncCache != null)
            {
                SyncEventsMediator.DefaultInstance.LoadedComponentsEvent -= Components_LoadedUnloaded;
                SyncEventsMediator.DefaultInstance.DirtyComponentsEvent -= Components_DirtyBaseline;
            }

            scmEventMediator.ComponentAdded -= Component_Added;
            scmEventMediator.ComponentCreated -= Component_Created;
            scmEventMediator.ComponentDeleted -= Component_Deleted;
            scmEventMediator.ComponentRenamed -= Component_Updated;
            scmEventMediator.ComponentOwnerChanged -= Component_OwnerChanged;
            scmEventMediator.ComponentAccessChanged -= Component_AccessChanged;
            scmEventMediator.ComponentHierarchyChanged -= Component_HierarchyChanged;
            scmEventMediator.RefreshComponentsForWorkspace -= RefreshComponentsForWorkspace;

            scmEventMediator.WorkspaceRefreshed -= Workspace_Refreshed;
            scmEventMediator.WorkspaceGroupRefreshed -= WorkspaceGroup_Refreshed;
            scmEventMediator.WorkspaceGroupsRefreshed -= WorkspaceGroups_Refreshed;
            scmEventMediator.WorkspaceOwnerChanged -= Workspace_OwnerChanged;
            scmEventMediator.BaselineUpdated -= Baseline_Updated;
        }

        /// <summary>
        /// Populates all of the connected workspaces (i.e. children of the root)
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public List<TreeItem> PopulateAllWorkspaceGroups(IProgressMonitor monitor)
        {
            // Progress is set up for 120 units. 10 are reported before the repository query and 10
            // in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);

            List<TreeItem> workspaceGroups = new List<TreeItem>();
            workspaceGroups.Clear();

            try
            {
                monitor.Worked(10);
                // One group item is created for each repository known to the client, whether or
                // not it is logged in.
                ITeamRepository[] repositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
                foreach (ITeamRepository repository in repositories)
                {
                    string displayName = repository.ConnectionInfo.ShortName;
                    // A repository that is not ACTIVE is shown with the offline tag formatted
                    // around its short name. Its item still gets a placeholder, so it looks
                    // expandable.
                    if (repository.State != TeamRepositoryState.ACTIVE)
                    {
                        displayName = String.Format(SCMUILibraryResources.OFFLINE_WORKSPACE_GROUP_TAG, repository.ConnectionInfo.ShortName);
                    }

                    ScmTreeItem workspaceGroupItem = new ScmTreeItem(displayName, ScmTreeItemType.WORKSPACE_GROUP, rootItem, repository);
                    workspaceGroupItem.Clear();
                    // The item is cleared and given a placeholder, so its workspaces are fetched
                    // only when the group is expanded.
                    workspaceGroupItem.Add(new UnresolvedChildrenPlaceholderItem(workspaceGroupItem));
                    workspaceGroups.Add(workspaceGroupItem);
                }
            }
            catch (TeamRepositoryException e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

            // Groups are ordered with TreeItemComparator. Repository_Added keeps this order by
            // using TreeItem.InsertByName.
            workspaceGroups.Sort(new TreeItemComparator());
            return workspaceGroups;
        }

        /// <summary>
        /// Gets all of the cached workspaces for this workspace group as well as the component folders if specified.
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public List<TreeItem> PopulateWorkspacesAndComponentsForRepository(ScmTreeItem workspaceGroupItem, IProgressMonitor monitor)
        {
            // Instance overload that takes the Components-folder choice from the constructor.
            return PopulateWorkspacesAndComponentsForRepository(workspaceGroupItem, populateComponentFolderData, monitor);
        }

        /// <summary>
        /// Static form so the children of a group can be built without a provider instance. The
        /// caller decides whether to include the Components folder.
        /// </summary>
        public static List<TreeItem> PopulateWorkspacesAndComponentsForRepository(ScmTreeItem workspaceGroupItem, bool populateComponentFolderData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);

            try
            {
                monitor.Worked(10);
                List<TreeItem> workspaces = new List<TreeItem>();

                // The folder goes in first and the list is not sorted again. The folder therefore
                // stays ahead of the workspaces, which are sorted among themselves.
                if (populateComponentFolderData)
                {
                    workspaces.Add(CreateComponentsFolder(workspaceGroupItem));
                }

                // Passes false as the refresh flag, so the registry is asked for the contributor's
                // workspaces without forcing a refresh. Eighty of the 120 units go to this step.
                List<TreeItem> workspaceTreeItems = GetWorkspacesForWorkspaceGroup(workspaceGroupItem, false, new SubProgressMonitor(monitor, 80));

                workspaces.AddRange(workspaceTreeItems);
                return workspaces;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// This just populates a specified workspaces underneath the specified parent item. It is used in cases where the user
        /// must login to a new repository (like when starting the wizard).
        /// </summary>
        /// <param name="workspaceGroupItem"></param>
        /// <returns></returns>
        private static List<TreeItem> GetWorkspacesForWorkspaceGroup(ScmTreeItem workspaceGroupItem, bool refreshFlag, IProgressMonitor monitor)
        {
            List<TreeItem> workspaces = new List<TreeItem>();
            try
            {
                monitor.Worked(10);

                // First we add all of the workspaces for this repository
                ITeamRepository repository = workspaceGroupItem.Handle as ITeamRepository;
                if (repository != null)
                {
                    // Progress budget: 10 up front, 70 for the registry query, 50 reported
                    // directly, 50 for the per-workspace loop, and 10 in the finally block.
                    List<WorkspaceWorkingCopy> repositoryWorkspaces = registry.GetCurrentContributorRepositoryWorkspaces(repository, refreshFlag, new SubProgressMonitor(monitor, 70));
                    monitor.Worked(50);
                    SubProgressMonitor swm1 = new SubProgressMonitor(monitor, 50);
                    // The sub-monitor is started only when there are workspaces. Each workspace
                    // may then use one unit when its components are looked up.
                    if (repositoryWorkspaces.Count != 0)
                    {
                        swm1.BeginWork(SCMUILibraryResources.FETCHING, repositoryWorkspaces.Count*2);
                        foreach (WorkspaceWorkingCopy workspace in repositoryWorkspaces)
                        {
                            // The sync cache is keyed by repository URI plus workspace item id.
                            // The component lookup is made only for workspaces that have something
                            // loaded.
                            bool syncCachePopulated = syncCache.IsWorkspaceLoaded(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId);
                            string name = workspace.DTO.Name;
                            if (syncCachePopulated)
                            {
                                var cComps = registry.GetComponentsForWorkspace(workspace, new SubProgressMonitor(swm1, 1));
                                List<String> ids = new List<String>();
                                foreach (ComponentWorkingCopy cc in cComps)
                                {
                                    ids.Add(cc.ItemId);
                                }
                                // The component ids tell the sync cache which components count.
                                // For example, if a workspace "Dev" has components A and B and
                                // only A is loaded, it becomes "Dev" + " " +
                                // SOME_COMPONENTS_LOADED. With both loaded it becomes "Dev" + " "
                                // + WORKSPACE_LOADED.
                                bool partiallyLoaded = syncCache.IsWorkspacePartiallyLoaded(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId, ids);
                                if (partiallyLoaded)
                                {
                                    name = name + " " + SCMUILibraryResources.SOME_COMPONENTS_LOADED;
                                }
                                else
                                {
                                    name = name + " " + SCMUILibraryResources.WORKSPACE_LOADED;
                                }
                            }
                            // The space-separated suffix added above is what GetWorkspaceName
                            // strips off again when names are compared.
                            ScmTreeItem workspaceTreeItem = new ScmTreeItem(name, ScmTreeItemType.WORKSPACE, workspaceGroupItem, workspace);
                            workspaceTreeItem.Clear();
                            workspaceTreeItem.Add(new UnresolvedChildrenPlaceholderItem(workspaceTreeItem));
                            workspaces.Add(workspaceTreeItem);
                            //Found that we needed to clear the children and add the UnresolvedChildrenPlaceholderItem here because
                            // otherwise, when a workspace that already has a populated component hierarchy is selected in the MyWorkspacesSelectionPage
                            // (when providing an input for a new workspace creation), the NullCopyPage of the wizard wouldn't work correctly because
                            // it would ask for children of a streams.
                        }
                    }
                }
            }
            catch (TeamRepositoryException e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
            // Sorted here, so callers that append this list get the workspaces in comparator
            // order.
            workspaces.Sort(new TreeItemComparator());
            return workspaces;
        }

        /// <summary>
        /// Populates the children of a Workspace (i.e. components ).
        /// Reinitializes the entire content of a component tree, without regard
        /// for the previously held tree.
        /// </summary>
        /// <param name="myWorkspaceTreeItem"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private void PopulateChildrenComponentItems(ScmTreeItem myWorkspaceTreeItem, IProgressMonitor monitor)
        {
            if (myWorkspaceTreeItem == null)
            {
                return; // Nothing to populate.
            }
            lock (myWorkspaceTreeItem)
            {
                // Always a cached (non-refresh) rebuild. Monitor locks are reentrant, so the
                // three-argument overload can be reached from code that already holds this item's
                // lock.
                PopulateChildrenComponentItems(myWorkspaceTreeItem, false, monitor);
            }
        }

        /// <summary>
        /// Rebuilds the component children of a workspace item from the registry hierarchy. A
        /// refresh value of true is passed through to the registry lookup. The item's handle must
        /// be a WorkspaceWorkingCopy, or the casts throw.
        /// </summary>
        private void PopulateChildrenComponentItems(ScmTreeItem myWorkspaceTreeItem, bool refresh, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);

            try
            {
                monitor.Worked(10);
                if (myWorkspaceTreeItem == null || myWorkspaceTreeItem.Handle == null)
                {
                    // This early return still goes through the finally block, so the monitor is
                    // marked done.
                    return; // Nothing to populate.
                }
                // Fifty of the 100 units go to reading the hierarchy. This is where a refresh
                // request from PopulateChildrenComponentsInBackground reaches the registry.
                List<IHierarchicalComponentWorkingCopy> tmpComponentWorkingCopies = registry.GetComponentHierarchyForWorkspace((WorkspaceWorkingCopy)myWorkspaceTreeItem.Handle, refresh, new SubProgressMonitor(monitor, 50));

                // The new hierarchy is built under a detached copy of the item (created without a
                // parent). DataProviderUtil then reconciles the live item's children with it, so
                // the live item is never emptied while the tree shows it.
                ScmTreeItem tmpWorkspaceTreeItem = new ScmTreeItem(myWorkspaceTreeItem.Name, myWorkspaceTreeItem.Type, myWorkspaceTreeItem.Handle);
                CreateComponentTree(tmpComponentWorkingCopies, tmpWorkspaceTreeItem);
                DataProviderUtil.SyncExistingComponentTreeWithNewTree(myWorkspaceTreeItem, tmpWorkspaceTreeItem, false);
                // PopulateChildrenComponentItems gets called when a component gets refreshed, so we want to update the DisplayNames
                // to make sure any changes to the component show up under My Streams. For example, if the component is moved from
                // (unlabeled) to a named hierarchy, that should show up when refreshing.
                myWorkspaceTreeItem.Name = GetDisplayNameForWorkspace((WorkspaceWorkingCopy)myWorkspaceTreeItem.Handle, new SubProgressMonitor(monitor, 30));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns the sub-component items of a component item. The list is empty when the item is
        /// null, its handle is not a HierarchicalComponentWorkingCopy, or it has no sub-components.
        /// </summary>
        public static List<TreeItem> PopulateSubcomponents (ScmTreeItem componentTreeItem, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
            try
            {
                List<ScmTreeItem> subcomponentTreeItems = null;
                if (componentTreeItem != null)
                {
                    if (componentTreeItem.Handle is HierarchicalComponentWorkingCopy)
                    {
                        HierarchicalComponentWorkingCopy componentWorkingCopy = componentTreeItem.Handle as HierarchicalComponentWorkingCopy;
                        if (componentWorkingCopy.HasSubcomponents)
                        {
                            // The component item is passed as the parent, so the new items are
                            // created under it as well as being returned.
                            subcomponentTreeItems = CreateComponentTree(componentWorkingCopy.Subcomponents, componentTreeItem);
                        }
                    }
                }
                // Ninety units are reported after the work, since CreateComponentTree takes no
                // monitor.
                monitor.Worked(90);

                // The capacity matches the result so the copy does not grow, and it is zero when
                // nothing was built.
                List<TreeItem> children = new List<TreeItem>(subcomponentTreeItems != null ? subcomponentTreeItems.Count : 0);
                if (subcomponentTreeItems != null)
                {
                    children.AddRange(subcomponentTreeItems);
                }
                  
                return children;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Repository login means the repository data should do the "RepositoryRefreshState.CACHE_WITH_REFRESH", since contributor's
        /// workspaces and components data may have been changed. For example, contributor's workspaces may/may not exist when the
        /// contributor gets invited to a repository.
        /// </summary>
        private void Repository_LoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "MWDataProvider: Entering Repository_LoggedIn event handler");
            // Only a repository that ends up ACTIVE is reloaded. When its group is not in this
            // tree, the lookup gives null and the refresh leaves the tree alone.
            if (e.repository != null && e.repository.State== TeamRepositoryState.ACTIVE)
            {
                TreeItem workspaceGroupItem = ScmTreeItemUtil.FindWorkspaceGroup(rootItem, e.repository);
                // The group item is cast to ScmTreeItem because the refresh reads and replaces its
                // children.
                RefreshWorkspaceGroupOnRepositoryLogin(e.repository, (ScmTreeItem)workspaceGroupItem);
            }
            RTCTrace.Msg(TraceLevel.Info, "MWDataProvider: Exiting Repository_LoggedIn event handler");
        }

        /// <summary>
        /// Repository login/refresh means the repository data should do the "TeamRepositoryCacheRefreshAction.REFRESH_ALL",
        /// since contributor's workspaces and components data may have been changed
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="workspaceGroupItem"></param>
        private void RefreshWorkspaceGroupOnRepositoryLogin(ITeamRepository repository, ScmTreeItem workspaceGroupItem)
        {
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(
                delegate(object input, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES, 100);

                    try
                    {
                        if (workspaceGroupItem != null)
                        {
                            // Restoring the plain short name undoes the offline tag that
                            // Repository_LoggedOut or the initial population may have set.
                            workspaceGroupItem.Name = repository.ConnectionInfo.ShortName;
                            workspaceGroupItem.Clear();
                            // The component cache is refreshed before the folder and the workspace
                            // items are created, so items built from the registry see current
                            // data.
                            registry.RefreshComponentsForRepository(repository, new SubProgressMonitor(monitor, 20));
                            if (populateComponentFolderData)
                            {
                                workspaceGroupItem.Add(CreateComponentsFolder(workspaceGroupItem));
                            }

                            // Passing true makes the registry re-query the contributor's
                            // workspaces instead of using what was cached while the user was
                            // logged out.
                            List<TreeItem> workspaceTreeItems = GetWorkspacesForWorkspaceGroup(workspaceGroupItem, true, new SubProgressMonitor(monitor, 60));
                            workspaceTreeItems.Sort(new TreeItemComparator());
                            foreach (TreeItem workspace in workspaceTreeItems)
                            {
                                workspaceGroupItem.Add(workspace);
                            }
                        }
                    }
                    finally
                    {
                        monitor.Worked(2);
                        monitor.Done();
                    }
                    return null;
                }, new object(), null);
        }

        /// <summary>
        /// Removes the repository from the cache if the repository gets logged out
        /// </summary>
        private void Repository_LoggedOut(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "MWDataProvider: Entering Repository_LoggedOut event handler");
            if (e.repository != null && e.repository.State == TeamRepositoryState.OFF_LINE)
            {
                registry.RemoveWorkspacesForRepository(e.repository);
                registry.RemoveComponentFolderRepository(e.repository);
                TreeItem workspaceGroupItem = ScmTreeItemUtil.FindWorkspaceGroup(rootItem, e.repository);
                
                if (workspaceGroupItem != null)
                {
                    workspaceGroupItem.Name = String.Format(SCMUILibraryResources.OFFLINE_WORKSPACE_GROUP_TAG, e.repository.ConnectionInfo.ShortName);
                    // The group is emptied without a placeholder. It shows no children until a
                    // login refresh fills it again.
                    workspaceGroupItem.Clear();
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "MWDataProvider: Exiting Repository_LoggedOut event handler");
        }

        /// <summary>
        /// Unlike logout, removal also takes the group item out of the root, after clearing its
        /// children and purging the registry.
        /// </summary>
        private void Repository_Removed(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                registry.RemoveWorkspacesForRepository(e.repository);
                registry.RemoveComponentFolderRepository(e.repository);

                TreeItem workspaceGroupItem = ScmTreeItemUtil.FindWorkspaceGroup(rootItem, e.repository);
                if (workspaceGroupItem != null)
                {
                    workspaceGroupItem.Clear();
                    rootItem.Remove(workspaceGroupItem);
                }
            }
        }

        /// <summary>
        /// Builds the new group the same way PopulateAllWorkspaceGroups does and inserts it by
        /// name, so the root stays sorted.
        /// </summary>
        private void Repository_Added(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                ITeamRepository repository = e.repository;

                string displayName = repository.ConnectionInfo.ShortName;
                if (repository.State != TeamRepositoryState.ACTIVE)
                {
                    displayName = String.Format(SCMUILibraryResources.OFFLINE_WORKSPACE_GROUP_TAG, e.repository.ConnectionInfo.ShortName);
                }

                ScmTreeItem workspaceGroupItem = new ScmTreeItem(displayName, ScmTreeItemType.WORKSPACE_GROUP, rootItem, repository);
                workspaceGroupItem.Clear();
                workspaceGroupItem.Add(new UnresolvedChildrenPlaceholderItem(workspaceGroupItem));

                TreeItem.InsertByName(rootItem, workspaceGroupItem);

                // An ACTIVE repository is filled right away. The refresh clears the placeholder
                // that was just added and replaces it with real children.
                if (e.repository.State == TeamRepositoryState.ACTIVE)
                {
                    RefreshWorkspaceGroupOnRepositoryLogin(repository, workspaceGroupItem);
                }
            }
        }

        /// <summary>
        /// Reacts only when the current contributor gains or loses ownership. If the user was the
        /// old owner and is not the new one, the workspace is removed. If the user was not the old
        /// owner and is the new one, it is added. In every other case nothing changes.
        /// </summary>
        private void Workspace_OwnerChanged(object sender, WorkspaceOwnerChangedEventArgs e)
        {
            if (e.workspace != null && e.oldContributor != null)
            {
                Contributor currentContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(e.workspace.Parent);

                if (currentContributor.ItemId.Equals(e.oldContributor.ItemId) && !currentContributor.ItemId.Equals(e.workspace.DTO.Owner.ItemId))
                {
                    RemoveWorkspace(e.workspace);
                }
                else if (!currentContributor.ItemId.Equals(e.oldContributor.ItemId) && currentContributor.ItemId.Equals(e.workspace.DTO.Owner.ItemId))
                {
                    //We want to send an empty list because we won't update the components cache for a change in ownership, and the components
                    //cache will be setup by AddWorkspace
                    AddWorkspace(e.workspace, new List<ComponentWorkingCopy>(), true);
                }
            }
        }

        private void Workspace_Added(object sender, WorkspaceOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                AddWorkspace(e.workspace, e.components, false);
            }
        }

        /// <summary>
        /// Registers a workspace in the registry, optionally refreshes its component hierarchy in
        /// the background, and adds a tree item for it. The tree step still runs after a registry
        /// failure, because the catch only logs the error.
        /// </summary>
        private void AddWorkspace(WorkspaceWorkingCopy workspace, List<ComponentWorkingCopy> components, bool refreshHierarchy)
        {
            try
            {
                registry.AddNewWorkspace(workspace);

                //We want to populate the components cache for the created workspace, but since workspace components cache is already populated
                //if we are dealing with ownership change, we shouldn't perform the opeartion
                if (refreshHierarchy || components.Count > 0)
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                        {
                            monitor.BeginWork(SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 10);
                            try
                            {
                                registry.RefreshComponentHierarchyForWorkspace(workspace, new SubProgressMonitor(monitor, 8));
                                return null;
                            }
                            finally
                            {
                                monitor.Done();
                            }
                        }, null, delegate(object result, object inputValue, bool cancelled, Exception error) { });
                }
            }
            catch (Exception e2)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Could not add workspace " + workspace.DTO.Name + " : " + e2);
            }

            // Duplicate events are handled by item id. If a workspace item with the same id is
            // already under a group, no second item is added, although the registry was still
            // updated above.
            ScmTreeItem preexistingWorkspaceItem = FindWorkspaceTreeItem(workspace.DTO.ItemId);
            if (preexistingWorkspaceItem != null)
            {
                return;
            }

            ScmTreeItem workspaceGroupItem = ScmTreeItemUtil.FindWorkspaceGroup(rootItem, workspace.Parent);
            // While the group still holds its placeholder, no item is added. Expanding the group
            // will load the workspace from the registry anyway.
            if (!PendingChildrenComputer.HasUnresolvedChildren(workspaceGroupItem))
            {
                // The new item is named from the DTO name only, without a loaded suffix, and
                // inserted at its sorted position among the group's children.
                ScmTreeItem workspaceTreeItem = new ScmTreeItem(workspace.DTO.Name, ScmTreeItemType.WORKSPACE, workspaceGroupItem, workspace);
                workspaceTreeItem.Clear();
                workspaceTreeItem.Add(new UnresolvedChildrenPlaceholderItem(workspaceTreeItem));
                workspaceGroupItem.InsertBySortAttribute(workspaceTreeItem);
            }
        }

        private void Workspace_Deleted(object sender, WorkspaceOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                RemoveWorkspace(e.workspace);
            }
        }

        /// <summary>
        /// The registry entry is always removed. The tree item is removed only when the group's
        /// children are already resolved, since an unexpanded group has nothing to remove.
        /// </summary>
        private void RemoveWorkspace(WorkspaceWorkingCopy workspace)
        {
            registry.RemoveWorkspace(workspace);

            ScmTreeItem workspaceGroupItem = ScmTreeItemUtil.FindWorkspaceGroup(rootItem, workspace.Parent);
            if (!PendingChildrenComputer.HasUnresolvedChildren(workspaceGroupItem))
            {
                TreeItem treeItem = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(rootItem, workspace);
                if (treeItem != null)
                {
                    workspaceGroupItem.Remove(treeItem);
                }
            }
        }

        /// <summary>
        /// When a workspace is refreshed, we need to update the entry in the hashmap and reset its children because
        /// components on the server may have been added or deleted. We also need to go through each component since its
        /// ordering may have changed, any of the components could have been refreshed.
        /// </summary>
        private void Workspace_Refreshed(object sender, WorkspaceOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                // Only workspaces owned by the logged-in contributor are reloaded. Refresh events
                // for other workspaces are ignored.
                Contributor currentContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(e.workspace.Parent);

                if (currentContributor.ItemId.Equals(e.workspace.DTO.Owner.ItemId))
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                        {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_WORKSPACES, 100);
                            try
                            {
                                monitor.Worked(10);
                                // The registry returns its refreshed copy. A null result skips the
                                // tree update, leaving the item as it was.
                                WorkspaceWorkingCopy updatedWorkspace = registry.RefreshWorkspace(e.workspace, new SubProgressMonitor(monitor, 20));
                                if (updatedWorkspace != null)
                                {
                                    // Locking the workspace while we refresh the components because we need to clear its components first,
                                    // and there's a possibility that the components could get refreshed externally through components refresh event becase
                                    // we populate the components in the background.
                                    lock (updatedWorkspace)
                                    {
                                        registry.RefreshComponentsForWorkspace(updatedWorkspace, new SubProgressMonitor(monitor, 20));
                                        ScmTreeItem workspaceTreeItem = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(rootItem, updatedWorkspace);
                                        if (workspaceTreeItem != null)
                                        {
                                            // The item's name may carry a loaded suffix, so it is
                                            // stripped before being compared with the event's DTO
                                            // name. For example, "Dev" + " " + WORKSPACE_LOADED
                                            // compares as "Dev".
                                            string name = GetWorkspaceName(workspaceTreeItem.Name);
                                            if (!name.Equals(e.workspace.DTO.Name))
                                            {
                                                workspaceTreeItem.Name = GetDisplayNameForWorkspace(updatedWorkspace, new SubProgressMonitor(monitor, 20));
                                                TreeItem workspaceParent = workspaceTreeItem.Parent;
                                                // The target index is looked up with the item's
                                                // handle before that handle is replaced by the
                                                // updated copy below.
                                                workspaceParent.MoveBySortAttribute(workspaceTreeItem, ScmTreeItemUtil.FindWorkspaceIndexInMyWorkspaces(rootItem, (WorkspaceWorkingCopy)workspaceTreeItem.Handle));
                                            }
                                            // The item is pointed at the registry's refreshed
                                            // copy, so later lookups and the tooltip use current
                                            // data.
                                            workspaceTreeItem.Handle = updatedWorkspace;
                                            workspaceTreeItem.SetTooltip();
                                            // The rebuild runs while updatedWorkspace is still
                                            // locked. The component handlers lock the same
                                            // registry copy, so they cannot rebuild this workspace
                                            // at the same time.
                                            PopulateChildrenComponentItems(workspaceTreeItem, new SubProgressMonitor(monitor, 20));
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                 monitor.Worked(10);
                                 monitor.Done();
                            }
                            return null;
                        }, new object(), null);
                }
            }
        }

        /// <summary>
        /// Renames the matching workspace item, if it is in this tree. Its display name is
        /// recomputed with any loaded suffix, and it is removed and reinserted to keep its siblings
        /// sorted. A null workspace or an item not in the tree is skipped inside the runner.
        /// </summary>
        private void Workspace_Renamed(object sender, WorkspaceOperationEventArgs e)
        {
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_WORKSPACES, 10);
                    try
                    {
                        if (e.workspace != null)
                        {
                            ScmTreeItem workspaceTreeItem = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(rootItem, e.workspace);
                            if (workspaceTreeItem != null)
                            {
                                // The registry is updated before the name is rebuilt, since
                                // GetDisplayNameForWorkspace reads the workspace's components from
                                // the registry.
                                registry.UpdateWorkspace(e.workspace);
                                workspaceTreeItem.Name = GetDisplayNameForWorkspace(e.workspace, new SubProgressMonitor(monitor, 8));
                                TreeItem parent = workspaceTreeItem.Parent;
                                parent.Remove(workspaceTreeItem);
                                parent.InsertBySortAttribute(workspaceTreeItem);
                                workspaceTreeItem.SetTooltip();
                            }
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(1);
                        monitor.Done();
                    }
                }, new object(), null);
        }

        /// <summary>
        /// When a workspace group is refreshed for a repository, we need to reload all the top level children (only in background
        /// if the treeview receives the event)
        /// </summary>
        private void WorkspaceGroup_Refreshed(object sender, WorkspaceRepositoryEventArgs e)
        {
            ScmTreeItem workspaceGroupItem = ScmTreeItemUtil.FindWorkspaceGroup(rootItem, e.repository);
            // The group item is locked, so a repository whose group is not in this tree is
            // skipped.
            if (workspaceGroupItem == null)
            {
                return;
            }
            lock (workspaceGroupItem)
            { 
                // A TreeView sender means the view itself asked for the refresh. The group is then
                // cleared and filled lazily through a PendingChildrenComputer bound to that view's
                // dispatcher.
                TreeView treeView = sender as TreeView;

                if (treeView != null)
                {
                    // Several providers may receive the same event. Only the one whose rootItem is
                    // a top-level item of the sending view acts on it.
                    if (!ContainsRootItem(treeView))
                    {
                        // Nothing to do since we're not refreshing us
                        return;
                    }
                    workspaceGroupItem.Clear();
                    PendingChildrenComputer computer = new PendingChildrenComputer(treeView.Dispatcher);
                    computer.ChildrenProviders += PopulateInBackground;
                    // The placeholder has to be added before computation starts, because it is
                    // what marks the group as having pending children for PopulateInBackground to
                    // fill.
                    workspaceGroupItem.Add(new UnresolvedChildrenPlaceholderItem(workspaceGroupItem));
                    computer.StartPendingChildrenComputation(workspaceGroupItem);
                }
                else
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                        {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_WORKSPACES, 100);
                            try
                            {
                                // With no view as sender, the children are fetched first and the
                                // group is cleared only afterwards, so it keeps its old children
                                // during the fetch.
                                List<TreeItem> workspaceTreeItems = PopulateInBackground(workspaceGroupItem, new SubProgressMonitor(monitor, 80));
                                workspaceGroupItem.Clear();
                                workspaceTreeItems.Sort(new TreeItemComparator());
                                foreach (TreeItem workspace in workspaceTreeItems)
                                {
                                    workspaceGroupItem.Add(workspace);
                                }
                                return null;
                            }
                            finally
                            {
                                monitor.Worked(10);
                                monitor.Done();
                            }
                        }, new object(), null);
                }
            }
        }
        /// <summary>
        /// When all the workspace groups need to refresh, we need to reload all the top level children of the root (only in background
        /// if the treeview is receiving the event as sender). We also need to populate the component folder.
        /// </summary>
        private void WorkspaceGroups_Refreshed(object sender, EventArgs e)
        {
            // Locking rootItem serializes full resets of the root. The same lock is not taken by
            // the per-group handler, which locks the group item instead.
            lock (rootItem)
            {
                TreeView treeView = sender as TreeView;
                if (treeView != null)
                {
                    if (!ContainsRootItem(treeView))
                    {
                        // Nothing to do since we're not refreshing us
                        return;
                    }
                    PendingChildrenComputer computer = new PendingChildrenComputer(treeView.Dispatcher);
                    computer.ChildrenProviders += PopulateInBackground;
                    RTCTrace.Msg(TraceLevel.Info, "WorkspaceGroups_Refreshed : Clearing root item");
                    // The root is cleared and given a single placeholder, so the view shows it as
                    // pending while PopulateInBackground rebuilds every group.
                    rootItem.Clear();
                    rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
                    RTCTrace.Msg(TraceLevel.Info, "WorkspaceGroups_Refreshed : Starting pending children computer");
                    computer.StartPendingChildrenComputation(rootItem);
                }
                else
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                        {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_WORKSPACES, 100);
                            try
                            {
                                monitor.Worked(10);
                                // In this branch the root is cleared before the fetch, so the tree
                                // shows no groups until the new ones are added.
                                rootItem.Clear();
                                List<TreeItem> workspaceGroupItems = PopulateInBackground(rootItem, new SubProgressMonitor(monitor, 80));
                                workspaceGroupItems.Sort(new TreeItemComparator());
                                foreach (TreeItem workspaceGroupItem in workspaceGroupItems)
                                {
                                    rootItem.Add(workspaceGroupItem);
                                }
                                return null;
                            }
                            finally
                            {
                                monitor.Worked(10);
                                monitor.Done();
                            }
                        }, new object(), null);
                }
            }
        }

        /// <summary>
        /// Populates the specified parentItem in the background
        /// </summary>
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> children = new List<TreeItem>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);
            try
            {
                monitor.Worked(10);
                object parentHandle = parent.Handle;

                // A DummyHandle marks the root. All workspaces are refreshed in the registry, and
                // the groups are rebuilt, already sorted, by PopulateAllWorkspaceGroups. The
                // finally block still runs on this return.
                if (parentHandle is DummyHandle)
                {
                    registry.RefreshWorkspaces(new SubProgressMonitor(monitor, 60)); // Refresh everything
                    return PopulateAllWorkspaceGroups(monitor);
                }

                if (parentHandle is ITeamRepository)
                {
                    // For a group, the workspace list is re-queried from the server. These items
                    // are named from the DTO name only, without the loaded suffix that
                    // GetWorkspacesForWorkspaceGroup adds.
                    List<WorkspaceWorkingCopy> repositoryWorkspaces = registry.RefreshWorkspacesForRepository(parentHandle as ITeamRepository, new SubProgressMonitor(monitor, 40));

                    foreach (WorkspaceWorkingCopy workspace in repositoryWorkspaces)
                    {
                        ScmTreeItem workspaceTreeItem = new ScmTreeItem(workspace.DTO.Name, ScmTreeItemType.WORKSPACE, parent, workspace);
                        workspaceTreeItem.Add(new UnresolvedChildrenPlaceholderItem(workspaceTreeItem));
                        children.Add(workspaceTreeItem);
                    }

                    registry.RefreshComponentsForRepository(parentHandle as ITeamRepository, new SubProgressMonitor(monitor, 40));
                    // Here the Components folder is sorted together with the workspaces, unlike
                    // PopulateWorkspacesAndComponentsForRepository, which keeps it first.
                    if (populateComponentFolderData)
                    {
                        children.Add(CreateComponentsFolder(parent));
                    }
                }
                else if (parentHandle is WorkspaceWorkingCopy)
                {
                    WorkspaceWorkingCopy workspaceWorkingCopy = parentHandle as WorkspaceWorkingCopy;
                    // Making sure the workspace from the registry are used whenever possible. So, we go to the registry and find them
                    // there instead of obtaining them directly from the MWDataProvider.
                    WorkspaceWorkingCopy workspace = registry.GetWorkspace(workspaceWorkingCopy);

                    if (workspace != null)
                    {
                        // The flat component list is fetched with refresh set to true, and the
                        // hierarchy is then read from the cache without a refresh. Together they
                        // use 80 + 20 of the 120 units.
                        List<ComponentWorkingCopy> workspaceComponents = registry.GetComponentsForWorkspace(workspace, true, new SubProgressMonitor(monitor, 80));
                        List<IHierarchicalComponentWorkingCopy> workspaceComponentWorkingCopies = registry.GetComponentHierarchyForWorkspace(workspace, false, new SubProgressMonitor(monitor, 20));

                        List<ScmTreeItem> workspaceComponentTreeItems = CreateComponentTree(workspaceComponentWorkingCopies, parent);

                        foreach (ScmTreeItem child in workspaceComponentTreeItems)
                        {
                            children.Add(child);
                        }
                        // Both the hierarchical items and a flat item for every component are
                        // added. A flat item gets the loaded icon only when the sync cache reports
                        // that component as loaded in this workspace.
                        if (workspaceComponents.Count != 0)
                        {
                            foreach (ComponentWorkingCopy comp in workspaceComponents)
                            {
                                ScmTreeItem componentTreeItem = new ScmTreeItem(comp.DisplayName, ScmTreeItemType.COMPONENT, parent, comp);
                                if (syncCache != null && syncCache.IsLoadedComponent(comp.Repository.ConnectionInfo.RepositoryURI, comp.Parent.ItemId, comp.ItemId))
                                {
                                    componentTreeItem.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
                                }
                                children.Add(componentTreeItem);
                            }
                        }
                    }
                }

                children.Sort(new TreeItemComparator());
                return children;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds tree items for a component hierarchy under the given parent, with the flag to
        /// DataProviderUtil set to false. The items are attached to the parent and also returned.
        /// </summary>
        private static List<ScmTreeItem> CreateComponentTree(List<IHierarchicalComponentWorkingCopy> componentWorkingCopies, TreeItem parent)
        {
            return DataProviderUtil.CreateComponentTree(componentWorkingCopies, parent, false);
        }

        /// <summary>
        /// The parent must be a repository group, because its handle gives the repository used to
        /// find the current contributor. The folder's handle carries that repository and
        /// contributor, and GetComponentFolder finds the folder by the handle's type.
        /// </summary>
        private static TreeItem CreateComponentsFolder(TreeItem parent)
        {
            ITeamRepository repository = parent.Handle as ITeamRepository;
            Contributor currentContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
            ScmTreeItem componentsFolderTreeItem = new ScmTreeItem(SCMUILibraryResources.COMPONENTS, ScmTreeItemType.COMPONENT_FOLDER, parent, new ComponentFolderWorkingCopy(repository, currentContributor));

            componentsFolderTreeItem.Clear();
            // The placeholder defers the owned-component query until the folder is expanded.
            componentsFolderTreeItem.Add(new UnresolvedChildrenPlaceholderItem (componentsFolderTreeItem));

            return componentsFolderTreeItem;
        }

        /// <summary>
        /// Populates the components owned by the connected contributor for the parentItem
        /// </summary>
        public static List<TreeItem> PopulateComponentsForFolder(ScmTreeItem parentItem, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 120);
            try
            {
                monitor.Worked(10);
                List<TreeItem> componentItems = new List<TreeItem>();

                // Returns an empty list unless the parent's handle is a ComponentFolderWorkingCopy
                // with a non-null repository.
                ComponentFolderWorkingCopy holdingFolderWorkingCopy = parentItem.Handle as ComponentFolderWorkingCopy;
                if (holdingFolderWorkingCopy != null)
                {
                    ITeamRepository repository = holdingFolderWorkingCopy.Repository;
                    if (repository != null)
                    { 
                        List<ComponentWorkingCopy> components = registry.GetComponentsForContributor(repository, new SubProgressMonitor(monitor, 80));
                        foreach (ComponentWorkingCopy component in components)
                        {
                            // Folder items use DisplayNameWithVisibility, whereas workspace
                            // component items use DisplayName. UpdateComponent keeps this
                            // difference when it renames items.
                            ScmTreeItem componentItem = new ScmTreeItem(component.DisplayNameWithVisibility, ScmTreeItemType.COMPONENT, parentItem, component);
                            componentItem.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
                            componentItem.Overlay2 = ScmTreeItemUtil.GetIconUri("mycompnt_ovr.gif");
                            componentItem.SetTooltip();

                            componentItems.Add(componentItem);
                        }
                    }
                }

                componentItems.Sort(new TreeItemComparator());
                return componentItems;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        private void Component_Created(object sender, ComponentOperationEventArgs e)
        {
            // With optionalEditorContext set, the workspace's component list is left alone, but
            // owned components are still added to the Components folder.
            if (e.workspace != null && !e.optionalEditorContext)
            {
                WorkspaceWorkingCopy workspace = registry.GetWorkspace(e.repository, e.workspace);
                if (workspace != null)
                {
                    lock (workspace)
                    {
                        // The registry is given the full component list carried by the event, so
                        // the background rebuild that follows can read the cache without
                        // refreshing.
                        registry.SetAllComponentsForWorkspace(workspace, e.componentsWithHierarchy);
                        PopulateChildrenComponentsInBackground(workspace, false);
                    }
                }
            }

            AddNewComponentsToFolder(e.repository, e.components);
        }

        /// <summary>
        /// Keeps only the components whose owner id equals the current contributor's item id and
        /// adds them to the contributor's cache. It then rebuilds the Components folder if this
        /// tree has one.
        /// </summary>
        private void AddNewComponentsToFolder(ITeamRepository repository, List<ComponentWorkingCopy> comps)
        { 
            //find the new components owned by the current contributor
            List<ComponentWorkingCopy> ownedComps = new List<ComponentWorkingCopy>();
            Contributor currContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
            foreach (ComponentWorkingCopy comp in comps)
            {
                if (comp.OwnerId.Equals(currContributor.ItemId))
                {
                    ownedComps.Add(comp);
                }
            }

            registry.AddComponentsForContributor(repository, ownedComps);

            ScmTreeItem folderItem = GetComponentFolder(repository);
            //folder doesn't exist because user didn't run wizard yet, so getting components will populate the cache
            if (folderItem != null)
            {
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                runner.Run(delegate(object input, IProgressMonitor monitor)
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_STREAMS, 100);
                        try
                        {
                            // The folder is emptied before the owned components are re-read, so it
                            // shows no children until the query returns.
                            folderItem.Clear();
                            List<TreeItem> componentTreeItems = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));
                            componentTreeItems.Sort(new TreeItemComparator());
                            foreach (TreeItem component in componentTreeItems)
                            {
                                folderItem.Add(component);
                            }
                            return null;
                        }
                        finally
                        {
                            monitor.Worked(10);
                            monitor.Done();
                        }
                    }, new object(), null);
            }
        }

        private void Component_Added(object sender, ComponentOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                WorkspaceWorkingCopy workspace = registry.GetWorkspace(e.repository, e.workspace);
                if (workspace != null)
                {
                    // The lock is on the registry's copy of the workspace, the same object
                    // Workspace_Refreshed locks, so a replace-and-rebuild here cannot interleave
                    // with a refresh of that workspace.
                    lock (workspace)
                    {
                        registry.SetAllComponentsForWorkspace(workspace, e.componentsWithHierarchy);
                        PopulateChildrenComponentsInBackground(workspace, false);
                    }
                }
            }
        }

        private void Component_Deleted(object sender, ComponentOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                WorkspaceWorkingCopy workspace = registry.GetWorkspace(e.repository, e.workspace);
                if (workspace != null)
                {
                    lock (workspace)
                    {
                        // When the event carries full data, the cache is replaced and rebuilt from
                        // it. When it carries only ids, the cache is not touched, and the rebuild
                        // passes refresh set to true so the hierarchy is fetched again.
                        if (!e.IdsOnly)
                        {
                            registry.SetAllComponentsForWorkspace(workspace, e.componentsWithHierarchy);
                            PopulateChildrenComponentsInBackground(workspace, false);
                        }
                        else
                        {
                            PopulateChildrenComponentsInBackground(workspace, true);
                        }
                    }
                }
            }
        }

        private void Component_Updated(object sender, ComponentOperationEventArgs e)
        {
            if (e.components != null)
            {
                // The registry copies are updated first, then every tree item for each component
                // is renamed, under groups for the event's repository and under root children that
                // have no repository handle.
                registry.UpdateComponentsInAllWorkspaces(e.components);
                foreach (ComponentWorkingCopy component in e.components)
                {
                    UpdateComponent(e.repository, component);
                }
            }
        }

        private void Component_HierarchyChanged(object sender, ComponentOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                WorkspaceWorkingCopy workspace = registry.GetWorkspace(e.repository, e.workspace);
                if (workspace != null)
                {
                    lock (workspace)
                    {
                        registry.SetAllComponentsForWorkspace(workspace, e.componentsWithHierarchy);
                        PopulateChildrenComponentsInBackground(workspace, false);
                    }
                }
            }
        }

        private void RefreshComponentsForWorkspace(object sender, WorkspaceOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                WorkspaceWorkingCopy workspace = e.workspace;
                // This handler locks the event's own workspace object, not a copy looked up in the
                // registry.
                lock (workspace)
                {
                    PopulateChildrenComponentsInBackground(workspace, true);
                }
            }   
        }

        /// <summary>
        /// Does nothing when the workspace has no item in this tree. Otherwise it starts a
        /// background rebuild of that item's components, with the item locked for the duration of
        /// the rebuild.
        /// </summary>
        private void PopulateChildrenComponentsInBackground(WorkspaceWorkingCopy workspace, bool refresh)
        {
            TreeItem item = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(rootItem, workspace);
            if (item != null)
            {
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
                    try
                    {
                        lock (item)
                        {
                            PopulateChildrenComponentItems(item as ScmTreeItem, refresh, new SubProgressMonitor(monitor, 80));
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(10);
                        monitor.Done();
                    }
                }, new object(), null);
            }
        }

        /// <summary>
        /// Walks root, then group, then each child of the group. Root children whose handle is not
        /// a repository are searched too. All items carrying the component's id are renamed, their
        /// tooltips are refreshed, and they are reinserted at their sorted position.
        /// </summary>
        private void UpdateComponent(ITeamRepository repository, ComponentWorkingCopy component)
        {
            // Update the tree item for this component anywhere that it appears.
            IEnumerator<TreeItem> workspaceGroupEnumerator = rootItem.GetEnumerator();
            workspaceGroupEnumerator.Reset();
            
            while (workspaceGroupEnumerator.MoveNext()) // For each workspace group
            {
                object workspaceGroupChild = workspaceGroupEnumerator.Current;
                ScmTreeItem workspaceGroupTreeItem = workspaceGroupChild as ScmTreeItem;
                if (workspaceGroupTreeItem != null)
                {
                    ITeamRepository workspaceGroup = workspaceGroupTreeItem.Handle as ITeamRepository;
                    // Repositories are compared with RepositoryComparer rather than by reference,
                    // so an equal repository object from the event still matches the group's
                    // handle.
                    if (workspaceGroup == null || new RepositoryComparer().Equals(workspaceGroup, repository))
                    {
                        // workspaceGroup might be null if it's a component folder.
                        IEnumerator<TreeItem> enumerator = workspaceGroupTreeItem.GetEnumerator();
                        enumerator.Reset();

                        while (enumerator.MoveNext())
                        {
                            ScmTreeItem workspaceItem = enumerator.Current as ScmTreeItem;
                            if (workspaceItem != null)
                            {
                                List<ScmTreeItem> components = workspaceItem.FindAllChildComponentsMatchingId(component.ItemId);

                                foreach (ScmTreeItem componentItem in components)
                                {
                                    if (componentItem != null)
                                    {
                                        // Update the name of the component, its tooltip and then remove and reinsert in its parent
                                        // since its got a new name and its order might have changed.
                                        if (workspaceItem.Handle is ComponentFolderWorkingCopy)
                                        {
                                            componentItem.Name = component.DisplayNameWithVisibility;
                                            componentItem.SetTooltip();
                                        }
                                        else
                                        {
                                            componentItem.Name = component.DisplayName;
                                            componentItem.SetTooltip();
                                        }
                                        TreeItem componentItemParent = componentItem.Parent;
                                        // Removing and reinserting the item is what re-sorts it
                                        // after the rename, since its new name may change its
                                        // place among its siblings.
                                        componentItemParent.Remove(componentItem);
                                        componentItemParent.InsertBySortAttribute(componentItem);
                                    }
                                }// while(each componentItem)
                            }//end of if
                        }// while(each workspaceItem)
                    }
                }
            }
        }

        /// <summary>
        /// Callback to update the components cache and UI for this contributor since their access rights may have changed. This
        /// operation will also affect the streams.
        /// </summary>
        private void Component_AccessChanged(object sender, ChangeComponentAccessOperationEventArgs e)
        {
            // The changed component is wrapped in a one-item list for the registry's bulk update
            // methods, which are applied to all workspaces and then to the streams of each
            // connected project area.
            List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();
            components.Add(e.component);
            registry.UpdateComponentsInAllWorkspaces(components);

            List<ProjectAreaWorkingCopy> projectAreas = ProcessClient.DefaultInstance.GetConnectedProjectAreas();
            foreach (ProjectAreaWorkingCopy projectAreaWorkingCopy in projectAreas)
            {
                registry.UpdateComponentsInAllStreams(projectAreaWorkingCopy, components);
            }

            Contributor currentContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(e.repository);
            
            // Only the owner's Components folder is affected by an access change, so the folder is
            // rebuilt only when the current contributor owns the component.
            if (currentContributor.ItemId.Equals(e.component.OwnerId))
            {
                registry.UpdateComponentForContributor(e.repository, e.component);
                ScmTreeItem folderItem = GetComponentFolder(e.repository);

                if (folderItem != null)
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                        {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
                            try
                            {
                                monitor.Worked(10);
                                folderItem.Clear();
                                List<TreeItem> componentTreeItems = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));
                                componentTreeItems.Sort(new TreeItemComparator());
                                foreach (TreeItem component in componentTreeItems)
                                {
                                    folderItem.Add(component);
                                }
                                return null;
                            }
                            finally
                            {
                                monitor.Worked(10);
                                monitor.Done();
                            }
                        }, new object(), null);
                }
            }
        }

        /// <summary>
        /// Callback to update the components cache and UI for this contributor since a component's ownership can change.
        /// This operation will also affect the streams.
        /// </summary>
        private void Component_OwnerChanged(object sender, ChangeComponentOwnerOperationEventArgs e)
        {
            List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();
            components.Add(e.component);
            registry.UpdateComponentsInAllWorkspaces(components);

            List<ProjectAreaWorkingCopy> projectAreas = ProcessClient.DefaultInstance.GetConnectedProjectAreas();
            foreach (ProjectAreaWorkingCopy projectAreaWorkingCopy in projectAreas)
            {
                registry.UpdateComponentsInAllStreams(projectAreaWorkingCopy, components);
            }

            Contributor currentContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(e.repository);
            //need to refresh workspace in workspace cache so that ownership change is reflected in tooltip
            WorkspaceWorkingCopy workspace = new WorkspaceWorkingCopy(e.repository, e.component.Parent);

            // There are three cases. If the user lost ownership, the component leaves the user's
            // folder. If the user gained it, the component joins. If the user is neither the old
            // nor the new owner, only the workspace and stream caches are updated.
            if (currentContributor.ItemId.Equals(e.oldOwnerId))
            {
                registry.RemoveComponentsForContributor(e.repository, components);
                ScmTreeItem folderItem = GetComponentFolder(e.repository);

                // The workspace refresh and rebuild run only inside this branch, so they are
                // skipped when the tree has no Components folder for the repository.
                if (folderItem != null)
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                        {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
                            try
                            {
                                monitor.Worked(10);
                                folderItem.Clear();
                                List<TreeItem> componentTreeItems = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));
                                componentTreeItems.Sort(new TreeItemComparator());
                                foreach (TreeItem component in componentTreeItems)
                                {
                                    folderItem.Add(component);
                                }

                                registry.RefreshComponentsForWorkspace(workspace, new SubProgressMonitor(monitor, 20));
                                //update the UI to ensure tooltip with ownership is correct, fine to lock here since this refresh is user driven
                                lock (workspace)
                                {
                                    ScmTreeItem workspaceItem = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(rootItem, workspace);
                                    // A workspace not shown in this tree gives a null item, which
                                    // the overload below returns early on.
                                    PopulateChildrenComponentItems(workspaceItem, new SubProgressMonitor(monitor, 20));
                                }
                                return null;
                            }
                            finally
                            {
                                monitor.Worked(10);
                                monitor.Done();
                            }
                        }, new object(), null);
                }
            }
            else if (currentContributor.ItemId.Equals(e.newOwnerId))
            {
                registry.AddComponentsForContributor(e.repository, components);
                ScmTreeItem folderItem = GetComponentFolder(e.repository);
                if (folderItem != null)
                {
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                runner.Run(delegate(object input, IProgressMonitor monitor)
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
                        try
                        {
                            monitor.Worked(10);
                            folderItem.Clear();
                            List<TreeItem> componentTreeItems = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));
                            componentTreeItems.Sort(new TreeItemComparator());
                            foreach (TreeItem component in componentTreeItems)
                            {
                                folderItem.Add(component);
                            }

                            registry.RefreshComponentsForWorkspace(workspace, new SubProgressMonitor(monitor, 20));

                            //update the UI to ensure tooltip with ownership is correct, fine to lock here since this refresh is user driven
                            lock (workspace)
                            {
                                ScmTreeItem workspaceItem = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(rootItem, workspace);
                                PopulateChildrenComponentItems(workspaceItem, new SubProgressMonitor(monitor, 20));
                            }
                            return null;
                        }
                        finally
                        {
                            monitor.Worked(10);
                            monitor.Done();
                        }
                    }, new object(), null);
                }
            }
        }

        /// <summary>
        /// Returns the first child of the repository's group whose handle is a
        /// ComponentFolderWorkingCopy. It returns null when the group is not in the tree or has no
        /// such child, as when populateComponentFolderData is false.
        /// </summary>
        private ScmTreeItem GetComponentFolder(ITeamRepository repository)
        {
            IEnumerator<TreeItem> wgEnumerator = rootItem.GetEnumerator();
            wgEnumerator.Reset();
            while (wgEnumerator.MoveNext())
            {
                ScmTreeItem wgItem = wgEnumerator.Current as ScmTreeItem;
                if (wgItem != null)
                {
                    ITeamRepository holder = wgItem.Handle as ITeamRepository;
                    if (holder != null && new RepositoryComparer().Equals(repository, holder))
                    {
                        IEnumerator<TreeItem> folderEnumerator = wgItem.GetEnumerator();
                        while (folderEnumerator.MoveNext())
                        {
                            if (folderEnumerator.Current.Handle is ComponentFolderWorkingCopy)
                            {
                                return folderEnumerator.Current as ScmTreeItem;
                            }
                        }
                    }
                }//end of outer-if
            }//end of outer-while
            return null;
        }

        private void Components_LoadedUnloaded(object sender, SyncEventsMediator.LoadedComponentsEventArgs e)
        {
            // The registry's workspace list and the event's loaded list are captured before the
            // runner starts, and the background work uses these references.
            List<WorkspaceWorkingCopy> workspaceWorkingCopies = registry.GetWorkspaces();
            List <LoadedComponent> loadedComponents = e.LoadedComponents;

            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, workspaceWorkingCopies.Count * 2 + 4);
                        try
                        {
                            foreach (WorkspaceWorkingCopy workspace in workspaceWorkingCopies)
                            {
                                // Only workspaces with an item in this tree are updated. Each one
                                // gets its name rebuilt so the loaded suffix matches the new sync
                                // state.
                                ScmTreeItem workspaceItem = FindWorkspaceTreeItem(workspace.DTO.ItemId);
                                if (workspaceItem != null)
                                {
                                    monitor.Worked(2);
                                    List<ComponentWorkingCopy> components = registry.GetComponentsForWorkspace(workspace, new SubProgressMonitor(monitor, 1));

                                    workspaceItem.Name = GetDisplayNameForWorkspace(workspace, new SubProgressMonitor(monitor, 1));
                                    foreach (ComponentWorkingCopy component in components)
                                    {
                                        bool loaded = false;

                                        List<ScmTreeItem> componentItems = workspaceItem.FindAllChildComponentsMatchingId(component.ItemId);
                                        foreach (ScmTreeItem componentItem in componentItems)
                                        {
                                            if (componentItem != null)
                                            {
                                                foreach (LoadedComponent loadedComponent in loadedComponents)
                                                {
                                                    string id = loadedComponent.workspaceItemId;
                                                    string componentId = loadedComponent.componentItemId;
                                                    // A component counts as loaded only when the event
                                                    // lists the same workspace id, repository URI and
                                                    // component id. For example, if the event lists only
                                                    // (W1, repoA, C1), then in W1 the items for C1 get
                                                    // the loaded icon and those for C2 the unloaded one.
                                                    // The event's list is therefore treated as the
                                                    // complete loaded set.
                                                    if (workspace.DTO.ItemId.Equals(id) && workspace.Parent.ConnectionInfo.RepositoryURI.Equals(loadedComponent.repositoryUrl) && component.ItemId.Equals(componentId))
                                                    {
                                                        loaded = true;
                                                        break;
                                                    }
                                                }
                                                if (loaded)
                                                {
                                                    componentItem.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
                                                }
                                                else
                                                {
                                                    componentItem.Icon = ScmTreeItemUtil.GetIconUri("compont_unld_obj.gif");
                                                }
                                            }
                                        }// while(each componentItem)
                                    }// while(each component)
                                }// end of if (workspaceItem != null)
                            }// end of while(workspaceWorkingCopies)
                            return null;
                        }
                        finally
                        {
                            monitor.Worked(2);
                            monitor.Done();
                        }
                 }, new object(), null);
        }

        /// <summary>
        /// Given a string that represents the name of the workspace, modify the suffix meaning components loaded, so that we get a new name
        /// for workspace without the suffix. This is a helper method for UI update of partially loaded workspace.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns> return a string representation of the workspace without the suffix, just the name
        private string GetWorkspaceName(string name)
        {
            // Removes a loaded suffix added by GetDisplayNameForWorkspace or
            // GetWorkspacesForWorkspaceGroup. SOME_COMPONENTS_LOADED is checked first, and a name
            // with neither suffix is returned unchanged.
            string workspaceName = name;
            if (workspaceName.Contains(SCMUILibraryResources.SOME_COMPONENTS_LOADED))
            {
                // The minus one also drops the space that was put in front of the suffix. For
                // "Dev" + " " + suffix the suffix starts at index 4, so Substring(0, 3) gives
                // "Dev".
                workspaceName = name.Substring(0, name.IndexOf(SCMUILibraryResources.SOME_COMPONENTS_LOADED) - 1);
            }
            else if (workspaceName.Contains(SCMUILibraryResources.WORKSPACE_LOADED))
            {
                workspaceName = name.Substring(0, name.IndexOf(SCMUILibraryResources.WORKSPACE_LOADED) - 1);
            }
            return workspaceName;
        }


        /// <summary>
        /// Given a workspace, builds its display name with a suffix telling whether all or only some
        /// of its components are loaded.
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="monitor"></param>
        /// <returns></returns> return a string representation of the workspace with the correct suffix based
        /// flow desired for UI update when workspace has components loaded.
        private string GetDisplayNameForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor)
        {
            // Produces the same name rules as GetWorkspacesForWorkspaceGroup. The suffix is added
            // only when the sync cache reports the workspace as loaded, and its wording depends on
            // whether only part of the component list is loaded.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.RENAME, 100);
            try
            {
                // The component list is read from the registry even when the workspace turns out
                // not to be loaded. It uses 80 of the 100 units, and only Done is reported at the
                // end.
                List<ComponentWorkingCopy> workspaceComponents = registry.GetComponentsForWorkspace(workspace, new SubProgressMonitor(monitor, 80));
                List <String> compIds = new List<String>();

                bool syncCachePopulated = syncCache.IsWorkspaceLoaded(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId);
                string name = workspace.DTO.Name;
                if (syncCachePopulated)
                {
                    foreach (ComponentWorkingCopy comp in workspaceComponents)
                    {
                        compIds.Add(comp.ItemId);
                    }
                    bool partiallyLoaded = syncCache.IsWorkspacePartiallyLoaded(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId, compIds);
                    if (partiallyLoaded)
                    {
                        name = name + " " + SCMUILibraryResources.SOME_COMPONENTS_LOADED;
                    }
                    else
                    {
                        name = name + " " + SCMUILibraryResources.WORKSPACE_LOADED;
                    }
                }
                return name;
            }
            finally
            {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Empties the workspace item and rebuilds its component children from the cached
        /// hierarchy. It reads them back by enumerating the item, which relies on
        /// CreateComponentTree attaching them to it.
        /// </summary>
        public static List<TreeItem> RepopulateWorkspace(ScmTreeItem myWorkspaceTreeItem, IProgressMonitor monitor)
        {
            List<IHierarchicalComponentWorkingCopy> tmpComponentWorkingCopies = registry.GetComponentHierarchyForWorkspace((WorkspaceWorkingCopy)myWorkspaceTreeItem.Handle, false, monitor);
            List<TreeItem> sorted = new List<TreeItem>();
            myWorkspaceTreeItem.Clear();
            CreateComponentTree(tmpComponentWorkingCopies, myWorkspaceTreeItem);
            foreach (TreeItem t in myWorkspaceTreeItem)
            {
                sorted.Add(t);
            }
            // The sort applies only to the returned list. The order of the item's own children is
            // left as CreateComponentTree produced it.
            sorted.Sort(new TreeItemComparator());
            return sorted;
        }

        /// <summary>
        /// Callback to update the components under a workspace because a baseline has been updated for a repository. Since a workspace is local to a
        /// repository, iterating over all the workspaces will give cover all the updated baselines as we traverse each workspace.
        /// </summary>
        private void Baseline_Updated(object sender, BaselineUpdateArgs e)
        {
            // If this was just a deletion, then the name will be null, so we just don't
            // do anything.
            if (e.NewName != null)
            {
                IEnumerator<TreeItem> workspaceGroupEnumerator = rootItem.GetEnumerator();
                workspaceGroupEnumerator.Reset();

                while (workspaceGroupEnumerator.MoveNext()) // For each workspace group
                {
                    object workspaceGroupChild = workspaceGroupEnumerator.Current;
                    ScmTreeItem workspaceGroupTreeItem = workspaceGroupChild as ScmTreeItem;
                    if (workspaceGroupTreeItem != null)
                    {
                        ITeamRepository workspaceGroup = workspaceGroupTreeItem.Handle as ITeamRepository;
                        BaselineDTO baselineDTO = e.BaselineDTO;
                        // Groups are matched on the baseline's RepositoryId, and root children
                        // with no repository handle are also searched. The renaming of matching
                        // components is left to ScmTreeItemUtil.
                        if (workspaceGroup == null || baselineDTO.RepositoryId.Equals(workspaceGroup.RepositoryId))
                        {
                            // If workspaceGroup is null, then it is a component folder rather than
                            // a workspace group, so it might contain components, so we have to go
                            // there too.
                            ScmTreeItemUtil.UpdateComponentsWithBaseline(workspaceGroupTreeItem.GetEnumerator(), baselineDTO, e.NewName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the workspace groups for the workspace tree item with the given item id
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns> return the item that corresponds to the workspace TreeItem
        public ScmTreeItem FindWorkspaceTreeItem(string itemId)
        {
            // Searches only two levels, root and then group children, and returns the first child
            // whose handle is a WorkspaceWorkingCopy with the given item id. It returns null when
            // there is none.
            IEnumerator<TreeItem> workspaceGroups = rootItem.GetEnumerator();
            workspaceGroups.Reset();
            while (workspaceGroups.MoveNext())
            {
                TreeItem workspaceGroup = workspaceGroups.Current as ScmTreeItem;
                if (workspaceGroup != null)
                {
                    IEnumerator<TreeItem> workspaces = workspaceGroup.GetEnumerator();
                    while (workspaces.MoveNext())
                    {
                        TreeItem workspaceItem = workspaces.Current;
                        ScmTreeItem workspace = workspaceItem as ScmTreeItem;

                        if (workspace != null)
                        {
                            if (workspace.Handle is WorkspaceWorkingCopy)
                            {
                                WorkspaceWorkingCopy wwc = workspace.Handle as WorkspaceWorkingCopy;
                                if (wwc.DTO.ItemId.Equals(itemId))
                                {
                                    return workspace;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true if the TreeView parent contains
        /// the TreeItem against which I decorate
        /// </summary>
        /// <param name="treeView"></param>
        /// <returns></returns> true if the TreeItem rootItem lists as child of the parent
        private bool ContainsRootItem(TreeView treeView)
        {
            // Compares by reference against the view's top-level items only, so a rootItem nested
            // deeper in that view does not count.
            bool contained = false;
            foreach (object child in treeView.Items)
            {
                if (child == rootItem)
                {
                    contained = true;
                    break;
                }
            }
            return contained;
        }

        /// <summary>
        /// Removes all event subscriptions held by this provider and its synchronization helper
        /// </summary>
        public void Cleanup()
        {
            // Need to get rid of all the subscriptions now.
            RemoveSubscriptions();
            // Get rid of the synchronizationHelper so make sure the events get unsubscribed.
            if (synchronizationHelper != null)
            {
                // The helper is always set by the constructor, so this runs whenever Cleanup is
                // called.
                synchronizationHelper.UnregisterEvents();
            }
        }

        /// <summary>
        /// Updates the baseline labels of dirty components. Source workspaces from the event are
        /// processed unless they are streams, and every target workspace is processed. Each entry
        /// is resolved to a repository by URL and then to a registry working copy, and entries that
        /// fail either lookup are skipped.
        /// </summary>
        private void Components_DirtyBaseline(object sender, SyncEventsMediator.DirtyComponentsEventArgs e)
        {
            List<LoadedComponent> dirtyComponents = e.DirtyComponents;
            List<WorkspaceWrapper> dirtyWorkspaces = e.ComponentSourceList;
            List<TargetWorkspace> dirtyTargets = e.ComponentTargetList;

            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    // The budget is two units for every source and target entry, and each
                    // decorated workspace uses its two units through a sub-monitor.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, (dirtyWorkspaces.Count + dirtyTargets.Count) * 2);
                    try
                    {
                        foreach (WorkspaceWrapper workspaceWrapper in dirtyWorkspaces)
                        {
                            //only want to work on workspaces now, streams are handled through targets
                            if (!workspaceWrapper.IsStream)
                            {
                                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspaceWrapper.RepositoryURL);
                                if (repository != null)
                                {
                                    WorkspaceWorkingCopy workingCopy = registry.GetWorkspace(repository.ConnectionInfo.RepositoryURI, workspaceWrapper.ItemId);
                                    if (workingCopy != null)
                                    {
                                        HandleComponentBaselineDecoration(workingCopy, dirtyComponents, new SubProgressMonitor(monitor, 2));
                                    }
                                }
                            }
                        }
                        foreach (TargetWorkspace target in dirtyTargets)
                        {
                            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(target.RepositoryUrl);
                            if (repository != null)
                            {
                                WorkspaceWorkingCopy workingCopy = registry.GetWorkspace(repository.ConnectionInfo.RepositoryURI, target.WorkspaceItemId);
                                if (workingCopy != null)
                                {
                                    HandleComponentBaselineDecoration(workingCopy, dirtyComponents, new SubProgressMonitor(monitor, 2));
                                }
                            }
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(2);
                        monitor.Done();
                    }
                }, new object(), null);
        }

        /// <summary>
        /// Relabels the component items of one workspace with the clean or dirty baseline format
        /// and sets IsAtBaseline to match. It returns early on null input, on a workspace with no
        /// item in this tree, or on a null component list.
        /// </summary>
        private void HandleComponentBaselineDecoration(WorkspaceWorkingCopy workingCopy, List<LoadedComponent> dirtyComponents, IProgressMonitor monitor)
        {
            if (workingCopy == null || workingCopy.DTO == null || dirtyComponents == null)
            {
                return;
            }

            ScmTreeItem workspaceItem = FindWorkspaceTreeItem(workingCopy.DTO.ItemId);
            if (workspaceItem == null)
            {
                return;
            }

            List<ComponentWorkingCopy> components = registry.GetComponentsForWorkspace(workingCopy, new SubProgressMonitor(monitor, 1));
            if (components == null)
            {
                return;
            }

            foreach (ComponentWorkingCopy comp in components)
            {
                // The clean label is built first. The character passed as the fourth argument is
                // U+200E, the left-to-right mark, which is given to both formats.
                string name = String.Format(ScmCommonConstants.ComponentNonDirtyBaselineFormat, comp.Name, comp.BaselineId, comp.BaselineName, '\u200E');
                List<ScmTreeItem> componentItems = workspaceItem.FindAllChildComponentsMatchingId(comp.ItemId);

                foreach (ScmTreeItem component in componentItems)
                {
                    // IsAtBaseline is reset only for components that have at least one tree item.
                    // A component with no items keeps its previous flag.
                    comp.IsAtBaseline = true;
                    // A component is dirty when the list holds an entry with the same workspace
                    // id, component id and repository URI, compared as strings.
                    if (dirtyComponents.Exists(dirtyComp => dirtyComp.workspaceItemId == workingCopy.DTO.ItemId &&
                                                                                 dirtyComp.componentItemId == comp.ItemId &&
                                                                                 dirtyComp.repositoryUrl == workingCopy.Parent.ConnectionInfo.RepositoryURI))
                    {
                        name = String.Format(ScmCommonConstants.ComponentDirtyBaselineFormat, comp.Name, comp.BaselineId, comp.BaselineName, '\u200E');
                        comp.IsAtBaseline = false;
                    }
                    component.Name = name;
                    component.SetTooltip();
                }
            }
        }



    }
}
