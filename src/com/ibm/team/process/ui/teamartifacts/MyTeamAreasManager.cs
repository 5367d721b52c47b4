using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common.events;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.process.ui.teamartifacts
{
    /// <summary>
    /// The My Team Areas Manager
    /// </summary>
    class MyTeamAreasManager
    {
        /// <summary>
        /// Lock used when creating instance
        /// </summary>
        private static readonly object createLock = new object();
        /// <summary>
        /// The sole instance of the manager
        /// </summary>
        private static MyTeamAreasManager instance;

        /// <summary>
        /// Private constructor
        /// </summary>
        private MyTeamAreasManager()
        {
        }

        /// <summary>
        /// Get the sole instance of the MyTeamAreasManager
        /// </summary>
        /// <returns>The MyTeamAreasManager</returns>
        public static MyTeamAreasManager Instance
        {
            get {
                
                // Locking every time keeps two threads from each creating their own instance.
                lock (createLock) {
                    if (instance == null) {
                        instance = new MyTeamAreasManager();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Get the Team Areas associated with the specified project area
        /// </summary>
        /// <param name="repository">The ITeamRepository</param>
        /// <param name="projectAreaUUID">The Project Area uuid</param>
        /// <returns>List</returns>
        public List<TeamAreaWrapper> GetMyTeamAreasForProjectArea(ITeamRepository repository, String projectAreaUUID) 
        {
            
            List<TeamAreaWrapper> teamAreas = new List<TeamAreaWrapper>();
            // With no logged-in user the result is an empty list, never null.
            Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                
            if(currentUser != null) 
            {
                List<TeamAreaWrapper> tAreas = ProcessClient.DefaultInstance.GetTeamAreasForUser(repository, currentUser.UserId);
                if(tAreas != null) 
                {
                    foreach(TeamAreaWrapper tArea in tAreas) 
                    {
                        // Team areas belonging to other project areas are left out.
                        if(tArea.ParentProjectId.Equals(projectAreaUUID)) 
                        {
                            teamAreas.Add(tArea);
                            // Only the team areas that are kept get the team artifacts view hint.
                            tArea.ViewHint = com.ibm.team.foundation.core.wrappers.WrapperViewContext.TEAM_ARTIFACT;
                        }
                    }
                }
            }
                
            return teamAreas;
        }

        /// <summary>
        /// Add the myTeamAreas to the TreeView
        /// </summary>
        /// <param name="myTeamAreas">My Team Areas tree item</param>
        /// <param name="e">ProjectAreaOperationEventArgs</param>
        public void AddMyTeamAreas(TreeItem myTeamAreas, ProjectAreaOperationEventArgs e)
        {
            if (myTeamAreas != null && e != null)
            {
                lock (myTeamAreas)
                {
                    // A lone placeholder child means the list was never filled, so it is cleared
                    // before real items are added.
                    if (myTeamAreas.Count == 1 && (myTeamAreas[0] is UnresolvedChildrenPlaceholderItem))
                    {
                        // clear the list
                        myTeamAreas.Clear();
                    }
                    // Each project area's team areas are gathered first and then inserted under
                    // the same lock.
                    List<com.ibm.team.process.common.ProjectAreaWorkingCopy> projectAreas = e.GetProjectAreas();
                    if (projectAreas != null)
                    {
                        // collect TeamAreas
                        List<TeamAreaWrapper> teamAreas = new List<TeamAreaWrapper>(1);
                        // iterate through all the Project Areas
                        foreach (var pa in projectAreas)
                        {
                            // add the current user's teams associated with the project area
                            teamAreas.AddRange(GetMyTeamAreasForProjectArea(pa.Parent, pa.DTO.ItemId));
                        }
                        // Calls the list overload, whose lock on the same item re-enters without
                        // blocking.
                        AddMyTeamAreas(myTeamAreas, teamAreas);
                    }
                }
            }
        }
        
        /// <summary>
        /// Add the TreeItems for the user's TeamAreas
        /// </summary>
        /// <param name="myTeamAreas">My Team Areas tree item</param>
        /// <param name="tAreas">List of user's Team Areas</param>
        public void AddMyTeamAreas(TreeItem myTeamAreas, List<TeamAreaWrapper> tAreas)
        {
            if (myTeamAreas != null && tAreas != null)
            {
                lock (myTeamAreas)
                {
                    foreach (TeamAreaWrapper team in tAreas)
                    {
                        // Duplicate team areas are not filtered here, so each call adds new items.
                        TATreeItem treeItem = new TATreeItem(team.Name, TATreeItemType.TeamArea, myTeamAreas, team);
                        // Every team item starts with a placeholder so its members load only when
                        // it is expanded.
                        AddTeamAreaItemChildren(treeItem);
                        // Inserted by name to keep the children sorted.
                        TreeItem.InsertByName(myTeamAreas, treeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Add the child node for the Team Area tree item to lazily get the list of Contributors when the Team Area is
        /// being expanded
        /// </summary>
        /// <param name="rootItem">Root item to add the Contributors to</param>
        public void AddTeamAreaItemChildren(TATreeItem rootItem)
        {
            // The placeholder's children are computed in the background when the item is expanded.
            UnresolvedChildrenPlaceholderItem placeholder = new UnresolvedChildrenPlaceholderItem(rootItem);

            // This handler computes the children when the user makes a selection
            placeholder.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(TeamArea_ChildrenProviders);
            rootItem.Add(placeholder);
        }

        /// <summary>
        /// Get the children Team Areas
        /// </summary>
        /// <param name="parent">Parent Team Area object</param>
        /// <param name="monitor">Progress Monitor</param>
        /// <returns>List if Team Areas</returns>
        private List<TreeItem> TeamArea_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                // Work is counted against a total of 100: 10 at start, 10 after the repository
                // lookup, 50 for the fetch, and the rest left to Done.
                monitor = ProgressMonitorUtil.BeginWork(monitor, TeamArtifactsResources.FetchingTeamMebers, 100);
                monitor.Worked(10);

                // A parent that is not a team area yields an empty list.
                var teamAreaWrapper = parent.Handle as TeamAreaWrapper;
                var itemsToReturn = new List<TreeItem>();
                if (teamAreaWrapper != null)
                {

                    var repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(teamAreaWrapper.RepositoryURL);
                    monitor.Worked(10);

                    // The same 50 units are given to the sub monitor and also reported directly
                    // afterwards.
                    var teamArea = ProcessClient.DefaultInstance.GetTeamAreaByUUID(repository, teamAreaWrapper.ItemId, new SubProgressMonitor(monitor, 50));
                    monitor.Worked(50);

                    if (teamArea != null && teamArea.Members != null)
                    {
                        foreach (var contributor in teamArea.Members)
                        {
                            var treeItem = new TATreeItem(contributor.Name,
                                TATreeItemType.Contributor, parent);
                            itemsToReturn.Add(treeItem);
                            // The team area's repository URL is copied onto each member so feed
                            // subscriptions can find the repository later.
                            treeItem.Handle = new ContributorWrapper(teamAreaWrapper.RepositoryURL, contributor.Name,
                                contributor.UserId, contributor.ItemId, contributor.EmailAddress);
                        }
                    }
                }
                return itemsToReturn;
            }
            finally
            {
                // Runs on every path so the monitor is always closed, even when the fetch throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Remove the current user's Team Areas under the specified Project Area
        /// </summary>
        /// <param name="myTeamAreas">My Team Area TreeItem</param>
        /// <param name="e">ProjectAreaOperationEventArgs</param>
        public void RemoveMyTeamAreas(TreeItem myTeamAreas, ProjectAreaOperationEventArgs e)
        {
            if (myTeamAreas != null && e != null)
            {
                lock (myTeamAreas)
                {
                    List<com.ibm.team.process.common.ProjectAreaWorkingCopy> projectAreas = e.GetProjectAreas();
                    if (projectAreas != null)
                    {
                        // Matches are collected first, because removing items while iterating the
                        // tree item would break the loop.
                        List<TreeItem> toBeRemoved = new List<TreeItem>(1);
                        foreach (var pa in projectAreas)
                        {
                            // iterate through the MyTeamAreas TreeItem
                            foreach (TreeItem item in myTeamAreas)
                            {
                                // see if the Team Area belongs to the Project Area
                                TeamAreaWrapper tArea = item.Handle as TeamAreaWrapper;
                                // Items whose handle is not a team area, such as a placeholder,
                                // are never removed.
                                if (tArea != null && tArea.ParentProjectId.Equals(pa.DTO.ItemId))
                                {
                                    // add this MyTeamArea to the removal list
                                    toBeRemoved.Add(item);
                                }
                            }
                        }
                        // remove the team areas under the project being disconnected
                        foreach (TreeItem item in toBeRemoved)
                        {
                            myTeamAreas.Remove(item);
                        }
                    }
                }
            }
        }
    }
}
