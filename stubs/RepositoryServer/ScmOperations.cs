// Stand-in for the team repository server, for tests and the example: the source-control operations the
// daemon stand-in asks for (the real daemon uses the server's own services, which the client code
// doesn't name; this service is the stand-ins' own).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The operations service of the stand-in, <see cref="Service"/>: each method takes one JSON
    /// object in the form member <c>request</c> and answers one JSON object (type <c>json</c>),
    /// with the session's user as the one who acts:
    /// <list type="bullet">
    /// <item><c>whoAmI</c>, <c>workspace</c>, <c>tree</c>, <c>states</c>, <c>changeSets</c>: read;</item>
    /// <item><c>createWorkspace</c>, <c>putWorkspace</c>, <c>deleteWorkspace</c>, <c>createComponent</c>: workspaces and streams;</item>
    /// <item><c>commit</c>, <c>createChangeSet</c>, <c>setCurrent</c>, <c>setComment</c>, <c>complete</c>,
    /// <c>linkWorkItem</c>, <c>removeChangeRequest</c>: check in, and the change sets' work items and change requests;</item>
    /// <item><c>knownWorkItems</c>, <c>resolveWorkItems</c>: the work items a deliver resolves;</item>
    /// <item><c>deliver</c>, <c>accept</c>, <c>replace</c>, <c>resolve</c>: flow;</item>
    /// <item><c>createBaseline</c>, <c>createSnapshot</c>, <c>snapshots</c>, <c>baselines</c>, <c>lock</c>,
    /// <c>unlock</c>, <c>locks</c>: baselines, snapshots, locks;</item>
    /// <item><c>suspend</c>, <c>resume</c>, <c>removeSuspended</c>, <c>undoChanges</c>: change sets taken
    /// out of a workspace and back, <c>moveItems</c>: moves in the repository, and <c>snapshot</c>
    /// (ScmOperations.ChangeSets.cs);</item>
    /// <item><c>queuePorts</c>, <c>ports</c>, <c>startPort</c>, <c>updatePort</c>, <c>completePort</c>,
    /// <c>abortPort</c>, <c>removePorts</c>, <c>reorderPorts</c>: ports (ScmOperations.Ports.cs).</item>
    /// </list>
    /// </summary>
    internal static partial class ScmOperations
    {
        public const string Service = "stand-in.IScmOperations";

        private delegate JObject Operation(ScmData scm, JObject request, UserRecord user);

        public static void Register(ServiceRegistry registry, ScmData scm)
        {
            Add(registry, scm, "whoAmI", (s, r, u) => new JObject(
                new JProperty("itemId", u.ItemId), new JProperty("userId", u.UserId), new JProperty("name", u.Name)));
            Add(registry, scm, "workspace", (s, r, u) => ScmJson.Workspace(s, s.RequireWorkspace(Require(r, "workspaceId"))));
            Add(registry, scm, "tree", Tree);
            Add(registry, scm, "states", States);
            Add(registry, scm, "changeSets", ChangeSets);
            Add(registry, scm, "createWorkspace", CreateWorkspace);
            Add(registry, scm, "putWorkspace", PutWorkspace);
            Add(registry, scm, "deleteWorkspace", DeleteWorkspace);
            Add(registry, scm, "createComponent", CreateComponent);
            Add(registry, scm, "commit", Commit);
            Add(registry, scm, "setComment", (s, r, u) =>
            {
                ScmChangeSetRecord changeSet = s.RequireChangeSet(Require(r, "changeSetId"));
                changeSet.Comment = (string)r["comment"] ?? string.Empty;
                changeSet.Modified = DateTime.UtcNow;
                return ScmJson.ChangeSet(s, changeSet, null);
            });
            Add(registry, scm, "createChangeSet", (s, r, u) =>
            {
                ScmWorkspaceRecord workspace = s.RequireWorkspace(Require(r, "workspaceId"));
                ScmConfiguration configuration = s.RequireConfiguration(workspace, Require(r, "componentId"));
                ScmChangeSetRecord changeSet = s.NewChangeSet(configuration.ComponentId, u.ItemId, (string)r["comment"]);
                configuration.History.Add(changeSet.ItemId);
                if ((bool?)r["current"] ?? false)
                    configuration.CurrentChangeSetId = changeSet.ItemId;
                ScmData.Touch(workspace);
                return ScmJson.ChangeSet(s, changeSet, configuration);
            });
            Add(registry, scm, "setCurrent", (s, r, u) =>
            {
                ScmWorkspaceRecord workspace = s.RequireWorkspace(Require(r, "workspaceId"));
                ScmChangeSetRecord changeSet = s.RequireChangeSet(Require(r, "changeSetId"));
                ScmConfiguration configuration = s.RequireConfiguration(workspace, changeSet.ComponentId);
                if (!changeSet.Active || !configuration.History.Contains(changeSet.ItemId))
                    throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "Only an active change set of " + workspace.Name + " can be current.");
                configuration.CurrentChangeSetId = changeSet.ItemId;
                return new JObject();
            });
            Add(registry, scm, "linkWorkItem", (s, r, u) =>
            {
                ScmChangeSetRecord changeSet = s.RequireChangeSet(Require(r, "changeSetId"));
                s.Link(changeSet, Require(r, "workItemItemId"), !((bool?)r["remove"] ?? false));
                return ScmJson.ChangeSet(s, changeSet, null);
            });
            Add(registry, scm, "addChangeRequest", (s, r, u) =>
            {
                ScmChangeSetRecord changeSet = s.RequireChangeSet(Require(r, "changeSetId"));
                string target = Require(r, "targetUri");
                if (!changeSet.ChangeRequests.Any(link => link.Key == target))
                {
                    changeSet.ChangeRequests.Add(new KeyValuePair<string, string>(target, (string)r["targetComment"]));
                    changeSet.Modified = DateTime.UtcNow;
                }
                return ScmJson.ChangeSet(s, changeSet, null);
            });
            Add(registry, scm, "knownWorkItems", (s, r, u) => new JObject(new JProperty("known",
                new JArray(Strings(r["workItemIds"]).Where(id => s.WorkItems.FindWorkItem(id) != null).Cast<object>().ToArray()))));
            Add(registry, scm, "resolveWorkItems", (s, r, u) => new JObject(new JProperty("resolved",
                new JArray(Strings(r["workItemIds"]).Where(id => s.WorkItems.CommentAndResolve(id, u, (string)r["comment"], (bool?)r["resolve"] ?? false)).Cast<object>().ToArray()))));
            Add(registry, scm, "removeChangeRequest", (s, r, u) =>
            {
                ScmChangeSetRecord changeSet = s.RequireChangeSet(Require(r, "changeSetId"));
                string target = Require(r, "targetUri");
                changeSet.ChangeRequests.RemoveAll(link => link.Key == target);
                changeSet.Modified = DateTime.UtcNow;
                return ScmJson.ChangeSet(s, changeSet, null);
            });
            Add(registry, scm, "complete", (s, r, u) =>
            {
                foreach (string id in Strings(r["changeSetIds"]))
                    s.RequireChangeSet(id).Active = false;
                return new JObject();
            });
            Add(registry, scm, "deliver", Deliver);
            Add(registry, scm, "accept", Accept);
            Add(registry, scm, "replace", Replace);
            Add(registry, scm, "resolve", Resolve);
            Add(registry, scm, "createBaseline", (s, r, u) => ScmJson.Baseline(s,
                s.NewBaseline(s.RequireWorkspace(Require(r, "workspaceId")), Require(r, "componentId"), (string)r["name"], (string)r["comment"], u.ItemId)));
            Add(registry, scm, "createSnapshot", (s, r, u) => ScmJson.Snapshot(s,
                s.NewSnapshot(s.RequireWorkspace(Require(r, "workspaceId")), (string)r["name"], (string)r["comment"], u.ItemId, Strings(r["excludedComponentIds"]))));
            Add(registry, scm, "snapshots", (s, r, u) =>
            {
                string workspaceId = Require(r, "workspaceId");
                return new JObject(new JProperty("snapshots", new JArray(s.Snapshots.Where(b => b.WorkspaceId == workspaceId)
                    .Select(b => ScmJson.Snapshot(s, b)).Cast<object>().ToArray())));
            });
            Add(registry, scm, "baselines", (s, r, u) =>
            {
                List<string> ids = Strings(r["ids"]);
                string componentId = (string)r["componentId"];
                return new JObject(new JProperty("baselines", new JArray(s.Baselines
                    .Where(b => ids.Count == 0 || ids.Contains(b.ItemId))
                    .Where(b => componentId == null || b.ComponentId == componentId)
                    .OrderByDescending(b => b.Number)
                    .Select(b => ScmJson.Baseline(s, b)).Cast<object>().ToArray())));
            });
            Add(registry, scm, "lock", Lock);
            Add(registry, scm, "unlock", Unlock);
            Add(registry, scm, "locks", Locks);
            Add(registry, scm, "transferLocks", TransferLocks);
            RegisterChangeSets(registry, scm);
            RegisterPorts(registry, scm);
        }

        private static void Add(ServiceRegistry registry, ScmData scm, string name, Operation operation)
        {
            registry.Post(Service, name, call =>
            {
                JObject request;
                try
                {
                    request = JObject.Parse(call.Require("request"));
                }
                catch (Newtonsoft.Json.JsonException e)
                {
                    throw ServiceFault.BadParameter("The request of " + name + " is no JSON object: " + e.Message);
                }
                lock (scm.Sync)
                {
                    return ReturnValue.Object("json", operation(scm, request, call.User));
                }
            });
        }

        private static string Require(JObject request, string name)
        {
            string value = (string)request[name];
            if (string.IsNullOrEmpty(value))
                throw ServiceFault.BadParameter("Missing member '" + name + "'.");
            return value;
        }

        private static List<string> Strings(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return new List<string>();
            if (token is JArray)
                return token.Select(t => (string)t).ToList();
            return new List<string> { (string)token };
        }

        /// <summary>{workspaceId, componentId, withContent}: every versionable of the component there.</summary>
        private static JObject Tree(ScmData scm, JObject request, UserRecord user)
        {
            ScmConfiguration configuration = scm.RequireConfiguration(scm.RequireWorkspace(Require(request, "workspaceId")), Require(request, "componentId"));
            bool withContent = (bool?)request["withContent"] ?? false;
            JArray items = new JArray();
            foreach (KeyValuePair<string, string> entry in configuration.States)
                items.Add(ScmJson.Item(scm, configuration, scm.StateOf(entry.Key, entry.Value), withContent));
            return new JObject(new JProperty("items", items));
        }

        /// <summary>{items:[{itemId, stateId}], workspaceId?, componentId?}: those states, with content.</summary>
        private static JObject States(ScmData scm, JObject request, UserRecord user)
        {
            ScmConfiguration configuration = null;
            if (request["workspaceId"] != null && request["componentId"] != null)
                configuration = scm.RequireConfiguration(scm.RequireWorkspace((string)request["workspaceId"]), (string)request["componentId"]);
            JArray items = new JArray();
            foreach (JObject item in request["items"] ?? new JArray())
                items.Add(ScmJson.Item(scm, configuration, scm.StateOf((string)item["itemId"], (string)item["stateId"]), true));
            return new JObject(new JProperty("items", items));
        }

        /// <summary>
        /// {ids[], workspaceId?}: the change sets; with a workspace, each change has the path its
        /// versionable has (or would have) in the workspace's configuration of the component.
        /// </summary>
        private static JObject ChangeSets(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = request["workspaceId"] != null ? scm.RequireWorkspace((string)request["workspaceId"]) : null;
            JArray changeSets = new JArray();
            foreach (string id in Strings(request["ids"]))
            {
                ScmChangeSetRecord changeSet = scm.RequireChangeSet(id);
                ScmConfiguration configuration = workspace != null ? workspace.Configurations.FirstOrDefault(c => c.ComponentId == changeSet.ComponentId) : null;
                changeSets.Add(ScmJson.ChangeSet(scm, changeSet, configuration));
            }
            return new JObject(new JProperty("changeSets", changeSets));
        }

        private static JObject CreateWorkspace(ScmData scm, JObject request, UserRecord user)
        {
            bool isStream = (bool?)request["isStream"] ?? false;
            string ownerId = (string)request["ownerItemId"];
            string ownerType = (string)request["ownerType"];
            if (isStream)
            {
                ProcessAreaRecord area = scm.Data.FindArea(ownerId);
                if (area == null)
                    throw ServiceFault.ItemNotFound("ProcessArea", ownerId);
                ownerType = area.IsProjectArea ? ScmData.ProjectAreaOwner : ScmData.TeamAreaOwner;
            }
            else
            {
                ownerId = user.ItemId;
                ownerType = ScmData.ContributorOwner;
            }
            ScmWorkspaceRecord workspace = scm.NewWorkspace(Require(request, "name"), (string)request["description"], isStream, ownerId, ownerType);
            if (!isStream)
                workspace.ReadScope = "private_scope";
            SetReadScope(workspace, request);
            workspace.ExclusiveFileLockPatterns = (string)request["lockPatterns"];
            string seedId = (string)request["seedId"];
            if (seedId != null)
            {
                // A duplicate: the seed's components with their configurations, and its flow targets.
                ScmWorkspaceRecord seed = scm.RequireWorkspace(seedId);
                foreach (ScmConfiguration configuration in seed.Configurations)
                    workspace.Configurations.Add(configuration.CopyAs(configuration.ComponentId));
                foreach (ScmFlow flow in seed.Flows)
                    workspace.Flows.Add(new ScmFlow
                    {
                        TargetId = flow.TargetId, Incoming = flow.Incoming, Outgoing = flow.Outgoing,
                        DefaultIncoming = flow.DefaultIncoming, DefaultOutgoing = flow.DefaultOutgoing,
                        CurrentIncoming = flow.CurrentIncoming, CurrentOutgoing = flow.CurrentOutgoing,
                    });
            }
            return ScmJson.Workspace(scm, workspace);
        }

        private static void SetReadScope(ScmWorkspaceRecord workspace, JObject request)
        {
            string scope = (string)request["readScope"];
            if (string.IsNullOrEmpty(scope))
                return;
            workspace.ReadScope = scope;
            workspace.ReadScopeDefersTo = (string)request["readScopeDefersTo"];
        }

        /// <summary>
        /// {workspaceId, name, description, readScope, readScopeDefersTo, ownerItemId, ownerType,
        /// flowsToRemove[], flows[{targetId, incoming, outgoing}], defaultIncoming, defaultOutgoing,
        /// currentIncoming, currentOutgoing, addComponents[{componentId, seedId} or {name}],
        /// removeComponents[], lockPatterns}; an added component without an id is a new one (the
        /// answer lists it under <c>componentsCreated</c>).
        /// </summary>
        private static JObject PutWorkspace(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            string name = (string)request["name"];
            if (name != null)
            {
                if (name.Trim().Length == 0)
                    throw ServiceFault.BadParameter("A workspace or stream needs a name.");
                workspace.Name = name;
            }
            if (request["description"] != null)
                workspace.Description = (string)request["description"];
            if (request["lockPatterns"] != null)
                workspace.ExclusiveFileLockPatterns = (string)request["lockPatterns"];
            SetReadScope(workspace, request);
            string ownerId = (string)request["ownerItemId"];
            if (ownerId != null)
            {
                ProcessAreaRecord area = scm.Data.FindArea(ownerId);
                if (area != null)
                {
                    workspace.OwnerItemId = area.ItemId;
                    workspace.OwnerType = area.IsProjectArea ? ScmData.ProjectAreaOwner : ScmData.TeamAreaOwner;
                }
                else
                {
                    UserRecord owner = scm.Data.FindUserByItemId(ownerId);
                    if (owner == null)
                        throw ServiceFault.ItemNotFound("Contributor", ownerId);
                    workspace.OwnerItemId = owner.ItemId;
                    workspace.OwnerType = ScmData.ContributorOwner;
                }
            }
            foreach (string targetId in Strings(request["flowsToRemove"]))
                workspace.Flows.RemoveAll(f => f.TargetId == targetId);
            foreach (JObject flowChange in (request["flows"] as JArray ?? new JArray()).OfType<JObject>())
            {
                ScmWorkspaceRecord target = scm.RequireWorkspace(Require(flowChange, "targetId"));
                if (target == workspace)
                    throw ServiceFault.BadParameter("A workspace can't flow to itself.");
                ScmFlow flow = workspace.Flows.FirstOrDefault(f => f.TargetId == target.ItemId);
                if (flow == null)
                {
                    flow = new ScmFlow { TargetId = target.ItemId };
                    workspace.Flows.Add(flow);
                }
                flow.Incoming = (bool?)flowChange["incoming"] ?? true;
                flow.Outgoing = (bool?)flowChange["outgoing"] ?? true;
            }
            SetFlowFlag(scm, workspace, (string)request["defaultIncoming"], (f, v) => f.DefaultIncoming = v);
            SetFlowFlag(scm, workspace, (string)request["defaultOutgoing"], (f, v) => f.DefaultOutgoing = v);
            SetFlowFlag(scm, workspace, (string)request["currentIncoming"], (f, v) => f.CurrentIncoming = v);
            SetFlowFlag(scm, workspace, (string)request["currentOutgoing"], (f, v) => f.CurrentOutgoing = v);
            foreach (string componentId in Strings(request["removeComponents"]))
            {
                if (workspace.Configurations.RemoveAll(c => c.ComponentId == componentId) == 0)
                    throw new ServiceFault(404, ServiceFault.ItemNotFoundClass, "The component " + componentId + " is not in " + workspace.Name + ".");
            }
            JArray created = new JArray();
            foreach (JObject add in (request["addComponents"] as JArray ?? new JArray()).OfType<JObject>())
            {
                if (add["componentId"] == null || add["componentId"].Type == JTokenType.Null)
                {
                    // A new component, owned as the workspace is (a stream's by its process area).
                    ScmComponentRecord fresh = workspace.IsStream
                        ? scm.NewComponent(Require(add, "name"), workspace.OwnerItemId, workspace.OwnerType)
                        : scm.NewComponent(Require(add, "name"), user.ItemId, ScmData.ContributorOwner);
                    workspace.Configurations.Add(scm.NewConfiguration(fresh));
                    created.Add(new JObject(new JProperty("itemId", fresh.ItemId), new JProperty("name", fresh.Name)));
                    continue;
                }
                ScmComponentRecord component = scm.RequireComponent(Require(add, "componentId"));
                if (workspace.Configurations.Any(c => c.ComponentId == component.ItemId))
                    continue;
                string seedId = (string)add["seedId"];
                ScmConfiguration seed = null;
                if (seedId != null)
                {
                    ScmWorkspaceRecord seedWorkspace = scm.WorkspaceById(seedId);
                    if (seedWorkspace != null)
                        seed = seedWorkspace.Configurations.FirstOrDefault(c => c.ComponentId == component.ItemId);
                    else
                    {
                        ScmBaselineRecord baseline = scm.Baselines.FirstOrDefault(b => b.ItemId == seedId);
                        if (baseline == null)
                            throw ServiceFault.ItemNotFound("Workspace", seedId);
                        seed = baseline.Configuration;
                    }
                }
                if (seed == null)
                {
                    // Without a seed the component comes with the configuration some stream or
                    // workspace the user can see has of it, or empty.
                    seed = scm.Workspaces.SelectMany(w => w.Configurations).FirstOrDefault(c => c.ComponentId == component.ItemId);
                }
                workspace.Configurations.Add(seed != null ? seed.CopyAs(component.ItemId) : scm.NewConfiguration(component));
            }
            ScmData.Touch(workspace);
            JObject result = ScmJson.Workspace(scm, workspace);
            result.Add("componentsCreated", created);
            return result;
        }

        private static void SetFlowFlag(ScmData scm, ScmWorkspaceRecord workspace, string targetId, Action<ScmFlow, bool> set)
        {
            if (targetId == null)
                return;
            // The workspace itself stands for "none".
            ScmFlow chosen = targetId == workspace.ItemId ? null : workspace.Flows.FirstOrDefault(f => f.TargetId == targetId);
            if (chosen == null && targetId == workspace.ItemId)
            {
                foreach (ScmFlow flow in workspace.Flows)
                    set(flow, false);
                return;
            }
            if (chosen == null)
                throw ServiceFault.BadParameter("The workspace " + workspace.Name + " has no flow target " + targetId + ".");
            foreach (ScmFlow flow in workspace.Flows)
                set(flow, flow == chosen);
        }

        private static JObject DeleteWorkspace(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            if (!workspace.IsStream && workspace.OwnerItemId != user.ItemId)
                throw new ServiceFault(403, "com.ibm.team.repository.common.PermissionDeniedException",
                    "Only the owner may delete the workspace " + workspace.Name + ".");
            foreach (ScmWorkspaceRecord other in scm.Workspaces)
                other.Flows.RemoveAll(f => f.TargetId == workspace.ItemId);
            scm.Workspaces.Remove(workspace);
            scm.Locks.RemoveAll(l => l.StreamId == workspace.ItemId);
            return new JObject();
        }

        /// <summary>{workspaceId, name}: a new component of the user, added to the workspace.</summary>
        private static JObject CreateComponent(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            ScmComponentRecord component = workspace.IsStream
                ? scm.NewComponent(Require(request, "name"), workspace.OwnerItemId, workspace.OwnerType)
                : scm.NewComponent(Require(request, "name"), user.ItemId, ScmData.ContributorOwner);
            workspace.Configurations.Add(scm.NewConfiguration(component));
            ScmData.Touch(workspace);
            return ScmJson.Workspace(scm, workspace);
        }

        /// <summary>
        /// {workspaceId, componentId, changeSetId?, comment?, changes:[{key, itemId?, kind, name,
        /// parentId?, parentKey?, content?, delete?}]}: checks the changes into the change set
        /// (a new active one of the user when none is named). New versionables are named by a key of
        /// the caller, and a new folder's key may be the parent of others in the same request.
        /// </summary>
        private static JObject Commit(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            ScmConfiguration configuration = scm.RequireConfiguration(workspace, Require(request, "componentId"));
            string changeSetId = (string)request["changeSetId"];
            ScmChangeSetRecord changeSet;
            if (changeSetId != null)
            {
                changeSet = scm.RequireChangeSet(changeSetId);
                if (!changeSet.Active)
                    throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The change set " + changeSetId + " is complete; it takes no more changes.");
                if (!configuration.History.Contains(changeSet.ItemId))
                    throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The change set " + changeSetId + " is not in " + workspace.Name + ".");
            }
            else
            {
                changeSet = scm.NewChangeSet(configuration.ComponentId, user.ItemId, (string)request["comment"]);
                configuration.History.Add(changeSet.ItemId);
            }

            Dictionary<string, string> keys = new Dictionary<string, string>(StringComparer.Ordinal);
            JArray result = new JArray();
            foreach (JObject change in (request["changes"] as JArray ?? new JArray()).OfType<JObject>())
            {
                string key = (string)change["key"];
                string itemId = (string)change["itemId"];
                bool delete = (bool?)change["delete"] ?? false;
                if (delete)
                {
                    scm.RemoveState(configuration, changeSet, itemId);
                    result.Add(new JObject(new JProperty("key", key), new JProperty("itemId", itemId), new JProperty("stateId", null)));
                    continue;
                }
                string parentId = (string)change["parentId"];
                string parentKey = (string)change["parentKey"];
                if (parentId == null && parentKey != null)
                    keys.TryGetValue(parentKey, out parentId);
                if (parentId == null)
                    parentId = scm.RequireComponent(configuration.ComponentId).RootFolderId;
                string content = (string)change["content"];
                byte[] bytes = content != null ? Convert.FromBase64String(content) : null;
                if (itemId == null)
                {
                    string name = Require(change, "name");
                    if (scm.ChildId(configuration, parentId, name) != null)
                        throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "There is already an item named " + name + " in that folder.");
                    itemId = scm.NewVersionable(configuration.ComponentId, (string)change["kind"] == ScmVersionableRecord.Folder ? ScmVersionableRecord.Folder : ScmVersionableRecord.File).ItemId;
                }
                else if (!configuration.States.ContainsKey(itemId))
                {
                    throw ServiceFault.ItemNotFound("Versionable", itemId);
                }
                else
                {
                    ScmVersionableState current = scm.StateOf(itemId, configuration.States[itemId]);
                    if (bytes == null)
                        bytes = current.Content;
                    if (change["name"] == null)
                        change["name"] = current.Name;
                    if (change["parentId"] == null && parentKey == null)
                        parentId = current.ParentId;
                }
                if (key != null)
                    keys[key] = itemId;
                ScmVersionableState state = scm.ChangeState(configuration, changeSet, itemId, (string)change["name"], parentId, bytes);
                result.Add(new JObject(new JProperty("key", key), new JProperty("itemId", itemId), new JProperty("stateId", state.StateId)));
            }
            ScmData.Touch(workspace);
            return new JObject(
                new JProperty("changeSet", ScmJson.ChangeSet(scm, changeSet, configuration)),
                new JProperty("items", result));
        }

        /// <summary>
        /// {sourceId, targetId, changeSetIds[]}: adds the change sets (completed) to the target,
        /// in the order the source holds them; each versionable they change gets the state the
        /// last of them gives it. Fails when the target changed one of those versionables itself
        /// (its state is none of the states the change sets start from, pass through or merged):
        /// those changes have to be accepted first.
        /// </summary>
        private static JObject Deliver(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord source = scm.RequireWorkspace(Require(request, "sourceId"));
            ScmWorkspaceRecord target = scm.RequireWorkspace(Require(request, "targetId"));
            List<string> ids = Strings(request["changeSetIds"]);
            List<ScmChangeSetRecord> changeSets = source.Configurations.SelectMany(c => c.History)
                .Where(ids.Contains).Select(scm.RequireChangeSet).ToList();
            if (changeSets.Count != ids.Distinct().Count())
                throw ServiceFault.BadParameter("Only change sets of " + source.Name + " can be delivered from it.");
            foreach (IGrouping<string, ScmChangeSetRecord> byComponent in changeSets.GroupBy(c => c.ComponentId))
            {
                ScmConfiguration configuration = target.Configurations.FirstOrDefault(c => c.ComponentId == byComponent.Key);
                if (configuration == null)
                    throw new ServiceFault(409, ServiceFault.TeamRepositoryClass,
                        "The component of change set " + byComponent.First().ItemId + " is not in " + target.Name + ".");
                foreach (IGrouping<string, ScmChange> chain in byComponent.SelectMany(c => c.Changes).GroupBy(c => c.ItemId))
                {
                    HashSet<string> known = new HashSet<string>(chain.SelectMany(c => new[] { c.BeforeStateId, c.AfterStateId }.Concat(c.MergeStateIds)));
                    string current;
                    configuration.States.TryGetValue(chain.Key, out current);
                    if (!known.Contains(current))
                        throw new ServiceFault(409, ServiceFault.TeamRepositoryClass,
                            target.Name + " has changes to the same files that " + source.Name + " has not accepted; accept them first.",
                            new JObject(new JProperty("versionableItemId", chain.Key)));
                }
            }
            foreach (IGrouping<string, ScmChangeSetRecord> byComponent in changeSets.GroupBy(c => c.ComponentId))
            {
                ScmConfiguration configuration = target.Configurations.First(c => c.ComponentId == byComponent.Key);
                foreach (ScmChangeSetRecord changeSet in byComponent)
                {
                    changeSet.Active = false;
                    if (!configuration.History.Contains(changeSet.ItemId))
                        configuration.History.Add(changeSet.ItemId);
                }
                foreach (IGrouping<string, ScmChange> chain in byComponent.SelectMany(c => c.Changes).GroupBy(c => c.ItemId))
                    ScmData.SetState(configuration, chain.Key, chain.Last().AfterStateId);
            }
            ScmData.Touch(target);
            return new JObject(new JProperty("delivered", new JArray(changeSets.Select(c => c.ItemId).Cast<object>().ToArray())));
        }

        /// <summary>
        /// {workspaceId, changeSetIds[], dryRun?}: adds the change sets to the workspace. Answers
        /// the state changes it made ({componentId, itemId, before, after}), the conflicts it left,
        /// and for each conflict the workspace's active change sets that changed the versionable
        /// (<c>overlaps</c>), the change sets with a gap (<c>gaps</c>) and the change sets that
        /// would fill it (<c>gapFillers</c>, oldest first). A dry run answers the same and changes
        /// nothing.
        /// </summary>
        private static JObject Accept(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            bool dryRun = (bool?)request["dryRun"] ?? false;
            Dictionary<string, ScmConfiguration> configurations = new Dictionary<string, ScmConfiguration>(StringComparer.Ordinal);
            JArray changes = new JArray();
            JArray conflicts = new JArray();
            HashSet<string> overlaps = new HashSet<string>(StringComparer.Ordinal);
            JArray gaps = new JArray();
            List<string> gapFillers = new List<string>();
            foreach (string id in Strings(request["changeSetIds"]))
            {
                ScmChangeSetRecord changeSet = scm.RequireChangeSet(id);
                ScmConfiguration configuration;
                if (!configurations.TryGetValue(changeSet.ComponentId, out configuration))
                {
                    configuration = scm.RequireConfiguration(workspace, changeSet.ComponentId);
                    if (dryRun)
                    {
                        ScmConfiguration copy = configuration.CopyAs(configuration.ComponentId);
                        foreach (KeyValuePair<string, ScmConflict> conflict in configuration.Conflicts)
                            copy.Conflicts.Add(conflict.Key, conflict.Value);
                        configuration = copy;
                    }
                    configurations.Add(changeSet.ComponentId, configuration);
                }
                Dictionary<string, string> before = changeSet.Changes.ToDictionary(c => c.ItemId, c =>
                {
                    string s;
                    configuration.States.TryGetValue(c.ItemId, out s);
                    return s;
                });
                List<string> fillers = GapFillers(scm, configuration, changeSet);
                if (fillers.Count > 0)
                {
                    gaps.Add(changeSet.ItemId);
                    foreach (string filler in fillers.Where(f => !gapFillers.Contains(f)))
                        gapFillers.Add(filler);
                }
                foreach (ScmConflict conflict in scm.Apply(configuration, changeSet))
                {
                    conflicts.Add(ScmJson.Conflict(scm, configuration, conflict));
                    foreach (string active in configuration.History.Where(h => h != changeSet.ItemId))
                    {
                        ScmChangeSetRecord other = scm.RequireChangeSet(active);
                        if (other.Active && other.Changes.Any(c => c.ItemId == conflict.ItemId))
                            overlaps.Add(other.ItemId);
                    }
                }
                foreach (ScmChange change in changeSet.Changes)
                {
                    string after;
                    configuration.States.TryGetValue(change.ItemId, out after);
                    if (before[change.ItemId] != after)
                        changes.Add(StateChange(configuration.ComponentId, change.ItemId, before[change.ItemId], after));
                }
            }
            if (!dryRun)
                ScmData.Touch(workspace);
            return new JObject(
                new JProperty("changes", changes),
                new JProperty("conflicts", conflicts),
                new JProperty("overlaps", new JArray(overlaps.Cast<object>().ToArray())),
                new JProperty("gaps", gaps),
                new JProperty("gapFillers", new JArray(gapFillers.OrderBy(id => scm.RequireChangeSet(id).Created).Cast<object>().ToArray())));
        }

        /// <summary>
        /// The change sets a configuration lacks that made the states a change set's changes start
        /// from, where the configuration has another state: without them the change set has a gap.
        /// </summary>
        private static List<string> GapFillers(ScmData scm, ScmConfiguration configuration, ScmChangeSetRecord changeSet)
        {
            List<string> fillers = new List<string>();
            foreach (ScmChange change in changeSet.Changes.Where(c => c.BeforeStateId != null))
            {
                string current;
                configuration.States.TryGetValue(change.ItemId, out current);
                if (current == change.BeforeStateId || current == change.AfterStateId || (current != null && change.MergeStateIds.Contains(current)))
                    continue;
                fillers.AddRange(scm.ChangeSets.Values.Where(cs => cs.ComponentId == changeSet.ComponentId && cs.ItemId != changeSet.ItemId
                    && !configuration.History.Contains(cs.ItemId) && !fillers.Contains(cs.ItemId)
                    && cs.Changes.Any(c => c.ItemId == change.ItemId && c.AfterStateId == change.BeforeStateId)).Select(cs => cs.ItemId).ToList());
            }
            return fillers;
        }

        private static JObject StateChange(string componentId, string itemId, string before, string after)
        {
            return new JObject(
                new JProperty("componentId", componentId),
                new JProperty("itemId", itemId),
                new JProperty("before", before),
                new JProperty("after", after));
        }

        /// <summary>
        /// {workspaceId, componentId, sourceId | baselineId}: gives the component the configuration
        /// it has in the source workspace (or the baseline). Answers the state changes.
        /// </summary>
        private static JObject Replace(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            string componentId = Require(request, "componentId");
            ScmConfiguration configuration = workspace.Configurations.FirstOrDefault(c => c.ComponentId == componentId);
            ScmConfiguration source;
            string baselineId = (string)request["baselineId"];
            if (baselineId != null)
            {
                ScmBaselineRecord baseline = scm.Baselines.FirstOrDefault(b => b.ItemId == baselineId);
                if (baseline == null)
                    throw ServiceFault.ItemNotFound("Baseline", baselineId);
                source = baseline.Configuration;
            }
            else
            {
                source = scm.RequireConfiguration(scm.RequireWorkspace(Require(request, "sourceId")), componentId);
            }
            Dictionary<string, string> before = configuration != null
                ? new Dictionary<string, string>(configuration.States)
                : new Dictionary<string, string>();
            ScmConfiguration replaced = source.CopyAs(componentId);
            if (configuration != null)
                workspace.Configurations[workspace.Configurations.IndexOf(configuration)] = replaced;
            else
                workspace.Configurations.Add(replaced);
            JArray changes = new JArray();
            foreach (string itemId in before.Keys.Union(replaced.States.Keys).ToList())
            {
                string was, now;
                before.TryGetValue(itemId, out was);
                replaced.States.TryGetValue(itemId, out now);
                if (was != now)
                    changes.Add(StateChange(componentId, itemId, was, now));
            }
            ScmData.Touch(workspace);
            return new JObject(new JProperty("changes", changes));
        }

        /// <summary>
        /// {workspaceId, componentId, itemId, mode: "proposed"|"merged", changeSetId?}: resolves a
        /// conflict. "proposed" takes the incoming state, "merged" keeps the workspace's state as
        /// the merge of both; either way the resolution is checked in (into the named change set or
        /// a new one). Answers the change set and the versionable's new state.
        /// </summary>
        private static JObject Resolve(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            ScmConfiguration configuration = scm.RequireConfiguration(workspace, Require(request, "componentId"));
            string itemId = Require(request, "itemId");
            ScmConflict conflict;
            if (!configuration.Conflicts.TryGetValue(itemId, out conflict))
                throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The versionable " + itemId + " has no conflict in " + workspace.Name + ".");
            string mode = Require(request, "mode");
            string changeSetId = (string)request["changeSetId"];
            ScmChangeSetRecord changeSet = changeSetId != null ? scm.RequireChangeSet(changeSetId) : null;
            if (changeSet == null)
            {
                changeSet = scm.NewChangeSet(configuration.ComponentId, user.ItemId, "Merges");
                configuration.History.Add(changeSet.ItemId);
            }
            string mine;
            configuration.States.TryGetValue(itemId, out mine);
            string result;
            if (mode == "proposed")
            {
                ScmData.SetState(configuration, itemId, conflict.ProposedStateId);
                ScmData.Record(changeSet, itemId, conflict.Kind, mine, conflict.ProposedStateId);
                result = conflict.ProposedStateId;
            }
            else if (mode == "merged")
            {
                ScmData.Record(changeSet, itemId, conflict.Kind, conflict.ProposedStateId, mine);
                ScmChange change = changeSet.Changes.FirstOrDefault(c => c.ItemId == itemId);
                if (change != null && conflict.ProposedStateId != null)
                    change.MergeStateIds.Add(conflict.ProposedStateId);
                result = mine;
            }
            else
            {
                throw ServiceFault.BadParameter("Unknown resolution: " + mode);
            }
            configuration.Conflicts.Remove(itemId);
            ScmData.Touch(workspace);
            return new JObject(
                new JProperty("changeSet", ScmJson.ChangeSet(scm, changeSet, configuration)),
                new JProperty("stateId", result));
        }

        /// <summary>
        /// {streamId, componentId, itemIds[]}: locks the versionables for the user. Answers those
        /// it locked (or the user held already) and those someone else holds ({itemId, ownerItemId}).
        /// </summary>
        private static JObject Lock(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord stream = scm.RequireWorkspace(Require(request, "streamId"));
            string componentId = Require(request, "componentId");
            JArray locked = new JArray();
            JArray refused = new JArray();
            foreach (string itemId in Strings(request["itemIds"]))
            {
                scm.RequireVersionable(itemId);
                ScmLockRecord existing = scm.Locks.FirstOrDefault(l => l.StreamId == stream.ItemId && l.VersionableId == itemId);
                if (existing != null && existing.OwnerItemId != user.ItemId)
                {
                    refused.Add(new JObject(new JProperty("itemId", itemId), new JProperty("ownerItemId", existing.OwnerItemId)));
                    continue;
                }
                if (existing == null)
                    scm.Locks.Add(new ScmLockRecord { StreamId = stream.ItemId, ComponentId = componentId, VersionableId = itemId, OwnerItemId = user.ItemId, Date = DateTime.UtcNow });
                locked.Add(itemId);
            }
            return new JObject(new JProperty("locked", locked), new JProperty("refused", refused));
        }

        /// <summary>
        /// {streamId, itemIds[], force}: releases the locks; another's only with force (else it
        /// is answered under <c>refused</c>).
        /// </summary>
        private static JObject Unlock(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord stream = scm.RequireWorkspace(Require(request, "streamId"));
            bool force = (bool?)request["force"] ?? false;
            JArray unlocked = new JArray();
            JArray refused = new JArray();
            foreach (string itemId in Strings(request["itemIds"]))
            {
                ScmLockRecord existing = scm.Locks.FirstOrDefault(l => l.StreamId == stream.ItemId && l.VersionableId == itemId);
                if (existing == null)
                    continue;
                if (existing.OwnerItemId != user.ItemId && !force)
                {
                    refused.Add(new JObject(new JProperty("itemId", itemId), new JProperty("ownerItemId", existing.OwnerItemId)));
                    continue;
                }
                scm.Locks.Remove(existing);
                unlocked.Add(itemId);
            }
            return new JObject(new JProperty("unlocked", unlocked), new JProperty("refused", refused));
        }

        /// <summary>
        /// {streamId, itemIds[], ownerItemId}: hands the user's locks to the contributor. A lock
        /// someone else holds is a fault; an item without a lock is skipped.
        /// </summary>
        private static JObject TransferLocks(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord stream = scm.RequireWorkspace(Require(request, "streamId"));
            string owner = Require(request, "ownerItemId");
            if (scm.Data.FindUserByItemId(owner) == null)
                throw ServiceFault.ItemNotFound("Contributor", owner);
            JArray transferred = new JArray();
            foreach (string itemId in Strings(request["itemIds"]))
            {
                ScmLockRecord existing = scm.Locks.FirstOrDefault(l => l.StreamId == stream.ItemId && l.VersionableId == itemId);
                if (existing == null)
                    continue;
                if (existing.OwnerItemId != user.ItemId)
                    throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The lock on " + itemId + " is held by someone else.");
                existing.OwnerItemId = owner;
                existing.Date = DateTime.UtcNow;
                transferred.Add(itemId);
            }
            return new JObject(new JProperty("transferred", transferred));
        }

        /// <summary>{streamId}: the locks of the stream, with who holds them.</summary>
        private static JObject Locks(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord stream = scm.RequireWorkspace(Require(request, "streamId"));
            return new JObject(
                new JProperty("streamName", stream.Name),
                new JProperty("locks", new JArray(scm.Locks.Where(l => l.StreamId == stream.ItemId).Select(l =>
                {
                    UserRecord owner = scm.Data.FindUserByItemId(l.OwnerItemId);
                    return new JObject(
                        new JProperty("componentId", l.ComponentId),
                        new JProperty("itemId", l.VersionableId),
                        new JProperty("ownerItemId", l.OwnerItemId),
                        new JProperty("ownerName", owner != null ? owner.Name : null),
                        new JProperty("ownerUserId", owner != null ? owner.UserId : null));
                }).Cast<object>().ToArray())));
        }
    }
}
