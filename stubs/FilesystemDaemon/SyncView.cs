// Stand-in for the local source-control daemon: the sync view (pending changes) of its sandboxes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// Builds the <c>SyncViewDTO</c> of sandboxes: for each workspace a sandbox works with, and
    /// each of its components, the change sets it has that its current flow target lacks
    /// (outgoing), the change sets the target has that it lacks (incoming), and the unresolved
    /// local changes and conflicts, grouped by folder. Paths are sandbox-relative, '/' separated,
    /// with a leading '/' (the form the client's relative paths have).
    /// </summary>
    internal sealed class SyncView
    {
        private readonly DaemonState state;
        private int nextId = 1;

        public SyncView(DaemonState state)
        {
            this.state = state;
        }

        public JObject Build(IEnumerable<Sandbox> sandboxes)
        {
            JArray workspaces = new JArray();
            HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (Sandbox sandbox in sandboxes)
            {
                foreach (ActiveWorkspace active in sandbox.Metadata.Workspaces)
                {
                    if (seen.Add(active.WorkspaceId))
                        workspaces.Add(Workspace(sandbox, active));
                }
            }
            return new JObject(new JProperty("id", nextId++), new JProperty("workspaces", workspaces));
        }

        private JObject Workspace(Sandbox sandbox, ActiveWorkspace active)
        {
            RepositoryConnection repository = state.FindRepository(active.RepositoryUrl);
            JObject json = new JObject(
                new JProperty("id", nextId++),
                new JProperty("repositoryUrl", active.RepositoryUrl),
                new JProperty("workspaceItemId", active.WorkspaceId),
                new JProperty("workspaceName", active.WorkspaceName));
            if (repository == null || !repository.LoggedIn)
            {
                // Without a session only what the sandbox knows: its local changes.
                json.Add("repositoryLoggedIn", false);
                json.Add("components", new JArray(sandbox.Metadata.Shares.Where(s => s.WorkspaceId == active.WorkspaceId)
                    .GroupBy(s => s.ComponentId).Select(g => new JObject(
                        new JProperty("id", nextId++),
                        new JProperty("componentItemId", g.Key),
                        new JProperty("componentName", g.First().ComponentName),
                        new JProperty("loaded", true),
                        new JProperty("unresolved", Unresolved(sandbox, active.WorkspaceId, g.Key, null, null)))).Cast<object>().ToArray()));
                return json;
            }
            JObject workspace = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", active.WorkspaceId)));
            // This one flow serves as both the incoming and the outgoing target. The daemon can
            // give a workspace different targets for each direction, as the separate default and
            // current incoming and outgoing targets of putWorkspace show.
            JObject flow = Dtos.Objects(workspace["flows"]).FirstOrDefault(f => (bool)f["currentIncoming"])
                ?? Dtos.Objects(workspace["flows"]).FirstOrDefault(f => (bool)f["defaultIncoming"])
                ?? Dtos.Objects(workspace["flows"]).FirstOrDefault();
            JObject target = null;
            if (flow != null)
            {
                try
                {
                    target = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", flow["targetId"])));
                }
                catch (RepositoryFault)
                {
                    target = null;
                }
            }
            json["workspaceName"] = workspace["name"];
            json.Add("repositoryId", repository.RepositoryId);
            json.Add("repositoryLoggedIn", true);
            json.Add("isStream", workspace["stream"]);
            if (target != null)
            {
                foreach (string direction in new[] { "Incoming", "Outgoing" })
                {
                    json.Add("target" + direction + "RepositoryLoggedIn", true);
                    json.Add("target" + direction + "RepositoryId", repository.RepositoryId);
                    json.Add("target" + direction + "RepositoryUrl", active.RepositoryUrl);
                    json.Add("target" + direction + "WorkspaceItemId", target["itemId"]);
                    json.Add("target" + direction + "WorkspaceName", target["name"]);
                    json.Add("target" + direction + "WorkspaceType", (bool)target["stream"] ? "stream" : "workspace");
                }
            }
            JArray components = new JArray();
            foreach (JObject component in Dtos.Objects(workspace["components"]))
                components.Add(Component(sandbox, repository, active, workspace, target, component));
            json.Add("components", components);
            return json;
        }

        private JObject Component(Sandbox sandbox, RepositoryConnection repository, ActiveWorkspace active, JObject workspace, JObject target, JObject component)
        {
            string componentId = (string)component["componentId"];
            List<string> history = component["history"].Select(t => (string)t).ToList();
            JObject targetComponent = target != null ? Dtos.Objects(target["components"]).FirstOrDefault(c => (string)c["componentId"] == componentId) : null;
            List<string> targetHistory = targetComponent != null ? targetComponent["history"].Select(t => (string)t).ToList() : new List<string>();
            List<string> outgoing = targetComponent != null ? history.Where(id => !targetHistory.Contains(id)).ToList() : new List<string>();
            List<string> incoming = targetComponent != null ? targetHistory.Where(id => !history.Contains(id)).ToList() : new List<string>();
            bool loaded = sandbox.Metadata.Shares.Any(s => s.WorkspaceId == active.WorkspaceId && s.ComponentId == componentId);

            // Baselines are never reported: both baseline lists are always empty here, while the
            // daemon lists the baselines that differ between the workspace and its target.
            JObject json = new JObject(
                new JProperty("id", nextId++),
                new JProperty("componentName", component["name"]),
                new JProperty("componentItemId", componentId),
                new JProperty("loaded", loaded),
                new JProperty("outgoingChangeSetsAfterBasis", ChangeSets(sandbox, repository, active, (string)workspace["itemId"], componentId, outgoing)),
                new JProperty("incomingChangeSetsAfterBasis", ChangeSets(sandbox, repository, active, target != null ? (string)target["itemId"] : null, componentId, incoming)),
                new JProperty("outgoingBaselines", new JArray()),
                new JProperty("incomingBaselines", new JArray()),
                new JProperty("suspended", ChangeSets(sandbox, repository, active, (string)workspace["itemId"], componentId,
                    (component["suspended"] ?? new JArray()).Select(t => (string)t).ToList())),
                new JProperty("unresolved", Unresolved(sandbox, active.WorkspaceId, componentId, repository, Dtos.Objects(component["conflicts"]).ToList())),
                new JProperty("localRepositoryId", repository.RepositoryId),
                new JProperty("localRepositoryUrl", active.RepositoryUrl),
                new JProperty("localRepositoryLoggedIn", true),
                new JProperty("localWorkspaceItemId", workspace["itemId"]),
                new JProperty("localWorkspaceName", workspace["name"]),
                new JProperty("islocalStream", workspace["stream"]),
                new JProperty("acceptQueueSize", (long?)component["acceptQueueSize"] ?? 0L));
            if (component["current"] != null && component["current"].Type != JTokenType.Null)
                json.Add("currentOutgoingChangeSetItemId", component["current"]);
            if (target != null)
            {
                json.Add("targetIncoming", true);
                json.Add("targetOutgoing", true);
                json.Add("targetAddedType", targetComponent == null);
                json.Add("localAddedType", false);
                foreach (string direction in new[] { "Incoming", "Outgoing" })
                {
                    json.Add("target" + direction + "RepositoryId", repository.RepositoryId);
                    json.Add("target" + direction + "RepositoryUrl", active.RepositoryUrl);
                    json.Add("target" + direction + "RepositoryLoggedIn", true);
                    json.Add("target" + direction + "WorkspaceItemId", target["itemId"]);
                    json.Add("target" + direction + "WorkspaceName", target["name"]);
                }
                json.Add("isTargetIncomingStream", target["stream"]);
                json.Add("isTargetOutgoingStream", target["stream"]);
                json.Add("isScopedToCurrentIncomingTarget", true);
                json.Add("isScopedToCurrentOutgoingTarget", true);
            }
            return json;
        }

        private JArray ChangeSets(Sandbox sandbox, RepositoryConnection repository, ActiveWorkspace active, string pathsInWorkspaceId, string componentId, List<string> ids)
        {
            JArray result = new JArray();
            if (ids.Count == 0)
                return result;
            JObject request = new JObject(new JProperty("ids", new JArray(ids.Cast<object>().ToArray())));
            if (pathsInWorkspaceId != null)
                request.Add("workspaceId", pathsInWorkspaceId);
            JObject answer = (JObject)repository.Operation("changeSets", request);
            foreach (JObject changeSet in Dtos.Objects(answer["changeSets"]))
                result.Add(ChangeSet(sandbox, repository, active, componentId, changeSet));
            return result;
        }

        /// <summary>A <c>ChangeSetSyncDTO</c>, its changes grouped by the folder they are in.</summary>
        public JObject ChangeSet(Sandbox sandbox, RepositoryConnection repository, ActiveWorkspace active, string componentId, JObject changeSet)
        {
            List<ShareRecord> shares = sandbox != null ? sandbox.Metadata.Shares.Where(s => s.WorkspaceId == active.WorkspaceId && s.ComponentId == componentId).ToList() : new List<ShareRecord>();
            Dictionary<string, JArray> folders = new Dictionary<string, JArray>(StringComparer.Ordinal);
            foreach (JObject change in Dtos.Objects(changeSet["changes"]))
            {
                string componentPath = (string)change["path"];
                string path = shares.Select(s => s.SandboxPathOf(componentPath)).FirstOrDefault(p => p != null) ?? componentPath;
                string folder = path != null && path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : string.Empty;
                string before = (string)change["before"];
                string after = (string)change["after"];
                bool moved = before != null && after != null && ((string)change["beforeParent"] != (string)change["afterParent"] || (string)change["beforeName"] != (string)change["name"]);
                JObject dto = new JObject(
                    new JProperty("id", nextId++),
                    new JProperty("addType", before == null),
                    new JProperty("deleteType", after == null),
                    new JProperty("modifyType", before != null && after != null),
                    new JProperty("contentChange", before != null && after != null && (string)change["kind"] == LoadedItem.File),
                    new JProperty("moveType", moved),
                    new JProperty("noopType", false),
                    new JProperty("beforeStateId", before),
                    new JProperty("afterStateId", after),
                    new JProperty("pathHint", Hint(path)),
                    new JProperty("versionableItemId", change["itemId"]),
                    new JProperty("versionableItemType", change["kind"]),
                    new JProperty("versionableName", change["name"]),
                    new JProperty("beforeParentItemId", change["beforeParent"]),
                    new JProperty("afterParentItemId", change["afterParent"]),
                    new JProperty("mergeStates", change["mergeStates"] ?? new JArray()));
                JArray list;
                if (!folders.TryGetValue(folder, out list))
                    folders[folder] = list = new JArray();
                list.Add(dto);
            }
            return new JObject(
                new JProperty("id", nextId++),
                new JProperty("authorContributorItemId", changeSet["authorItemId"]),
                new JProperty("authorContributorName", changeSet["authorName"]),
                new JProperty("changeSetComment", changeSet["comment"]),
                new JProperty("changeSetItemId", changeSet["itemId"]),
                new JProperty("componentItemId", changeSet["componentId"]),
                new JProperty("componentName", changeSet["componentName"]),
                new JProperty("isActive", changeSet["active"]),
                new JProperty("lastChangeDate", Dtos.Millis((string)changeSet["modified"])),
                new JProperty("lastChangeFormattedDate", changeSet["modified"]),
                new JProperty("repositoryId", repository.RepositoryId),
                new JProperty("repositoryUrl", active.RepositoryUrl),
                new JProperty("hiddenChanges", 0),
                new JProperty("inaccessibleChanges", 0),
                new JProperty("workItems", new JArray(Dtos.Objects(changeSet["workItems"]).Select(w => new JObject(
                    new JProperty("id", nextId++),
                    new JProperty("label", w["label"]),
                    new JProperty("workItemItemId", w["itemId"]))).Cast<object>().ToArray())),
                new JProperty("changes", new JArray(folders.OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => new JObject(
                    new JProperty("id", nextId++),
                    new JProperty("path", Hint(f.Key)),
                    new JProperty("changes", f.Value))).Cast<object>().ToArray())));
        }

        /// <summary>A sandbox-relative path as the sync view shows it: with a leading '/'.</summary>
        public static string Hint(string path)
        {
            return path == null ? null : "/" + path.TrimStart('/');
        }

        /// <summary>The unresolved local changes and conflicts of a component in the sandbox, by folder.</summary>
        private JArray Unresolved(Sandbox sandbox, string workspaceId, string componentId, RepositoryConnection repository, List<JObject> conflicts)
        {
            Dictionary<string, JObject> folders = new Dictionary<string, JObject>(StringComparer.Ordinal);
            Func<string, JObject> folderOf = path =>
            {
                string folder = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : string.Empty;
                JObject json;
                if (!folders.TryGetValue(folder, out json))
                {
                    folders[folder] = json = new JObject(
                        new JProperty("id", nextId++),
                        new JProperty("path", Hint(folder)),
                        new JProperty("localChanges", new JArray()),
                        new JProperty("conflicts", new JArray()),
                        new JProperty("localConflicts", new JArray()));
                }
                return json;
            };
            foreach (LocalChange change in sandbox.LocalChanges(workspaceId, componentId))
            {
                ((JArray)folderOf(change.Path)["localChanges"]).Add(new JObject(
                    new JProperty("id", nextId++),
                    new JProperty("additionType", change.Added),
                    new JProperty("attributesType", false),
                    new JProperty("contentType", change.ContentChanged),
                    new JProperty("deletionType", change.Deleted),
                    new JProperty("moveType", change.MovedFrom != null),
                    new JProperty("name", change.Path.Substring(change.Path.LastIndexOf('/') + 1)),
                    new JProperty("path", Hint(change.Path)),
                    new JProperty("originalPath", Hint(change.MovedFrom ?? change.Path)),
                    new JProperty("resultingPath", Hint(change.Path)),
                    new JProperty("sandboxPath", sandbox.Root),
                    new JProperty("targetVersionableItemId", change.Item != null ? change.Item.ItemId : null),
                    new JProperty("targetVersionableStateId", change.Item != null ? change.Item.StateId : null),
                    new JProperty("versionableItemType", change.Kind)));
            }
            List<ShareRecord> shares = sandbox.Metadata.Shares.Where(s => s.WorkspaceId == workspaceId && s.ComponentId == componentId).ToList();
            foreach (JObject conflict in conflicts ?? new List<JObject>())
            {
                string componentPath = (string)conflict["path"];
                string path = shares.Select(s => s.SandboxPathOf(componentPath)).FirstOrDefault(p => p != null) ?? componentPath;
                ((JArray)folderOf(path)["conflicts"]).Add(new JObject(
                    new JProperty("id", nextId++),
                    new JProperty("commonAncestorVersionableStateId", conflict["ancestor"]),
                    new JProperty("conflictType", conflict["proposed"] == null || conflict["proposed"].Type == JTokenType.Null ? "deleted" : "content"),
                    new JProperty("contentConflict", conflict["proposed"] != null && conflict["proposed"].Type != JTokenType.Null && conflict["selected"] != null && conflict["selected"].Type != JTokenType.Null),
                    new JProperty("kind", conflict["kind"]),
                    new JProperty("name", conflict["name"]),
                    new JProperty("pathHint", Hint(path)),
                    new JProperty("proposedContributorVersionableStateId", conflict["proposed"]),
                    new JProperty("selectedContributorVersionableStateId", conflict["selected"]),
                    new JProperty("originalSelectedContributorVersionableStateId", conflict["selected"]),
                    new JProperty("propertyConflict", false),
                    new JProperty("versionableItemId", conflict["itemId"]),
                    new JProperty("versionableItemType", conflict["kind"]),
                    new JProperty("parentItemId", conflict["parentId"])));
            }
            return new JArray(folders.OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Value).Cast<object>().ToArray());
        }
    }
}
