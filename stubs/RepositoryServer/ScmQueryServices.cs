// Stand-in for the team repository server, for tests and the example: the item queries and the
// lock search of the rich client's source control service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// <c>IScmRichClientRestService.postRunQuery</c>, <c>postFindLocks</c> and
    /// <c>get/postGetVersionablePaths</c>, answered from <see cref="ScmData"/>.
    /// </summary>
    internal static class ScmQueryServices
    {
        public const string BaselineType = "com.ibm.team.scm.Baseline";

        public static void Register(ServiceRegistry registry, ScmData scm)
        {
            // ScmItemQueryResult postRunQuery(ParmsRunQuery { criteria[], resultType,
            // maxResultSize }): the baselines (ScmBaseline) that meet every criterion, oldest
            // first; with maxResultSize (0: all) the newest that many. Criteria:
            // "Name:partial[ ignorecase]\n<text>", "Component:<id>", "Creator:<id>",
            // "DateRange:<after>\n<before>" (milliseconds, either may be empty).
            registry.Post(ScmServices.ScmRichService, "runQuery", call =>
            {
                string resultType = call.Require("resultType");
                List<Func<string, string, string, DateTime, bool>> tests = call.GetAll("criteria").Select(Criterion).ToList();
                int max = ScmServices.GetInt(call, "maxResultSize") ?? 0;
                lock (scm.Sync)
                {
                    IEnumerable<JObject> items;
                    if (resultType == BaselineType)
                    {
                        items = scm.Baselines
                            .Where(b => tests.All(t => t(b.Name, b.ComponentId, b.CreatorItemId, b.Created)))
                            .Select(b => Typed(new JObject(
                                new JProperty("itemId", b.ItemId),
                                new JProperty("id", b.Number),
                                new JProperty("name", b.Name),
                                new JProperty("comment", b.Comment),
                                new JProperty("creationDate", ScmDtoJson.Millis(b.Created))), "ScmBaseline"));
                    }
                    else
                    {
                        throw ServiceFault.BadParameter("No query of " + resultType + ".");
                    }
                    List<JObject> found = items.ToList();
                    if (max > 0 && found.Count > max)
                        found = found.Skip(found.Count - max).ToList();
                    // A query that found nothing has no items.
                    JObject result = new JObject();
                    if (found.Count > 0)
                        result.Add("items", new JArray(found.Cast<object>().ToArray()));
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmItemQueryResult", result);
                }
            });

            registry.Get(ScmServices.ScmRichService, "versionablePaths", call => VersionablePaths(scm, call));
            registry.Post(ScmServices.ScmRichService, "getVersionablePaths", call => VersionablePaths(scm, call));

            // ScmWorkspaceLocksResult postFindLocks(ParmsLockSearchCriteria { streamItemIds,
            // componentItemIds, versionableItemId, lockedByContributorId, length }): per stream,
            // per component, per contributor the locked versionables.
            registry.Post(ScmServices.ScmRichService, "findLocks", call =>
            {
                lock (scm.Sync)
                {
                    List<ScmLockRecord> locks = ScmServices.FindLocks(scm, call);
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmWorkspaceLocksResult", new JObject(
                        new JProperty("workspaceLocksList", new JArray(locks.GroupBy(l => l.StreamId).Select(byStream => new JObject(
                            new JProperty("workspace", ScmDtoJson.Handle(ScmDtoJson.WorkspaceHandleType, byStream.Key)),
                            new JProperty("componentLocks", new JArray(byStream.GroupBy(l => l.ComponentId).Select(byComponent => new JObject(
                                new JProperty("component", ScmDtoJson.Handle(ScmDtoJson.ComponentHandleType, byComponent.Key)),
                                new JProperty("contributorLocks", new JArray(byComponent.GroupBy(l => l.OwnerItemId).Select(byOwner => new JObject(
                                    new JProperty("contributor", ScmDtoJson.Handle(ScmDtoJson.ContributorHandleType, byOwner.Key)),
                                    new JProperty("versionables", new JArray(byOwner.Select(l => ScmServices.VersionableHandle(scm, l.VersionableId)).Cast<object>().ToArray()))))
                                    .Cast<object>().ToArray()))))
                                .Cast<object>().ToArray()))))
                            .Cast<object>().ToArray()))));
                }
            });
        }

        /// <summary>
        /// ScmVersionablePathList getVersionablePaths / postGetVersionablePaths(ParmsGetPaths {
        /// contextItemId, componentItemId, versionableItemIds[] }): the path segments of each
        /// versionable in the workspace or stream; one it doesn't hold has no segments.
        /// </summary>
        private static ReturnValue VersionablePaths(ScmData scm, ServiceCall call)
        {
            lock (scm.Sync)
            {
                ScmWorkspaceRecord workspace = ScmServices.RequireVisible(scm, call.User, call.Require("contextItemId"));
                ScmConfiguration configuration = scm.RequireConfiguration(workspace, call.Require("componentItemId"));
                return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmVersionablePathList", new JObject(
                    new JProperty("paths", new JArray(call.GetAll("versionableItemIds").Select(itemId =>
                    {
                        string path = scm.PathOf(configuration, itemId);
                        return new JObject(
                            new JProperty("segments", path != null ? new JArray(path.Split('/').Cast<object>().ToArray()) : null),
                            new JProperty("versionable", ScmServices.VersionableHandle(scm, itemId)));
                    }).Cast<object>().ToArray()))));
            }
        }

        private static JObject Typed(JObject json, string richType)
        {
            json.Add(Wire.TypeNameKey, ScmDtoJson.RichDtoNamespace + "." + richType);
            return json;
        }

        /// <summary>A criterion as a test of an item's name, component, creator and date.</summary>
        private static Func<string, string, string, DateTime, bool> Criterion(string criterion)
        {
            int colon = criterion.IndexOf(':');
            if (colon < 0)
                throw ServiceFault.BadParameter("Not a criterion: " + criterion);
            string key = criterion.Substring(0, colon);
            string[] fields = criterion.Substring(colon + 1).Split('\n');
            switch (key)
            {
                case "Name":
                    bool ignoreCase = fields[0].Contains("ignorecase");
                    string text = fields.Length > 1 ? fields[1] : string.Empty;
                    return (name, component, creator, date) => name != null &&
                        name.IndexOf(text, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
                case "Component":
                    return (name, component, creator, date) => component == fields[0];
                case "Creator":
                    return (name, component, creator, date) => creator == fields[0];
                case "DateRange":
                    DateTime? after = Millis(fields[0]);
                    DateTime? before = fields.Length > 1 ? Millis(fields[1]) : null;
                    return (name, component, creator, date) => (after == null || date >= after) && (before == null || date <= before);
                default:
                    throw ServiceFault.BadParameter("No criterion " + key + ".");
            }
        }

        private static DateTime? Millis(string field)
        {
            if (string.IsNullOrEmpty(field))
                return null;
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(long.Parse(field, CultureInfo.InvariantCulture));
        }
    }
}
