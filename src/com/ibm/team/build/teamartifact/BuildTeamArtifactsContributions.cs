/*
 * Keeps one BuildTreeViewDataProvider per project area and plugs build nodes into the team
 * artifacts tree. The constructor subscribes handlers to the process UI and process event
 * mediators. Expanding a project area node looks up or creates its provider and returns that
 * provider's cached builds folder node. Disconnect and logout events drop providers, while refresh
 * events only clear the cached node. The context menu and double-click or Enter handlers choose
 * their action from the selected BuildTreeViewItem's Type, and every access to the provider
 * dictionary takes a lock on it, because expansion runs on a background thread.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.build.menucontributions;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common.events;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.events;
using com.ibm.team.build.ui;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.repository.client;
using com.ibm.team.vs.@internal.service.dto;
using System.CodeDom;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.workitem.client;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.repository.service;

namespace com.ibm.team.build.teamartifact
{
    public class BuildTeamArtifactsContributions
    {
        /// <summary>
        /// Cache keyed by GetDataProviderKey. Entries are added only in GetDataProvider and removed
        /// only in ClearDataProviders.
        /// </summary>
        private readonly Dictionary<string, BuildTreeViewDataProvider> _buildDataProviders = new Dictionary<string, BuildTreeViewDataProvider>();

        /// <summary>
        /// The handlers are live as soon as this instance is constructed, and the mediators hold
        /// this object through the instance handlers subscribed here.
        /// </summary>
        internal BuildTeamArtifactsContributions()
        {
            //
            // build team artifact contributions
            //
            ProcessUIEventMediator.DefaultInstance.ProjectAreaNodeExpanded += new PendingChildrenComputer.GetChildrenInBackground(TeamArtifacts_ProjectAreaNodeExpanded);
            // The context menu and click handlers are static, so they never touch the provider
            // cache and depend only on the selected item.
            ProcessUIEventMediator.DefaultInstance.ContextMenuOpening += new System.Windows.Controls.ContextMenuEventHandler(BuildNodes_ContextMenuOpening);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += new System.Windows.Input.MouseButtonEventHandler(BuildNodes_DoubleOrEnterClicked);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeEnterKeyClicked += new System.Windows.Input.KeyEventHandler(BuildNodes_DoubleOrEnterClicked);





            //
            // Process UI event mediator subscriptions
            //
            ProcessEventMediator.DefaultInstance.ProjectAreaDisconnected += ProjectArea_Disconnected;
            // Logout and disconnect both remove the provider entirely, while refresh only drops
            // the provider's cached builds folder node.
            ProcessEventMediator.DefaultInstance.ProjectAreaLoggedOut += ProjectArea_Loggedout;
            ProcessEventMediator.DefaultInstance.ProjectAreasRefreshed += ProjectArea_Refreshed;

        }

        /// <summary>
        /// Returns null for a null working copy. Otherwise it looks up or creates the provider
        /// under the dictionary lock, so concurrent requests for the same project area share one
        /// provider.
        /// </summary>
        internal BuildTreeViewDataProvider GetDataProvider(ProjectAreaWorkingCopy projectAreaWorkingCopy)
        {
            if(projectAreaWorkingCopy == null)
            {
                return null;
            }

            BuildTreeViewDataProvider dataProvider;
            String buildDataProviderKey = GetDataProviderKey(projectAreaWorkingCopy);

            lock (_buildDataProviders)
            {
                // The check and the insert happen inside the same lock, so two threads cannot both
                // create a provider for one key.
                if(_buildDataProviders.ContainsKey(buildDataProviderKey))
                {
                    dataProvider = _buildDataProviders[buildDataProviderKey];
                }
                else
                {
                    dataProvider = new BuildTreeViewDataProvider(projectAreaWorkingCopy);
                    _buildDataProviders[buildDataProviderKey] = dataProvider;
                }
            }

            return dataProvider;
        }

        /// <summary>
        /// Concatenates the repository URI and the item id with no separator, e.g. URI "R" and id
        /// "X" give "RX". Parent and ConnectionInfo must be set and DTO must be a RepoItemDTO, or
        /// this line throws.
        /// </summary>
        private String GetDataProviderKey(ProjectAreaWorkingCopy pACopy)
        {
            return pACopy.Parent.ConnectionInfo.RepositoryURI + ((RepoItemDTO)pACopy.DTO).ItemId;
        }

        /// <summary>
        /// Resolves the item's project area through BuildUtil. If that yields null, the overload
        /// above returns null.
        /// </summary>
        internal BuildTreeViewDataProvider GetDataProvider(BuildTreeViewItem item)
        {
            return GetDataProvider(BuildUtil.GetProjectArea(item));
        }

        #region Team Artifacts Contributions

        /// <summary>
        /// This event handler is invoked in a background thread.
        /// 
        /// This is invoked when the configuration explorer is expanded.
        /// </summary>
        private List<TreeItem> TeamArtifacts_ProjectAreaNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            // The capacity is one because at most one builds folder node is ever returned.
            List<TreeItem> items = new List<TreeItem>(1);
            // Work is reported in steps of 20, 30 and 50 out of 100, but the full 100 is reported
            // only on the logged-in path.
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);

            // The finally block ends the monitor even when resolving the area or building the node
            // throws.
            try
            {
                if (parent is TATreeItem)
                {
                    ProjectAreaWorkingCopy pAWC = BuildUtil.GetProjectArea(parent);
                    monitor.Worked(20);

                    // Only project areas whose repository is logged in get a builds folder. In any
                    // other case an empty list is returned.
                    if ((pAWC != null) && (pAWC.Parent != null) &&
                        (pAWC.Parent.State == TeamRepositoryState.LOGGED_IN))
                    {
                        // Locking the working copy serialises concurrent expansions of the same
                        // project area, so its root node is created only once.
                        lock (pAWC)
                        {
                            monitor.Worked(30);
                            BuildTreeViewDataProvider dataProvider = GetDataProvider(pAWC);

                            // The first expansion builds the root node and stores it on the
                            // provider. Later expansions reuse that node until a refresh, logout
                            // or disconnect clears it.
                            if (dataProvider.BuildContributions == null)
                            {
                                BuildTreeViewItem buildItem = dataProvider.GetRootItem(BuildUIResources.BuildFolder,
                                                                              BuildTreeItemType.BUILDS_FOLDER);
                                if (buildItem != null)
                                {
                                    items.Add(buildItem);
                                    // Links the new node back to the expanded project area node.
                                    buildItem.Parent = parent;
                                }

                                // This call is made even when GetRootItem returned null. In that
                                // case nothing was added to items.
                                dataProvider.SetBuildContribution(buildItem);
                            }
                            else
                            {
                                // Returns the stored node as the single child instead of building
                                // a new one.
                                items = new List<TreeItem>() { dataProvider.BuildContributions };
                            }
                        }

                        monitor.Worked(50);
                    }
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        #endregion

        #region Mediator Event Handlers

        #region Team Artifacts

        private static void BuildNodes_ContextMenuOpening(Object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            // The event source must be a CustomTreeView, or the cast throws.
            CustomTreeView treeView = (CustomTreeView)e.Source;

            // Menu entries are added only when exactly one node is selected.
            if (treeView.GetSelectedItems().Count != 1)
                return;

            TreeItem item = treeView.SelectedItem as TreeItem;

            if (item == null)
            {
                return;
            }

            lock (item)
            {
                if (item is BuildTreeViewItem)
                {
                    BuildTreeViewItem buildItem = (BuildTreeViewItem)item;
                    IBuildItemContributions contribution = null;
                    // Types without a case leave contribution null, so no entries are added for
                    // them.
                    switch (buildItem.Type)
                    {
                        case BuildTreeItemType.BUILDS_FOLDER:
                            contribution = new BuildsFolderMenuContributions();
                            break;

                        case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                            contribution = new BuildEngineFolderMenuContribution();
                            break;

                        case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                            contribution = new BuildDefinitonFolderMenuContribution();
                            break;

                        case BuildTreeItemType.BUILD_ENGINE:
                            contribution = new BuildEngineMenuContribution();
                            break;

                        case BuildTreeItemType.BUILD_DEFINITION:
                            contribution = new BuildDefinitionInternalMenuContribution();
                            break;

                        case BuildTreeItemType.BUILD_QUEUE:
                            contribution = new BuildQueueMenuContribution();
                            break;

                        case BuildTreeItemType.BUILD_FOLDER:
                            contribution = new BuildDefinitionChildFolderMenuContribution();
                            break;
                            
                    }

                    if (contribution != null)
                    {
                        contribution.AddContextMenu(e, treeView, buildItem.Handle);
                    }
                }
            }
        }

        private static void BuildNodes_DoubleOrEnterClicked(Object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TreeView treeView = (System.Windows.Controls.TreeView)e.Source;
            TreeItem item = treeView.SelectedItem as TreeItem;
            if (item == null)
            {
                return;
            }
            
            lock (item)
            {
                if (item is BuildTreeViewItem)
                {
                    BuildTreeViewItem buildItem = (BuildTreeViewItem)item;

                    // Only queue, engine and definition nodes open a view. BUILDS_FOLDER and
                    // unlisted types do nothing. Only the definition case marks the event handled,
                    // so for the other types the routed event keeps going.
                    switch (buildItem.Type)
                    {
                        case BuildTreeItemType.BUILDS_FOLDER:
                            break;

                        case BuildTreeItemType.BUILD_QUEUE:
                            BuildUtil.ShowBuildQueue(buildItem);
                            break;

                        case BuildTreeItemType.BUILD_ENGINE:
                            BuildUtil.ShowBuildActivity(buildItem);
                            break;

                        case BuildTreeItemType.BUILD_DEFINITION:
                            BuildUtil.ShowBuildResults(buildItem);
                            e.Handled = true;
                            break;
                        
                    }
                }
            }
        }

        #endregion

        #region ProcessUIEventMediator event handlers

        void ProjectArea_Disconnected(object sender, ProjectAreaOperationEventArgs e)
        {
            ClearDataProviders(e.GetProjectAreas());
        }

        void ProjectArea_Loggedout(object sender, ProjectAreaOperationEventArgs e)
        {
            ClearDataProviders(e.GetProjectAreas());
        }

        void ProjectArea_Refreshed(object sender, ProjectAreaOperationEventArgs e)
        {
            List<ProjectAreaWorkingCopy> areas = e.GetProjectAreas();
            // A null or empty list of areas leaves the cache untouched.
            if (e.GetProjectAreas() != null && areas.Count > 0)
            {
                foreach (ProjectAreaWorkingCopy pACopy in areas)
                {
                    String buildDataProviderKey = GetDataProviderKey(pACopy);

                    lock (_buildDataProviders)
                    {
                        // The provider stays cached, but its builds folder node is removed, so the
                        // next expansion rebuilds the node through GetRootItem.
                        if (_buildDataProviders.ContainsKey(buildDataProviderKey))
                        {
                            // clear cache
                            _buildDataProviders[buildDataProviderKey].RemoveBuildContribution();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each area found in the cache, this clears the provider's builds node and then
        /// removes the provider. A null or empty collection does nothing.
        /// </summary>
        private void ClearDataProviders(ICollection<ProjectAreaWorkingCopy> disconnectedProjectAreas)
        {
            if (disconnectedProjectAreas != null && disconnectedProjectAreas.Count > 0)
            {
                foreach (ProjectAreaWorkingCopy pACopy in disconnectedProjectAreas)
                {
                    String buildDataProviderKey = GetDataProviderKey(pACopy);

                    lock (_buildDataProviders)
                    {
                        if (_buildDataProviders.ContainsKey(buildDataProviderKey))
                        {
                            // The contribution is cleared before removal, so the provider holds no
                            // stale node even if another reference to it outlives the cache entry.
                            _buildDataProviders[buildDataProviderKey].RemoveBuildContribution();
                            _buildDataProviders.Remove(buildDataProviderKey);
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
