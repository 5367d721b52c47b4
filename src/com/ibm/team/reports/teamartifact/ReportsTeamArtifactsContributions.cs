using System;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.data;
using com.ibm.team.reports.menucontributions;
using com.ibm.team.reports.resources;
using com.ibm.team.reports.util;

namespace com.ibm.team.reports.teamartifact
{
    /// <summary>
    /// Hooks reports into the team artifacts tree, and keeps one data provider per repository and
    /// project area for the lifetime of the process.
    /// </summary>
    public class ReportsTeamArtifactsContributions
    {
        private static readonly Dictionary<string, ReportsTreeViewDataProvider> reportsDataProviders = new Dictionary<string, ReportsTreeViewDataProvider>();

        public ReportsTeamArtifactsContributions()
        {
            ProcessUIEventMediator processUIEventMediator = ProcessUIEventMediator.DefaultInstance;
            processUIEventMediator.ProjectAreaNodeExpanded += TeamArtifacts_ProjectAreaNodeExpanded;
            processUIEventMediator.ContextMenuOpening += ReportsNodes_ContextMenuOpening;
            processUIEventMediator.TeamArtifactsNodeDoubleClicked += ReportsNodes_DoubleOrEnterClicked;
            processUIEventMediator.TeamArtifactsNodeEnterKeyClicked += ReportsNodes_DoubleOrEnterClicked;

            ProcessEventMediator processEventMediator = ProcessEventMediator.DefaultInstance;
            processEventMediator.ProjectAreaDisconnected += ProjectArea_Disconnected;
            processEventMediator.ProjectAreaLoggedOut += ProjectArea_Loggedout;
            processEventMediator.ProjectAreasRefreshed += ProjectArea_Refreshed;

            // The menus of the reports nodes are chosen by the type of the node's handle.
            MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
            registry.AddContextMenuContribution(typeof(ReportsDomainWrapper), new ReportsDomainMenuContribution());
            registry.AddContextMenuContribution(typeof(ReportsFolderWrapper), new ReportsFolderMenuContribution());
            registry.AddContextMenuContribution(typeof(ReportWrapper), new ReportItemMenuContribution());

            FavoritesObjectResolverRegistry.DefaultInstance.Register(ReportWrapper.TYPEID, new ReportFavoritesObjectsResolver());
        }

        /// <summary>
        /// Gets the reports tree-view data provider corresponding to the project area
        /// </summary>
        /// <param name="projectAreaWorkingCopy">Project area working copy</param>
        /// <returns>the reports tree view data provider, null for no project area</returns>
        internal static ReportsTreeViewDataProvider GetDataProvider(ProjectAreaWorkingCopy projectAreaWorkingCopy)
        {
            if (projectAreaWorkingCopy == null)
            {
                return null;
            }

            ReportsTreeViewDataProvider dataProvider;
            string key = GetDataProviderKey(projectAreaWorkingCopy);
            lock (reportsDataProviders)
            {
                if (reportsDataProviders.ContainsKey(key))
                {
                    dataProvider = reportsDataProviders[key];
                }
                else
                {
                    dataProvider = new ReportsTreeViewDataProvider(projectAreaWorkingCopy);
                    reportsDataProviders[key] = dataProvider;
                }
            }

            return dataProvider;
        }

        /// <summary>
        /// Gets the key for the right data provider corresponding to a project area
        /// </summary>
        /// <returns>Key corresponding to the repo uri and project area item id</returns>
        private static string GetDataProviderKey(ProjectAreaWorkingCopy pACopy)
        {
            return pACopy.Parent.ConnectionInfo.RepositoryURI + pACopy.DTO.ItemId;
        }

        /// <summary>
        /// Invoked in the background when a project area node is expanded on team artifacts UI
        /// </summary>
        /// <param name="parent">Team artifacts project area node</param>
        /// <param name="monitor">progress handle</param>
        /// <returns>The reports root node of the project area, once the repository is connected</returns>
        private List<TreeItem> TeamArtifacts_ProjectAreaNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> children = new List<TreeItem>(1);

