// Stand-in for the local source-control daemon: baselines and snapshots.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private static void RegisterBaselines(DaemonHost host, DaemonState state)
        {
            // CreateBaselineResultDTO postCreateBaselines(ParmsCreateBaselines { requests[] { workspace,
            // componentItemId, name, comment }, pendingChangesDilemmaHandler }): a baseline of each
            // component. Unchecked-in changes cancel it unless the instructions say to go on.
            host.Post(Service, "createBaselines", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("requests");
                List<JObject> requests = FormTree.Objects(parms["requests"]);
                JArray uncheckedIn = UncheckedIn(state, requests.Select(r => new KeyValuePair<string, ICollection<string>>((string)r.SelectToken("workspace.workspaceItemId"), new[] { (string)r["componentItemId"] })), parms);
                if (uncheckedIn != null)
                    return Reply.Object(Dtos.WorkspaceNamespace + ".CreateBaselineResultDTO", new JObject(
                        new JProperty("cancelled", true), new JProperty("configurationsWithUncheckedInChanges", uncheckedIn)));
                JArray baselines = new JArray();
                foreach (JObject request in requests)
                {
                    string url = (string)request.SelectToken("workspace.repositoryUrl");
                    RepositoryConnection repository = state.Repository(url);
                    JObject baseline = (JObject)repository.Operation("createBaseline", new JObject(
                        new JProperty("workspaceId", RequireToken(request, "workspace.workspaceItemId")),
                        new JProperty("componentId", RequireToken(request, "componentItemId")),
                        new JProperty("name", request["name"]),
                        new JProperty("comment", request["comment"])));
                    baselines.Add(Dtos.Baseline(baseline, repository, url, null));
                }
                state.Channel.Refresh();
                return Reply.Object(Dtos.WorkspaceNamespace + ".CreateBaselineResultDTO", new JObject(
                    new JProperty("cancelled", false), new JProperty("baselines", baselines)));
            }));

            // CreateBaselineSetResultDTO postCreateBaselineSet(ParmsCreateBaselineSet { workspace,
            // excludedComponentItemIds[], name, comment, pendingChangesDilemmaHandler }): a snapshot
            // of the workspace's components but the excluded ones; an excluded component the
            // workspace doesn't have is a fault.
            host.Post(Service, "createBaselineSet", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("excludedComponentItemIds");
                string url = (string)parms.SelectToken("workspace.repositoryUrl");
                RepositoryConnection repository = state.Repository(url);
                string workspaceId = RequireToken(parms, "workspace.workspaceItemId");
                JObject workspace = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", workspaceId)));
                List<string> components = Dtos.Objects(workspace["components"]).Select(c => (string)c["componentId"]).ToList();
                List<string> excluded = FormTree.Strings(parms["excludedComponentItemIds"]);
                string unknown = excluded.FirstOrDefault(c => !components.Contains(c));
                if (unknown != null)
                    throw DaemonFault.ItemNotFound("Component", unknown);
                JArray uncheckedIn = UncheckedIn(state, new[] { new KeyValuePair<string, ICollection<string>>(workspaceId, components.Except(excluded).ToList()) }, parms);
                if (uncheckedIn != null)
                    return Reply.Object(Dtos.WorkspaceNamespace + ".CreateBaselineSetResultDTO", new JObject(
                        new JProperty("cancelled", true), new JProperty("configurationsWithUncheckedInChanges", uncheckedIn)));
                JObject snapshot = (JObject)repository.Operation("createSnapshot", new JObject(
                    new JProperty("workspaceId", workspaceId),
                    new JProperty("excludedComponentIds", new JArray(excluded.Cast<object>().ToArray())),
                    new JProperty("name", parms["name"]),
                    new JProperty("comment", parms["comment"])));
                state.Channel.Refresh();
                return Reply.Object(Dtos.WorkspaceNamespace + ".CreateBaselineSetResultDTO", new JObject(
                    new JProperty("cancelled", false), new JProperty("baselineSet", BaselineSet(snapshot, repository, url))));
            }));

            // GetBaselineSetsDTO getBaselineSets(ParmsWorkspace { repositoryUrl, workspaceItemId })
            host.Get(Service, "baselineSets", call => Locked(state, () =>
            {
                string url = call.Get("repositoryUrl");
                RepositoryConnection repository = state.Repository(url);
                JObject answer = (JObject)repository.Operation("snapshots", new JObject(new JProperty("workspaceId", call.Get("workspaceItemId"))));
                return Reply.Object(Dtos.SyncNamespace + ".GetBaselineSetsDTO", new JObject(new JProperty("baselineSets",
                    new JArray(Dtos.Objects(answer["snapshots"]).Select(b => BaselineSet(b, repository, url)).Cast<object>().ToArray()))));
            }));

            // GetBaselinesDTO getBaselines(ParmsGetBaselines { repositoryUrl, baselineItemIds[],
            // componentItemId, workspaceItemId, max }): the baselines by id, or of a component (newest
            // first); with a workspace, the one its configuration is at.
            host.Get(Service, "baselines", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("baselineItemIds");
                string url = (string)parms["repositoryUrl"];
                RepositoryConnection repository = state.Repository(url);
                string workspaceId = (string)parms["workspaceItemId"];
                string componentId = (string)parms["componentItemId"];
                JObject result = new JObject();
                if (workspaceId != null)
                {
                    JObject workspace = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", workspaceId)));
                    JObject component = Dtos.Objects(workspace["components"]).FirstOrDefault(c => (string)c["componentId"] == componentId);
                    JObject baseline = component != null ? component["baseline"] as JObject : null;
                    // With a workspace, this stub gives at most one history entry, the baseline
                    // the component is at now, with its creation time as the delivery date, and
                    // ignores max; the daemon lists the workspace's baseline history.
                    result.Add("baselineHistoryEntriesInWorkspace", new JArray(baseline != null
                        ? new object[] { new JObject(new JProperty("baseline", Dtos.Baseline(baseline, repository, url, (string)component["name"])), new JProperty("deliveryDate", Dtos.Millis((string)baseline["created"]))) }
                        : new object[0]));
                    result.Add("totalEntries", baseline != null ? 1 : 0);
                    return Reply.Object(Dtos.SyncNamespace + ".GetBaselinesDTO", result);
                }
                List<string> requested = FormTree.Strings(parms["baselineItemIds"]);
                JObject answer = (JObject)repository.Operation("baselines", new JObject(
                    new JProperty("ids", new JArray(requested.Cast<object>().ToArray())),
                    new JProperty("componentId", componentId)));
                List<JObject> baselines = Dtos.Objects(answer["baselines"]).ToList();
                // Baselines asked for by id come in the order asked.
                if (requested.Count > 0)
                    baselines = baselines.OrderBy(b => requested.IndexOf((string)b["itemId"])).ToList();
                int max;
                if (int.TryParse((string)parms["max"], out max) && max > 0)
                    baselines = baselines.Take(max).ToList();
                result.Add("baselinesInRepository", new JArray(baselines.Select(b => Dtos.Baseline(b, repository, url, null)).Cast<object>().ToArray()));
                result.Add("totalEntries", baselines.Count);
                return Reply.Object(Dtos.SyncNamespace + ".GetBaselinesDTO", result);
            }));
        }

        private static JObject BaselineSet(JObject snapshot, RepositoryConnection repository, string url)
        {
            long created = Dtos.Millis((string)snapshot["created"]);
            return new JObject(
                new JProperty("baselineItemIds", new JArray(Dtos.Objects(snapshot["baselines"]).Select(b => b["itemId"]).Cast<object>().ToArray())),
                new JProperty("comment", snapshot["comment"]),
                new JProperty("creationDate", created),
                new JProperty("itemId", snapshot["itemId"]),
                new JProperty("modifiedDate", created),
                new JProperty("name", snapshot["name"]),
                new JProperty("ownerWorkspaceItemId", snapshot["workspaceId"]),
                new JProperty("repositoryId", repository.RepositoryId),
                new JProperty("repositoryURL", url));
        }

        /// <summary>
        /// The configurations of the requests (a workspace, and its given components or all of them
        /// for null) that have unchecked-in changes, when the pending-changes instruction is not to
        /// go on; else null.
        /// </summary>
        private static JArray UncheckedIn(DaemonState state, IEnumerable<KeyValuePair<string, ICollection<string>>> requests, JObject parms)
        {
            if ((string)parms.SelectToken("pendingChangesDilemmaHandler.pendingChangesInstruction") == "continue")
                return null;
            JArray result = new JArray();
            foreach (KeyValuePair<string, ICollection<string>> request in requests)
            {
                string workspaceId = request.Key;
                foreach (KeyValuePair<ShareRecord, int> changes in SharesWithUncheckedInChanges(state, workspaceId, request.Value))
                {
                    result.Add(new JObject(
                        new JProperty("changeCount", changes.Value),
                        new JProperty("configuration", new JObject(
                            new JProperty("componentItemId", changes.Key.ComponentId),
                            new JProperty("connection", new JObject(
                                new JProperty("contextItemId", workspaceId),
                                new JProperty("isWorkspaceContext", true),
                                new JProperty("repositoryId", changes.Key.RepositoryId),
                                new JProperty("repositoryURL", changes.Key.RepositoryUrl)))))));
                }
            }
            return result.Count > 0 ? result : null;
        }
    }
}
