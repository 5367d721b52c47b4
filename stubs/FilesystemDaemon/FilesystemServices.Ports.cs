// Stand-in for the local source-control daemon: ports (the accept queue of a workspace's component and
// the port in progress), which the repository keeps; the sandboxes follow what a port changes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private const string PatchNamespace = "com.ibm.team.filesystem.rest.client.patch";

        private static void RegisterPorts(DaemonHost host, DaemonState state)
        {
            // AcceptQueueDTO getAcceptQueue(ParmsGetAcceptQueue { workspace, componentItemId }):
            // the change sets waiting to be ported, and the port in progress.
            host.Get(Service, "acceptQueue", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                JObject ports = PortOperation(state, parms, "ports", null);
                JArray queue = (JArray)ports["queue"];
                // The whole accept queue is answered as a single page here (startIndex 0,
                // maxPageSize and totalSize both the queue's length), whereas the real service
                // splits the queue into pages as its page descriptor describes.
                return Reply.Object(PatchNamespace + ".AcceptQueueDTO", new JObject(
                    new JProperty("acceptQueue", new JArray(queue.Select(q => new JObject(
                        new JProperty("sourceId", q["changeSetId"]),
                        new JProperty("sourceType", "changeset"),
                        new JProperty("description", q["comment"]))).Cast<object>().ToArray())),
                    new JProperty("currentPatch", CurrentPatch(parms, ports)),
                    new JProperty("pageDescriptor", new JObject(
                        new JProperty("repositoryURI", parms.SelectToken("workspace.repositoryUrl")),
                        new JProperty("workspaceID", parms.SelectToken("workspace.workspaceItemId")),
                        new JProperty("componentID", parms["componentItemId"]),
                        new JProperty("maxPageSize", queue.Count),
                        new JProperty("startIndex", 0L),
                        new JProperty("totalSize", (long)queue.Count)))));
            }));

            // ProcessAcceptQueueResultDTO postProcessAcceptQueue(ParmsProcessAcceptQueue { workspace,
            // componentItemId, pendingChangesDilemmaHandler }): starts porting the first queued
            // change set; the changes that fit go in at once.
            host.Post(Service, "processAcceptQueue", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                JObject cancelled = PortBlockedByLocalChanges(state, parms);
                if (cancelled != null)
                    return Reply.Object(PatchNamespace + ".ProcessAcceptQueueResultDTO", cancelled);
                JObject ports = PortOperation(state, parms, "startPort", null);
                return Reply.Object(PatchNamespace + ".ProcessAcceptQueueResultDTO", new JObject(
                    new JProperty("cancelled", false),
                    new JProperty("currentPatch", CurrentPatch(parms, ports)),
                    new JProperty("acceptQueueSize", (long)((JArray)ports["queue"]).Count)));
            }));

            // UpdateCurrentPatchResultDTO postUpdateCurrentPatch(ParmsUpdateCurrentPatch { workspace,
            // componentItemId, changeIds[], action }): resolves (or reopens, or undoes) changes of
            // the port in progress.
            host.Post(Service, "updateCurrentPatch", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("changeIds");
                List<string> ids = FormTree.Strings(parms["changeIds"]);
                JObject ports = PortOperation(state, parms, "updatePort", new JObject(
                    new JProperty("itemIds", new JArray(ids.Cast<object>().ToArray())),
                    new JProperty("action", parms["action"])));
                JArray resolved = new JArray(Dtos.Objects(ports.SelectToken("current.changes"))
                    .Where(c => (bool)c["resolved"] && ids.Contains((string)c["itemId"])).Select(c => c["itemId"]).ToArray());
                return Reply.Object(PatchNamespace + ".UpdateCurrentPatchResultDTO", new JObject(
                    new JProperty("cancelled", false),
                    new JProperty("currentPatch", CurrentPatch(parms, ports)),
                    new JProperty("resolvedVersionableIds", resolved),
                    new JProperty("versionableIds", new JArray(ids.Cast<object>().ToArray()))));
            }));

            // CompleteCurrentPatchResultDTO postCompleteCurrentPatch(ParmsCompleteCurrentPatch {
            // workspace, componentItemId, completeCurrentPortDilemmaHandler }): the target change
            // set is complete and the next port may start; unresolved changes cancel it (and are
            // named) unless the instruction says to go on.
            host.Post(Service, "completeCurrentPatch", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                bool force = (string)parms.SelectToken("completeCurrentPortDilemmaHandler.unresolvedChangesInstruction") == "continue";
                JObject ports = PortOperation(state, parms, "completePort", new JObject(new JProperty("force", force)));
                JObject current = CurrentPatch(parms, ports);
                if (current != null)
                    return Reply.Object(PatchNamespace + ".CompleteCurrentPatchResultDTO", new JObject(
                        new JProperty("cancelled", true),
                        new JProperty("unresolvedChanges", new JArray(Dtos.Objects(current["changes"]).Where(c => !(bool)c["resolved"]).Cast<object>().ToArray()))));
                return Reply.Object(PatchNamespace + ".CompleteCurrentPatchResultDTO", new JObject(
                    new JProperty("cancelled", false),
                    new JProperty("acceptQueueSize", (long)((JArray)ports["queue"]).Count)));
            }));

            // AbortCurrentPatchResultDTO postAbortCurrentPatch(ParmsAbortCurrentPatch { workspace,
            // componentItemIds[], action }): undoes the ports in progress.
            host.Post(Service, "abortCurrentPatch", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("componentItemIds");
                foreach (string componentId in FormTree.Strings(parms["componentItemIds"]))
                {
                    JObject one = (JObject)parms.DeepClone();
                    one["componentItemId"] = componentId;
                    PortOperation(state, one, "abortPort", new JObject(new JProperty("action", parms["action"])));
                }
                return Reply.Object(PatchNamespace + ".AbortCurrentPatchResultDTO", new JObject(new JProperty("cancelled", false)));
            }));

            // ChangeSetSyncDTO[] getChangeSets(ParmsGetChangeSets { repositoryUrl, changeSetItemIds[] }):
            // the change sets with their changes (the port reads its target change set so).
            host.Get(Service, "changeSets", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("changeSetItemIds");
                string url = (string)parms["repositoryUrl"];
                RepositoryConnection repository = state.Repository(url);
                JObject found = (JObject)repository.Operation("changeSets", new JObject(
                    new JProperty("ids", new JArray(FormTree.Strings(parms["changeSetItemIds"]).Cast<object>().ToArray()))));
                SyncView view = new SyncView(state);
                return Reply.Array(Dtos.SyncNamespace + ".ChangeSetSyncDTO", Dtos.Objects(found["changeSets"])
                    .Select(c => view.ChangeSet(null, repository, new ActiveWorkspace { RepositoryUrl = url }, (string)c["componentId"], c)).ToList());
            }));

            // void postAddToAcceptQueue / postRemoveFromAcceptQueue / postReorderAcceptQueue({ workspace,
            // componentItemId, ids[], afterId }): the queue itself.
            host.Post(Service, "addToAcceptQueue", call => Locked(state, () =>
                QueueOperation(state, call.Parameters("ids"), "queuePorts", "changeSetIds")));
            host.Post(Service, "removeFromAcceptQueue", call => Locked(state, () =>
                QueueOperation(state, call.Parameters("ids"), "removePorts", "ids")));
            host.Post(Service, "reorderAcceptQueue", call => Locked(state, () =>
                QueueOperation(state, call.Parameters("ids"), "reorderPorts", "ids")));
        }

        private static JObject QueueOperation(DaemonState state, JObject parms, string operation, string idsName)
        {
            JObject request = new JObject(new JProperty(idsName, new JArray(FormTree.Strings(parms["ids"]).Cast<object>().ToArray())));
            if (parms["afterId"] != null)
                request.Add("afterId", parms["afterId"]);
            PortOperation(state, parms, operation, request);
            return Reply.Void();
        }

        /// <summary>
        /// Runs a port operation of the repository on the request's workspace and component, brings
        /// the sandboxes up to date after any change, and answers the queue and the port in progress.
        /// </summary>
        private static JObject PortOperation(DaemonState state, JObject parms, string operation, JObject request)
        {
            RepositoryConnection repository = state.Repository((string)parms.SelectToken("workspace.repositoryUrl"));
            string workspaceId = RequireToken(parms, "workspace.workspaceItemId");
            string componentId = RequireToken(parms, "componentItemId");
            request = request ?? new JObject();
            request["workspaceId"] = workspaceId;
            request["componentId"] = componentId;
            JObject ports = (JObject)repository.Operation(operation, request);
            if (operation != "ports")
            {
                SandboxUpdater.Update(state, repository, workspaceId, new[] { componentId });
                state.Channel.Refresh();
            }
            return ports;
        }

        /// <summary>A cancelled result naming the component's unchecked-in changes, or null when it has none or the caller goes on.</summary>
        private static JObject PortBlockedByLocalChanges(DaemonState state, JObject parms)
        {
            if ((string)parms.SelectToken("pendingChangesDilemmaHandler.pendingChangesInstruction") == "continue")
                return null;
            string workspaceId = RequireToken(parms, "workspace.workspaceItemId");
            JArray uncheckedIn = new JArray(SharesWithUncheckedInChanges(state, workspaceId, new[] { (string)parms["componentItemId"] }).Select(c => new JObject(
                new JProperty("changeCount", c.Value),
                new JProperty("configuration", new JObject(
                    new JProperty("componentItemId", c.Key.ComponentId),
                    new JProperty("connection", new JObject(
                        new JProperty("contextItemId", workspaceId),
                        new JProperty("isWorkspaceContext", true),
                        new JProperty("repositoryURL", parms.SelectToken("workspace.repositoryUrl")))))))).Cast<object>().ToArray());
            return uncheckedIn.Count > 0 ? new JObject(new JProperty("cancelled", true), new JProperty("configurationsWithUncheckedInChanges", uncheckedIn)) : null;
        }

        /// <summary>The <c>CurrentPatchDTO</c> of the port in progress, or null.</summary>
        private static JObject CurrentPatch(JObject parms, JObject ports)
        {
            JObject current = ports["current"] as JObject;
            if (current == null)
                return null;
            return new JObject(
                new JProperty("workspaceId", parms.SelectToken("workspace.workspaceItemId")),
                new JProperty("componentId", parms["componentItemId"]),
                new JProperty("source", new JObject(
                    new JProperty("sourceId", current["sourceId"]),
                    new JProperty("sourceType", "changeset"),
                    new JProperty("description", current["sourceComment"]))),
                new JProperty("targetChangeSetId", current["targetId"]),
                new JProperty("changes", new JArray(Dtos.Objects(current["changes"]).Select(c =>
                {
                    bool resolved = (bool)c["resolved"];
                    string before = (string)c["before"], after = (string)c["after"];
                    return new JObject(
                        new JProperty("resolved", resolved),
                        new JProperty("versionableItemId", c["itemId"]),
                        new JProperty("versionableType", c["kind"]),
                        new JProperty("name", c["name"]),
                        new JProperty("parentPathHint", SyncView.Hint((string)c["parentPath"])),
                        new JProperty("beforeStateId", before),
                        new JProperty("afterStateId", after),
                        new JProperty("configurationStateId", c["current"]),
                        new JProperty("kind", resolved ? "resolved" : "gap"),
                        new JProperty("changeType", before == null ? "add" : after == null ? "delete" : "mod"),
                        new JProperty("incidentals", new JArray()),
                        new JProperty("changeDetails", new JArray()),
                        new JProperty("childChanges", new JArray()));
                }).Cast<object>().ToArray())));
        }
    }
}