            monitor = ProgressMonitorUtil.BeginWork(monitor, ReportsUIResources.FetchingReportsData, 100);
            try
            {
                if (parent is TATreeItem)
                {
                    ProjectAreaWorkingCopy projectAreaWorkingCopy = ReportsUtil.GetProjectArea(parent);
                    if (projectAreaWorkingCopy != null && projectAreaWorkingCopy.Parent != null && projectAreaWorkingCopy.Parent.State == com.ibm.team.repository.common.TeamRepositoryState.CONNECTION_ESTABLISHED)
                    {
                        // lock the project area to make sure only one thread is trying to calculate the root nodes
                        lock (projectAreaWorkingCopy)
                        {
                            ReportsTreeViewDataProvider reportsDataProvider = GetDataProvider(projectAreaWorkingCopy);
                            if (reportsDataProvider.ReportsContributions == null)
                            {
                                ReportsTreeViewItem reportsRootNode = reportsDataProvider.GetRootItem(ReportsUIResources.ReportsDomain, ReportsTreeItemType.REPORTS_DOMAIN);
                                reportsRootNode.Handle = new ReportsDomainWrapper(projectAreaWorkingCopy.Parent.ConnectionInfo.RepositoryURI, projectAreaWorkingCopy.DTO.ItemId);
                                reportsRootNode.Parent = parent;
                                children.Add(reportsRootNode);

                                // Save result for future use
                                reportsDataProvider.ReportsContributions = children;
                            }
                            else
                            {
                                children = reportsDataProvider.ReportsContributions;
                            }
                        }
                    }
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            return children;
        }

        /// <summary>
        /// Opens the menu of a single selected reports node: the items contributed for the type
        /// of its handle.
        /// </summary>
        private static void ReportsNodes_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            CustomTreeView treeView = (CustomTreeView)e.Source;

            if (treeView.GetSelectedItems().Count != 1)
            {
                return;
            }

            ReportsTreeViewItem reportsItem = treeView.SelectedItem as ReportsTreeViewItem;
            if (reportsItem == null || reportsItem.Handle == null)
            {
                return;
            }
            lock (reportsItem)
            {
                ContextMenu md = new ContextMenu();
                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(treeView, reportsItem.Handle), md);

                TreeViewItem item = (TreeViewItem)treeView.Tag;
                item.ContextMenu = md;
                item.ContextMenu.IsOpen = true;
                item.ContextMenu.IsEnabled = true;
            }
        }

        /// <summary>
        /// Mouse double left-clicked or Enter-key pressed on a reports node: a report opens its web page.
        /// </summary>
        private static void ReportsNodes_DoubleOrEnterClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            TreeView treeView = (TreeView)e.Source;

            ReportsTreeViewItem reportsItem = treeView.SelectedItem as ReportsTreeViewItem;
            if (reportsItem == null)
            {
                return;
            }
            lock (reportsItem)
            {
                if (reportsItem.Type == ReportsTreeItemType.REPORT)
                {
                    ReportsUtil.ShowReportsPage(reportsItem);
                }
                e.Handled = true;
            }
        }

        // project area was disconnected
        private void ProjectArea_Disconnected(object sender, ProjectAreaOperationEventArgs e)
        {
            ClearDataProviders(e.GetProjectAreas());
        }

        // project area was logged out from
        private void ProjectArea_Loggedout(object sender, ProjectAreaOperationEventArgs e)
        {
            ClearDataProviders(e.GetProjectAreas());
        }

        // project area was refreshed: the cached root is dropped, the provider kept
        private void ProjectArea_Refreshed(object sender, ProjectAreaOperationEventArgs e)
        {
            ICollection<ProjectAreaWorkingCopy> refreshedProjectAreas = e.GetProjectAreas();
            if (refreshedProjectAreas != null && refreshedProjectAreas.Count > 0)
            {
                foreach (ProjectAreaWorkingCopy project in refreshedProjectAreas)
                {
                    string key = GetDataProviderKey(project);
                    ReportsTreeViewDataProvider provider;
                    lock (reportsDataProviders)
                    {
                        reportsDataProviders.TryGetValue(key, out provider);
                    }
                    if (provider != null)
                    {
                        provider.ClearData();
                    }
                }
            }
        }

        // clears data providers when one or more disconnects
        private void ClearDataProviders(ICollection<ProjectAreaWorkingCopy> disconnectedProjectAreas)
        {
            if (disconnectedProjectAreas != null && disconnectedProjectAreas.Count > 0)
            {
                foreach (ProjectAreaWorkingCopy project in disconnectedProjectAreas)
                {
                    string key = GetDataProviderKey(project);
                    ReportsTreeViewDataProvider provider;
                    lock (reportsDataProviders)
                    {
                        if (reportsDataProviders.TryGetValue(key, out provider))
                        {
                            reportsDataProviders.Remove(key);
                        }
                    }
                    if (provider != null)
                    {
                        provider.ClearData();
                    }
                }
            }
        }
    }
}
