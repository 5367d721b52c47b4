// Stand-in for the local source-control daemon: locks on files in streams.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private static void RegisterLocks(DaemonHost host, DaemonState state)
        {
            // LockResourcesResultDTO postLockResources(ParmsLockResources { locks[] { workspace (the
            // stream), componentItemId, versionable { itemId } }, lockDilemmaHandler }): locks the
            // files for the user. A file someone else holds cancels the request, and is named.
            host.Post(Service, "lockResources", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("locks");
                JArray refused = new JArray();
                foreach (JObject request in FormTree.Objects(parms["locks"]))
                {
                    RepositoryConnection repository = state.Repository((string)request.SelectToken("workspace.repositoryUrl"));
                    JObject answer = (JObject)repository.Operation("lock", new JObject(
                        new JProperty("streamId", RequireToken(request, "workspace.workspaceItemId")),
                        new JProperty("componentId", RequireToken(request, "componentItemId")),
                        new JProperty("itemIds", new JArray(RequireToken(request, "versionable.itemId")))));
                    foreach (JObject entry in Dtos.Objects(answer["refused"]))
                        refused.Add(LockEntry(repository, request, (string)entry["itemId"]));
                }
                state.Channel.Refresh();
                return Reply.Object("com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO", new JObject(
                    new JProperty("cancelled", refused.Count > 0),
                    new JProperty("currentUserDoesntOwnLocks", refused)));
            }));

            // void postTransferLocks(ParmsTransferLocks { locks[] { workspace (the stream),
            // componentItemId, versionable { itemId } }, contributorItemId }): hands the user's
            // locks to the contributor; a lock someone else holds is a fault.
            host.Post(Service, "transferLocks", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("locks");
                string contributor = (string)parms["contributorItemId"];
                if (string.IsNullOrEmpty(contributor))
                    throw DaemonFault.BadParameter("A contributor to take the locks is needed.");
                foreach (JObject request in FormTree.Objects(parms["locks"]))
                {
                    RepositoryConnection repository = state.Repository((string)request.SelectToken("workspace.repositoryUrl"));
                    repository.Operation("transferLocks", new JObject(
                        new JProperty("streamId", RequireToken(request, "workspace.workspaceItemId")),
                        new JProperty("itemIds", new JArray(RequireToken(request, "versionable.itemId"))),
                        new JProperty("ownerItemId", contributor)));
                }
                state.Channel.Refresh();
                return Reply.Void();
            }));

            // UnlockResourcesResultDTO postUnlockResources(ParmsUnlockResources { locks[] { workspace,
            // componentItemId, versionable }, lockDilemmaHandler { currentUserDoesntOwnLock } }):
            // releases the locks; someone else's only when the instructions say to go on.
            host.Post(Service, "unlockResources", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("locks");
                bool force = (string)parms.SelectToken("lockDilemmaHandler.currentUserDoesntOwnLock") == "continue";
                JArray refused = new JArray();
                foreach (JObject request in FormTree.Objects(parms["locks"]))
                {
                    RepositoryConnection repository = state.Repository((string)request.SelectToken("workspace.repositoryUrl"));
                    JObject answer = (JObject)repository.Operation("unlock", new JObject(
                        new JProperty("streamId", RequireToken(request, "workspace.workspaceItemId")),
                        new JProperty("itemIds", new JArray(RequireToken(request, "versionable.itemId"))),
                        new JProperty("force", force)));
                    foreach (JObject entry in Dtos.Objects(answer["refused"]))
                        refused.Add(LockEntry(repository, request, (string)entry["itemId"]));
                }
                state.Channel.Refresh();
                return Reply.Object("com.ibm.team.filesystem.rest.client.locks.UnlockResourcesResultDTO", new JObject(
                    new JProperty("cancelled", refused.Count > 0),
                    new JProperty("currentUserDoesntOwnLocks", refused)));
            }));

            // LockedResourcesDTO getLockedResources(): the locks in the streams the sandbox's
            // workspaces deliver to, with the files of the sandbox they lock, the user's own and the
            // team's apart.
            host.Get(Service, "lockedResources", call => Locked(state, () =>
            {
                JArray shareables = new JArray();
                JArray owners = new JArray();
                JArray userLocks = new JArray();
                JArray teamLocks = new JArray();
                HashSet<string> seenStreams = new HashSet<string>();
                HashSet<string> seenOwners = new HashSet<string>();
                foreach (Sandbox sandbox in SandboxesOf(state))
                {
                    foreach (ActiveWorkspace active in sandbox.Metadata.Workspaces)
                    {
                        RepositoryConnection repository = state.FindRepository(active.RepositoryUrl);
                        if (repository == null || !repository.LoggedIn)
                            continue;
                        JObject workspace = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", active.WorkspaceId)));
                        JObject flow = Dtos.Objects(workspace["flows"]).FirstOrDefault(f => (bool)f["currentOutgoing"]) ?? Dtos.Objects(workspace["flows"]).FirstOrDefault();
                        if (flow == null || !seenStreams.Add((string)flow["targetId"]))
                            continue;
                        string streamId = (string)flow["targetId"];
                        JObject answer = (JObject)repository.Operation("locks", new JObject(new JProperty("streamId", streamId)));
                        List<JObject> locks = Dtos.Objects(answer["locks"]).ToList();
                        foreach (JObject lockEntry in locks)
                        {
                            KeyValuePair<string, LoadedItem> loaded = sandbox.Metadata.Items.FirstOrDefault(i => i.Value.ItemId == (string)lockEntry["itemId"]);
                            if (loaded.Value != null)
                            {
                                shareables.Add(new JObject(
                                    new JProperty("componentItemId", lockEntry["componentId"]),
                                    new JProperty("lockedShareable", new JObject(new JProperty("relativePath", PathDto(loaded.Key)), new JProperty("sandboxPath", sandbox.Root))),
                                    new JProperty("versionableItemId", lockEntry["itemId"]),
                                    new JProperty("streamItemId", streamId)));
                            }
                            if (seenOwners.Add((string)lockEntry["ownerItemId"]))
                            {
                                owners.Add(new JObject(
                                    new JProperty("contributorItemId", lockEntry["ownerItemId"]),
                                    new JProperty("name", lockEntry["ownerName"]),
                                    new JProperty("userId", lockEntry["ownerUserId"]),
                                    new JProperty("currentUser", (string)lockEntry["ownerItemId"] == repository.ContributorItemId)));
                            }
                        }
                        JObject mine = StreamLockReport(streamId, (string)answer["streamName"], locks.Where(l => (string)l["ownerItemId"] == repository.ContributorItemId));
                        JObject theirs = StreamLockReport(streamId, (string)answer["streamName"], locks.Where(l => (string)l["ownerItemId"] != repository.ContributorItemId));
                        if (mine != null)
                            userLocks.Add(mine);
                        if (theirs != null)
                            teamLocks.Add(theirs);
                    }
                }
                return Reply.Object("com.ibm.team.filesystem.rest.client.locks.LockedResourcesDTO", new JObject(
                    new JProperty("lockedShareables", shareables),
                    new JProperty("owners", owners),
                    new JProperty("userLocks", userLocks),
                    new JProperty("teamLocks", teamLocks)));
            }));
        }

        private static JObject StreamLockReport(string streamId, string streamName, IEnumerable<JObject> locks)
        {
            List<JObject> list = locks.ToList();
            if (list.Count == 0)
                return null;
            return new JObject(
                new JProperty("streamItemId", streamId),
                new JProperty("streamName", streamName),
                new JProperty("componentLockReports", new JArray(list.GroupBy(l => (string)l["componentId"]).Select(g => new JObject(
                    new JProperty("componentItemId", g.Key),
                    new JProperty("versionableLocks", new JArray(g.Select(l => new JObject(
                        new JProperty("contributorItemId", l["ownerItemId"]),
                        new JProperty("versionableItemId", l["itemId"]))).Cast<object>().ToArray())))).Cast<object>().ToArray())));
        }

        private static JObject LockEntry(RepositoryConnection repository, JObject request, string itemId)
        {
            return new JObject(
                new JProperty("repositoryId", repository.RepositoryId),
                new JProperty("workspaceItemId", request.SelectToken("workspace.workspaceItemId")),
                new JProperty("componentItemId", request["componentItemId"]),
                new JProperty("versionableItemId", itemId));
        }
    }
}
