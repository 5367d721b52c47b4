using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;
using JFSService = com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.process.common;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.process.client
{
    /// <summary>
    /// Contract for project-area, team-area and contributor lookups. GetConnectedProjectArea
    /// doubles as a connection check and returns null when the area is not connected.
    /// GetProjectAreaByUUID and GetTeamAreaByUUID return null when nothing matches, so callers must
    /// check before use. The GetLoggedInProjectAreas list includes disconnected areas, so don't
    /// assume every entry is connected. The hideArchived flag filters archived areas. The overloads
    /// without it don't show which default they use, so pass it explicitly if it matters.
    /// GetTeamAreasForProjectArea defaults refreshFlag to false, so it skips the server sync unless
    /// asked. The team-area UUID lookup returns a service DTO, not a working copy. Where a monitor
    /// parameter is documented, it may be null.
    /// </summary>
    public interface IProcessClient
    {
        /**
         * Gets all connected project areas
         *
         * @return <code>List</code> containing all connected ProjectAreaWorkingCopies.
         */
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas();

        /**
         * Gets all connected project areas
         *
         * @return <code>List</code> containing all connected ProjectAreaWorkingCopies.
         */
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(bool hideArchived);

        /**
        * Gets all connected project areas in a repository
        *
        * @return <code>List</code> containing all connected ProjectAreaWorkingCopies.
        */
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository);

        /**
        * Gets all connected project areas in a repository
        *
        * @return <code>List</code> containing all connected ProjectAreaWorkingCopies.
        */
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository, bool hideArchived);

        /**
         * Returns a connected project area for repository passed and a projectAreaUuid. This method
         * can be used to check and see if a projectarea is already connected. Null is returned if the
         * project area is not already connected.
         *
         * @return the ProjectAreaWorkingCopy
         */
        ProjectAreaWorkingCopy GetConnectedProjectArea(ITeamRepository selectedRepository, string projectAreaUuid);

        /**
         * Returns a list of project areas the user has logged into - this is a globally logged in server
         *
         * The returned list will include both connected and disconnected project areas.
         *
         * @return <code>List</code> containing all logged into ProjectAreaWorkingCopies.
         */
        List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas();

        /**
         * Returns a list of project areas the user has logged into - this is a globally logged in server
         *
         * The returned list will include both connected and disconnected project areas.
         *
         * @return <code>List</code> containing all logged into ProjectAreaWorkingCopies.
         */
        List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas(bool hideArchived);

        /**
         * Connects the given project areas
         *
         * @param projectAreas the <code>List</code> containing the project areas to be connected
         */
        void ConnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas);

        /**
         * Disonnects the given project areas
         *
         * @param projectAreas the <code>List</code> containing the project areas to be disconnected
         */
        void DisconnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas);

        /**
         * Disonnects the given project area with repository URI and project area Id
         *
         * @param repositoryURI the repository URI of the project area to be disconnected
         * @param projectAreaId the project area Id of the project area to be disconnected
         */
        void DisconnectProjectArea(String repositoryURI, String projectAreaId);

        /**
         * Checks whether a project area is connected
         *
         * @param projectArea the ProjctAreaWorkingCopy to be checked for connection
         * @return whether the specified project area is connected
         */
        bool IsProjectAreaConnected(ProjectAreaWorkingCopy projectArea);

        /**
        * Checks whether a project area is connected
        *
        * @param repositoryUri the repository URI of the project area
        * @param projectAreaId the project area Id
        *
        * @return whether the specified project area is connected
        */
        bool IsProjectAreaConnected(String repositoryUri, String projectAreaId);

        /**
         * Gets all project areas that user has permissions to view
         *
         * @param repository repository where the project areas are located
         * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
         * @return <code>List</code> containing all ProjectAreaWorkingCopies.
         */
        List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, IProgressMonitor monitor);

        /**
        * Gets all project areas that user has permissions to view
        *
        * @param repository repository where the project areas are located
        * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
        * @return <code>List</code> containing all ProjectAreaWorkingCopies.
        */
        List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchived, IProgressMonitor monitor);

        /**
        * Gets all project areas that user has permissions to view and are filtered by hide archive attribute
        *
        * @param repository repository where the project areas are located
        * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
        * @return <code>List</code> containing all ProjectAreaWorkingCopies.
        */
        List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchived, bool onlyArchivedProjects, IProgressMonitor monitor);


        /**
         * Retrieves a ProjectAreaWorkingCopy with the given UUID
         *
         * @param repository the repository
         * @param strUUID the UUID string
         * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
         * @return ProjectAreaWorkingCopy if there is a match, null otherwise
         */
        ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, String strUUID, IProgressMonitor monitor);

        /**
        * Retrieves a ProjectAreaWorkingCopy with the given UUID
        *
        * @param repository the repository
        * @param strUUID the UUID string
        * @param refresh specify if a cached ProjectAreaWorkingCopy should be refreshed with the latest Server info, true if refreshing is required
        * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
        * @return ProjectAreaWorkingCopy if there is a match, null otherwise
        */
        ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, String strUUID, bool refresh, IProgressMonitor monitor);

        /**
         * Returns the project area for the given team area, passed in as team area identifier.
         * 
         * @param repository
         * @param teamAreaId
         * @param monitor
         * @return the ProjectAreaWorkingCopy
         */
        ProjectAreaWorkingCopy GetProjectAreaForTeamArea(ITeamRepository repository, String teamAreaId, IProgressMonitor monitor);
        /**
         * Retrieves all TeamAreaWorkingCopies for a given Project Area
         *
         * @param ProjectAreaWorkingCopy the Project Area
         * @param refreshFlag specifies if Project Area hierarchy has to be synchronized with Server.
         * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
         * @return <code>List</code> containing the TeamAreaWorkingCopies.
         */
        List<TeamAreaWorkingCopy> GetTeamAreasForProjectArea(ProjectAreaWorkingCopy ProjectArea, IProgressMonitor monitor,
                bool refreshFlag = false);

        /**
         * Retrieves all TeamAreaWorkingCopies for a given Project Area
         *
         * @param ProjectAreaWorkingCopy the Project Area
         * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
         * @return <code>List</code> containing the TeamAreaWorkingCopies.
         */
        List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForProjectArea(ProjectAreaWorkingCopy ProjectArea, IProgressMonitor monitor);

        /**
         * Retrieves TeamAreaWorkingCopies at and under a given ITeamArea
         *
         * @param TeamAreaWorkingCopy the Team Area
         * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
         * @return <code>List</code> containing the TeamAreaWorkingCopies.
         */
        List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForTeamArea(TeamAreaWorkingCopy ProjectArea, IProgressMonitor monitor);

        /**
         * Retrieves a TeamAreaDTO with the given UUID
         *
         * @param repository the repository
         * @param strUUID the UUID string
         * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
         * @return TeamAreaDTO if there is a match, null otherwise
         */
        JFSService::TeamAreaDTO GetTeamAreaByUUID(ITeamRepository repository, String strUUID, IProgressMonitor monitor);

        /**
        * Retrieves all ContributorWorkingCopies for a given TeamArea
        *
        * @param repository the repository containing the team area
        * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
        * @return a <code>List</code> containing the ContributorWorkingCopies
        */
        List<ContributorWorkingCopy> GetContributorsForTeamArea(ITeamRepository repository, String strUUID,
                IProgressMonitor monitor);

        /**
         * Retrieves all ContributorWorkingCopies for a given ProjectArea
         *
         * @param repository the repository containing the project area
         * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
         * @return a <code>List</code> containing the ContributorWorkingCopies
         */
        List<ContributorWorkingCopy> GetContributorsForProjectAea(ITeamRepository repository, String strUUID,
                IProgressMonitor monitor);

        /**
         * Retrieve contributors based on search term and search option
         *
         * @param searchTerm search term to find user
         * @param searchField search by username, email, display name
         * @param hideAdminGuest hide admin user or guest user
         * @param hideUnassigned hide unexisted or unassigned user
         * @param repository team repository
         */
        List<ContributorWorkingCopy> GetContributors(string searchTerm, ContributorSearchField searchField,
                                                     bool hideAdminGuest, bool hideUnassigned, bool hideArchivedUsers, string filterOutUsers,
                                                    ITeamRepository repository, IProgressMonitor monitor);

        /**
         * Returns the project areas flagged with the ws_isTeamArea attribute, indicating that they are Team Areas. 
         */

        List<ProjectAreaWorkingCopy> GetAllProjectAreasFlaggedTeamArea(ITeamRepository repository, bool hideArchived, IProgressMonitor monitor);

        /**
         * Refreshes the given project areas with the latest server information
         *
         * @param projectAreas the project areas to be refreshed
         * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
         */
        void RefreshProjectAreas(List<ProjectAreaWorkingCopy> projectAreas, IProgressMonitor monitor);

        /**
         * Gets all team areas in which the user with the given user id is a member
         *
         * @param repository the repository
         * @param userID
         * @return a List of TeamAreaWrappers
         */
        List<TeamAreaWrapper> GetTeamAreasForUser(ITeamRepository repository, string userID);

        /**
         * Gets all process areas (team area and project areas) in which the user with the given
         * user id is a member.
         *
         * @param repository the repository
         * @param userID
         * @return a List of Wrappers
         */
        List<Wrapper> GetProcessAreasForUser(ITeamRepository repository, string userID);

        /**
         * Retrieves all DevelopmentLineDTO for a given project area.
         * 
         * @param repository
         * @param paUUID
         * @param includeArchive
         * @param monitor the progress monitor, or <code>null</code> if no
         *            progress monitoring is required
         * @return
         */
        JFSService::DevelopmentLineDTO[] GetProjectDevLines(ITeamRepository repository, String paUUID, bool includeArchive,
                         IProgressMonitor monitor);

        /**
         * Retrieves all IterationDTO for a given dev line.
         * 
         * @param repository
         * @param devLineUUID
         * @param includeArchive
         * @param monitor the progress monitor, or <code>null</code> if no
         *            progress monitoring is required
         * @return
         */
        JFSService::IterationDTO[] GetDevLineIterations(ITeamRepository repository, String devLineUUID, bool includeArchive,
                IProgressMonitor monitor);

        /**
         * Retrieves all IterationDTO for a given team area.
         * 
         * @param repository
         * @param teamAreaUUID
         * @param includeArchive
         * @param monitor the progress monitor, or <code>null</code> if no
         *            progress monitoring is required
         * @return
         */
        JFSService::IterationDTO[] GetTeamAreaIterations(ITeamRepository repository, String teamAreaUUID, bool includeArchive,
                IProgressMonitor monitor);
    }
}
