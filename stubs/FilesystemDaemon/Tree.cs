// Stand-in for the local source-control daemon: the files and folders of a component in a workspace.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// The versionables of one component as a workspace holds them (from the repository's
    /// <c>tree</c> operation, with content), indexed by item id and by parent folder.
    /// </summary>
    internal sealed class Tree
    {
        private readonly Dictionary<string, JObject> byId = new Dictionary<string, JObject>(StringComparer.Ordinal);
        private readonly Dictionary<string, List<JObject>> byParent = new Dictionary<string, List<JObject>>(StringComparer.Ordinal);

        private Tree(JArray items)
        {
            foreach (JObject item in items.OfType<JObject>())
            {
                byId[(string)item["itemId"]] = item;
                string parent = (string)item["parentId"];
                if (parent == null)
                {
                    Root = item;
                    continue;
                }
                List<JObject> children;
                if (!byParent.TryGetValue(parent, out children))
                    byParent[parent] = children = new List<JObject>();
                children.Add(item);
            }
        }

        /// <summary>The root folder of the component.</summary>
        public JObject Root { get; private set; }

        public static Tree Fetch(RepositoryConnection repository, string workspaceId, string componentId)
        {
            JObject result = (JObject)repository.Operation("tree", new JObject(
                new JProperty("workspaceId", workspaceId),
                new JProperty("componentId", componentId),
                new JProperty("withContent", true)));
            return new Tree((JArray)result["items"]);
        }

        public JObject Find(string itemId)
        {
            JObject item;
            return itemId != null && byId.TryGetValue(itemId, out item) ? item : null;
        }

        public IEnumerable<JObject> Children(string folderId)
        {
            List<JObject> children;
            return byParent.TryGetValue(folderId, out children) ? children.OrderBy(c => (string)c["name"], StringComparer.Ordinal) : Enumerable.Empty<JObject>();
        }

        /// <summary>The child of a folder with this name, or null.</summary>
        public JObject Child(string folderId, string name)
        {
            return Children(folderId).FirstOrDefault(c => (string)c["name"] == name);
        }

        /// <summary>
        /// Writes a versionable (a folder with everything below it) at a sandbox-relative path and
        /// records each written item.
        /// </summary>
        public void Write(Sandbox sandbox, JObject item, string relativePath, string workspaceId, Dictionary<string, LoadedItem> written)
        {
            string full = sandbox.FullPath(relativePath);
            string kind = (string)item["kind"];
            if (kind == LoadedItem.Folder)
            {
                Directory.CreateDirectory(full);
                foreach (JObject child in Children((string)item["itemId"]))
                    Write(sandbox, child, relativePath + "/" + (string)child["name"], workspaceId, written);
            }
            else
            {
                byte[] content = Content(item);
                if (Directory.Exists(full))
                    Directory.Delete(full, true);
                Sandbox.WriteFile(full, content);
            }
            written[relativePath] = Loaded(item, workspaceId);
        }

        public static LoadedItem Loaded(JObject item, string workspaceId)
        {
            return new LoadedItem
            {
                ItemId = (string)item["itemId"],
                StateId = (string)item["stateId"],
                Kind = (string)item["kind"],
                ComponentId = (string)item["componentId"],
                WorkspaceId = workspaceId,
                Hash = (string)item["hash"],
            };
        }

        public static byte[] Content(JObject item)
        {
            string content = (string)item["content"];
            return content != null ? Convert.FromBase64String(content) : new byte[0];
        }
    }
}
