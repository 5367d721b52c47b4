using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.scm.data
{
    /// <summary>
    /// A file or folder the user selected in the explorer. What source control knows about it
    /// (its sandbox, share, repository item and sync state) is looked up once, on first use: the
    /// sandbox from the metadata folders on disk, the share and local change from the sandbox's
    /// daemon, the incoming/outgoing state from the sandbox information cache.
    /// </summary>
    public class FileItem
    {
        private static readonly string[] MetadataFolderPrefixes = { ".jazz" };

        private readonly object _lock = new object();
        private bool _looked;
        private bool _lookupFailed;
        private string _sandbox;
        private ResourcePropertiesDTO _properties;
        private ScmWinExplorerSyncInfo _syncInfo;

        public FileItem(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The full path of the file or folder.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// The name of the file or folder.
        /// </summary>
        public string Name
        {
            get { return ResilientPath.GetFileName(Path); }
        }

        public bool IsFolder
        {
            get { return !string.IsNullOrEmpty(Path) && Directory.Exists(Path); }
        }

        public bool IsFile
        {
            get { return !string.IsNullOrEmpty(Path) && File.Exists(Path); }
        }

        /// <summary>
        /// Whether the item is a metadata folder of a sandbox (.jazz5 and the like).
        /// </summary>
        public bool IsDotJazzFolder
        {
            get
            {
                string name = Name;
                if (string.IsNullOrEmpty(name) || !IsFolder)
                {
                    return false;
                }
                foreach (string prefix in MetadataFolderPrefixes)
                {
                    if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Whether the item is a symbolic link, as the daemon or the file system tells.
        /// </summary>
        public bool IsSymlink
        {
            get
            {
                Lookup();
                if (_properties != null && _properties.SymlinkProperties != null)
                {
                    return true;
                }
                try
                {
                    return (IsFile || IsFolder) && (File.GetAttributes(Path) & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The root folder of the sandbox that holds the item; null when no sandbox does.
        /// </summary>
        public string Sandbox
        {
            get
            {
                Lookup();
                return _sandbox;
            }
        }

        /// <summary>
        /// Whether the item's source-control state could not be read (the item is in a sandbox, but
        /// its daemon did not answer).
        /// </summary>
        public bool LookupFailed
        {
            get
            {
                Lookup();
                return _lookupFailed;
            }
        }

        /// <summary>
        /// The item's properties as the sandbox's daemon reports them; null outside a sandbox.
        /// </summary>
        public ResourcePropertiesDTO Properties
        {
            get
            {
                Lookup();
                return _properties;
            }
        }

        public ScmWinExplorerSyncInfo SyncInfo
        {
            get
            {
                Lookup();
                return _syncInfo;
            }
        }

        /// <summary>
        /// The component of the share holding the item; null when it is not shared.
        /// </summary>
        public string ComponentItemId
        {
            get
            {
                ResourcePropertiesDTO properties = Properties;
                return properties != null && properties.Share != null ? properties.Share.ComponentItemId : null;
            }
        }

        /// <summary>
        /// The repository of the share holding the item; null when it is not shared.
        /// </summary>
        public string RepositoryId
        {
            get
            {
                ResourcePropertiesDTO properties = Properties;
                return properties != null && properties.Share != null ? properties.Share.RepositoryId : null;
            }
        }

        /// <summary>
        /// The share that holds the item, as the daemon reports it, else the top-level folder (or
        /// file) of the sandbox that holds it, e.g. "C:\sb\proj" for "C:\sb\proj\src\a.cs"; null
        /// outside a sandbox.
        /// </summary>
        public string ShareRoot
        {
            get
            {
                string sandbox = Sandbox;
                if (sandbox == null || !ResilientPath.IsChildOf(Path, sandbox))
                {
                    return null;
                }
                ResourcePropertiesDTO properties = Properties;
                if (properties != null && properties.Share != null && properties.Share.Path != null
                    && properties.Share.Path.Segments != null && properties.Share.Path.Segments.Length > 0)
                {
                    return ResilientPath.Combine(sandbox, string.Join("\\", properties.Share.Path.Segments));
                }
                string relativePath = ResilientPath.GetRelativePath(Path, sandbox).TrimStart('\\', '/');
                int separator = relativePath.IndexOfAny(new char[] { '\\', '/' });
                return ResilientPath.Combine(sandbox, separator < 0 ? relativePath : relativePath.Substring(0, separator));
            }
        }

        /// <summary>
        /// Whether the item sits directly in the root of its sandbox.
        /// </summary>
        public bool IsTopLevel
        {
            get
            {
                string sandbox = Sandbox;
                return sandbox != null && ResilientPath.Equals(ResilientPath.GetDirectoryName(Path), sandbox);
            }
        }

        /// <summary>
        /// Whether the share holding the item is loaded under another name than its name in the
        /// repository.
        /// </summary>
        public bool IsLoadedWithAnotherName
        {
            get
            {
                ResourcePropertiesDTO properties = Properties;
                return properties != null && properties.Share != null && properties.Share.IsLoadedWithAnotherName;
            }
        }

        /// <summary>
        /// The paths of the items, in their order.
        /// </summary>
        public static IList<string> GetPaths(IList<FileItem> items)
        {
            List<string> paths = new List<string>();
            if (items == null)
            {
                return paths;
            }
            foreach (FileItem item in items)
            {
                if (item != null)
                {
                    paths.Add(item.Path);
                }
            }
            return paths;
        }

        public override string ToString()
        {
            return Path;
        }

        private void Lookup()
        {
            lock (_lock)
            {
                if (_looked)
                {
                    return;
                }
                _looked = true;
                _syncInfo = new ScmWinExplorerSyncInfo();
                if (string.IsNullOrEmpty(Path))
                {
                    return;
                }

                // Only a path below sandbox metadata is asked about, so a right click elsewhere
                // never starts a daemon.
                _sandbox = FilesystemClient.DefaultInstance.GetCopyFileAreaLocally(Path);
                if (_sandbox == null)
                {
                    return;
                }

                try
                {
                    _properties = FilesystemClient.DefaultInstance.GetResourceProperties(_sandbox, Path, new NullProgressMonitor());
                }
                catch (Exception e)
                {
                    _lookupFailed = true;
                    RTCTrace.Msg(TraceLevel.Warning, "FileItem: unable to get the properties of " + Path + ": " + e.Message);
                    return;
                }
                if (_properties == null)
                {
                    _lookupFailed = true;
                    return;
                }

                _syncInfo.Shared = _properties.Shared;
                _syncInfo.Ignored = _properties.Ignored;
                _syncInfo.Unresolved = _properties.Dirty;
                _syncInfo.New = _properties.Shared && !_properties.Remote;

                SandboxInformatonCache cache = SandboxInformatonCache.DefaultInstance;
                SandboxItemSyncInfo own = cache.GetSandboxItemSyncInfo(Path);
                SandboxItemSyncInfo state = Copy(own);
                if (IsFolder)
                {
                    // Changes below a folder count for the folder; the cache merges them into a
                    // copy, never into its own entry.
                    state = cache.GetSandboxItemSyncInfoBasedOnChildren(Path, state);
                    if (cache.StructurallyUnresolvedFoldersCache.ContainsKey(Path))
                    {
                        state.StructuralChanges = true;
                        _syncInfo.Unresolved = true;
                    }
                }
                _syncInfo.Incoming = state.Incoming;
                _syncInfo.Outgoing = state.Outgoing;
                _syncInfo.Conflict = state.Conflict;
                _syncInfo.LocalConflict = state.LocalConflict;
                _syncInfo.Locked = state.Locked;
                _syncInfo.StructuralChanges = state.StructuralChanges;
                _syncInfo.DeepStructuralChanges = state.DeepStructuralChanges;
                _syncInfo.Unresolved |= state.Unresolved;
                _syncInfo.New |= state.Added && _properties.Shared;
            }
        }

        private static SandboxItemSyncInfo Copy(SandboxItemSyncInfo info)
        {
            SandboxItemSyncInfo copy = new SandboxItemSyncInfo();
            if (info == null)
            {
                return copy;
            }
            copy.Shared = info.Shared;
            copy.Solution = info.Solution;
            copy.Ignored = info.Ignored;
            copy.Locked = info.Locked;
            copy.Outgoing = info.Outgoing;
            copy.Incoming = info.Incoming;
            copy.StructuralChanges = info.StructuralChanges;
            copy.DeepStructuralChanges = info.DeepStructuralChanges;
            copy.PotentialConflict = info.PotentialConflict;
            copy.Added = info.Added;
            copy.Deleted = info.Deleted;
            copy.Moved = info.Moved;
            copy.Unresolved = info.Unresolved;
            copy.LocalConflict = info.LocalConflict;
            copy.Conflict = info.Conflict;
            return copy;
        }
    }
}
