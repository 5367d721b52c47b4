// Stand-in for the local source-control daemon: pending changes (the sync view), check-in, undo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        /// <summary>The sync view last answered (null before the first): the nodes its descriptions are of.</summary>
        private static JObject lastSyncView;

        /// <summary>The members of a sync view node that a description shows, with the category of each.</summary>
        private static readonly Dictionary<string, string> DescriptionSections = new Dictionary<string, string>
        {
            { "workspaceName", "Workspace" },
            { "componentName", "Component" },
            { "changeSetComment", "Comment" },
            { "authorContributorName", "Author" },
            { "lastChangeFormattedDate", "Modified" },
            { "label", "Work item" },
            { "path", "Path" },
            { "pathHint", "Path" },
        };

        private static void RegisterChanges(DaemonHost host, DaemonState state)
        {
            // SyncViewDTO getSyncView() / getJoinSyncView() / getRefreshSyncView(): the sandbox of
            // the daemon (every known sandbox for the daemon of none), computed afresh each time;
            // the daemon keeps the last one for its descriptions.
            DaemonHandler syncView = call => Locked(state, () =>
                Reply.Object(Dtos.SyncNamespace + ".SyncViewDTO", lastSyncView = new SyncView(state).Build(SandboxesOf(state))));
            host.Get(Service, "syncView", syncView);
            host.Get(Service, "joinSyncView", syncView);
            host.Get(Service, "refreshSyncView", syncView);

            // DescriptionSyncDTO getSyncDescription(ParmsSyncDescription { id }): the sections
            // describing a node of the last sync view: for the view itself one, naming its
            // workspaces; for another node one for each member that names it. An id the view
            // doesn't have is a fault.
            host.Get(Service, "syncDescription", call => Locked(state, () =>
            {
                string id = call.Get("id");
                JObject node = lastSyncView == null ? null : new[] { lastSyncView }.Concat(lastSyncView.Descendants().OfType<JObject>())
                    .FirstOrDefault(o => o["id"] is JValue && (string)o["id"] == id);
                if (node == null)
                    throw DaemonFault.ItemNotFound("SyncViewNode", id);
                JArray items = new JArray();
                List<string> workspaces = Dtos.Objects(node["workspaces"]).Select(w => (string)w["workspaceName"]).ToList();
                if (workspaces.Count > 0)
                    items.Add(new JObject(new JProperty("value", string.Join(", ", workspaces))));
                foreach (KeyValuePair<string, string> section in DescriptionSections)
                {
                    if (!string.IsNullOrEmpty((string)node[section.Key]))
                        items.Add(new JObject(new JProperty("category", section.Value), new JProperty("value", node[section.Key])));
                }
                return Reply.Object(Dtos.SyncNamespace + ".DescriptionSyncDTO", new JObject(new JProperty("items", items)));
            }));

            // CheckInResultDTO postCheckInChanges(ParmsCheckInChanges { paths[] { sandboxPath,
            // resourcesToCheckIn[], changeSet, newChangeSetComment }, components[] { workspace,
            // componentItemId, changeSetItemId, newChangeSetComment }, outOfSyncInstructions }):
            // the local changes at and below the paths (or of the components) go into a change set
            // of their component: the one named, else the component's current one (the one made
            // current, or the last active one), else a new one.
            host.Post(Service, "checkInChanges", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("paths", "paths.resourcesToCheckIn", "components", "versionables", "versionables.versionablesToCheckIn");
                List<string> committed = new List<string>();
                foreach (JObject request in FormTree.Objects(parms["paths"]))
                {
                    Sandbox sandbox = Sandbox.Open((string)request["sandboxPath"] ?? state.SandboxRoot);
                    if (sandbox == null)
                        throw DaemonFault.Conflict("Nothing is loaded in " + (string)request["sandboxPath"] + ".");
                    List<string> paths = FormTree.Strings(request["resourcesToCheckIn"]).Select(sandbox.RelativePath).Where(p => p != null).ToList();
                    List<LocalChange> changes = sandbox.LocalChanges().Where(c => paths.Any(p => p.Length == 0 || c.Path == p || c.Path.StartsWith(p + "/", StringComparison.Ordinal))).ToList();
                    // A new file needs its new folders too.
                    foreach (LocalChange change in changes.ToList())
                    {
                        foreach (LocalChange folder in sandbox.LocalChanges(change.Share.WorkspaceId, change.Share.ComponentId))
                        {
                            if (folder.Added && folder.Kind == LoadedItem.Folder && change.Path.StartsWith(folder.Path + "/", StringComparison.Ordinal) && !changes.Any(c => c.Path == folder.Path))
                                changes.Add(folder);
                        }
                    }
                    string changeSetId = (string)request.SelectToken("changeSet.changeSetItemId");
                    foreach (IGrouping<string, LocalChange> group in changes.GroupBy(c => c.Share.WorkspaceId + "/" + c.Share.ComponentId))
                    {
                        string id = CheckIn(state, sandbox, group.First().Share, group.ToList(), changeSetId, (string)request["newChangeSetComment"], parms);
                        if (id == null)
                            return Reply.Object(Dtos.ChangeSetNamespace + ".CheckInResultDTO", new JObject(new JProperty("cancelled", true)));
                        committed.Add(id);
                    }
                }
                foreach (JObject request in FormTree.Objects(parms["components"]))
                {
                    string workspaceId = (string)request.SelectToken("workspace.workspaceItemId");
                    string componentId = (string)request["componentItemId"];
                    foreach (Sandbox sandbox in SandboxesOf(state))
                    {
                        List<LocalChange> changes = sandbox.LocalChanges(workspaceId, componentId);
                        if (changes.Count == 0)
                            continue;
                        string id = CheckIn(state, sandbox, changes[0].Share, changes, (string)request["changeSetItemId"], (string)request["newChangeSetComment"], parms);
                        if (id == null)
                            return Reply.Object(Dtos.ChangeSetNamespace + ".CheckInResultDTO", new JObject(new JProperty("cancelled", true)));
                        committed.Add(id);
                    }
                }
                state.Channel.Refresh();
                return Reply.Object(Dtos.ChangeSetNamespace + ".CheckInResultDTO", new JObject(
                    new JProperty("cancelled", false),
                    new JProperty("changeSetsCommitted", new JArray(committed.Distinct().Cast<object>().ToArray()))));
            }));

            // CreateResultDTO postCreateChangeSet(ParmsCreateChangeSet { workspace, componentItemId,
            // current, comment }): a new empty active change set.
            host.Post(Service, "createChangeSet", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                RepositoryConnection repository = state.Repository((string)parms.SelectToken("workspace.repositoryUrl"));
                JObject changeSet = (JObject)repository.Operation("createChangeSet", new JObject(
                    new JProperty("workspaceId", RequireToken(parms, "workspace.workspaceItemId")),
                    new JProperty("componentId", RequireToken(parms, "componentItemId")),
                    new JProperty("comment", parms["comment"]),
                    new JProperty("current", FormTree.Bool(parms["current"], false))));
                state.Channel.Refresh();
                return Reply.Object(Dtos.ChangeSetNamespace + ".CreateResultDTO", new JObject(new JProperty("changeSetItemId", changeSet["itemId"])));
            }));

            // void postSetCurrentChangeSet(ParmsSetCurrentChangeSet { workspace, changeSetItemId })
            host.Post(Service, "setCurrentChangeSet", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                RepositoryConnection repository = state.Repository((string)parms.SelectToken("workspace.repositoryUrl"));
                repository.Operation("setCurrent", new JObject(
                    new JProperty("workspaceId", RequireToken(parms, "workspace.workspaceItemId")),
                    new JProperty("changeSetId", RequireToken(parms, "changeSetItemId"))));
                state.Channel.Refresh();
                return Reply.Void();
            }));

            // void postSetChangeSetComment(ParmsSetChangeSetComment { changeSet, comment })
            host.Post(Service, "setChangeSetComment", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                RepositoryConnection repository = state.Repository((string)parms.SelectToken("changeSet.repositoryUrl"));
                repository.Operation("setComment", new JObject(
                    new JProperty("changeSetId", RequireToken(parms, "changeSet.changeSetItemId")),
                    new JProperty("comment", parms["comment"] ?? string.Empty)));
                state.Channel.Refresh();
                return Reply.Void();
            }));

            // CompleteChangeSetsResultDTO postCompleteChangeSets(ParmsCompleteChangeSets { workspace,
            // changeSetItemIds[] }): they take no more changes.
            host.Post(Service, "completeChangeSets", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("changeSetItemIds");
                RepositoryConnection repository = state.Repository((string)parms.SelectToken("workspace.repositoryUrl"));
                repository.Operation("complete", new JObject(new JProperty("changeSetIds", new JArray(FormTree.Strings(parms["changeSetItemIds"]).Cast<object>().ToArray()))));
                state.Channel.Refresh();
                return Reply.Object(Dtos.ChangeSetNamespace + ".CompleteChangeSetsResultDTO", new JObject(new JProperty("cancelled", false)));
            }));

            // UndoLocalChangesResultDTO postUndoLocalChanges(ParmsUndoLocalChanges { undoRequests[] {
            // sandboxPath, workspace, componentItemId, versionableItemIds[] } }): writes the loaded
            // states of those versionables back.
            host.Post(Service, "undoLocalChanges", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("undoRequests", "undoRequests.versionableItemIds");
                foreach (JObject request in FormTree.Objects(parms["undoRequests"]))
                {
                    Sandbox sandbox = Sandbox.Open((string)request["sandboxPath"] ?? state.SandboxRoot);
                    if (sandbox == null)
                        continue;
                    List<string> ids = FormTree.Strings(request["versionableItemIds"]);
                    foreach (LocalChange change in sandbox.LocalChanges((string)request.SelectToken("workspace.workspaceItemId"), (string)request["componentItemId"])
                        .Where(c => c.Item != null && ids.Contains(c.Item.ItemId)).OrderBy(c => c.Path.Length))
                        Revert(state, sandbox, change);
                }
                state.Channel.Refresh();
                return Reply.Object(Dtos.ChangeSetNamespace + ".UndoLocalChangesResultDTO", new JObject(new JProperty("cancelled", false)));
            }));

            // void postMoveResources(ParmsMoveResources { moves[] { sandboxPath, source, dest } }):
            // moves (or renames) files and folders in the sandbox (paths absolute or relative to
            // it); each is a local change until it is checked in. A move may not leave its component.
            host.Post(Service, "moveResources", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("moves");
                foreach (JObject move in FormTree.Objects(parms["moves"]))
                {
                    Sandbox sandbox = Sandbox.Open((string)move["sandboxPath"] ?? state.SandboxRoot);
                    if (sandbox == null)
                        throw DaemonFault.Conflict("Nothing is loaded in " + (string)move["sandboxPath"] + ".");
                    string source = sandbox.RelativePath((string)move["source"]);
                    string destination = sandbox.RelativePath((string)move["dest"]);
                    if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(destination))
                        throw DaemonFault.BadParameter("A move needs a source and a destination in the sandbox.");
                    ShareRecord from = sandbox.ShareOf(source);
                    ShareRecord to = sandbox.ShareOf(destination);
                    if (from == null || to == null || from.WorkspaceId != to.WorkspaceId || from.ComponentId != to.ComponentId)
                        throw DaemonFault.Conflict("Only a move within the component of " + source + " can be made in the sandbox.");
                    try
                    {
                        sandbox.Move(source, destination);
                    }
                    catch (System.IO.IOException e)
                    {
                        throw DaemonFault.Conflict(e.Message);
                    }
                }
                state.Channel.Refresh();
                return Reply.Void();
            }));

            // VerifyInSyncResultDTO getVerifyInSync(ParmsVerifyInSync { workspace, componentItemIds[] }):
            // the shares whose loaded states the workspace no longer has.
            host.Get(Service, "verifyInSync", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("componentItemIds");
                string workspaceId = (string)parms.SelectToken("workspace.workspaceItemId");
                List<string> components = FormTree.Strings(parms["componentItemIds"]);
                JArray outOfSync = new JArray();
                foreach (Sandbox sandbox in SandboxesOf(state))
                {
                    foreach (ShareRecord share in OutOfSyncShares(state, sandbox, workspaceId))
                    {
                        if (components.Count == 0 || components.Contains(share.ComponentId))
                            outOfSync.Add(Share(sandbox, share));
                    }
                }
                return Reply.Object(Dtos.SyncNamespace + ".VerifyInSyncResultDTO", new JObject(
                    new JProperty("cancelled", false),
                    new JProperty("outOfSyncShares", outOfSync)));
            }));
        }

        /// <summary>The sandboxes a call without one works on: the daemon's own, or every known one.</summary>
        private static List<Sandbox> SandboxesOf(DaemonState state)
        {
            if (state.SandboxRoot != null)
            {
                Sandbox own = Sandbox.Open(state.SandboxRoot);
                return own != null ? new List<Sandbox> { own } : new List<Sandbox>();
            }
            return state.KnownSandboxes();
        }

        /// <summary>
        /// The shares of a workspace in a sandbox that are out of sync: an item was loaded in a
        /// state the workspace no longer has (the workspace changed elsewhere).
        /// </summary>
        private static List<ShareRecord> OutOfSyncShares(DaemonState state, Sandbox sandbox, string workspaceId)
        {
            List<ShareRecord> result = new List<ShareRecord>();
            foreach (IGrouping<string, ShareRecord> byComponent in sandbox.Metadata.Shares.Where(s => workspaceId == null || s.WorkspaceId == workspaceId).GroupBy(s => s.WorkspaceId + "/" + s.ComponentId))
            {
                ShareRecord first = byComponent.First();
                RepositoryConnection repository = state.Repository(first.RepositoryUrl);
                Tree tree = Tree.Fetch(repository, first.WorkspaceId, first.ComponentId);
                foreach (ShareRecord share in byComponent)
                {
                    bool stale = sandbox.Metadata.Items.Where(i => i.Key == share.Path || i.Key.StartsWith(share.Path + "/", StringComparison.Ordinal))
                        .Any(i => { JObject item = tree.Find(i.Value.ItemId); return item == null || (string)item["stateId"] != i.Value.StateId; });
                    if (stale)
                        result.Add(share);
                }
            }
            return result;
        }

        /// <summary>
        /// The shares of the known sandboxes out of sync with the requests (a workspace and its
        /// components), when the out-of-sync instruction is not to go on; else null.
        /// </summary>
        private static JArray OutOfSync(DaemonState state, IEnumerable<KeyValuePair<string, ICollection<string>>> requests, JObject parms)
        {
            JArray result = new JArray();
            foreach (KeyValuePair<string, ICollection<string>> request in requests)
            {
                foreach (Sandbox sandbox in state.KnownSandboxes())
                {
                    foreach (ShareRecord share in OutOfSyncShares(state, sandbox, request.Key).Where(s => request.Value.Contains(s.ComponentId)))
                        result.Add(Share(sandbox, share));
                }
            }
            return result.Count > 0 && (string)parms.SelectToken("outOfSyncInstructions.outOfSyncWithPendingChanges") != "continue" ? result : null;
        }

        /// <summary>
        /// Checks local changes of one share's workspace and component into a change set and
        /// records the new states as loaded. Returns the change set's id, or null when the share
        /// is out of sync and the instructions say to cancel.
        /// </summary>
        private static string CheckIn(DaemonState state, Sandbox sandbox, ShareRecord share, List<LocalChange> changes, string changeSetId, string comment, JObject parms)
        {
            RepositoryConnection repository = state.Repository(share.RepositoryUrl);
            if (OutOfSyncShares(state, sandbox, share.WorkspaceId).Any(s => s.ComponentId == share.ComponentId))
            {
                string instruction = (string)parms.SelectToken("outOfSyncInstructions.outOfSyncWithPendingChanges");
                if (instruction == null || instruction == "cancel")
                    return null;
            }
            if (changeSetId == null)
            {
                JObject workspace = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", share.WorkspaceId)));
                JObject component = Dtos.Objects(workspace["components"]).First(c => (string)c["componentId"] == share.ComponentId);
                changeSetId = (string)component["current"];
            }
            JArray request = new JArray();
            foreach (LocalChange change in changes.OrderBy(c => c.Path.Count(ch => ch == '/')).ThenBy(c => c.Path, StringComparer.Ordinal))
            {
                string name = change.Path.Substring(change.Path.LastIndexOf('/') + 1);
                string parentPath = change.Path.Contains("/") ? change.Path.Substring(0, change.Path.LastIndexOf('/')) : string.Empty;
                if (change.Deleted)
                {
                    request.Add(new JObject(new JProperty("key", change.Path), new JProperty("itemId", change.Item.ItemId), new JProperty("delete", true)));
                }
                else if (change.Added)
                {
                    LoadedItem parent;
                    sandbox.Metadata.Items.TryGetValue(parentPath, out parent);
                    JObject json = new JObject(
                        new JProperty("key", change.Path),
                        new JProperty("kind", change.Kind),
                        new JProperty("name", name));
                    if (parent != null)
                        json.Add("parentId", parent.ItemId);
                    else
                        json.Add("parentKey", parentPath);
                    if (change.Kind == LoadedItem.File)
                        json.Add("content", Convert.ToBase64String(File.ReadAllBytes(sandbox.FullPath(change.Path))));
                    request.Add(json);
                }
                else
                {
                    JObject json = new JObject(
                        new JProperty("key", change.Path),
                        new JProperty("itemId", change.Item.ItemId));
                    if (change.Kind == LoadedItem.File)
                        json.Add("content", Convert.ToBase64String(File.ReadAllBytes(sandbox.FullPath(change.Path))));
                    if (change.MovedFrom != null)
                    {
                        // A move: the new name, and the new parent (a folder loaded, or added in this check-in).
                        LoadedItem parent;
                        sandbox.Metadata.Items.TryGetValue(parentPath, out parent);
                        json.Add("name", name);
                        if (parent != null)
                            json.Add("parentId", parent.ItemId);
                        else
                            json.Add("parentKey", parentPath);
                    }
                    request.Add(json);
                }
            }
            JObject answer = (JObject)repository.Operation("commit", new JObject(
                new JProperty("workspaceId", share.WorkspaceId),
                new JProperty("componentId", share.ComponentId),
                new JProperty("changeSetId", changeSetId),
                new JProperty("comment", comment),
                new JProperty("changes", request)));
            Dictionary<string, LocalChange> byPath = changes.ToDictionary(c => c.Path, StringComparer.Ordinal);
            sandbox.Update(m =>
            {
                foreach (JObject item in Dtos.Objects(answer["items"]))
                {
                    string path = (string)item["key"];
                    LocalChange change = byPath[path];
                    string stateId = (string)item["stateId"];
                    if (stateId == null)
                    {
                        foreach (string key in m.Items.Keys.Where(k => k == path || k.StartsWith(path + "/", StringComparison.Ordinal)).ToList())
                            m.Items.Remove(key);
                        continue;
                    }
                    m.Items[path] = new LoadedItem
                    {
                        ItemId = (string)item["itemId"],
                        StateId = stateId,
                        Kind = change.Kind,
                        ComponentId = share.ComponentId,
                        WorkspaceId = share.WorkspaceId,
                        Hash = change.Kind == LoadedItem.File ? Sandbox.Hash(File.ReadAllBytes(sandbox.FullPath(path))) : null,
                    };
                }
            });
            return (string)answer.SelectToken("changeSet.itemId");
        }

        /// <summary>Undoes one local change: the loaded state is written again, an addition is deleted.</summary>
        private static void Revert(DaemonState state, Sandbox sandbox, LocalChange change)
        {
            if (change.MovedFrom != null)
            {
                // A move goes back first; a content change is then undone where it was loaded.
                sandbox.Move(change.Path, change.MovedFrom);
                if (!change.ContentChanged)
                    return;
                change.Path = change.MovedFrom;
            }
            string full = sandbox.FullPath(change.Path);
            if (change.Added)
            {
                if (Directory.Exists(full))
                    Directory.Delete(full, true);
                else if (File.Exists(full))
                    File.Delete(full);
                return;
            }
            if (change.Kind == LoadedItem.Folder)
            {
                Directory.CreateDirectory(full);
                return;
            }
            RepositoryConnection repository = state.Repository(change.Share.RepositoryUrl);
            JObject answer = (JObject)repository.Operation("states", new JObject(new JProperty("items", new JArray(
                new JObject(new JProperty("itemId", change.Item.ItemId), new JProperty("stateId", change.Item.StateId))))));
            Sandbox.WriteFile(full, Tree.Content((JObject)answer["items"][0]));
        }
    }
}
