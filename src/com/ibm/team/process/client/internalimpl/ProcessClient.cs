using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.client.resources;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.client.internalimpl
{
    /// <summary>
    /// Implementation of IProcessClient: lists and opens project areas and team areas through
    /// ProcessClientProxy, and keeps the connected project areas in a ConnectedProjectAreaRegistry
    /// that follows the logins, logouts and removals of their repositories.
    /// </summary>
    public class ProcessClient : IProcessClient
    {
        /// <summary>
        /// Created lazily on first access and shared by all callers for the life of the process.
        /// </summary>
        private static ProcessClient instance = null;
        private static object lockInstance = new object();

        /// <summary>
        /// Null until the saved connections are restored (see Initialize).
        /// </summary>
        private ConnectedProjectAreaRegistry registry;

        private ProcessClient()
        {
        }

        /// <summary>
        /// The registry restores the saved connections first (reading each area from its
        /// repository when that repository is logged in); only then are the repository events
        /// followed. The instance is published before this runs, so a listener of the events the
        /// registry raises meanwhile gets this client (seeing no connected project areas yet)
        /// rather than starting a second one.
        /// </summary>
        private void Initialize()
        {
            registry = new ConnectedProjectAreaRegistry(this);

            ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
            mediator.RepositoryLoggedIn += RepositoryLoggedIn;
            mediator.RepositoryLoggedOut += RepositoryLoggedOut;
            mediator.RepositoryRemoved += RepositoryRemoved;
        }

        public static ProcessClient DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ProcessClient();
                        instance.Initialize();
                    }
                }
                return instance;
            }
        }

        public static ProcessClient GetInstance()
        {
            return DefaultInstance;
        }

        #region Repository events

        private void RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            List<ProjectAreaWorkingCopy> projectAreas = registry.LogInProjectAreas(e.repository);
            if (projectAreas.Count > 0)
            {
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedIn(new ProjectAreaOperationEventArgs(projectAreas));
            }
        }

        private void RepositoryLoggedOut(object sender, RepositoryOperationEventArgs e)
        {
            List<ProjectAreaWorkingCopy> projectAreas = registry.LogOutProjectAreas(e.repository);
            if (projectAreas.Count > 0)
            {
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedOut(new ProjectAreaOperationEventArgs(projectAreas));
            }
        }

        private void RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            List<ProjectAreaWorkingCopy> projectAreas = registry.RemoveProjectAreas(e.repository);
            if (projectAreas.Count > 0)
            {
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasDisconnected(new ProjectAreaOperationEventArgs(projectAreas));
            }
        }

        #endregion

        #region Connected project areas

        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas()
        {
            return GetConnectedProjectAreas(null, false);
        }

        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(bool hideArchived)
        {
            return GetConnectedProjectAreas(null, hideArchived);
        }

        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository)
        {
            return GetConnectedProjectAreas(selectedRepository, false);
        }

        /// <summary>
        /// The connected project areas sorted by name, those of one repository when one is given.
        /// The list is a new one; the working copies are the registry's own.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository, bool hideArchived)
        {
            List<ProjectAreaWorkingCopy> result = new List<ProjectAreaWorkingCopy>();
            if (registry == null)
                return result;
            List<ProjectAreaWorkingCopy> connected = registry.GetProjectAreas();
            lock (connected)
            {
                foreach (ProjectAreaWorkingCopy projectArea in connected)
                {
                    if (selectedRepository != null && !new RepositoryComparer().Equals(projectArea.Parent, selectedRepository))
                        continue;
                    if (hideArchived && projectArea.DTO.Archived)
                        continue;
                    result.Add(projectArea);
                }
            }
            return result;
        }

        public ProjectAreaWorkingCopy GetConnectedProjectArea(ITeamRepository selectedRepository, string projectAreaUuid)
        {
            foreach (ProjectAreaWorkingCopy projectArea in GetConnectedProjectAreas(selectedRepository, false))
            {
                if (string.Equals(projectArea.DTO.ItemId, projectAreaUuid, StringComparison.Ordinal))
                    return projectArea;
            }
            return null;
        }

        public List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas()
        {
            return GetLoggedInProjectAreas(false);
        }

        /// <summary>
        /// The connected project areas whose repository is logged in, whatever their own state.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas(bool hideArchived)
        {
            List<ProjectAreaWorkingCopy> result = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy projectArea in GetConnectedProjectAreas(null, hideArchived))
            {
                if (projectArea.Parent.State == TeamRepositoryState.LOGGED_IN)
                    result.Add(projectArea);
            }
            return result;
        }

        /// <summary>
        /// Adds the project areas not connected yet to the registry (and so to the preferences).
        /// An area of a logged-in repository is connected, any other is logged out. Listeners hear
        /// of all newly connected areas, and of the logged-in ones among them.
        /// </summary>
        public void ConnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas)
        {
            List<ProjectAreaWorkingCopy> connected = new List<ProjectAreaWorkingCopy>();
            List<ProjectAreaWorkingCopy> loggedIn = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                if (IsProjectAreaConnected(projectArea))
                    continue;

                ITeamRepository repository = projectArea.Parent;
                bool repositoryLoggedIn = repository.State == TeamRepositoryState.LOGGED_IN
                    && repository.ErrorState == TeamRepositoryErrorState.NO_ERROR;
                projectArea.State = repositoryLoggedIn ? ProjectAreaState.CONNECTED : ProjectAreaState.LOGGED_OUT;
                registry.AddProjectArea(projectArea);

                connected.Add(projectArea);
                if (repositoryLoggedIn)
                    loggedIn.Add(projectArea);
            }

            if (connected.Count > 0)
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasConnected(new ProjectAreaOperationEventArgs(connected));
            if (loggedIn.Count > 0)
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedIn(new ProjectAreaOperationEventArgs(loggedIn));
        }

        /// <summary>
        /// Removes the connected ones among the given project areas from the registry (and the
        /// preferences). Listeners get the registry's working copies of the removed areas.
        /// </summary>
        public void DisconnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas)
        {
            List<ProjectAreaWorkingCopy> disconnected = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                ProjectAreaWorkingCopy connected = GetConnectedProjectArea(projectArea.Parent, projectArea.DTO.ItemId);
                if (connected == null)
                    continue;
                registry.RemoveProjectArea(connected);
                disconnected.Add(connected);
            }

            if (disconnected.Count > 0)
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasDisconnected(new ProjectAreaOperationEventArgs(disconnected));
        }

        public void DisconnectProjectArea(String repositoryURI, String projectAreaId)
        {
            ProjectAreaWorkingCopy connected = FindConnected(repositoryURI, projectAreaId);
            if (connected != null)
            {
                DisconnectProjectAreas(new List<ProjectAreaWorkingCopy> { connected });
            }
        }

        public bool IsProjectAreaConnected(ProjectAreaWorkingCopy projectArea)
        {
            return GetConnectedProjectArea(projectArea.Parent, projectArea.DTO.ItemId) != null;
        }

        public bool IsProjectAreaConnected(String repositoryUri, String projectAreaId)
        {
            return FindConnected(repositoryUri, projectAreaId) != null;
        }

        private ProjectAreaWorkingCopy FindConnected(String repositoryUri, String projectAreaId)
        {
            foreach (ProjectAreaWorkingCopy projectArea in GetConnectedProjectAreas(null, false))
            {
                if (string.Equals(projectArea.Parent.ConnectionInfo.RepositoryURI, repositoryUri, StringComparison.Ordinal)
                    && string.Equals(projectArea.DTO.ItemId, projectAreaId, StringComparison.Ordinal))
                    return projectArea;
            }
            return null;
        }

        /// <summary>
        /// Reads each given project area from its repository. A connected area is brought up to
        /// date in the registry (and the preferences), and listeners get the registry's copies.
        /// </summary>
        public void RefreshProjectAreas(List<ProjectAreaWorkingCopy> projectAreas, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.REFRESHING_PROJECT_AREA, projectAreas.Count + 1);
            try
            {
                List<ProjectAreaWorkingCopy> refreshed = new List<ProjectAreaWorkingCopy>();
                foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
                {
                    ProjectAreaWorkingCopy current = GetProjectAreaByUUID(projectArea.Parent, projectArea.DTO.ItemId, true, new SubProgressMonitor(monitor, 1));
                    if (current != null)
                        refreshed.Add(current);
                }

                if (refreshed.Count > 0)
                    ProcessEventMediator.DefaultInstance.RaiseProjectAreasRefreshed(new ProjectAreaOperationEventArgs(refreshed));
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion

        #region Project areas

        public List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, IProgressMonitor monitor)
        {
            return GetAllProjectAreas(repository, false, false, monitor);
        }

        public List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchived, IProgressMonitor monitor)
        {
            return GetAllProjectAreas(repository, hideArchived, false, monitor);
        }

        /// <summary>
        /// Every project area of the repository the user may see, as new working copies in the
        /// order the server gives them.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchived, bool onlyArchivedProjects, IProgressMonitor monitor)
        {
            CheckRepository(repository, ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);
            ProjectAreaDTO[] dtos = ProcessClientProxy.DefaultInstance.GetAllProjectAreas(repository, hideArchived, onlyArchivedProjects, monitor);

            List<ProjectAreaWorkingCopy> result = new List<ProjectAreaWorkingCopy>();
            if (dtos != null)
            {
                foreach (ProjectAreaDTO dto in dtos)
                {
                    result.Add(new ProjectAreaWorkingCopy(repository, dto));
                }
            }
            return result;
        }

        /// <summary>
        /// The ws_isTeamArea flag is a process attribute of the project area, and the project area
        /// data the server sends (ProjectAreaDTO) does not carry it, so the flagged areas can't be
        /// told apart here.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetAllProjectAreasFlaggedTeamArea(ITeamRepository repository, bool hideArchived, IProgressMonitor monitor)
        {
            throw new NotSupportedException("The project area data of the server carries no ws_isTeamArea flag.");
        }

        /// <summary>
        /// Reads the project area from the repository into a new working copy (the registry is
        /// not consulted or changed). An unknown id gives the server's TeamRepositoryException.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, String strUUID, IProgressMonitor monitor)
        {
            CheckRepository(repository, ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);
            CheckId(strUUID, ProcessClientResources.INVALID_PROJECT_AREA_ID);
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_PROJECT_AREA_UUID_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                ProjectAreaDTO dto = ProcessClientProxy.DefaultInstance.GetProjectAreaByUUID(repository, strUUID);
                monitor.Worked(80);
                return dto != null ? new ProjectAreaWorkingCopy(repository, dto) : null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// A connected project area is answered from the registry, and with <paramref name="refresh"/>
        /// it is first brought up to date from the server. Any other is read from the server.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, String strUUID, bool refresh, IProgressMonitor monitor)
        {
            ProjectAreaWorkingCopy connected = GetConnectedProjectArea(repository, strUUID);
            if (connected != null && !refresh)
                return connected;

            ProjectAreaWorkingCopy current = GetProjectAreaByUUID(repository, strUUID, monitor);
            if (connected == null || current == null)
                return current;

            current.State = connected.State;
            ProjectAreaWorkingCopy updated = registry.UpdateProjectAreaInRegistry(current);
            return updated ?? current;
        }

        /// <summary>
        /// The project area that holds the team area: the connected one when it is connected, else
        /// the root of the hierarchy the server gives for the team area.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectAreaForTeamArea(ITeamRepository repository, String teamAreaId, IProgressMonitor monitor)
        {
            CheckRepository(repository, ProcessClientResources.INVALID_REPOSITORY_FOR_TEAM_AREA);
            CheckId(teamAreaId, ProcessClientResources.INVALID_TEAM_AREA_ID);
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREA_HIERARCHY_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                ProcessAreaDTO root = ProcessClientProxy.DefaultInstance.GetHierarchyForTeamArea(repository, teamAreaId);
                monitor.Worked(50);
                if (root == null)
                    return null;

                ProjectAreaWorkingCopy connected = GetConnectedProjectArea(repository, root.ItemId);
                if (connected != null)
                    return connected;

                ProjectAreaDTO projectArea = root as ProjectAreaDTO;
                if (projectArea != null)
                    return new ProjectAreaWorkingCopy(repository, projectArea);
                return GetProjectAreaByUUID(repository, root.ItemId, new SubProgressMonitor(monitor, 30));
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion

        #region Team areas

        /// <summary>
        /// Every team area of the project area, at any depth, parents before their children. They
        /// are kept in the project area's teamAreas and read again from the server when that is
        /// empty or <paramref name="refreshFlag"/> is set.
        /// </summary>
        public List<TeamAreaWorkingCopy> GetTeamAreasForProjectArea(ProjectAreaWorkingCopy ProjectArea, IProgressMonitor monitor,
                bool refreshFlag = false)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                lock (ProjectArea.teamAreas)
                {
                    if (refreshFlag || ProjectArea.teamAreas.Count == 0)
                    {
                        ProcessAreaDTO root = ProcessClientProxy.DefaultInstance.GetProjectHierarchy(ProjectArea.Parent, ProjectArea.DTO.ItemId);
                        List<TeamAreaWorkingCopy> teamAreas = new List<TeamAreaWorkingCopy>();
                        if (root != null)
                            AddTeamAreas(root.Children, ProjectArea, true, teamAreas);
                        ProjectArea.teamAreas.Clear();
                        ProjectArea.teamAreas.AddRange(teamAreas);
                    }
                    monitor.Worked(80);
                    return new List<TeamAreaWorkingCopy>(ProjectArea.teamAreas);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The team areas directly below the project area, read from the server.
        /// </summary>
        public List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForProjectArea(ProjectAreaWorkingCopy ProjectArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREA_HIERARCHY_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                ProcessAreaDTO root = ProcessClientProxy.DefaultInstance.GetProjectHierarchy(ProjectArea.Parent, ProjectArea.DTO.ItemId);
                monitor.Worked(80);
                List<TeamAreaWorkingCopy> result = new List<TeamAreaWorkingCopy>();
                if (root != null)
                    AddTeamAreas(root.Children, ProjectArea, false, result);
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The team areas directly below the team area, read from the server.
        /// </summary>
        public List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForTeamArea(TeamAreaWorkingCopy teamArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREA_HIERARCHY_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                ProcessAreaDTO root = ProcessClientProxy.DefaultInstance.GetHierarchyForTeamArea(teamArea.Repository, teamArea.ItemId);
                monitor.Worked(80);
                List<TeamAreaWorkingCopy> result = new List<TeamAreaWorkingCopy>();
                ProcessAreaDTO teamAreaNode = FindProcessArea(root, teamArea.ItemId);
                if (teamAreaNode != null)
                    AddTeamAreas(teamAreaNode.Children, teamArea.Parent, false, result);
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        public TeamAreaDTO GetTeamAreaByUUID(ITeamRepository repository, String strUUID, IProgressMonitor monitor)
        {
            CheckRepository(repository, ProcessClientResources.INVALID_REPOSITORY_FOR_TEAM_AREA);
            CheckId(strUUID, ProcessClientResources.INVALID_TEAM_AREA_ID);
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREA_BY_UUID_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                return ProcessClientProxy.DefaultInstance.GetTeamAreaByUUID(repository, strUUID);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Adds a working copy for each team area of the given level, and with
        /// <paramref name="recursive"/> for every team area below it, each after its parent.
        /// </summary>
        private static void AddTeamAreas(ProcessAreaDTO[] children, ProjectAreaWorkingCopy projectArea, bool recursive, List<TeamAreaWorkingCopy> result)
        {
            if (children == null)
                return;
            foreach (ProcessAreaDTO child in children)
            {
                result.Add(new TeamAreaWorkingCopy(projectArea, child.ItemId, child.Name, child.Archived));
                if (recursive)
                    AddTeamAreas(child.Children, projectArea, true, result);
            }
        }

        /// <summary>
        /// The area with this item id in the tree below (and including) the root, or null.
        /// </summary>
        private static ProcessAreaDTO FindProcessArea(ProcessAreaDTO root, string itemId)
        {
            if (root == null)
                return null;
            if (string.Equals(root.ItemId, itemId, StringComparison.Ordinal))
                return root;
            if (root.Children != null)
            {
                foreach (ProcessAreaDTO child in root.Children)
                {
                    ProcessAreaDTO found = FindProcessArea(child, itemId);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        #endregion

        #region Process areas of a user

        /// <summary>
        /// The team areas the user is a member of, each with the item id of its project area.
        /// </summary>
        public List<TeamAreaWrapper> GetTeamAreasForUser(ITeamRepository repository, string userID)
        {
            List<TeamAreaWrapper> result = new List<TeamAreaWrapper>();
            foreach (Wrapper wrapper in GetProcessAreasForUser(repository, userID))
            {
                TeamAreaWrapper teamArea = wrapper as TeamAreaWrapper;
                if (teamArea != null)
                    result.Add(teamArea);
            }
            return result;
        }

        /// <summary>
        /// The project areas (as ProjectAreaWrappers) and team areas (as TeamAreaWrappers) the
        /// user is a member of. The project area of a team area is the root of the hierarchy the
        /// server gives for it; one hierarchy serves every team area in it.
        /// </summary>
        public List<Wrapper> GetProcessAreasForUser(ITeamRepository repository, string userID)
        {
            string repositoryURL = repository.ConnectionInfo.RepositoryURI;
            ProcessAreaDTO[] areas = ProcessClientProxy.DefaultInstance.GetProcessAreasForUser(repository, userID);
            List<Wrapper> result = new List<Wrapper>();
            if (areas == null)
                return result;

            Dictionary<string, string> projectAreaOfTeamArea = new Dictionary<string, string>();
            foreach (ProcessAreaDTO area in areas)
            {
                ProjectAreaDTO projectArea = area as ProjectAreaDTO;
                if (projectArea != null)
                {
                    ProjectAreaWorkingCopy copy = GetConnectedProjectArea(repository, projectArea.ItemId) ?? new ProjectAreaWorkingCopy(repository, projectArea);
                    result.Add(new ProjectAreaWrapper(repositoryURL, projectArea.ItemId, copy));
                    continue;
                }

                string projectAreaId;
                if (!projectAreaOfTeamArea.TryGetValue(area.ItemId, out projectAreaId))
                {
                    ProcessAreaDTO root = ProcessClientProxy.DefaultInstance.GetHierarchyForTeamArea(repository, area.ItemId);
                    if (root != null)
                        MapTeamAreas(root.Children, root.ItemId, projectAreaOfTeamArea);
                    projectAreaOfTeamArea.TryGetValue(area.ItemId, out projectAreaId);
                }
                result.Add(new TeamAreaWrapper(repositoryURL, area.Name, area.ItemId, projectAreaId));
            }
            return result;
        }

        private static void MapTeamAreas(ProcessAreaDTO[] children, string projectAreaId, Dictionary<string, string> projectAreaOfTeamArea)
        {
            if (children == null)
                return;
            foreach (ProcessAreaDTO child in children)
            {
                projectAreaOfTeamArea[child.ItemId] = projectAreaId;
                MapTeamAreas(child.Children, projectAreaId, projectAreaOfTeamArea);
            }
        }

        /// <summary>
        /// The project areas and team areas with these item ids, read one by one.
        /// </summary>
        public ProcessAreaDTO[] GetProcessAreasByUUID(ITeamRepository repository, ICollection<string> projectAreaIds, ICollection<string> teamAreaIds, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_PROJECT_AREA_UUID_MESSAGE, projectAreaIds.Count + teamAreaIds.Count + 1);
            try
            {
                List<ProcessAreaDTO> result = new List<ProcessAreaDTO>();
                foreach (string projectAreaId in projectAreaIds)
                {
                    ProjectAreaDTO projectArea = ProcessClientProxy.DefaultInstance.GetProjectAreaByUUID(repository, projectAreaId);
                    if (projectArea != null)
                        result.Add(projectArea);
                    monitor.Worked(1);
                }
                foreach (string teamAreaId in teamAreaIds)
                {
                    TeamAreaDTO teamArea = ProcessClientProxy.DefaultInstance.GetTeamAreaByUUID(repository, teamAreaId);
                    if (teamArea != null)
                        result.Add(teamArea);
                    monitor.Worked(1);
                }
                return result.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion

        #region Contributors

        public List<ContributorWorkingCopy> GetContributorsForTeamArea(ITeamRepository repository, String strUUID,
                IProgressMonitor monitor)
        {
            TeamAreaDTO teamArea = GetTeamAreaByUUID(repository, strUUID, monitor);
            return ToWorkingCopies(teamArea != null ? teamArea.Members : null, repository);
        }

        public List<ContributorWorkingCopy> GetContributorsForProjectAea(ITeamRepository repository, String strUUID,
                IProgressMonitor monitor)
        {
            ProjectAreaWorkingCopy projectArea = GetProjectAreaByUUID(repository, strUUID, monitor);
            return ToWorkingCopies(projectArea != null ? projectArea.DTO.Members : null, repository);
        }

        /// <summary>
        /// The contributors the server finds for the search term in the given field, all in one
        /// page.
        /// </summary>
        public List<ContributorWorkingCopy> GetContributors(string searchTerm, ContributorSearchField searchField,
                                                     bool hideAdminGuest, bool hideUnassigned, bool hideArchivedUsers, string filterOutUsers,
                                                    ITeamRepository repository, IProgressMonitor monitor)
        {
            CheckRepository(repository, ProcessClientResources.INVALID_REPOSITORY_FOR_FETCHING_CONTRIBUTORS);
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_CONTRIBUTORS, 100);
            try
            {
                monitor.Worked(10);
                ResultSetDTO resultSet = ProcessClientProxy.DefaultInstance.getContributors(searchTerm, searchField.ToString(), null, null,
                    hideAdminGuest, hideUnassigned, hideArchivedUsers, filterOutUsers, repository);
                monitor.Worked(80);

                List<ContributorDTO> contributors = new List<ContributorDTO>();
                if (resultSet != null && resultSet.Elements != null)
                {
                    foreach (RepoItemDTO element in resultSet.Elements)
                    {
                        ContributorDTO contributor = element as ContributorDTO;
                        if (contributor != null)
                            contributors.Add(contributor);
                    }
                }
                return ToWorkingCopies(contributors.ToArray(), repository);
            }
            finally
            {
                monitor.Done();
            }
        }

        private static List<ContributorWorkingCopy> ToWorkingCopies(ContributorDTO[] contributors, ITeamRepository repository)
        {
            List<ContributorWorkingCopy> result = new List<ContributorWorkingCopy>();
            if (contributors == null)
                return result;
            foreach (ContributorDTO contributor in contributors)
            {
                ContributorWorkingCopy copy = new ContributorWorkingCopy(contributor.ItemId, repository)
                {
                    UserId = contributor.UserId,
                    Name = contributor.Name,
                    EmailAddress = contributor.EmailAddress,
                    Archived = contributor.Archived,
                };
                if (contributor.ProcessAreas != null)
                {
                    copy.ProcessAreas = new List<ProcessAreaWorkingCopy>();
                    foreach (ProcessAreaDTO area in contributor.ProcessAreas)
                    {
                        string type = area is ProjectAreaDTO ? ProcessAreaWorkingCopy.PROJECT_AREA
                            : area is TeamAreaDTO ? ProcessAreaWorkingCopy.TEAM_AREA : null;
                        copy.ProcessAreas.Add(new ProcessAreaWorkingCopy(area.ItemId, repository, type) { Name = area.Name });
                    }
                }
                result.Add(copy);
            }
            return result;
        }

        #endregion

        #region Timelines

        public DevelopmentLineDTO[] GetProjectDevLines(ITeamRepository repository, String paUUID, bool includeArchive,
                         IProgressMonitor monitor)
        {
            CheckRepository(repository, ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);
            CheckId(paUUID, ProcessClientResources.INVALID_PROJECT_AREA_ID);
            return ProcessClientProxy.DefaultInstance.GetDevLinesForProjectArea(repository, paUUID, includeArchive);
        }

        public IterationDTO[] GetDevLineIterations(ITeamRepository repository, String devLineUUID, bool includeArchive,
                IProgressMonitor monitor)
        {
            return ProcessClientProxy.DefaultInstance.GetIterationsForDevLines(repository, devLineUUID, includeArchive);
        }

        public IterationDTO[] GetTeamAreaIterations(ITeamRepository repository, String teamAreaUUID, bool includeArchive,
                IProgressMonitor monitor)
        {
            CheckRepository(repository, ProcessClientResources.INVALID_REPOSITORY_FOR_TEAM_AREA);
            CheckId(teamAreaUUID, ProcessClientResources.INVALID_TEAM_AREA_ID);
            return ProcessClientProxy.DefaultInstance.GetIterationsForTeamArea(repository, teamAreaUUID, includeArchive);
        }

        #endregion

        #region Argument checks

        private static void CheckRepository(ITeamRepository repository, string message)
        {
            if (repository == null)
                throw new ArgumentNullException("repository", message);
        }

        private static void CheckId(string itemId, string message)
        {
            if (string.IsNullOrEmpty(itemId))
                throw new ArgumentException(message);
        }

        #endregion
    }
}
