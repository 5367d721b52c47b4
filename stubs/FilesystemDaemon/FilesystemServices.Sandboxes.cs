// Stand-in for the local source-control daemon: loading workspaces into sandboxes and unloading them,
// and what it knows of a resource in a sandbox.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private static void RegisterSandboxes(DaemonHost host, DaemonState state)
        {
            // void postActivate(ParmsActivate { workspaces[] }): the sandbox works with these
            // workspaces (their sync view is shown even before anything is loaded).
            host.Post(Service, "activate", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("workspaces");
                Sandbox sandbox = OwnSandbox(state);
                foreach (JObject workspace in FormTree.Objects(parms["workspaces"]))
                {
                    RepositoryConnection repository = state.Repository((string)workspace["repositoryUrl"]);
                    JObject found = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", workspace["workspaceItemId"])));
                    sandbox.Update(m =>
                    {
                        if (!m.Workspaces.Any(w => w.WorkspaceId == (string)found["itemId"]))
                            m.Workspaces.Add(new ActiveWorkspace { RepositoryUrl = (string)workspace["repositoryUrl"], WorkspaceId = (string)found["itemId"], WorkspaceName = (string)found["name"] });
                    });
                }
                DaemonRegistry.Remember(sandbox.Root);
                state.Channel.Refresh();
                return Reply.Void();
            }));

            // void postDeactivate(ParmsDeactivate { workspaces[] })
            host.Post(Service, "deactivate", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("workspaces");
                Sandbox sandbox = OwnSandbox(state);
                foreach (JObject workspace in FormTree.Objects(parms["workspaces"]))
                    sandbox.Update(m => m.Workspaces.RemoveAll(w => w.WorkspaceId == (string)workspace["workspaceItemId"]));
                state.Channel.Refresh();
                return Reply.Void();
            }));

            // LoadResultDTO postLoadCFA(ParmsLoad { componentVersionablesToLoad[] { sandboxPath,
            // relativeLoadPath, workspace, componentItemId, folderItemIds[], fileItemIds[] },
            // versionablesToLoad[] { sandboxPath, relativeLoadPath, alternativeName, workspace,
            // componentItemId, versionableItemId }, preserveLocalChanges }): writes the folders and
            // files of the workspace into the sandbox. Loading what is loaded already (a reload)
            // writes what changed and keeps local changes when they are to be preserved.
            host.Post(Service, "loadCFA", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("componentVersionablesToLoad", "componentVersionablesToLoad.folderItemIds",
                    "componentVersionablesToLoad.fileItemIds", "componentVersionablesToLoad.symbolicLinkItemIds", "versionablesToLoad");
                bool preserve = FormTree.Bool(parms["preserveLocalChanges"], false);
                foreach (JObject request in FormTree.Objects(parms["componentVersionablesToLoad"]))
                {
                    List<string> roots = FormTree.Strings(request["folderItemIds"]);
                    roots.AddRange(FormTree.Strings(request["fileItemIds"]));
                    Load(state, request, roots.Select(id => new KeyValuePair<string, string>(id, null)).ToList(), preserve);
                }
                foreach (JObject request in FormTree.Objects(parms["versionablesToLoad"]))
                {
                    Load(state, request, new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>((string)request["versionableItemId"], (string)request["alternativeName"]),
                    }, preserve);
                }
                state.Channel.Refresh();
                return Reply.Object(Dtos.LoadNamespace + ".LoadResultDTO", new JObject(new JProperty("cancelled", false)));
            }));

            // UnLoadResultDTO postUnloadCFA(ParmsUnload { unloadRequests[] { workspace, componentItemId },
            // fullSharePaths[] { sandboxPath, relativePath }, deleteContent }): forgets the shares
            // (and deletes their folders when asked to).
            host.Post(Service, "unloadCFA", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("unloadRequests", "fullSharePaths");
                bool deleteContent = FormTree.Bool(parms["deleteContent"], false);
                Sandbox sandbox = OwnSandbox(state);
                List<ShareRecord> unloaded = new List<ShareRecord>();
                foreach (JObject request in FormTree.Objects(parms["unloadRequests"]))
                {
                    string workspaceId = (string)request.SelectToken("workspace.workspaceItemId");
                    string componentId = (string)request["componentItemId"];
                    unloaded.AddRange(sandbox.Metadata.Shares.Where(s => s.WorkspaceId == workspaceId && s.ComponentId == componentId));
                }
                foreach (JObject path in FormTree.Objects(parms["fullSharePaths"]))
                {
                    Sandbox other = Sandbox.Open((string)path["sandboxPath"] ?? sandbox.Root) ?? sandbox;
                    string relative = other.RelativePath((string)path["relativePath"]);
                    unloaded.AddRange(sandbox.Metadata.Shares.Where(s => s.Path == relative));
                }
                sandbox.Update(m =>
                {
                    foreach (ShareRecord share in unloaded)
                    {
                        m.Shares.RemoveAll(s => s.Path == share.Path);
                        foreach (string key in m.Items.Keys.Where(k => k == share.Path || k.StartsWith(share.Path + "/", StringComparison.Ordinal)).ToList())
                            m.Items.Remove(key);
                    }
                });
                if (deleteContent)
                {
                    foreach (ShareRecord share in unloaded)
                    {
                        string full = sandbox.FullPath(share.Path);
                        if (Directory.Exists(full))
                            Directory.Delete(full, true);
                        else if (File.Exists(full))
                            File.Delete(full);
                    }
                }
                state.Channel.Refresh();
                return Reply.Object(Dtos.LoadNamespace + ".UnLoadResultDTO", new JObject(new JProperty("cancelled", false)));
            }));

            // ResourcesDTO postFetchResourceProperties / getResourceProperties(ParmsResourceProperties
            // { fullResourcePaths[], computeFully })
            DaemonHandler properties = call => Locked(state, () =>
            {
                JObject parms = call.Parameters("fullResourcePaths");
                JArray result = new JArray();
                foreach (string path in FormTree.Strings(parms["fullResourcePaths"]))
                    result.Add(ResourceProperties(state, path));
                return Reply.Object(Dtos.ResourceNamespace + ".ResourcesDTO", new JObject(new JProperty("resourceProperties", result)));
            });
            host.Post(Service, "fetchResourceProperties", properties);
            host.Get(Service, "resourceProperties", properties);

            // SandboxPathsResultDTO getSandboxPaths(ParmsSandboxPaths { pathsToResolve[] }): the sandbox
            // each path is in (the folder above it that has sandbox metadata), and the path below it.
            host.Get(Service, "sandboxPaths", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("pathsToResolve");
                JArray paths = new JArray();
                foreach (string path in FormTree.Strings(parms["pathsToResolve"]))
                {
                    Sandbox sandbox = SandboxOf(path);
                    if (sandbox == null)
                    {
                        paths.Add(new JObject());
                        continue;
                    }
                    paths.Add(new JObject(
                        new JProperty("relativePath", PathDto(sandbox.RelativePath(path))),
                        new JProperty("sandboxPath", sandbox.Root)));
                }
                return Reply.Object(Dtos.ResourceNamespace + ".SandboxPathsResultDTO", new JObject(new JProperty("paths", paths)));
            }));

            // ShareDTO[] getShares(ParmsGetShares { sandboxPath })
            host.Get(Service, "shares", call => Locked(state, () =>
            {
                string root = call.Get("sandboxPath") ?? state.SandboxRoot;
                Sandbox sandbox = root != null ? Sandbox.Open(root) : null;
                IEnumerable<ShareRecord> shares = sandbox != null ? sandbox.Metadata.Shares : Enumerable.Empty<ShareRecord>();
                return Reply.Array(Dtos.CoreNamespace + ".ShareDTO", shares.Select(s => Share(sandbox, s)));
            }));
        }

        /// <summary>The sandbox of this daemon; a fault when it was started for none.</summary>
        private static Sandbox OwnSandbox(DaemonState state)
        {
            if (state.SandboxRoot == null)
                throw DaemonFault.BadParameter("This daemon serves no sandbox.");
            return Sandbox.OpenOrCreate(state.SandboxRoot);
        }

        /// <summary>The sandbox a path is in: the nearest folder at or above it that has sandbox metadata.</summary>
        private static Sandbox SandboxOf(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            string current = Sandbox.Normalize(path);
            while (!string.IsNullOrEmpty(current))
            {
                if (Directory.Exists(Path.Combine(current, Sandbox.MetadataFolderName)))
                    return Sandbox.Open(current);
                current = Path.GetDirectoryName(current);
            }
            return null;
        }

        private static JObject PathDto(string relativePath)
        {
            return new JObject(new JProperty("segments", new JArray((relativePath ?? string.Empty)
                .Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Cast<object>().ToArray())));
        }

        private static JObject Share(Sandbox sandbox, ShareRecord share)
        {
            // isLoadedWithAnotherName is always false in this stub, even for a root that loadCFA
            // wrote under an alternativeName, unlike the real daemon, which reports such loads.
            return new JObject(
                new JProperty("componentItemId", share.ComponentId),
                new JProperty("componentName", share.ComponentName),
                new JProperty("contextItemId", share.WorkspaceId),
                new JProperty("contextName", share.WorkspaceName),
                new JProperty("isWorkspaceContext", true),
                new JProperty("path", PathDto(share.Path)),
                new JProperty("repositoryId", share.RepositoryId),
                new JProperty("rootVersionableItemId", share.ItemId),
                new JProperty("rootVersionableItemType", share.Kind ?? LoadedItem.Folder),
                new JProperty("sandboxPath", sandbox.Root),
                new JProperty("isLoadedWithAnotherName", false));
        }

        /// <summary>A <c>ResourcePropertiesDTO</c>: whether the path is shared, in which share, and its loaded state.</summary>
        private static JObject ResourceProperties(DaemonState state, string path)
        {
            Sandbox sandbox = SandboxOf(path) ?? (state.SandboxRoot != null ? Sandbox.Open(state.SandboxRoot) : null);
            string full = sandbox != null && !Path.IsPathRooted(path) ? sandbox.FullPath(path) : path;
            string relative = sandbox != null ? sandbox.RelativePath(full) : null;
            ShareRecord share = relative != null ? sandbox.ShareOf(relative) : null;
            bool exists = File.Exists(full) || Directory.Exists(full);
            // ignored is always false in this stub, whereas the real daemon marks resources that
            // its ignore rules exclude.
            JObject json = new JObject(
                new JProperty("fullPath", full),
                new JProperty("shared", share != null),
                new JProperty("ignored", false),
                new JProperty("local", exists));
            if (sandbox != null && relative != null)
                json.Add("path", new JObject(new JProperty("relativePath", PathDto(relative)), new JProperty("sandboxPath", sandbox.Root)));
            if (share == null)
                return json;
            json.Add("share", Share(sandbox, share));
            LoadedItem item;
            if (sandbox.Metadata.Items.TryGetValue(relative, out item))
            {
                json.Add("versionableItemType", item.Kind);
                json.Add("itemId", item.ItemId);
                json.Add("stateId", item.StateId);
                json.Add("remote", true);
                json.Add("remotePath", PathDto(relative));
            }
            else
            {
                json.Add("versionableItemType", Directory.Exists(full) ? LoadedItem.Folder : LoadedItem.File);
                json.Add("remote", false);
            }
            json.Add("dirty", sandbox.LocalChanges(share.WorkspaceId, share.ComponentId).Any(c => c.Path == relative));
            return json;
        }

        /// <summary>
        /// Loads versionables (folders with their content, or files) of one component of a
        /// workspace into the sandbox of the request; each root gets the given name, or its own.
        /// </summary>
        private static void Load(DaemonState state, JObject request, List<KeyValuePair<string, string>> roots, bool preserveLocalChanges)
        {
            string url = (string)request.SelectToken("workspace.repositoryUrl");
            string workspaceId = (string)request.SelectToken("workspace.workspaceItemId");
            string componentId = (string)request["componentItemId"];
            RepositoryConnection repository = state.Repository(url);
            Sandbox sandbox = Sandbox.OpenOrCreate((string)request["sandboxPath"] ?? state.SandboxRoot);
            JObject component;
            JObject workspace = WorkspaceWithComponent(repository, workspaceId, componentId, out component);
            Tree tree = Tree.Fetch(repository, workspaceId, componentId);
            string prefix = ((string)request["relativeLoadPath"] ?? string.Empty).Replace('\\', '/').Trim('/');

            List<ShareRecord> shares = new List<ShareRecord>();
            Dictionary<string, LoadedItem> items = new Dictionary<string, LoadedItem>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, string> root in roots)
            {
                JObject rootItem = tree.Find(root.Key);
                if (rootItem == null)
                    throw DaemonFault.ItemNotFound("Versionable", root.Key);
                string name = root.Value ?? (string)rootItem["name"];
                string sharePath = prefix.Length == 0 ? name : prefix + "/" + name;
                ShareRecord loaded = sandbox.Metadata.Shares.FirstOrDefault(s => s.Path == sharePath);
                if (loaded != null && loaded.WorkspaceId == workspaceId && loaded.ComponentId == componentId && loaded.ItemId == root.Key)
                {
                    // A reload: what changed is written, local changes stay when they are to be preserved.
                    SandboxUpdater.Update(sandbox, repository, workspaceId, componentId, new List<ShareRecord> { loaded }, preserveLocalChanges);
                    continue;
                }
                shares.Add(new ShareRecord
                {
                    Path = sharePath,
                    RepositoryUrl = url,
                    RepositoryId = repository.RepositoryId,
                    WorkspaceId = workspaceId,
                    WorkspaceName = (string)workspace["name"],
                    ComponentId = componentId,
                    ComponentName = (string)component["name"],
                    ItemId = root.Key,
                    Kind = (string)rootItem["kind"],
                    RemotePath = (string)rootItem["path"],
                });
                string full = sandbox.FullPath(sharePath);
                if (Directory.Exists(full))
                    Directory.Delete(full, true);
                tree.Write(sandbox, rootItem, sharePath, workspaceId, items);
            }
            UpdateWithWorkspace(sandbox, url, workspaceId, workspace, m =>
            {
                foreach (ShareRecord share in shares)
                {
                    m.Shares.RemoveAll(s => s.Path == share.Path);
                    foreach (string key in m.Items.Keys.Where(k => k == share.Path || k.StartsWith(share.Path + "/", StringComparison.Ordinal)).ToList())
                        m.Items.Remove(key);
                    m.Shares.Add(share);
                }
                foreach (KeyValuePair<string, LoadedItem> item in items)
                    m.Items[item.Key] = item.Value;
            });
        }

        /// <summary>The workspace, as the repository gives it, and its component; a fault when it has no such component.</summary>
        private static JObject WorkspaceWithComponent(RepositoryConnection repository, string workspaceId, string componentId, out JObject component)
        {
            JObject workspace = (JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", workspaceId)));
            component = Dtos.Objects(workspace["components"]).FirstOrDefault(c => (string)c["componentId"] == componentId);
            if (component == null)
                throw DaemonFault.ItemNotFound("Component", componentId);
            return workspace;
        }

        /// <summary>
        /// Changes the sandbox's metadata, with the workspace made one of its active workspaces when
        /// it is not yet, and remembers the sandbox.
        /// </summary>
        private static void UpdateWithWorkspace(Sandbox sandbox, string url, string workspaceId, JObject workspace, Action<SandboxMetadata> change)
        {
            sandbox.Update(m =>
            {
                change(m);
                if (!m.Workspaces.Any(w => w.WorkspaceId == workspaceId))
                    m.Workspaces.Add(new ActiveWorkspace { RepositoryUrl = url, WorkspaceId = workspaceId, WorkspaceName = (string)workspace["name"] });
            });
            DaemonRegistry.Remember(sandbox.Root);
        }
    }
}
