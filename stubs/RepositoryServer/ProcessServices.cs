// Stand-in for the team repository server, for tests and the example: the process service that lists
// and opens project areas and team areas.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The methods of <c>IVSClientService</c> that the client's process proxy calls to list and
    /// open project and team areas, answered from the stand-in's areas and memberships:
    /// <list type="bullet">
    /// <item><c>getAllProjectAreas(hideArchivedProjects, onlyArchivedProjects)</c> → ProjectAreaDTO[]</item>
    /// <item><c>getProjectAreaByUUID(uuid)</c> → ProjectAreaDTO</item>
    /// <item><c>getTeamAreaByUUID(uuid)</c> → TeamAreaDTO</item>
    /// <item><c>getProjectHierarchy(uuid)</c> → ProcessAreaDTO: the project area with its team-area tree</item>
    /// <item><c>getHierarchyForTeamArea(uuid)</c> → ProcessAreaDTO: the tree of the project area that holds the team area</item>
    /// <item><c>getProcessAreasForUser(userId)</c> → ProcessAreaDTO[]: the areas the user is a member of</item>
    /// </list>
    /// Listings and single areas come without <c>children</c>; the hierarchy calls give the tree.
    /// </summary>
    internal static class ProcessServices
    {
        public const string VsClientService = "com.ibm.team.vs.service.IVSClientService";

        public static void Register(ServiceRegistry registry, RepositoryData data)
        {
            registry.Get(VsClientService, "allProjectAreas", call =>
            {
                bool hideArchived = call.GetBool("hideArchivedProjects", false);
                bool onlyArchived = call.GetBool("onlyArchivedProjects", false);
                lock (data.Sync)
                {
                    IEnumerable<ProcessAreaRecord> areas = data.ProjectAreas
                        .Where(a => !(hideArchived && a.Archived) && !(onlyArchived && !a.Archived));
                    return ReturnValue.Array(DtoJson.ProjectAreaType, areas.Select(a => DtoJson.ProcessArea(data, a, false, false)));
                }
            });

            registry.Get(VsClientService, "projectAreaByUUID", call =>
            {
                lock (data.Sync)
                {
                    ProcessAreaRecord area = FindArea(data, call.Require("uuid"), true);
                    return ReturnValue.Object(DtoJson.ProjectAreaType, DtoJson.ProcessArea(data, area, false, false));
                }
            });

            registry.Get(VsClientService, "teamAreaByUUID", call =>
            {
                lock (data.Sync)
                {
                    ProcessAreaRecord area = FindArea(data, call.Require("uuid"), false);
                    return ReturnValue.Object(DtoJson.TeamAreaType, DtoJson.ProcessArea(data, area, false, false));
                }
            });

            registry.Get(VsClientService, "projectHierarchy", call =>
            {
                lock (data.Sync)
                {
                    ProcessAreaRecord area = FindArea(data, call.Require("uuid"), true);
                    return ReturnValue.Object(DtoJson.ProcessAreaType, DtoJson.ProcessArea(data, area, true, true));
                }
            });

            registry.Get(VsClientService, "hierarchyForTeamArea", call =>
            {
                lock (data.Sync)
                {
                    ProcessAreaRecord team = FindArea(data, call.Require("uuid"), false);
                    ProcessAreaRecord project = data.FindArea(team.ProjectAreaId);
                    return ReturnValue.Object(DtoJson.ProcessAreaType, DtoJson.ProcessArea(data, project, true, true));
                }
            });

            registry.Get(VsClientService, "processAreasForUser", call =>
            {
                string userId = call.Require("userId");
                lock (data.Sync)
                {
                    // The user id, or else the contributor's item id.
                    UserRecord user = data.FindUserByUserId(userId) ?? data.FindUserByItemId(userId);
                    if (user == null)
                        throw ServiceFault.ItemNotFound("Contributor", userId);
                    List<JObject> result = new List<JObject>();
                    foreach (ProcessAreaRecord project in data.ProjectAreas)
                    {
                        foreach (ProcessAreaRecord area in data.TreeOf(project))
                        {
                            if (area.Members.Any(m => m.UserItemId == user.ItemId))
                                result.Add(DtoJson.ProcessArea(data, area, false, true));
                        }
                    }
                    return ReturnValue.Array(DtoJson.ProcessAreaType, result);
                }
            });
        }

        /// <summary>The project area (or team area) with this id; a 404 ItemNotFound fault when there is none.</summary>
        private static ProcessAreaRecord FindArea(RepositoryData data, string itemId, bool projectArea)
        {
            ProcessAreaRecord area = data.FindArea(itemId);
            if (area == null || area.IsProjectArea != projectArea)
                throw ServiceFault.ItemNotFound(projectArea ? "ProjectArea" : "TeamArea", itemId);
            return area;
        }
    }
}
