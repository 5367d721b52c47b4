// Stand-in for the team repository server, for tests and the example: the source-control services the
// client calls directly (workspaces and streams, components, baselines, snapshots, locks, history).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The methods of <c>IScmRestService</c> (see <see cref="ScmRestService"/>) and
    /// <c>IScmRichClientRestService</c> (see <see cref="ScmRichService"/>) that the client's
    /// <c>ScmClient</c> calls, answered from <see cref="ScmData"/>. A repository workspace is seen
    /// by its owner, or by everyone when its read scope is public; streams are seen by everyone.
    /// The operations service of the daemon stand-in is registered here too (see <see cref="ScmOperations"/>).
    /// </summary>
    internal static class ScmServices
    {
        public const string ScmRestService = "com.ibm.team.scm.common.internal.rest.IScmRestService";
        public const string ScmRichService = "com.ibm.team.scm.common.internal.rest.IScmRichClientRestService";

        public static void Register(ServiceRegistry registry, ScmData scm)
        {
            ScmOperations.Register(registry, scm);

            // WorkspaceListDTO getWorkspaces(ParmsGetWorkspaces { ownerItemId, projectAreaItemId }):
            // the owner's workspaces; the streams of a project area (and its team areas); else every
            // workspace the caller sees.
            registry.Get(ScmRestService, "workspaces", call =>
            {
                string ownerItemId = call.Get("ownerItemId");
                string projectAreaItemId = call.Get("projectAreaItemId");
                lock (scm.Sync)
                {
                    IEnumerable<ScmWorkspaceRecord> found = Visible(scm, call.User);
                    if (projectAreaItemId != null)
                        found = found.Where(w => w.IsStream && ProjectAreaOf(scm, w.OwnerItemId) == projectAreaItemId);
                    else if (ownerItemId != null)
                        found = found.Where(w => !w.IsStream && w.OwnerItemId == ownerItemId);
                    else
                        found = found.Where(w => !w.IsStream);
                    return WorkspaceList(scm, found);
                }
            });

            // WorkspaceListDTO getWorkspacesByName(ParmsGetWorkspacesByName { nameFilter, matchWorkspaces,
            // matchStreams, matchOwners, count }): '*' stands for any characters; with matchOwners the
            // owner's name may match instead.
            registry.Get(ScmRestService, "workspacesByName", call =>
            {
                Regex pattern = NamePattern(call.Get("nameFilter"));
                bool workspaces = call.GetBool("matchWorkspaces", true);
                bool streams = call.GetBool("matchStreams", true);
                bool owners = call.GetBool("matchOwners", false);
                int count = GetInt(call, "count") ?? int.MaxValue;
                lock (scm.Sync)
                {
                    IEnumerable<ScmWorkspaceRecord> found = Visible(scm, call.User)
                        .Where(w => w.IsStream ? streams : workspaces)
                        .Where(w => pattern.IsMatch(w.Name) || (owners && pattern.IsMatch(ScmJson.OwnerName(scm, w.OwnerItemId) ?? string.Empty)))
                        .Take(Math.Max(0, count));
                    return WorkspaceList(scm, found);
                }
            });

            // WorkspaceDTO getWorkspace(ParmsGetWorkspace { workspaceItemId })
            registry.Get(ScmRestService, "workspace", call =>
            {
                lock (scm.Sync)
                {
                    return ReturnValue.Object(ScmDtoJson.RestDtoNamespace + ".WorkspaceDTO",
                        ScmDtoJson.WorkspaceDto(scm, RequireVisible(scm, call.User, call.Require("workspaceItemId"))));
                }
            });
        }

        /// <summary>The workspaces and streams the user sees, in the order they were made.</summary>
        internal static IEnumerable<ScmWorkspaceRecord> Visible(ScmData scm, UserRecord user)
        {
            return scm.Workspaces.Where(w => CanRead(w, user)).ToList();
        }

        internal static bool CanRead(ScmWorkspaceRecord workspace, UserRecord user)
        {
            return workspace.IsStream || workspace.OwnerItemId == user.ItemId || workspace.ReadScope == "public_scope";
        }

        /// <summary>The workspace or stream; a 404 ItemNotFound fault when there is none or the user can't see it.</summary>
        internal static ScmWorkspaceRecord RequireVisible(ScmData scm, UserRecord user, string itemId)
        {
            ScmWorkspaceRecord workspace = scm.WorkspaceById(itemId);
            if (workspace == null || !CanRead(workspace, user))
                throw ServiceFault.ItemNotFound("Workspace", itemId);
            return workspace;
        }

        /// <summary>The project area an owner belongs to: itself, the project area of a team area, else null.</summary>
        internal static string ProjectAreaOf(ScmData scm, string ownerItemId)
        {
            ProcessAreaRecord area = ownerItemId != null ? scm.Data.FindArea(ownerItemId) : null;
            return area != null ? area.ProjectAreaId : null;
        }

        private static ReturnValue WorkspaceList(ScmData scm, IEnumerable<ScmWorkspaceRecord> workspaces)
        {
            return ReturnValue.Object(ScmDtoJson.RestDtoNamespace + ".WorkspaceListDTO", new JObject(
                new JProperty("items", new JArray(workspaces.Select(w => ScmDtoJson.WorkspaceListItem(scm, w)).Cast<object>().ToArray()))));
        }

        /// <summary>A name filter as a pattern: case-insensitive, '*' for any characters, the whole name; none matches all.</summary>
        internal static Regex NamePattern(string filter)
        {
            if (string.IsNullOrEmpty(filter))
                filter = "*";
            string body = string.Join(".*", filter.Split('*').Select(Regex.Escape));
            return new Regex("^" + body + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        internal static int? GetInt(ServiceCall call, string name)
        {
            string value = call.Get(name);
            int result;
            if (string.IsNullOrEmpty(value))
                return null;
            if (!int.TryParse(value, out result))
                throw ServiceFault.BadParameter("Parameter '" + name + "' is not a number: " + value);
            return result;
        }
    }
}
