using System;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.client.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.vs.service;
using com.ibm.team.vs.@internal.service.dto;
using ParmsUUID = com.ibm.team.repository.common.util.ParmsUUID;

namespace com.ibm.team.process.client.internalimpl
{
    /// <summary>
    /// Implementation of ProcessClientProxy class used to obtain information 
    /// from process server
    /// </summary>
    class ProcessClientProxy
    {
        /// <summary>
        /// Lazily created on first access to DefaultInstance and shared by all callers for the life
        /// of the process.
        /// </summary>
        private static ProcessClientProxy instance = null;
        private static object lockInstance = new System.Object();

        private ProcessClientProxy() { }

        public static ProcessClientProxy DefaultInstance
        {
            get
            {
                // The null check and creation happen under the lock, so concurrent first callers
                // still get a single instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ProcessClientProxy();
                    }
                }
                return instance;
            }
        }

        #region Client Service RPC

        /// <summary>
        /// Asks the server for every process area the given user belongs to. The null second
        /// argument passes no progress monitor to the service call.
        /// </summary>
        public ProcessAreaDTO[] GetProcessAreasForUser(ITeamRepository repository, string userID)
        {
            var serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();
            ParmsGetProcessAreasForUser parms = new ParmsGetProcessAreasForUser();
            parms.userId = userID;
            ProcessAreaDTO[] retVal = vsClientService.getProcessAreasForUser(parms, null);
            return retVal;
        }

        /// <summary>
        /// Get all available project areas in the repository.
        /// </summary>
        /// <param name="repository">ITeamRepository to connect to</param>
        /// <param name="hideArchivedProjects">flag to filter active project areas</param>
        /// <param name="onlyArchivedProjects">flag to filter archived project areas</param>
        /// <param name="monitor">optional progress monitor</param>
        /// <returns>array of all project areas in the repository</returns>
        public ProjectAreaDTO[] GetAllProjectAreas(ITeamRepository repository, bool hideArchivedProjects, bool onlyArchivedProjects, IProgressMonitor monitor)
        {
            // The monitor is given 100 units of work: 20 are reported once the service proxy is
            // obtained, and the remaining 80 go to the server call through a sub monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_PROJECT_AREAS_MESSAGE, 100);
            try
            {
                // Get the client service proxy from the repository
                var serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();


                monitor.Worked(20);
                // Create the request 
                ParmsGetAllProjectAreas parms = new ParmsGetAllProjectAreas();
                parms.hideArchivedProjects = hideArchivedProjects;
               

                // Both archive flags are passed through unchanged; this method does not check them
                // against each other.
                parms.onlyArchivedProjects = onlyArchivedProjects;


                // Get the response 
                return vsClientService.getAllProjectAreas(parms, new SubProgressMonitor(monitor,80)); ;
            }
            finally
            {
                // Runs on success and on failure, so the monitor is always closed even when the
                // service call throws.
                monitor.Done();
            }
        }

        
        /// <summary>
        /// Get a project area by UUID
        /// </summary>
        /// <param name="repository">repository to connect to</param>
        /// <param name="uuid">uuid of the connected project</param>
        /// <returns>the project area</returns>
        public ProjectAreaDTO GetProjectAreaByUUID(ITeamRepository repository, string uuid)
        {

            // Get the client service proxy from the repository
            var serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            // Each call looks up the service interface for the given repository; no proxy is
            // cached between calls.
            IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();
            ParmsUUID parms = new ParmsUUID();
            parms.uuid = uuid;
            // Get the response 
            return vsClientService.getProjectAreaByUUID(parms,null);
        }

        /// <summary>
        /// Get a team area by uuid
        /// </summary>
        /// <param name="repository">repository to connect to</param>
        /// <param name="uuid">uuid of the team in repository</param>
        /// <returns>the team area</returns>
        public TeamAreaDTO GetTeamAreaByUUID(ITeamRepository repository, string uuid)
        {

            // Get the client service proxy from the repository
            var serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();
            ParmsUUID parms = new ParmsUUID();
            parms.uuid = uuid;
            // Get the response 
            return vsClientService.getTeamAreaByUUID(parms,null);
        }

        /// <summary>
        /// Get the entire hierarchy for project area including Team areas
        /// </summary>
        /// <param name="repository">the ITeamRepository connected</param>
        /// <param name="projectAreaId">the id of the project area</param>
        /// <returns>The process area hierarchy under this project area</returns>
        public ProcessAreaDTO GetProjectHierarchy(ITeamRepository repository, string projectAreaId)
        {
            // Get the client service proxy from the repository
            ServiceInterfaceManager serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();
            ParmsUUID parms = new ParmsUUID();
            parms.uuid = projectAreaId;
            // Get the response 
            return vsClientService.getProjectHierarchy(parms,null);
        }


        /// <summary>
        /// Returns the process area hierarchy that contains the given team area, as built by the
        /// server.
        /// </summary>
        public ProcessAreaDTO GetHierarchyForTeamArea(ITeamRepository repository, string teamAreaId)
        {


            // Get the client service proxy from the repository
            ServiceInterfaceManager serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();
            ParmsUUID parms = new ParmsUUID();
            parms.uuid = teamAreaId;
            // Get the response 
            return vsClientService.getHierarchyForTeamArea(parms,null);
        }

        /// <summary>
        /// Null page number or page size are sent as absent values, leaving paging to the server.
        /// The filterOutUsers string is passed through without parsing.
        /// </summary>
        public ResultSetDTO getContributors(String searchTerm, String searchField, int? pageNum, int? pageSize, bool hideAdminGuest, bool hideUnassigned, bool hideArchivedUsers, String filterOutUsers, ITeamRepository repository)
        {
            // Get the client service proxy from the repository
            var serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();

            ResultSetDTO dto;
            ParmsGetContributors parms = new ParmsGetContributors();

            parms.searchTerm = searchTerm;
            parms.searchField = searchField;
            parms.pageNum = pageNum;
            parms.pageSize = pageSize;
            parms.hideAdminGuest = hideAdminGuest;
            parms.hideArchivedUsers = hideArchivedUsers;
            parms.hideUnassigned = hideUnassigned;
            parms.filterOutUsers = filterOutUsers;

            dto = vsClientService.getContributors(parms,null);
            
            return dto;
        }
       
        /// <summary>
        /// Lists the development lines of one project area. Archived lines are included only when
        /// includeArchive is true.
        /// </summary>
        public DevelopmentLineDTO[] GetDevLinesForProjectArea(ITeamRepository repository, String paUUID, bool includeArchive)
        {
            var serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();

            DevelopmentLineDTO[] dto;
            ParmsGetDevelopmentLines parms = new ParmsGetDevelopmentLines { uuid = paUUID, includeArchived = includeArchive };
            dto = vsClientService.getProjectDevelopmentLines(parms, null);
            return dto;
        }

        /// <summary>
        /// Lists the iterations of one development line, with archived iterations included only
        /// when includeArchive is true.
        /// </summary>
        public IterationDTO[] GetIterationsForDevLines(ITeamRepository repository, String devLineUUID, bool includeArchive)
        {
            var serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();

            IterationDTO[] dto;
            ParmsGetIterations parms = new ParmsGetIterations { uuid = devLineUUID, includeArchived = includeArchive };
            dto = vsClientService.getIterations(parms, null);
            return dto;
        }

        /// <summary>
        /// Same request type as GetIterationsForDevLines, but the uuid is read as a team area and
        /// sent to a different service operation.
        /// </summary>
        public IterationDTO[] GetIterationsForTeamArea(ITeamRepository repository, String teamAreaUuid, bool includeArchive)
        {
            var serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService vsClientService = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();

            IterationDTO[] dto;
            ParmsGetIterations parms = new ParmsGetIterations { uuid = teamAreaUuid, includeArchived = includeArchive };
            dto = vsClientService.getTeamAreaIterations(parms, null);
            return dto;
        }

        #endregion
    }
}
