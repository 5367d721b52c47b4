// Stand-in for the local source-control daemon: sharing folders of a sandbox into a component.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private const string ShareNamespace = "com.ibm.team.filesystem.rest.client.share";

        private static void RegisterShare(DaemonHost host, DaemonState state)
        {
            // ShareResultDTO postShare(ParmsShare { checkInNewShareChildren, shareRequests[] {
            // sandboxPath, workspace, componentItemId, itemsToShare[] } }): each folder (or file)
            // of the sandbox named becomes a share of the component, below its root folder; with
            // checkInNewShareChildren its content is checked in, one change set per request.
            host.Post(Service, "share", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("shareRequests", "shareRequests.itemsToShare");
                bool checkIn = !string.Equals((string)parms["checkInNewShareChildren"], "false", StringComparison.OrdinalIgnoreCase);
                List<string> committed = new List<string>();
                foreach (JObject request in FormTree.Objects(parms["shareRequests"]))
                {
                    string url = (string)request.SelectToken("workspace.repositoryUrl");
                    string workspaceId = (string)request.SelectToken("workspace.workspaceItemId");
                    string componentId = (string)request["componentItemId"];
                    // A request that names no component is refused in this stub, while the
                    // daemon's own share can put the folders into a new component that it creates
                    // for them.
                    if (componentId == null)
                        throw DaemonFault.BadParameter("Sharing into a new component is not supported here.");
                    RepositoryConnection repository = state.Repository(url);
                    JObject component;
                    JObject workspace = WorkspaceWithComponent(repository, workspaceId, componentId, out component);
                    Sandbox sandbox = Sandbox.OpenOrCreate((string)request["sandboxPath"] ?? state.SandboxRoot);
                    List<ShareRecord> shares = new List<ShareRecord>();
                    foreach (string item in FormTree.Strings(request["itemsToShare"]))
                    {
                        string relative = sandbox.RelativePath(item);
                        if (string.IsNullOrEmpty(relative) || !(Directory.Exists(sandbox.FullPath(relative)) || File.Exists(sandbox.FullPath(relative))))
                            throw DaemonFault.BadParameter("There is nothing to share at " + item + ".");
                        if (sandbox.ShareOf(relative) != null || sandbox.Metadata.Shares.Any(s => s.Path.StartsWith(relative + "/", StringComparison.Ordinal)))
                            throw DaemonFault.Conflict(relative + " is already shared.");
                        shares.Add(new ShareRecord
                        {
                            Path = relative,
                            RepositoryUrl = url,
                            RepositoryId = repository.RepositoryId,
                            WorkspaceId = workspaceId,
                            WorkspaceName = (string)workspace["name"],
                            ComponentId = componentId,
                            ComponentName = (string)component["name"],
                            Kind = Directory.Exists(sandbox.FullPath(relative)) ? LoadedItem.Folder : LoadedItem.File,
                            RemotePath = relative.Substring(relative.LastIndexOf('/') + 1),
                        });
                    }
                    UpdateWithWorkspace(sandbox, url, workspaceId, workspace, m => m.Shares.AddRange(shares));
                    if (!checkIn)
                        continue;
                    List<LocalChange> changes = sandbox.LocalChanges(workspaceId, componentId)
                        .Where(c => shares.Any(s => c.Path == s.Path || c.Path.StartsWith(s.Path + "/", StringComparison.Ordinal))).ToList();
                    string id = CheckIn(state, sandbox, shares[0], changes, null, null, parms);
                    if (id == null)
                        return Reply.Object(ShareNamespace + ".ShareResultDTO", new JObject(new JProperty("cancelled", true)));
                    committed.Add(id);
                    // The share's root is now an item of the component.
                    sandbox.Update(m =>
                    {
                        foreach (ShareRecord share in m.Shares.Where(s => shares.Any(n => n.Path == s.Path)))
                            share.ItemId = m.Items[share.Path].ItemId;
                    });
                }
                state.Channel.Refresh();
                return Reply.Object(ShareNamespace + ".ShareResultDTO", new JObject(
                    new JProperty("cancelled", false),
                    new JProperty("changeSetsCommitted", new JArray(committed.Cast<object>().ToArray()))));
            }));
        }
    }
}
