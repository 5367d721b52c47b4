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
    /// <c>IScmRichClientRestService.postRunQuery</c> and <c>postFindLocks</c>, answered from
    /// <see cref="ScmData"/>.
    /// </summary>
    internal static class ScmQueryServices
    {
        public const string BaselineType = "com.ibm.team.scm.Baseline";
        public const string WorkspaceType = "com.ibm.team.scm.Workspace";

        public static void Register(ServiceRegistry registry, ScmData scm)
        {
            // ScmItemQueryResult postRunQuery(ParmsRunQuery { criteria[], resultType,
            // maxResultSize }): the baselines (ScmBaseline) or workspaces and streams the user may
            // read (ScmWorkspace2) that meet every criterion, newest first, at most maxResultSize
            // (0: all). Criteria: "Name:partial[ ignorecase]\n<text>", "Component:<id>",
            // "Creator:<id>" (a workspace's owner), "DateRange:<after>\n<before>" (milliseconds,
            // either may be empty).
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
                            .OrderByDescending(b => b.Created)
                            .Select(b => Typed(new JObject(
                                new JProperty("itemId", b.ItemId),
                                new JProperty("id", b.Number),
                                new JProperty("name", b.Name),
                                new JProperty("comment", b.Comment),
                                new JProperty("creationDate", ScmDtoJson.Millis(b.Created))), "ScmBaseline"));
                    }
                    else if (resultType == WorkspaceType)
                    {
                        items = scm.Workspaces
                            .Where(w => ScmServices.CanRead(w, call.User))
                            .Where(w => tests.All(t => t(w.Name, null, w.OwnerItemId, w.Modified)))
                            .OrderByDescending(w => w.Modified)
                            .Select(w =>
                            {
                                JObject json = ScmDtoJson.ScmWorkspace(w);
                                json.Add("readScope", "public_scope");
                                return Typed(json, "ScmWorkspace2");
                            });
                    }
                    else
                    {
                        throw ServiceFault.BadParameter("No query of " + resultType + ".");
                    }
                    if (max > 0)
                        items = items.Take(max);
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmItemQueryResult", new JObject(
                        new JProperty("items", new JArray(items.Cast<object>().ToArray()))));
                }
            });

            // ScmWorkspaceLocksResult postFindLocks(ParmsLockSearchCriteria { streamItemIds,
            // componentItemIds, versionableItemId, lockedByContributorId, length }): per stream,
            // per component, per contributor the locked versionables.
            registry.Post(ScmServices.ScmRichService, "findLocks", call =>
            {
                string[] streams = call.GetAll("streamItemIds");
                string[] components = call.GetAll("componentItemIds");
                string[] versionables = call.GetAll("versionableItemId");
                string lockedBy = call.Get("lockedByContributorId");
                int length = ScmServices.GetInt(call, "length") ?? int.MaxValue;
                lock (scm.Sync)
                {
                    List<ScmLockRecord> locks = scm.Locks
                        .Where(l => streams.Length == 0 || streams.Contains(l.StreamId))
                        .Where(l => components.Length == 0 || components.Contains(l.ComponentId))
                        .Where(l => versionables.Length == 0 || versionables.Contains(l.VersionableId))
                        .Where(l => lockedBy == null || l.OwnerItemId == lockedBy)
                        .Take(Math.Max(0, length)).ToList();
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

        private static JObject Typed(JObject json, string richType)
        {
            json.Add(Wire.TypeNameKey, ScmDtoJson.RichDtoNamespace + "." + richType);
            return json;
        }

        /// <summary>A criterion as a test of an item's name, component, creator (owner) and date.</summary>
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
