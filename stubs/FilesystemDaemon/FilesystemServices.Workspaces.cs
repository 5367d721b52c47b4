// Stand-in for the local source-control daemon: creating, changing, reading and deleting repository
// workspaces and streams.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private static void RegisterWorkspaces(DaemonHost host, DaemonState state)
        {
            // WorkspaceDetailsDTO postWorkspace(ParmsPostWorkspace { repositoryUrl, name, description,
            // isStream, processAreaId, processAreaType, readScope { scope, defer_to },
            // autoFileLockPatterns, seed { repositoryUrl, workspaceItemId } })
            host.Post(Service, "workspace", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                string url = (string)parms["repositoryUrl"];
                RepositoryConnection repository = state.Repository(url);
                JObject request = new JObject(
                    new JProperty("name", parms["name"]),
                    new JProperty("description", parms["description"]),
                    new JProperty("isStream", FormTree.Bool(parms["isStream"], false)),
                    new JProperty("ownerItemId", parms["processAreaId"]),
                    new JProperty("lockPatterns", parms["autoFileLockPatterns"]));
                if (parms["readScope"] != null)
                {
                    request.Add("readScope", parms["readScope"]["scope"]);
                    request.Add("readScopeDefersTo", parms["readScope"]["defer_to"]);
                }
                if (parms["seed"] != null)
                    request.Add("seedId", parms["seed"]["workspaceItemId"]);
                JObject workspace = (JObject)repository.Operation("createWorkspace", request);
                return Reply.Object(Dtos.CoreNamespace + ".WorkspaceDetailsDTO", Dtos.WorkspaceDetails(workspace, repository, url, true, true));
            }));

            // PutWorkspaceResultDTO postPutWorkspace(ParmsPutWorkspace { workspace, name, description,
            // readScope, newOwnerItemId, newOwnerItemType, flowTargetsToRemove[], flowTargets[],
            // default/current incoming/outgoing flow target, configurationChanges { components[] },
            // exclusiveFileLockPatterns })
            host.Post(Service, "putWorkspace", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("flowTargetsToRemove", "flowTargets", "flowTargets.scopedComponentItemIds", "configurationChanges.components");
                string url = (string)parms.SelectToken("workspace.repositoryUrl");
                RepositoryConnection repository = state.Repository(url);
                JObject request = new JObject(new JProperty("workspaceId", RequireToken(parms, "workspace.workspaceItemId")));
                CopyIfPresent(parms, "name", request, "name");
                CopyIfPresent(parms, "description", request, "description");
                CopyIfPresent(parms, "exclusiveFileLockPatterns", request, "lockPatterns");
                CopyIfPresent(parms, "newOwnerItemId", request, "ownerItemId");
                if (parms.SelectToken("readScope.scope") != null)
                {
                    request.Add("readScope", parms.SelectToken("readScope.scope"));
                    request.Add("readScopeDefersTo", parms.SelectToken("readScope.defer_to"));
                }
                request.Add("flowsToRemove", new JArray(FormTree.Objects(parms["flowTargetsToRemove"]).Select(w => w["workspaceItemId"]).Cast<object>().ToArray()));
                request.Add("flows", new JArray(FormTree.Objects(parms["flowTargets"]).Select(f =>
                {
                    string direction = (string)f["flowDirection"];
                    return new JObject(
                        new JProperty("targetId", f.SelectToken("workspace.workspaceItemId")),
                        new JProperty("incoming", direction == null || direction.StartsWith("incoming")),
                        new JProperty("outgoing", direction == null || direction.EndsWith("outgoing")));
                }).Cast<object>().ToArray()));
                CopyIfPresent(parms, "defaultIncomingFlowTarget.workspaceItemId", request, "defaultIncoming");
                CopyIfPresent(parms, "defaultOutgoingFlowTarget.workspaceItemId", request, "defaultOutgoing");
                CopyIfPresent(parms, "currentIncomingFlowTarget.workspaceItemId", request, "currentIncoming");
                CopyIfPresent(parms, "currentOutgoingFlowTarget.workspaceItemId", request, "currentOutgoing");
                JArray adds = new JArray();
                JArray removes = new JArray();
                foreach (JObject change in FormTree.Objects(parms.SelectToken("configurationChanges.components")))
                {
                    string cmd = (string)change["cmd"];
                    if (cmd == "addComponent" && change["componentItemId"] == null)
                    {
                        adds.Add(new JObject(new JProperty("name", change["name"])));
                    }
                    else if (cmd == "addComponent" || cmd == "replaceComponent")
                    {
                        if (cmd == "replaceComponent")
                            removes.Add(change["componentItemId"]);
                        adds.Add(new JObject(
                            new JProperty("componentId", change["componentItemId"]),
                            new JProperty("seedId", change.SelectToken("seed.itemId"))));
                    }
                    else if (cmd == "removeComponent")
                        removes.Add(change["componentItemId"]);
                    else
                        throw DaemonFault.BadParameter("Unknown component change: " + cmd);
                }
                request.Add("addComponents", adds);
                request.Add("removeComponents", removes);
                JObject before = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", request["workspaceId"])));
                JObject workspace = (JObject)repository.Operation("putWorkspace", request);
                HashSet<string> had = new HashSet<string>(before["components"].Select(c => (string)c["componentId"]));
                JObject result = new JObject(
                    new JProperty("cancelled", false),
                    new JProperty("workspace", Dtos.WorkspaceDetails(workspace, repository, url, true, true)),
                    new JProperty("componentsCreated", workspace["componentsCreated"] ?? new JArray()),
                    new JProperty("componentsAdded", new JArray(workspace["components"].Where(c => !had.Contains((string)c["componentId"]) && !Created(workspace, (string)c["componentId"]))
                        .Select(c => new JObject(
                            new JProperty("componentItemId", c["componentId"]),
                            new JProperty("workspaceItemId", workspace["itemId"]),
                            new JProperty("repositoryId", repository.RepositoryId),
                            new JProperty("repositoryURL", url))).Cast<object>().ToArray())));
                return Reply.Object(Dtos.WorkspaceNamespace + ".PutWorkspaceResultDTO", result);
            }));

            // void postDeleteWorkspace(ParmsDeleteWorkspace { workspace, peerWorkspace })
            host.Post(Service, "deleteWorkspace", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                RepositoryConnection repository = state.Repository((string)parms.SelectToken("workspace.repositoryUrl"));
                string workspaceId = RequireToken(parms, "workspace.workspaceItemId");
                foreach (Sandbox sandbox in state.KnownSandboxes())
                {
                    if (sandbox.Metadata.Shares.Any(s => s.WorkspaceId == workspaceId))
                        throw DaemonFault.Conflict("The workspace is loaded in " + sandbox.Root + "; unload it first.");
                }
                repository.Operation("deleteWorkspace", new JObject(new JProperty("workspaceId", workspaceId)));
                return Reply.Void();
            }));

            // GetWorkspaceDetailsResultDTO getWorkspaceDetails(ParmsGetWorkspaceDetails { workspaces[]
            // { workspace, includeComponents, includeFlowTargets, ... } }): the details of each, or an
            // error naming the workspace and its repository.
            host.Get(Service, "workspaceDetails", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("workspaces");
                JArray details = new JArray();
                JArray errors = new JArray();
                foreach (JObject query in FormTree.Objects(parms["workspaces"]))
                {
                    string url = (string)query.SelectToken("workspace.repositoryUrl");
                    string workspaceId = (string)query.SelectToken("workspace.workspaceItemId");
                    try
                    {
                        RepositoryConnection repository = state.Repository(url);
                        JObject workspace = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", workspaceId)));
                        details.Add(Dtos.WorkspaceDetails(workspace, repository, url,
                            FormTree.Bool(query["includeComponents"], false), FormTree.Bool(query["includeFlowTargets"], false)));
                    }
                    catch (System.Exception e)
                    {
                        if (!(e is DaemonFault) && !(e is RepositoryFault))
                            throw;
                        RepositoryConnection known = state.FindRepository(url);
                        errors.Add(new JObject(
                            new JProperty("message", e.Message),
                            new JProperty("repositoryId", known != null ? known.RepositoryId : null),
                            new JProperty("repositoryUrl", url),
                            new JProperty("workspaceId", workspaceId)));
                    }
                }
                return Reply.Object(Dtos.WorkspaceNamespace + ".GetWorkspaceDetailsResultDTO", new JObject(
                    new JProperty("workspaceDetails", details),
                    new JProperty("errors", errors)));
            }));
        }

        private static bool Created(JObject workspace, string componentId)
        {
            return Dtos.Objects(workspace["componentsCreated"]).Any(c => (string)c["itemId"] == componentId);
        }

        private static string RequireToken(JObject parms, string path)
        {
            string value = (string)parms.SelectToken(path);
            if (string.IsNullOrEmpty(value))
                throw DaemonFault.BadParameter("Missing parameter '" + path + "'.");
            return value;
        }

        private static void CopyIfPresent(JObject parms, string path, JObject request, string name)
        {
            JToken value = parms.SelectToken(path);
            if (value != null)
                request[name] = value;
        }
    }
}
