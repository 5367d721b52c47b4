/*
 * Fetches the projects for a user from a JazzHub connection and turns them into
 * ProjectAreaRepositoryInfo records. A lazily created shared instance calls the JSON project
 * service and parses its "projects" array into internal ProjectAreaDTOs. It then copies each DTO's
 * item id, repository base URL and name into the result list. Progress runs on a 120-unit monitor:
 * 10 before the call, 80 for the service request, 20 for parsing and 10 at the end.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.process.common.jazzhub;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using System.Collections.Generic;

namespace com.ibm.team.process.client.jazzhub
{
    public class JazzHubRestClient
    {
        private static JazzHubRestClient instance;
        /// <summary>
        /// Taken in DefaultInstance so that concurrent first calls create only one instance.
        /// </summary>
        private static object createLock = new object();
        /// <summary>
        /// Key names read from each project object in the service's JSON reply; "ccmBaseUrl"
        /// becomes RepositoryUri in the result.
        /// </summary>
        private static string JSON_KEY_PROJECTS = "projects";
        private static string JSON_KEY_PROJECT_ITEMID = "itemId";
        private static string JSON_KEY_REPO_URL = "ccmBaseUrl";
        private static string JSON_KEY_NAME = "name";


        public static JazzHubRestClient DefaultInstance
        {
            get
            {
                lock (createLock)
                {
                    if (JazzHubRestClient.instance == null)
                        JazzHubRestClient.instance = new JazzHubRestClient();

                }
                return JazzHubRestClient.instance;
            }
        }

        /// <summary>
        /// Makes the service request and parses the reply on sub-monitors of the same parent, so
        /// their 80 and 20 units add to the 10 reported before the request.
        /// </summary>
        public List<ProjectAreaRepositoryInfo> GetProjectAreasForUser(ITeamRepository jazzHubConnection, IProgressMonitor monitor)
        {
            List<ProjectAreaRepositoryInfo> projectAreaRepoInfoList = new List<ProjectAreaRepositoryInfo>();

            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.process.client.resources.ProcessClientResources.FETCHING_PROJECT_AREAS_MESSAGE_JAZZHUB, 120);

            try
            {
                monitor.Worked(10);

                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(jazzHubConnection);
                IProjectService service = serviceInterfaceManager.GetJazzHubRestServiceInterface<IProjectService>();
                JSONObject jsonObject = service.getprojectsForUser(new SubProgressMonitor(monitor, 80));

                var projectsForUser = GetProjectsForUser(jsonObject, new SubProgressMonitor(monitor, 20));

                foreach (var projectDTO in projectsForUser)
                {
                    var ProjectAreaInfo = new ProjectAreaRepositoryInfo();
                    ProjectAreaInfo.ItemId = projectDTO.ItemId;
                    ProjectAreaInfo.RepositoryUri = projectDTO.CcmBaseUrl;
                    ProjectAreaInfo.Name = projectDTO.Name;
                    projectAreaRepoInfoList.Add(ProjectAreaInfo);
                }
                return projectAreaRepoInfoList;
            }
            finally
            {
                // Runs in finally, so the last 10 units and Done are reported even when the
                // service call or parsing throws.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Sizes the result by the JSON array's count and fills slots in order, skipping elements
        /// that are not JSON objects. Fields that are missing or not strings become null through
        /// the "as" casts. For example, three project objects give three DTOs in the same order.
        /// Returns null when the reply has no "projects" array.
        /// </summary>
        private com.ibm.team.process.@internal.common.rest.ProjectAreaDTO[] GetProjectsForUser(JSONObject jsonObject, SubProgressMonitor subProgressMonitor)
        {
            var projectsValue = jsonObject.Get(JSON_KEY_PROJECTS) as JSONArray;
            if (projectsValue != null)
            {
                com.ibm.team.process.@internal.common.rest.ProjectAreaDTO[] projectsForUser = new com.ibm.team.process.@internal.common.rest.ProjectAreaDTO[projectsValue.Count];
                int projectsCount = 0;
                foreach (object project in projectsValue)
                {
                    if (project is JSONObject)
                    {
                        var projectDTO = new com.ibm.team.process.@internal.common.rest.ProjectAreaDTO();

                        projectDTO.CcmBaseUrl = (project as JSONObject).Get(JSON_KEY_REPO_URL) as string;
                        projectDTO.ItemId = (project as JSONObject).Get(JSON_KEY_PROJECT_ITEMID) as string;
                        projectDTO.Name = (project as JSONObject).Get(JSON_KEY_NAME) as string;
                        projectsForUser[projectsCount++] = projectDTO;
                    }
                }
                return projectsForUser;
            }
            return null;
        }
    }
}
