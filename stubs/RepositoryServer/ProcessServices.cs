// Stand-in for the team repository server, for tests and the example: the process service that lists
// and opens project areas and team areas, and finds contributors.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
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
    /// <item><c>getContributors(searchTerm, searchField, pageNum, pageSize, hideAdminGuest, hideUnassigned,
    /// hideArchivedUsers, filterOutUsers)</c> → ResultSetDTO of ContributorDTOs, each with the areas it is a
    /// member of</item>
    /// </list>
    /// Listings and single areas come without <c>children</c>; the hierarchy calls give the tree.
    /// The contributor lookup of <c>IAdminRestService</c> is registered here too (see <see cref="AdminServices"/>).
    /// </summary>
    internal static class ProcessServices
    {
        public const string VsClientService = "com.ibm.team.vs.service.IVSClientService";

        private const string VsDtoNamespace = "com.ibm.team.vs.internal.service.dto";
        private const string ContributorDtoType = VsDtoNamespace + ".ContributorDTO";
        private const string ResultSetType = VsDtoNamespace + ".ResultSetDTO";

        /// <summary>The user ids <c>hideAdminGuest</c> leaves out.</summary>
        private static readonly string[] AdminAndGuest = { "ADMIN", "guest" };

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

            registry.Get(VsClientService, "contributors", call =>
            {
                string searchTerm = call.Get("searchTerm");
                string searchField = call.Get("searchField") ?? "ALL_FIELDS";
                int? pageNum = GetInt(call, "pageNum");
                int? pageSize = GetInt(call, "pageSize");
                bool hideAdminGuest = call.GetBool("hideAdminGuest", false);
                bool hideUnassigned = call.GetBool("hideUnassigned", false);
                bool hideArchivedUsers = call.GetBool("hideArchivedUsers", false);
                HashSet<string> filteredOut = new HashSet<string>(
                    (call.Get("filterOutUsers") ?? string.Empty).Split(',').Select(u => u.Trim()).Where(u => u.Length > 0),
                    StringComparer.Ordinal);
                Regex pattern = SearchPattern(searchTerm);
                lock (data.Sync)
                {
                    List<JObject> found = new List<JObject>();
                    foreach (UserRecord user in data.Users)
                    {
                        if (hideArchivedUsers && user.Archived)
                            continue;
                        if (hideAdminGuest && AdminAndGuest.Contains(user.UserId, StringComparer.OrdinalIgnoreCase))
                            continue;
                        if (filteredOut.Contains(user.UserId))
                            continue;
                        if (!Matches(pattern, searchField, user))
                            continue;
                        List<ProcessAreaRecord> areas = AreasOf(data, user);
                        if (hideUnassigned && areas.Count == 0)
                            continue;
                        JObject contributor = DtoJson.ContributorDto(user, null);
                        contributor.Add("processAreas", new JArray(areas.Select(AreaOfContributor).Cast<object>().ToArray()));
                        contributor.Add(Wire.TypeNameKey, ContributorDtoType);
                        found.Add(contributor);
                    }

                    IEnumerable<JObject> page = found;
                    if (pageSize.HasValue && pageSize.Value > 0)
                        page = found.Skip(Math.Max(0, pageNum ?? 0) * pageSize.Value).Take(pageSize.Value);
                    return ReturnValue.Object(ResultSetType, new JObject(
                        new JProperty("count", found.Count),
                        new JProperty("elements", new JArray(page.Cast<object>().ToArray()))));
                }
            });

            AdminServices.Register(registry, data);
        }

        /// <summary>
        /// The search term as a pattern: case-insensitive, <c>*</c> stands for any characters, and
        /// a term matches anywhere in the field. No term (or an empty one) matches every user.
        /// </summary>
        private static Regex SearchPattern(string searchTerm)
        {
            if (string.IsNullOrEmpty(searchTerm) || searchTerm.Trim('*').Length == 0)
                return null;
            string body = string.Join(".*", searchTerm.Split('*').Select(Regex.Escape));
            return new Regex(body, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        /// <summary>Whether the user's field (NAME, USER_ID, EMAIL_ID, NAME_AND_USER_ID, ALL_FIELDS) matches.</summary>
        private static bool Matches(Regex pattern, string searchField, UserRecord user)
        {
            if (pattern == null)
                return true;
            switch (searchField)
            {
                case "NAME":
                    return pattern.IsMatch(user.Name);
                case "USER_ID":
                    return pattern.IsMatch(user.UserId);
                case "EMAIL_ID":
                    return pattern.IsMatch(user.EmailAddress);
                case "NAME_AND_USER_ID":
                    return pattern.IsMatch(user.Name) || pattern.IsMatch(user.UserId);
                case "ALL_FIELDS":
                    return pattern.IsMatch(user.Name) || pattern.IsMatch(user.UserId) || pattern.IsMatch(user.EmailAddress);
                default:
                    throw ServiceFault.BadParameter("Unknown search field: " + searchField);
            }
        }

        /// <summary>The project and team areas the user is a direct member of, projects first, each tree in order.</summary>
        private static List<ProcessAreaRecord> AreasOf(RepositoryData data, UserRecord user)
        {
            List<ProcessAreaRecord> result = new List<ProcessAreaRecord>();
            foreach (ProcessAreaRecord project in data.ProjectAreas)
            {
                foreach (ProcessAreaRecord area in data.TreeOf(project))
                {
                    if (area.Members.Any(m => m.UserItemId == user.ItemId))
                        result.Add(area);
                }
            }
            return result;
        }

        /// <summary>An area in a contributor's <c>processAreas</c>: its identity and name, with its type name.</summary>
        private static JObject AreaOfContributor(ProcessAreaRecord area)
        {
            return new JObject(
                new JProperty("itemId", area.ItemId),
                new JProperty("stateId", area.StateId),
                new JProperty("name", area.Name),
                new JProperty("archived", area.Archived),
                new JProperty(Wire.TypeNameKey, area.IsProjectArea ? DtoJson.ProjectAreaType : DtoJson.TeamAreaType));
        }

        private static int? GetInt(ServiceCall call, string name)
        {
            string value = call.Get(name);
            if (string.IsNullOrEmpty(value))
                return null;
            int result;
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                throw ServiceFault.BadParameter("Parameter '" + name + "' is not a number: " + value);
            return result;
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
