/*
 * Builds the tree of project areas shown by a process area picker, along with their team areas and
 * members on demand. SetRepositories stores the repositories and the list of preselected area ids,
 * then calls Refresh. Refresh clears the shared TreeItems collection and refills it with one item
 * per project area of each repository in the LICENSED_COMPATIBLE state. When ShowTeamAreas is set,
 * each project area item gets a placeholder child that is later resolved through
 * PopulateChildrenTeamAreas, which returns team-area items and, under a team area with ShowUsers
 * set, contributor items. Check-state changes of the created items are re-raised through the
 * CheckStateChanged event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    public partial class ProcessAreaDataProvider
    {
        private IProcessClient processClient = ProcessFactory.GetProcessClient();
        /// <summary>
        /// Item ids whose tree items start unchecked; when this is null or empty, every created
        /// project area item starts checked.
        /// </summary>
        private List<string> selectedProcessAreas = new List<string>();

        internal TreeItems items;

        /// <summary>
        /// Null until SetRepositories runs; while it is null, GetItems returns the current items
        /// without refetching.
        /// </summary>
        private List<ITeamRepository> myRepositories = null;
        private bool isCheckable;

        public event EventHandler CheckStateChanged;

        public ProcessAreaDataProvider()
        {
            items = new TreeItems();
            items.Clear();
        }

        public bool ShowTeamAreas { get; set; }

        public bool ShowUsers { get; set; }

        public TreeItems GetItems()
        {
            // Once repositories are known, each call refetches from them with no progress monitor,
            // so every call pays for a full reload.
            if (myRepositories != null)
            {
                Refresh(myRepositories, null);
            }
            return items;
        }

        public ProcessAreaDataProvider( bool IsCheckable )
            : this()
        {
            this.isCheckable = IsCheckable;
        }

        public void SetRepositories(List<ITeamRepository> repos, IProgressMonitor monitor)
        {
            // Passing null as the selection means every project area starts checked.
            SetRepositories(repos, null, monitor);
        }

        public void SetRepositories(List<ITeamRepository> repos, List<string> _selectedProcessAreas, IProgressMonitor monitor)
        {
            this.myRepositories = repos;
            this.selectedProcessAreas = _selectedProcessAreas;
            Refresh( this.myRepositories, monitor );
        }

        internal void Refresh( List<ITeamRepository> repositories, IProgressMonitor monitor )
        {
            try
            {
                // The progress budget is 120 units: 10 here, 100 split evenly among the
                // repositories and 10 in the finally block. With three repositories each gets 100
                // / 3 = 33, so 99 of the 100 are reported.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 120 );
                // Clearing first makes a refresh replace the items rather than append to them; an
                // empty repository list leaves the collection empty.
                items.Clear();
                monitor.Worked( 10 );

                foreach ( var repository in repositories )
                {
                    // This division is reached only when the list holds at least one repository,
                    // so an empty list never divides by zero.
                    var subMonitor = new SubProgressMonitor( monitor, 100 / repositories.Count );
                    // Repositories in any other state contribute no items.
                    if ( repository.State == TeamRepositoryState.LICENSED_COMPATIBLE )
                    {
                        var subMonitor1 = new SubProgressMonitor( subMonitor, 50 );
                        List<ProjectAreaWorkingCopy> projectAreas = this.GetProjectAreas( repository, subMonitor1 );
                        int increment = -1;
                        if(projectAreas.Count != 0) {
                           increment = 50 / projectAreas.Count;
                           if (increment == 0) {
                               increment = 1;
                           }
                        }
                        foreach ( ProjectAreaWorkingCopy projectArea in projectAreas )
                        {
                            ProcessAreaTreeItem projectAreaItem = new ProcessAreaTreeItem(projectArea.DTO.Name,
                                ProcessAreaTreeItemType.PROJECTAREA, null, projectArea);
                            if(isCheckable) {
                                projectAreaItem.CheckStateChanged += new EventHandler(OnCheckStateChanged);
                                // An area whose ItemId is in the selection list starts unchecked;
                                // every other area starts checked, and so does every area when the
                                // list is null.
                                projectAreaItem.IsChecked = selectedProcessAreas != null && selectedProcessAreas.Contains( projectArea.DTO.ItemId ) ? false : true;
                            }

                            // Create a placeholder for team areas.
                            if ( ShowTeamAreas )
                            {
                                // The placeholder gives the item children to expand, and its real
                                // team areas are fetched only when it is resolved through
                                // PopulateChildrenTeamAreas.
                                projectAreaItem.Add( new UnresolvedChildrenPlaceholderItem( projectAreaItem ) );
                            }
                            items.Add( projectAreaItem );
                        }
                    }
                }
            }
            finally
            {
                // This runs even when fetching throws, so the monitor is always finished.
                monitor.Worked( 10 );
                monitor.Done();
            }
        }

        private void OnCheckStateChanged(object sender, EventArgs e)
        {
            // The original item is passed on as sender so subscribers can tell which node changed;
            // with no subscribers the change is dropped.
            if(CheckStateChanged != null) {
                CheckStateChanged(sender, new EventArgs());
            }
        }

        private List<ProjectAreaWorkingCopy> GetProjectAreas( ITeamRepository selectedRepository, IProgressMonitor monitor )
        {
            // The same state check as in Refresh, returning an empty list instead of querying a
            // repository in any other state.
            if (selectedRepository.State == TeamRepositoryState.LICENSED_COMPATIBLE)
            {
                return processClient.GetConnectedProjectAreas(selectedRepository, true);
            }
            else
            {
                return new List<ProjectAreaWorkingCopy>();
            }
        }

        /// <summary>
        /// Populates the childrens for the project or teamarea
        /// </summary>
        /// <param name="projectOrTeamAreaItem"></param>
        internal List<TreeItem> PopulateChildrenTeamAreas(ProcessAreaTreeItem projectOrTeamAreaItem, IProgressMonitor monitor)
        {
            try
            {
                // A budget of 100: 10 up front, 30 for team areas, 20 for users when they are
                // fetched, and 10 at the end.
                monitor = ProgressMonitorUtil.BeginWork( monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100 );
                List<TreeItem> items = new List<TreeItem>();
                List<TeamAreaWorkingCopy> teamAreas = new List<TeamAreaWorkingCopy>();
                List<ContributorWorkingCopy> users = new List<ContributorWorkingCopy>();
                monitor.Worked( 10 );

                // A project area yields only its team areas. Any other handle is treated as a team
                // area, which yields its sub-team areas and, when ShowUsers is set, its members.
                if ( projectOrTeamAreaItem.Handle is ProjectAreaWorkingCopy )
                {
                    teamAreas = GetChildrenItemsForProjectArea(projectOrTeamAreaItem.Handle as ProjectAreaWorkingCopy, new SubProgressMonitor( monitor, 30 ));
                }
                else
                {
                    teamAreas = GetChildrenItemsForTeamArea(projectOrTeamAreaItem.Handle as TeamAreaWorkingCopy, new SubProgressMonitor( monitor, 30 ) );
                    if ( ShowUsers )
                    {
                        users = GetUsersForTeamArea(projectOrTeamAreaItem.Handle as TeamAreaWorkingCopy, new SubProgressMonitor( monitor, 20 ) );
                    }
                }

                foreach ( TeamAreaWorkingCopy teamArea in teamAreas )
                {
                    ProcessAreaTreeItem teamAreaItem = new ProcessAreaTreeItem(teamArea.Name, ProcessAreaTreeItemType.TEAMAREA, null, teamArea);

                    // Unlike project area items, team area items are wired to the handler and
                    // given a check state even when the provider was built non-checkable.
                    teamAreaItem.CheckStateChanged += new EventHandler( OnCheckStateChanged );
                    teamAreaItem.IsChecked = selectedProcessAreas != null && selectedProcessAreas.Contains(teamArea.ItemId) ? false : true;
                    // Each team area gets its own placeholder, so its sub-teams load only when it
                    // is expanded in turn.
                    teamAreaItem.Add( new UnresolvedChildrenPlaceholderItem( teamAreaItem ) );
                    // InsertByName keeps the team area items ordered by name as they are added.
                    TreeItem.InsertByName( items, teamAreaItem );
                }

                // Users come after the team areas, ordered by name among themselves.
                foreach ( ContributorWorkingCopy user in users )
                {
                    TreeItem.InsertByName( items, new ProcessAreaTreeItem( user.Name, ProcessAreaTreeItemType.CONTRIBUTOR, null, user ), teamAreas.Count );
                }
                return items;
            }
            finally
            {
                monitor.Worked( 10 );
                monitor.Done();
            }
        }

        /// <summary>
        /// Only TeamRepositoryException is caught; it is traced as a warning and turned into an
        /// empty list, while other exceptions reach the caller.
        /// </summary>
        private List<TeamAreaWorkingCopy> GetChildrenItemsForTeamArea(TeamAreaWorkingCopy teamArea, IProgressMonitor monitor)
        {
            try
            {
                return processClient.GetTeamAreaHierarchyForTeamArea(teamArea, monitor);
            }
            catch (TeamRepositoryException e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString() );
            }
            return new List<TeamAreaWorkingCopy>();
        }

        /// <summary>
        /// The members of the team area; like the lookups above, repository errors are traced and
        /// give an empty list.
        /// </summary>
        private List<ContributorWorkingCopy> GetUsersForTeamArea(TeamAreaWorkingCopy teamArea, IProgressMonitor monitor)
        {
            try
            {
                return processClient.GetContributorsForTeamArea(teamArea.Repository, teamArea.ItemId, monitor);
            }
            catch (TeamRepositoryException e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString() );
            }
            return new List<ContributorWorkingCopy>();
        }

        /// <summary>
        /// As in the team-area lookup, a repository error gives an empty child list, so the
        /// expanded project area shows no team areas.
        /// </summary>
        internal List<TeamAreaWorkingCopy> GetChildrenItemsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            try
            {
                return processClient.GetTeamAreaHierarchyForProjectArea(projectArea, monitor);
            }
            catch (TeamRepositoryException e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString() );
            }
            return new List<TeamAreaWorkingCopy>();
        }
    }
}
