/*
 * Keeps an in-memory tree with two roots, one for repository connections and one for connected
 * project areas, which other code reads through GetItems. The constructor subscribes handlers to
 * the repository, process, transport and UI mediators, builds both roots, and then raises the
 * loaded event carrying the item list. After that, each handler finds an existing node with
 * FindSubItem or FindProjectArea. A repository node has its state flags changed in place. A
 * project area node is replaced by removing it and adding a fresh one. The mediators keep
 * references to this object through those handlers until Cleanup detaches them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;
using System.Security;
using System.ComponentModel;

using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.repository.client;
using com.ibm.team.process;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;
using RTCTrace = com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common.events;

using com.ibm.team.repository.explorer.repositoryconnections.resources;
using com.ibm.team.repository.explorer.repositoryconnections.events;
namespace com.ibm.team.repository.explorer.repositoryconnections
{
    /// <summary>
    /// A data provider for the repository connections tree.  
    /// 
    /// Handles repository connections and project areas.  
    /// </summary>
    internal class ConnectionsDataProvider
    {
        /// <summary>
        /// Top-level list returned by GetItems and sent with the loaded event; the two root nodes
        /// are its only members.
        /// </summary>
        TreeItems items = null;
        /// <summary>
        /// Root for repository nodes, created once on first population; every repository handler
        /// searches its sub items, so those handlers rely on population having run.
        /// </summary>
        TreeItem repoItem = null;
        TreeItem projectAreaItem = null;
        /// <summary>
        /// Handle objects attached to the two root nodes, which represent no real repository or
        /// project area.
        /// </summary>
        DummyHandle repoConnHandle = new DummyHandle();
        DummyHandle projectAreaHandle = new DummyHandle();

        #region Change Notifications
        IProcessClient processClient = ProcessFactory.GetProcessClient();
        ITeamRepositoryClient teamRepositoryClient = TeamPlatform.GetTeamRepositoryClient();
        ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
        IProcessEventMediator processEventMediator = ProcessEventMediator.DefaultInstance;
        object lockinstance = new object();

        TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;
        #endregion

        /// <summary>
        /// Returns the field itself, so nodes that handlers add or remove later show up through
        /// this same reference.
        /// </summary>
        public TreeItems GetItems()
        {
            return items;
        }

        /// <summary>
        /// A data provider for the part.  This keeps track of all items that will be displayed.
        /// </summary>
        public ConnectionsDataProvider()
        {
            items = new TreeItems();
            items.Clear();
            SetupSubscriptions();
            // Runs after SetupSubscriptions and fills both roots from the clients' current state,
            // then announces that the tree is loaded.
            PopulateTreeViewItems();
        }

        /// <summary>
        /// Each += here has a matching -= in RemoveSubscriptions; a handler added to one list and
        /// not the other stays attached after Cleanup and keeps this object reachable.
        /// </summary>
        private void SetupSubscriptions()
        {
            mediator.RepositoryAdded += RepositoryAdded;
            mediator.RepositoryRemoved += RepositoryRemoved;
            mediator.RepositoryLoggingIn += RepositoryLoggingIn;
            mediator.RepositoryLoggedIn += RepositoryLoggedIn;
            mediator.RepositoryLoggedOut += RepositoryLoggedOut;
            mediator.RepositoryLoginError += RepositoryLoginError;
            mediator.RepositoryLoginCanceled += this.RepositoryLoginCancel;
            mediator.RepositoryConnectionPropertiesChanged += this.RepositoryPropertiesChanged;

            processEventMediator.ProjectAreasConnected += ProjectAreaConnected;
            processEventMediator.ProjectAreaDisconnected += ProjectAreaDisconnected;
            processEventMediator.ProjectAreaLoggedOut += ProjectAreaLoggedOut;
            processEventMediator.ProjectAreasLoggedIn += ProjectAreaLoggedIn;
            processEventMediator.ProjectAreasRefreshed += ProjectAreaRefreshed;

            transportMediator.ScmLoginError += transportMediator_ScmLoginError;

            ProcessUIEventMediator.DefaultInstance.CollapseAllNodes += CollapseAllNodes;
        }

        private void RemoveSubscriptions()
        {
            mediator.RepositoryAdded -= RepositoryAdded;
            mediator.RepositoryRemoved -= RepositoryRemoved;
            mediator.RepositoryLoggingIn -= RepositoryLoggingIn;
            mediator.RepositoryLoggedIn -= RepositoryLoggedIn;
            mediator.RepositoryLoggedOut -= RepositoryLoggedOut;
            mediator.RepositoryLoginError -= RepositoryLoginError;
            mediator.RepositoryLoginCanceled -= RepositoryLoginCancel;
            mediator.RepositoryConnectionPropertiesChanged -= this.RepositoryPropertiesChanged;

            processEventMediator.ProjectAreasConnected -= ProjectAreaConnected;
            processEventMediator.ProjectAreaDisconnected -= ProjectAreaDisconnected;
            processEventMediator.ProjectAreaLoggedOut -= ProjectAreaLoggedOut;
            processEventMediator.ProjectAreasLoggedIn -= ProjectAreaLoggedIn;
            processEventMediator.ProjectAreasRefreshed -= ProjectAreaRefreshed;

            transportMediator.ScmLoginError -= transportMediator_ScmLoginError;

            ProcessUIEventMediator.DefaultInstance.CollapseAllNodes -= CollapseAllNodes;
        }


        /// <summary>
        /// The repository root is built before the project area root, so on first population
        /// items[0] is the repository root and items[1] is the project area root.
        /// </summary>
        private void PopulateTreeViewItems()
        {
            PopulateRepoConnectionTreeItems();
            
            PopulateProjectAreaTreeItems();

            // Raise event that the tree population is complete
            RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCConnectionsLoaded(new TreeLoadedEventArgs(items));
        }

        private void PopulateRepoConnectionTreeItems()
        {
            // The root is created only once; repeated calls reuse it and just rebuild its
            // children.
            if (repoItem == null)
            {
                repoItem = new TATreeItem(RepositoryConnectionsNamespaceResources.REPOSITORY_CONNECTIONS_TITLE, TATreeItemType.REPOSITORIES_ROOT, null, repoConnHandle);
                items.Add(repoItem);
            }
            PopulateRepoObjects();
        }

        private void PopulateProjectAreaTreeItems()
        {
            if (projectAreaItem == null)
            {
                projectAreaItem = new TATreeItem(RepositoryConnectionsNamespaceResources.PROJECT_AREA_ROOT, TATreeItemType.PROJECTAREAS_ROOT, null, projectAreaHandle);
                lock (items)
                {
                    items.Add(projectAreaItem);
                }
            }

            // Project area children are not cleared first: AddProjectAreas skips any area that
            // already has a node, so calling this again adds only new areas.
            List<ProjectAreaWorkingCopy> paInfos = processClient.GetConnectedProjectAreas();
            AddProjectAreas(paInfos);
        }

        private void PopulateRepoObjects()
        {
            // All repository nodes are dropped and rebuilt from the client's current list, so
            // calling this twice does not duplicate nodes.
            repoItem.Clear();

            List<ITeamRepository> teamRepos = new List<ITeamRepository>(teamRepositoryClient.GetTeamRepositories());
            // An empty repository list leaves the root with no children.
            if (teamRepos != null && teamRepos.Count > 0)
            {
                foreach (ITeamRepository teamRepo in teamRepos)
                {
                    AddARepositoryObject(teamRepo);
                }
            }
        }

        /// <summary>
        /// Picks the icon from the repository state. A LOGGED_IN repository gets the logged-in icon
        /// and the trailing true argument. Any other state gets the plain icon, and a DISCONNECTED
        /// repository with ErrorState other than NONE also gets error flags and its message.
        /// Insertion locks repoItem, the same object RepositoryRemoved locks.
        /// </summary>
        private void AddARepositoryObject(ITeamRepository repo)
        {
            string displayName = repo.ConnectionInfo.DisplayName;

            TATreeItem newItem = null;

            if (repo.State != TeamRepositoryState.LOGGED_IN)
            {
                newItem = new TATreeItem(displayName, TATreeItemType.REPOSITORY, ProcessImageCollection.GetImageUri("repository_rep.gif"), repoItem, repo);
                if (repo.ErrorState != TeamRepositoryErrorState.NONE && repo.State == TeamRepositoryState.DISCONNECTED)
                {  // Show the repository is disconnected with error at startup, e.g, introduced by mirroring
                    newItem.UpdateRepositoryState(false, false, true, true, false, repo.ErrorMessage);
                }
            }
            else
            {
                newItem = new TATreeItem(displayName, TATreeItemType.REPOSITORY, ProcessImageCollection.GetImageUri("repository_logged_in.gif"), repoItem, repo, true);
            }

            lock (repoItem)
            {
                TreeItem.InsertByName(repoItem, newItem);
            }
        }

        /// <summary>
        /// Refreshes only areas that already have a node; a logged-in area that is not in the tree
        /// is not added here.
        /// </summary>
        private void ProjectAreaLoggedIn(object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                System.Collections.Generic.List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    this.RefreshProjectAreas(paList);
                }
            }
        }

        /// <summary>
        /// Replaces the node of each listed area found in the tree; areas without a node are
        /// skipped.
        /// </summary>
        private void RefreshProjectAreas(System.Collections.Generic.List<ProjectAreaWorkingCopy> paList)
        {
            foreach (ProjectAreaWorkingCopy projectArea in paList)
            {
                TATreeItem paItem = FindProjectArea(projectArea);
                if (paItem != null)
                {
                    this.SetPAItemProperties(projectArea, paItem);
                }
            }
        }

        /// <summary>
        /// Replaces the node by removing it and adding a new one built from the current working
        /// copy, which picks up the icon for the current State and leaves the new node with only
        /// the placeholder child. Both steps run under one lock on projectAreaItem. C# locks are
        /// reentrant, so the inner locks taken by Remove and Add on the same thread do not block.
        /// </summary>
        private void SetPAItemProperties(ProjectAreaWorkingCopy projectArea, TATreeItem paItem)
        {
            lock (projectAreaItem)
            {
                this.RemoveProjectAreas(new List<ProjectAreaWorkingCopy>(new ProjectAreaWorkingCopy[] { projectArea }));
                this.AddProjectAreas(new List<ProjectAreaWorkingCopy>(new ProjectAreaWorkingCopy[] { projectArea }));
            }
        }

        private void ProjectAreaLoggedOut(object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                System.Collections.Generic.List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    this.RefreshProjectAreas(paList);
                }
            }
        }

        /// <summary>
        /// New areas get nodes; areas already present are left as they are and are not refreshed.
        /// </summary>
        private void ProjectAreaConnected(object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                System.Collections.Generic.List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    AddProjectAreas(paList);
                }
            }
        }

        /// <summary>
        /// Same path as login and logout: existing nodes are rebuilt and unknown areas are ignored.
        /// </summary>
        private void ProjectAreaRefreshed(object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                System.Collections.Generic.List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    this.RefreshProjectAreas(paList);
                }
            }
        }

        /// <summary>
        /// FindProjectArea guards against duplicates, so an area already in the tree is skipped.
        /// Each new node starts with a single UnresolvedChildrenPlaceholderItem child rather than
        /// real children. It is placed with InsertBySortAttribute under the projectAreaItem lock.
        /// </summary>
        private void AddProjectAreas(System.Collections.Generic.List<ProjectAreaWorkingCopy> paList)
        {
            foreach (ProjectAreaWorkingCopy paInfo in paList)
            {
                TreeItem existing = FindProjectArea(paInfo);
                if (existing == null)
                {
                    string name = paInfo.DisplayName;
                    TATreeItem newItem = null;

                    // LOGGED_IN gets the project area icon; every other state gets the
                    // uninitialized icon plus the trailing true argument.
                    if (paInfo.State == ProjectAreaState.LOGGED_IN)
                    {
                        newItem = new TATreeItem(name, TATreeItemType.PROJECTAREA, ProcessImageCollection.GetImageUri("projectarea_obj.gif"), projectAreaItem, paInfo);
                    }
                    else
                    {
                        newItem = new TATreeItem(name, TATreeItemType.PROJECTAREA, ProcessImageCollection.GetImageUri("uninitialized_pa_obj.gif"), projectAreaItem, paInfo, true);
                    }

                    newItem.Add(new UnresolvedChildrenPlaceholderItem(newItem));

                    lock (projectAreaItem)
                    {
                        projectAreaItem.InsertBySortAttribute(newItem);
                    }
                }
            }
        }

        /// <summary>
        /// Scans the root's direct children in order and returns the first whose handle is a
        /// ProjectAreaWorkingCopy that ProjectAreaComparer counts as equal. It returns null when
        /// nothing matches or the match is not a TATreeItem. It locks the SubItems list, which is a
        /// different object from projectAreaItem.
        /// </summary>
        private TATreeItem FindProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            IList<TreeItem> projectAreas = projectAreaItem.SubItems;
            lock (projectAreas)
            {
                foreach (TreeItem item in projectAreas)
                {
                    ProjectAreaWorkingCopy testInfo = item.Handle as ProjectAreaWorkingCopy;
                    if (testInfo != null && new ProjectAreaComparer().Equals(projectArea, testInfo))
                    {
                        return item as TATreeItem;
                    }
                }
            }
            return null;
        }

        private void ProjectAreaDisconnected(object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                System.Collections.Generic.List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    this.RemoveProjectAreas(paList);
                }
            }
        }

        /// <summary>
        /// Collects the matches first and removes them afterwards, so nothing is removed while
        /// FindProjectArea is still enumerating the sub items. Areas that have no node are ignored.
        /// </summary>
        private void RemoveProjectAreas(System.Collections.Generic.List<ProjectAreaWorkingCopy> paList)
        {
            List<TreeItem> toRemove = new List<TreeItem>();

            foreach (ProjectAreaWorkingCopy paInfo in paList)
            {
                TreeItem existing = FindProjectArea(paInfo);
                if (existing != null)
                {
                    toRemove.Add(existing);
                }
            }
            lock (projectAreaItem)
            {
                foreach (TreeItem existing in toRemove)
                {

                    projectAreaItem.Remove(existing);
                }
            }
        }

        /// <summary>
        /// Collapses only the top-level nodes. A node whose container has not been generated makes
        /// ContainerFromItem return null and is skipped, and a sender that is not a TreeView is
        /// ignored.
        /// </summary>
        private void CollapseAllNodes(object sender, EventArgs e)
        {
            if (sender is TreeView)
            {
                TreeView tree = sender as TreeView;
                foreach (TreeItem item in items)
                {
                    TreeViewItem container = tree.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (container != null)
                    {
                        container.IsExpanded = false;
                    }
                }
            }
        }


        /// <summary>
        /// The local repoItem shadows the field; this.repoItem is the root being searched. The node
        /// takes the new display name. Then every connected project area of that repository is told
        /// about the change and its node is rebuilt, and workspace groups are asked to refresh.
        /// </summary>
        private void RepositoryPropertiesChanged(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                TATreeItem repoItem = this.repoItem.FindSubItem(e.repository) as TATreeItem;

                string newName = e.repository.ConnectionInfo.DisplayName;

                // Repo - set the visual name
                repoItem.Name = newName;
                repoItem.UpdateRepositoryState(false, false, false, false, false, repoItem.Name);

                // PA - update the repository name and update properties so that we enable/disable buttons as appropriate
                List<ProjectAreaWorkingCopy> list = processClient.GetConnectedProjectAreas(e.repository);
                foreach (ProjectAreaWorkingCopy item in list)
                {
                    item.RepositoryNameChanged();
                }
                this.RefreshProjectAreas(list);

                // Inform My Workspace: update the repository name
                this.RefreshMyWorkspaces();
            }
        }


        /// <summary>
        /// Adds a node for the repository, with the icon chosen from its current state by
        /// AddARepositoryObject.
        /// </summary>
        private void RepositoryAdded(object sender, RepositoryOperationEventArgs e)
        {
            if ((e.repository != null))
            {
                AddARepositoryObject(e.repository);
            }
        }

        /// <summary>
        /// Removes the repository's node under the same repoItem lock used when nodes are inserted.
        /// </summary>
        private void RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            if ((e.repository != null))
            {
                TreeItem item = repoItem.FindSubItem(e.repository);
                lock (repoItem)
                {
                    repoItem.Remove(item);
                }
            }
        }

        /// <summary>
        /// Acts only while the repository is CONNECTED or LOGGING_IN, and sets just the first state
        /// flag, keeping the current name.
        /// </summary>
        private void RepositoryLoggingIn(object sender, RepositoryOperationEventArgs e)
        {
            if ((e.repository != null))
            {
                if ((e.repository.State == TeamRepositoryState.CONNECTED) || (e.repository.State == TeamRepositoryState.LOGGING_IN))
                {
                    TreeItem item = repoItem.FindSubItem(e.repository);
                    if (item != null)
                    {
                        TATreeItem repoTreeItem = item as TATreeItem;
                        if (repoTreeItem != null)
                        {
                            repoTreeItem.UpdateRepositoryState(true, false, false, false, false, repoTreeItem.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the repository reports LOGGED_IN, setting the second flag and clearing
        /// the message; the node itself is locked during the update.
        /// </summary>
        private void RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.RTCTrace.Msg(TraceLevel.Info, "ConnectionsDataProvider: Entering RepositoryLoggedIn event handler");

            if ((e.repository != null) && (e.repository.State == TeamRepositoryState.LOGGED_IN))
            {
                TreeItem item = repoItem.FindSubItem(e.repository);
                if (item != null)
                {
                    lock (item)
                    {
                        TATreeItem repoTreeItem = item as TATreeItem;
                        if (repoTreeItem != null)
                        {
                            repoTreeItem.UpdateRepositoryState(false, true, false, false, false, string.Empty);
                        }
                    }
                }
            }

            RTCTrace.RTCTrace.Msg(TraceLevel.Info, "ConnectionsDataProvider: Exiting RepositoryLoggedIn event handler");
        }

        /// <summary>
        /// Acts only when the repository reports LOGIN_CANCELED, setting the fourth and fifth flags
        /// with an empty message.
        /// </summary>
        private void RepositoryLoginCancel(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.RTCTrace.Msg(TraceLevel.Info, "ConnectionsDataProvider: Entering RepositoryLoginCancel event handler");

            if ((e.repository != null) && (e.repository.State == TeamRepositoryState.LOGIN_CANCELED))
            {
                TreeItem item = repoItem.FindSubItem(e.repository);
                if (item != null)
                {
                    lock (item)
                    {
                        TATreeItem repoTreeItem = item as TATreeItem;
                        if (repoTreeItem != null)
                        {
                            repoTreeItem.UpdateRepositoryState(false, false, false, true, true, string.Empty);
                        }
                    }
                }
            }

            RTCTrace.RTCTrace.Msg(TraceLevel.Info, "ConnectionsDataProvider: Exiting RepositoryLoginCancel event handler");
        }

        /// <summary>
        /// Acts only when the repository reports LOGIN_CANCELED. If ErrorState is not NONE, the
        /// node gets the third and fourth flags with the repository's error message; otherwise it
        /// gets only the fourth flag with an empty message.
        /// </summary>
        private void RepositoryLoggedOut(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.RTCTrace.Msg(TraceLevel.Info, "ConnectionsDataProvider: Entering RepositoryLoggedOut event handler");

            if ((e.repository != null) && (e.repository.State == TeamRepositoryState.LOGIN_CANCELED))
            {
                TreeItem item = repoItem.FindSubItem(e.repository);
                if (item != null)
                {
                    lock (item)
                    {
                        TATreeItem repoTreeItem = item as TATreeItem;
                        if (repoTreeItem != null)
                        {
                            if (e.repository.ErrorState != TeamRepositoryErrorState.NONE)
                            {
                                repoTreeItem.UpdateRepositoryState(false, false, true, true, false, e.repository.ErrorMessage);
                            }
                            else
                            {
                                repoTreeItem.UpdateRepositoryState(false, false, false, true, false, string.Empty);
                            }
                        }
                    }
                }
            }

            RTCTrace.RTCTrace.Msg(TraceLevel.Info, "ConnectionsDataProvider: Exiting RepositoryLoggedOut event handler");
        }

        /// <summary>
        /// Marks the node with the third and fourth flags and the error message, the same pattern
        /// used for an errored repository at startup and for SCM transport failures.
        /// </summary>
        private void RepositoryLoginError(object sender, RepositoryOperationEventArgs e)
        {
            if ((e.repository != null))
            {
                TreeItem item = repoItem.FindSubItem(e.repository);
                if (item != null)
                {
                    TATreeItem repoTreeItem = item as TATreeItem;
                    if (repoTreeItem != null)
                    {
                        repoTreeItem.UpdateRepositoryState(false, false, true, true, false, e.repository.ErrorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Handle SCM login error event
        /// </summary>
        /// <param name="sender">The object that is initiating the event</param>
        /// <param name="e">EventArgs for the logged in server</param>
        private void transportMediator_ScmLoginError(object sender, FailedRequestEventArgs e)
        {
            // An SCM transport login failure marks the repository's node exactly as a repository
            // login error does.
            if ((e.repository != null))
            {
                TreeItem repoItem = this.repoItem.FindSubItem(e.repository);
                if (repoItem != null)
                {
                    TATreeItem repoTreeItem = repoItem as TATreeItem;
                    if (repoTreeItem != null)
                    {
                        repoTreeItem.UpdateRepositoryState(false, false, true, true, false, e.repository.ErrorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Only detaches the event handlers; the tree items stay as they are.
        /// </summary>
        public void Cleanup()
        {
            RemoveSubscriptions();
        }

        #region Help functions

        /// <summary>
        /// Raises the workspace groups refreshed event on the process mediator, so code listening
        /// for it is told to reload.
        /// </summary>
        private void RefreshMyWorkspaces()
        {
            // Inform MyWorkspaces to refresh
            this.processEventMediator.OnWorkspaceGroupsRefreshed();
        }
        #endregion
    }
}
