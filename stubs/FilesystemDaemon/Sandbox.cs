// Stand-in for the local source-control daemon: a sandbox on disk and what it knows of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// A sandbox: a folder on disk into which components of repository workspaces are loaded.
    /// What was loaded is kept in <c>.jazz5/sandbox.json</c> below the sandbox: the shares (each
    /// top-level folder of a component, with its workspace and component) and the state each loaded
    /// file and folder had when it was written. Comparing the disk with that gives the local
    /// changes. Every change to the metadata is made under <c>.jazz5/lock</c>, so two daemons can
    /// work on one sandbox.
    /// </summary>
    internal sealed class Sandbox
    {
        public const string MetadataFolderName = ".jazz5";
        private const string MetadataFileName = "sandbox.json";
        private const string LockFileName = "lock";

        private Sandbox(string root, SandboxMetadata metadata)
        {
            Root = root;
            Metadata = metadata;
        }

        public string Root { get; private set; }
        public SandboxMetadata Metadata { get; private set; }

        public static string Normalize(string path)
        {
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>The sandbox at this root, or null when nothing was ever loaded there.</summary>
        public static Sandbox Open(string root)
        {
            root = Normalize(root);
            string file = Path.Combine(root, MetadataFolderName, MetadataFileName);
            if (!File.Exists(file))
                return null;
            try
            {
                SandboxMetadata metadata = JsonConvert.DeserializeObject<SandboxMetadata>(File.ReadAllText(file, Encoding.UTF8));
                return new Sandbox(root, metadata ?? new SandboxMetadata());
            }
            catch (JsonException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>The sandbox at this root; an empty one (saved on the first change) when there is none.</summary>
        public static Sandbox OpenOrCreate(string root)
        {
            return Open(root) ?? new Sandbox(Normalize(root), new SandboxMetadata());
        }

        /// <summary>Reads the metadata again, changes it and writes it, holding the sandbox lock.</summary>
        public void Update(Action<SandboxMetadata> change)
        {
            string folder = Path.Combine(Root, MetadataFolderName);
            Directory.CreateDirectory(folder);
            using (FileStream lockFile = AcquireLock(Path.Combine(folder, LockFileName)))
            {
                Sandbox current = Open(Root);
                if (current != null)
                    Metadata = current.Metadata;
                change(Metadata);
                string file = Path.Combine(folder, MetadataFileName);
                File.WriteAllText(file + ".new", JsonConvert.SerializeObject(Metadata, Formatting.Indented), Encoding.UTF8);
                if (File.Exists(file))
                    File.Delete(file);
                File.Move(file + ".new", file);
            }
        }

        private static FileStream AcquireLock(string path)
        {
            for (int attempt = 0; ; attempt++)
            {
                FileStream stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                try
                {
                    stream.Lock(0, 1);
                    return stream;
                }
                catch (IOException)
                {
                    stream.Dispose();
                    if (attempt > 200)
                        throw;
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>The full path of a sandbox-relative path ('/' separated).</summary>
        public string FullPath(string relativePath)
        {
            return Path.Combine(Root, relativePath.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// The sandbox-relative path ('/' separated) of a path given absolute or relative to the
        /// sandbox; null when it is outside of it.
        /// </summary>
        public string RelativePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;
            string full = Path.IsPathRooted(path) ? Normalize(path) : Normalize(Path.Combine(Root, path));
            if (string.Equals(full, Root, StringComparison.Ordinal))
                return string.Empty;
            string prefix = Root + Path.DirectorySeparatorChar;
            if (full.StartsWith(prefix, StringComparison.Ordinal))
                return full.Substring(prefix.Length).Replace(Path.DirectorySeparatorChar, '/');
            // The client's sandbox-relative form starts with a separator: "/App/readme.txt".
            if (path[0] == '/' || path[0] == '\\')
                return RelativePath(path.TrimStart('/', '\\'));
            return null;
        }

        /// <summary>The share a sandbox-relative path is in, or null.</summary>
        public ShareRecord ShareOf(string relativePath)
        {
            return Metadata.Shares.FirstOrDefault(s => relativePath == s.Path || relativePath.StartsWith(s.Path + "/", StringComparison.Ordinal));
        }

        /// <summary>
        /// The local changes of the shares (of one workspace and component, when named): what
        /// differs between the disk and the loaded states.
        /// </summary>
        public List<LocalChange> LocalChanges(string workspaceId = null, string componentId = null)
        {
            List<LocalChange> changes = new List<LocalChange>();
            foreach (ShareRecord share in Metadata.Shares)
            {
                if ((workspaceId != null && share.WorkspaceId != workspaceId) || (componentId != null && share.ComponentId != componentId))
                    continue;
                HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
                string folder = FullPath(share.Path);
                if (Directory.Exists(folder))
                    Scan(share, share.Path, folder, seen, changes);
                foreach (KeyValuePair<string, LoadedItem> item in Metadata.Items)
                {
                    if ((item.Key == share.Path || item.Key.StartsWith(share.Path + "/", StringComparison.Ordinal)) && !seen.Contains(item.Key))
                        changes.Add(new LocalChange { Path = item.Key, Kind = item.Value.Kind, Deleted = true, Item = item.Value, Share = share });
                }
            }
            return changes;
        }

        private void Scan(ShareRecord share, string relative, string full, HashSet<string> seen, List<LocalChange> changes)
        {
            seen.Add(relative);
            LoadedItem loaded;
            Metadata.Items.TryGetValue(relative, out loaded);
            if (loaded == null)
                changes.Add(new LocalChange { Path = relative, Kind = LoadedItem.Folder, Added = true, Share = share });
            else if (loaded.MovedFrom != null)
                changes.Add(new LocalChange { Path = relative, Kind = LoadedItem.Folder, MovedFrom = loaded.MovedFrom, Item = loaded, Share = share });
            foreach (string directory in Directory.GetDirectories(full).OrderBy(d => d, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(directory);
                if (name == MetadataFolderName)
                    continue;
                Scan(share, relative + "/" + name, directory, seen, changes);
            }
            foreach (string file in Directory.GetFiles(full).OrderBy(f => f, StringComparer.Ordinal))
            {
                string path = relative + "/" + Path.GetFileName(file);
                seen.Add(path);
                LoadedItem item;
                if (!Metadata.Items.TryGetValue(path, out item))
                    changes.Add(new LocalChange { Path = path, Kind = LoadedItem.File, Added = true, Share = share });
                else if (item.Kind == LoadedItem.File && (item.MovedFrom != null || item.Hash != Hash(File.ReadAllBytes(file))))
                    changes.Add(new LocalChange { Path = path, Kind = LoadedItem.File, ContentChanged = item.Hash != Hash(File.ReadAllBytes(file)), MovedFrom = item.MovedFrom, Item = item, Share = share });
            }
        }

        /// <summary>
        /// Moves (or renames) a file or folder of a share on disk and in the metadata: what was
        /// loaded below the old path is now below the new one, and the item remembers where it
        /// was loaded, so that the move is a local change until it is checked in or undone.
        /// Moving it back where it was loaded leaves no change.
        /// </summary>
        public void Move(string source, string destination)
        {
            string from = FullPath(source);
            string to = FullPath(destination);
            if (Directory.Exists(to) || File.Exists(to))
                throw new IOException("There is already a file or folder at " + destination + ".");
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            if (Directory.Exists(from))
                Directory.Move(from, to);
            else if (File.Exists(from))
                File.Move(from, to);
            else
                throw new FileNotFoundException("There is no file or folder at " + source + ".");
            Update(m =>
            {
                foreach (string key in m.Items.Keys.Where(k => k == source || k.StartsWith(source + "/", StringComparison.Ordinal)).ToList())
                {
                    LoadedItem item = m.Items[key];
                    m.Items.Remove(key);
                    m.Items[destination + key.Substring(source.Length)] = item;
                }
                LoadedItem moved;
                if (m.Items.TryGetValue(destination, out moved))
                    moved.MovedFrom = (moved.MovedFrom ?? source) == destination ? null : moved.MovedFrom ?? source;
            });
        }

        /// <summary>Writes a file of a repository state and records it as loaded.</summary>
        public static void WriteFile(string fullPath, byte[] content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllBytes(fullPath, content ?? new byte[0]);
        }

        public static string Hash(byte[] content)
        {
            using (SHA1 sha = SHA1.Create())
                return BitConverter.ToString(sha.ComputeHash(content)).Replace("-", string.Empty);
        }
    }

    /// <summary>What is kept in <c>.jazz5/sandbox.json</c>.</summary>
    internal sealed class SandboxMetadata
    {
        public List<ShareRecord> Shares = new List<ShareRecord>();

        /// <summary>The workspaces the sandbox works with (activated or loaded).</summary>
        public List<ActiveWorkspace> Workspaces = new List<ActiveWorkspace>();

        /// <summary>Sandbox-relative path ('/' separated) to the state loaded there.</summary>
        public Dictionary<string, LoadedItem> Items = new Dictionary<string, LoadedItem>(StringComparer.Ordinal);

        /// <summary>The pending patches of the sandbox, to be merged into it or dropped.</summary>
        public List<PatchRecord> Patches = new List<PatchRecord>();

        /// <summary>The id of the sandbox (its metadata), made when it is first loaded.</summary>
        public string Id = Guid.NewGuid().ToString("N");
    }

    /// <summary>A top-level folder of a component, loaded at <see cref="Path"/>.</summary>
    internal sealed class ShareRecord
    {
        public string Path;
        public string RepositoryUrl;
        public string RepositoryId;
        public string WorkspaceId;
        public string WorkspaceName;
        public string ComponentId;
        public string ComponentName;
        public string ItemId;

        /// <summary>"folder" or "file".</summary>
        public string Kind;

        /// <summary>The path of the share's root below the component root ('/' separated).</summary>
        public string RemotePath;

        /// <summary>The sandbox path a component path below this share's root has, or null when it is not below it.</summary>
        public string SandboxPathOf(string componentPath)
        {
            if (componentPath == null || RemotePath == null)
                return null;
            if (componentPath == RemotePath)
                return Path;
            if (componentPath.StartsWith(RemotePath + "/", StringComparison.Ordinal))
                return Path + componentPath.Substring(RemotePath.Length);
            return null;
        }
    }

    /// <summary>A pending patch: a change set (or its inverse) to apply to a component of a workspace loaded in the sandbox.</summary>
    internal sealed class PatchRecord
    {
        public string Id;
        public string RepositoryUrl;
        public string WorkspaceId;
        public string ComponentId;
        public string ChangeSetId;
        public bool Reverse;
    }

    /// <summary>A workspace a sandbox works with.</summary>
    internal sealed class ActiveWorkspace
    {
        public string RepositoryUrl;
        public string WorkspaceId;
        public string WorkspaceName;
    }

    /// <summary>A file or folder as it was loaded (or checked in).</summary>
    internal sealed class LoadedItem
    {
        public const string File = "file";
        public const string Folder = "folder";

        public string ItemId;
        public string StateId;
        public string Kind;
        public string ComponentId;
        public string WorkspaceId;
        public string Hash;

        /// <summary>The path it was loaded at, when it was moved in the sandbox since (null: not moved).</summary>
        public string MovedFrom;
    }

    /// <summary>One local change: an addition, a deletion or a content change.</summary>
    internal sealed class LocalChange
    {
        public string Path;
        public string Kind;
        public bool Added;
        public bool Deleted;
        public bool ContentChanged;

        /// <summary>The path the item was loaded at, for a move (or rename) in the sandbox; else null.</summary>
        public string MovedFrom;

        public LoadedItem Item;
        public ShareRecord Share;
    }
}
