// Stand-in for the local source-control daemon: bringing the sandboxes of a workspace up to date after
// the workspace changed (accept, replace, conflict resolution).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// Writes what a workspace now holds into every sandbox where its components are loaded:
    /// files and folders it changed or added are written, those it no longer has are deleted, each
    /// at the path its share maps it to. A file with a local change is left as it is on disk; it
    /// is recorded as loaded in the workspace's new state, so the local change stays pending
    /// against it.
    /// </summary>
    internal static class SandboxUpdater
    {
        public static void Update(DaemonState state, RepositoryConnection repository, string workspaceId, IEnumerable<string> componentIds)
        {
            List<string> components = componentIds.Distinct().ToList();
            foreach (Sandbox sandbox in state.KnownSandboxes())
            {
                foreach (string componentId in components)
                {
                    List<ShareRecord> shares = sandbox.Metadata.Shares.Where(s => s.WorkspaceId == workspaceId && s.ComponentId == componentId).ToList();
                    if (shares.Count > 0)
                        Update(sandbox, repository, workspaceId, componentId, shares, true);
                }
            }
        }

        /// <summary>
        /// Brings the given shares of one sandbox up to date; local changes are kept, or
        /// overwritten when <paramref name="keepLocalChanges"/> is false.
        /// </summary>
        public static void Update(Sandbox sandbox, RepositoryConnection repository, string workspaceId, string componentId, List<ShareRecord> shares, bool keepLocalChanges)
        {
            Tree tree = Tree.Fetch(repository, workspaceId, componentId);
            HashSet<string> locallyChanged = new HashSet<string>(keepLocalChanges
                ? sandbox.LocalChanges(workspaceId, componentId).Select(c => c.Path)
                : Enumerable.Empty<string>(), StringComparer.Ordinal);

            // What each share should hold now: sandbox path to item.
            Dictionary<string, JObject> wanted = new Dictionary<string, JObject>(StringComparer.Ordinal);
            List<ShareRecord> gone = new List<ShareRecord>();
            foreach (ShareRecord share in shares)
            {
                JObject root = tree.Find(share.ItemId);
                if (root == null)
                {
                    gone.Add(share);
                    continue;
                }
                Collect(tree, root, share.Path, wanted);
            }

            Dictionary<string, LoadedItem> loaded = sandbox.Metadata.Items
                .Where(i => shares.Any(s => i.Key == s.Path || i.Key.StartsWith(s.Path + "/", StringComparison.Ordinal)))
                .ToDictionary(i => i.Key, i => i.Value, StringComparer.Ordinal);
            List<string> removed = new List<string>();
            Dictionary<string, LoadedItem> written = new Dictionary<string, LoadedItem>(StringComparer.Ordinal);

            // Deletions first, deepest first, so that a folder is empty when it goes.
            foreach (KeyValuePair<string, LoadedItem> item in loaded.OrderByDescending(i => i.Key.Length))
            {
                JObject now;
                if (wanted.TryGetValue(item.Key, out now) && (string)now["itemId"] == item.Value.ItemId)
                    continue;
                removed.Add(item.Key);
                if (locallyChanged.Contains(item.Key))
                    continue;
                string full = sandbox.FullPath(item.Key);
                if (item.Value.Kind == LoadedItem.Folder)
                {
                    if (Directory.Exists(full) && !Directory.EnumerateFileSystemEntries(full).Any())
                        Directory.Delete(full);
                }
                else if (File.Exists(full))
                {
                    File.Delete(full);
                }
            }
            foreach (KeyValuePair<string, JObject> item in wanted.OrderBy(i => i.Key.Length))
            {
                LoadedItem current;
                loaded.TryGetValue(item.Key, out current);
                if (current != null && current.ItemId == (string)item.Value["itemId"] && current.StateId == (string)item.Value["stateId"])
                    continue;
                LoadedItem record = Tree.Loaded(item.Value, workspaceId);
                string full = sandbox.FullPath(item.Key);
                if ((string)item.Value["kind"] == LoadedItem.Folder)
                    Directory.CreateDirectory(full);
                else if (!locallyChanged.Contains(item.Key))
                    Sandbox.WriteFile(full, Tree.Content(item.Value));
                else
                    record.Hash = current != null ? current.Hash : null;
                written[item.Key] = record;
            }
            sandbox.Update(m =>
            {
                foreach (string path in removed)
                    m.Items.Remove(path);
                foreach (KeyValuePair<string, LoadedItem> item in written)
                    m.Items[item.Key] = item.Value;
                foreach (ShareRecord share in gone)
                    m.Shares.RemoveAll(s => s.Path == share.Path);
            });
        }

        private static void Collect(Tree tree, JObject item, string path, Dictionary<string, JObject> wanted)
        {
            wanted[path] = item;
            if ((string)item["kind"] != LoadedItem.Folder)
                return;
            foreach (JObject child in tree.Children((string)item["itemId"]))
                Collect(tree, child, path + "/" + (string)child["name"], wanted);
        }
    }
}
