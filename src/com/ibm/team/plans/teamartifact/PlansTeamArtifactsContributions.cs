/*
 * Hooks the plans feature into the team artifacts tree. The constructor subscribes to UI and
 * process events and registers the menu and favorites contributions. Because it uses +=, each
 * extra instance subscribes its handlers again. Expanding a project area node builds or reuses a
 * cached Plans root node through a per-project-area data provider, kept in a static dictionary
 * keyed by repository URI plus item id. Context-menu and double-click handlers dispatch on the
 * selected plans node's type. Refresh events clear a provider's data, while disconnect and logout
 * clear it and also remove it from the dictionary.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.plans.resources;
using com.ibm.team.plans.data;
using com.ibm.team.plans.commands;
using com.ibm.team.plans.menucontributions;
using com.ibm.team.plans.util;
using com.ibm.team.process.ui.favorites;
using System.Collections.Generic;
using com.ibm.team.plans.client.wrappers;

namespace com.ibm.team.plans.teamartifact
{
    public class PlansTeamArtifactsContributions
    {
        /// <summary>
        /// Static; every access locks the dictionary, since it is read from the expand handler while
        /// a project area lock is held, and from the event handlers without one.
        /// </summary>
        private static readonly Dictionary<string, PlansTreeViewDataProvider> plansDataProviders = new Dictionary<string, PlansTreeViewDataProvider>();

        public PlansTeamArtifactsContributions()
        {
            ProcessUIEventMediator processUIEventMediator = ProcessUIEventMediator.DefaultInstance;
            // Only the expansion handler is an instance method. It returns the child nodes to add
            // under the expanded project area.
            processUIEventMediator.ProjectAreaNodeExpanded += TeamArtifacts_ProjectAreaNodeExpanded;
            processUIEventMediator.ContextMenuOpening += PlansNodes_ContextMenuOpening;
            processUIEventMediator.TeamArtifactsNodeDoubleClicked += PlansNodes_DoubleOrEnterClicked;

            ProcessEventMediator processEventMediator = ProcessEventMediator.DefaultInstance;
            // Disconnect and logout both lead to ClearDataProviders, while refresh only clears
            // data and keeps the provider.
            processEventMediator.ProjectAreaDisconnected += ProjectArea_Disconnected;
            processEventMediator.ProjectAreaLoggedOut += ProjectArea_Loggedout;
            processEventMediator.ProjectAreasRefreshed += ProjectArea_Refreshed;

            MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
            // This registration is what PlansNodeMenuContribution relies on when it asks the
            // registry for a plan node's items.
            registry.AddContextMenuContribution(typeof(PlanWrapper), new PlanItemMenuContribution());

            FavoritesObjectResolverRegistry favRegistry = FavoritesObjectResolverRegistry.DefaultInstance;
            // The four keys match the type ids handled by PlanFavoritesObjectsResolver, and each
            // key gets its own resolver instance.
            favRegistry.Register("backlogplan", new PlanFavoritesObjectsResolver());
            favRegistry.Register("currentplan", new PlanFavoritesObjectsResolver());
            favRegistry.Register("defaultplan", new PlanFavoritesObjectsResolver());
            favRegistry.Register("releaseplan", new PlanFavoritesObjectsResolver());
        }

        /// <summary>
        /// Gets the plans tree-view data provider corresponding to the project area
        /// </summary>
        /// <param name="projectAreaWorkingCopy">Project area working copy</param>
        /// <returns>the plans tree view data provider</returns>
        internal static PlansTreeViewDataProvider GetDataProvider(ProjectAreaWorkingCopy projectAreaWorkingCopy)
        {
            // A null argument returns null without touching the dictionary.
            if (projectAreaWorkingCopy == null)
            {
                return null;
            }

            PlansTreeViewDataProvider dataProvider;

            // Unique key that identifies each tree view data provider
            string key = GetDataProviderKey(projectAreaWorkingCopy);
            // The lookup and the insert run under one lock, so two callers cannot create two
            // providers for the same key.
            lock (plansDataProviders)
            {
                if (plansDataProviders.ContainsKey(key))
                {
                    dataProvider = plansDataProviders[key];
                }
                else
                {
                    // A provider is created on its first request and stays until
                    // ClearDataProviders removes its key.
                    dataProvider = new PlansTreeViewDataProvider(projectAreaWorkingCopy);
                    plansDataProviders[key] = dataProvider;
                }
            }

            return dataProvider;
        }

        /// <summary>
        /// Gets the key for the right data provider corresponding to a project area
        /// </summary>
        /// <param name="pACopy">Project Area working Copy</param>
        /// <returns>Key corresponding to the repo uri and project area item id</returns>
        private static string GetDataProviderKey(ProjectAreaWorkingCopy pACopy)
        {
            // The repository URI and the item id are joined with no separator between them.
            // Parent, ConnectionInfo and DTO must be non-null here.
            return pACopy.Parent.ConnectionInfo.RepositoryURI + pACopy.DTO.ItemId;
        }

        /// <summary>
        /// Invoked when a project area node is expanded on team artifacts UI
        /// </summary>
        /// <param name="parent">Team artifacts project area node</param>
        /// <param name="monitor">progress handle</param>
        /// <returns>All the child nodes for the project area passed in</returns>
        private List<TreeItem> TeamArtifacts_ProjectAreaNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            // The capacity is one because at most the Plans root is added. The list stays empty
            // when the node is not a TATreeItem or its repository is not connected.
            List<TreeItem> children = new List<TreeItem>(1);

            // BeginWork sets up 100 units of work. The finally below calls Done even if building
            // the root throws.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, PlansUIResources.FetchingPlansData, 100);
            try
            {
                // A root node has to be created for each project area that gets expanded
                if (parent is TATreeItem)
                {
                    // Get and add project area contributions to result
                    ProjectAreaWorkingCopy projectAreaWorkingCopy = PlansUtil.GetProjectArea(parent);
                    // Only a project area whose repository connection is established gets plans
                    // nodes. Otherwise nothing is cached and an empty list is returned.
                    if (projectAreaWorkingCopy != null && projectAreaWorkingCopy.Parent != null && projectAreaWorkingCopy.Parent.State == com.ibm.team.repository.common.TeamRepositoryState.CONNECTION_ESTABLISHED)
                    {
                        // lock the project area to make sure only one thread is trying to calculate the root nodes
                        lock (projectAreaWorkingCopy)
                        {
                            // GetDataProvider takes the dictionary lock while this project area
                            // lock is held. The event handlers below take only the dictionary
                            // lock.
                            PlansTreeViewDataProvider plansDataProvider = GetDataProvider(projectAreaWorkingCopy);
                            // Null means this provider has no cached children list yet, so the
                            // root is built once under the lock.
                            if (plansDataProvider.PlansContributions == null)
                            {
                                TreeItem plansRootNode = plansDataProvider.GetRootItem(PlansUIResources.PlansNode, PlansTreeItemType.PLANS_FOLDER);
                                if (plansRootNode != null)
                                {
                                    children.Add(plansRootNode);
                                    // Links the new root back to the expanded project area node.
                                    plansRootNode.Parent = parent;
                                }

                                // Save result for future use
                                plansDataProvider.PlansContributions = children;
                            }
                            else
                            {
                                // Callers receive the same cached list instance each time.
                                children = plansDataProvider.PlansContributions;
                            }
                        }
                    }
                }
            }
            finally
            {
                com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.Done(monitor);
            }

            return children;
        }

        private static void PlansNodes_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The event source is cast to CustomTreeView, and the cast throws for any other
            // source.
            CustomTreeView treeView = (CustomTreeView) e.Source;

            // A menu is offered only when exactly one item is selected.
            if (treeView.GetSelectedItems().Count != 1)
            {
                return;
            }

            TreeItem selectedItemHandle = treeView.SelectedItem as TreeItem;
            if (selectedItemHandle == null)
            {
                return;
            }
            // Locking the item serializes this with the double-click handler, which locks the same
            // object.
            lock (selectedItemHandle)
            {
                if (selectedItemHandle is PlansTreeViewItem)
                {
                    PlansTreeViewItem plansItem = (PlansTreeViewItem)selectedItemHandle;

                    // Add contribution per node type
                    IPlansItemContributions contribution = null;
                    // The four folder-like types get the folder contribution, which adds
                    // create-plan only for PLANS_FOLDER. Dev lines, iterations and plans get the
                    // node contribution, which decides by the handle. Any other type gets no menu.
                    switch (plansItem.Type)
                    {
                        case PlansTreeItemType.PLANS_FOLDER:
                        case PlansTreeItemType.MY_CURRENT_PLANS:
                        case PlansTreeItemType.CURRENT_PLANS:
                        case PlansTreeItemType.ALL_PLANS:
                        {
                            contribution = new PlansFolderMenuContributions(plansItem.Type);
                            break;
                        }
                        case PlansTreeItemType.DEV_LINE:
                        case PlansTreeItemType.ITERATION:
                        case PlansTreeItemType.PLAN:
                        {
                            contribution = new PlansNodeMenuContribution();
                            break;
                        }
                        default:
                        {
                            break;
                        }
                    }
                    if (contribution != null)
                    {
                        // Handle is what PlansNodeMenuContribution tests as a PlanWrapper. The
                        // tree view's Tag supplies the TreeViewItem that the menu is attached to.
                        contribution.AddContextMenu(e, treeView, plansItem.Handle);
                    }
                }
            }
        }

        /// <summary>
        /// Mouse double left-clicked or Enter-key pressed on a planning artifact node
        /// </summary>
        private static void PlansNodes_DoubleOrEnterClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            TreeView treeView = (TreeView)e.Source;

            TreeItem selectedItemHandle = treeView.SelectedItem as TreeItem;
            if (selectedItemHandle == null)
            {
                return;
            }
            lock(selectedItemHandle)
            {
                if (selectedItemHandle is PlansTreeViewItem)
                {
                    PlansTreeViewItem plansItem = (PlansTreeViewItem)selectedItemHandle;

                    //Open on a plan node
                    switch (plansItem.Type)
                    {
                        case PlansTreeItemType.PLAN:
                        {
                            // Only plan nodes open a page, and other plans node types do nothing.
                            PlansUtil.ShowPlanPage(plansItem);
                            break;
                        }
                        default:
                        {
                            break;
                        }
                    }
                    // Any plans node marks the routed event handled, even when nothing was opened.
                    // Other kinds of node leave the event for further handlers.
                    e.Handled = true;
                }
            }
        }


        // project area was disconnected
        private void ProjectArea_Disconnected(object sender, ProjectAreaOperationEventArgs e)
        {
            // A disconnect clears the project area's provider and removes it from the dictionary.
            ClearDataProviders(e.GetProjectAreas());
        }

        // project area was logged out from
        private void ProjectArea_Loggedout(object sender, ProjectAreaOperationEventArgs e)
        {
            ClearDataProviders(e.GetProjectAreas());
        }

        // project area was refreshed
        private void ProjectArea_Refreshed(object sender, ProjectAreaOperationEventArgs e)
        {
            // Refresh keeps each provider in the dictionary but clears its data.
            ICollection<ProjectAreaWorkingCopy> refreshedProjectAreas = e.GetProjectAreas();
            //  Invalidate all root nodes for changes to aggregate properly.
            if (refreshedProjectAreas != null && refreshedProjectAreas.Count > 0)
            {
                foreach (ProjectAreaWorkingCopy project in refreshedProjectAreas)
                {
                    string key = GetDataProviderKey(project);
                    PlansTreeViewDataProvider provider;
                    lock (plansDataProviders)
                    {
                        // Only the lookup runs under the lock, and ClearData runs after it is
                        // released.
                        plansDataProviders.TryGetValue(key, out provider);
                    }
                    if (provider != null)
                    {
                        // Project areas that were never expanded have no provider and are skipped.
                        provider.ClearData();
                    }
                }
            }
        }

        // clears data providers when one or more disconnects
        private void ClearDataProviders(ICollection<ProjectAreaWorkingCopy> disconnectedProjectAreas)
        {
            // A null or empty collection does nothing.
            if (disconnectedProjectAreas != null && disconnectedProjectAreas.Count > 0)
            {
                foreach (ProjectAreaWorkingCopy project in disconnectedProjectAreas)
                {
                    string key = GetDataProviderKey(project);
                    PlansTreeViewDataProvider provider;
                    lock (plansDataProviders)
                    {
                        plansDataProviders.TryGetValue(key, out provider);
                    }
                    if (provider != null)
                    {
                        // Clearing comes first, then the key is removed under a second lock, so a
                        // later GetDataProvider call creates a fresh provider.
                        provider.ClearData();
                        lock (plansDataProviders)
                        {
                            plansDataProviders.Remove(key);
                        }
                    }
                }
            }
        }

    }

}
