using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.explorer.scm.data
{
    /// <summary>
    /// The facts about one explorer selection that the context menu contributions ask for when they
    /// decide which entries to show. Every contribution of one menu gets the same memoizer, so each
    /// fact is worked out once for the selection and then given from memory.
    /// </summary>
    public class Memoizer
    {
        private readonly List<FileItem> _items;
        private readonly Dictionary<string, bool> _facts = new Dictionary<string, bool>();
        private readonly Dictionary<string, FileItem> _parents = new Dictionary<string, FileItem>(StringComparer.OrdinalIgnoreCase);

        public Memoizer(IList<FileItem> items)
        {
            _items = new List<FileItem>();
            if (items != null)
            {
                foreach (FileItem item in items)
                {
                    if (item != null)
                    {
                        _items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// The selected items.
        /// </summary>
        public IList<FileItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// True when no team entry applies at all: nothing is selected, no sandbox is current, an
        /// item is outside the current sandbox, or the sandbox's daemon could not tell the state of
        /// an item.
        /// </summary>
        public bool PreRequisiteChecksFailed()
        {
            return Fact("PreRequisiteChecksFailed", () =>
            {
                if (_items.Count == 0)
                {
                    return true;
                }
                string sandbox = ScmWinExplorerUtils.GetCurrentSandbox();
                if (string.IsNullOrEmpty(sandbox))
                {
                    return true;
                }
                foreach (FileItem item in _items)
                {
                    if (item.Sandbox == null || !ResilientPath.Equals(item.Sandbox, sandbox) || item.LookupFailed)
                    {
                        return true;
                    }
                }
                return false;
            });
        }

        public bool AllAreShared()
        {
            return All("AllAreShared", item => item.SyncInfo.Shared);
        }

        public bool AllAreUnShared()
        {
            return All("AllAreUnShared", item => !item.SyncInfo.Shared);
        }

        public bool AllAreFolders()
        {
            return All("AllAreFolders", item => item.IsFolder);
        }

        public bool AllAreFiles()
        {
            return All("AllAreFiles", item => item.IsFile);
        }

        /// <summary>
        /// Whether all items are in the same folder.
        /// </summary>
        public bool AllAreSiblings()
        {
            return Fact("AllAreSiblings", () =>
            {
                if (_items.Count == 0)
                {
                    return false;
                }
                string parent = ResilientPath.GetDirectoryName(_items[0].Path);
                foreach (FileItem item in _items)
                {
                    if (!ResilientPath.Equals(ResilientPath.GetDirectoryName(item.Path), parent))
                    {
                        return false;
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Whether every item sits directly in the root of its sandbox.
        /// </summary>
        public bool AllAreTopLevelFilesOrFolders()
        {
            return All("AllAreTopLevelFilesOrFolders", item => item.IsTopLevel && (item.IsFile || item.IsFolder));
        }

        public bool AllAreTopLevelFolders()
        {
            return All("AllAreTopLevelFolders", item => item.IsTopLevel && item.IsFolder);
        }

        /// <summary>
        /// Whether every item is a top-level folder whose share is loaded under its own name.
        /// </summary>
        public bool AllAreTopLevelFoldersAndNotLoadedAs()
        {
            return All("AllAreTopLevelFoldersAndNotLoadedAs", item => item.IsTopLevel && item.IsFolder && !item.IsLoadedWithAnotherName);
        }

        public bool HasTopLevelItem()
        {
            return Any("HasTopLevelItem", item => item.IsTopLevel);
        }

        /// <summary>
        /// Whether a sandbox metadata folder is selected.
        /// </summary>
        public bool HasDotJazzFolders()
        {
            return Any("HasDotJazzFolders", item => item.IsDotJazzFolder);
        }

        /// <summary>
        /// Whether all items are in one share (one top-level folder of the sandbox).
        /// </summary>
        public bool AllHaveSameShareRoot()
        {
            return Fact("AllHaveSameShareRoot", () =>
            {
                if (_items.Count == 0)
                {
                    return false;
                }
                string root = _items[0].ShareRoot;
                if (root == null)
                {
                    return false;
                }
                foreach (FileItem item in _items)
                {
                    if (!ResilientPath.Equals(item.ShareRoot, root))
                    {
                        return false;
                    }
                }
                return true;
            });
        }

        public bool AllAreOutgoing()
        {
            return All("AllAreOutgoing", item => item.SyncInfo.Outgoing);
        }

        public bool NoneAreOutgoing()
        {
            return !Any("AnyIsOutgoing", item => item.SyncInfo.Outgoing);
        }

        /// <summary>
        /// Whether every item has a local change that is not checked in.
        /// </summary>
        public bool AllAreDirty()
        {
            return All("AllAreDirty", item => item.SyncInfo.Unresolved);
        }

        public bool NoneAreDirty()
        {
            return !Any("AnyIsDirty", item => item.SyncInfo.Unresolved);
        }

        /// <summary>
        /// Whether every item is in a share but not yet in the repository.
        /// </summary>
        public bool AllAreNew()
        {
            return All("AllAreNew", item => item.SyncInfo.New);
        }

        /// <summary>
        /// Whether the folder of every item is new itself.
        /// </summary>
        public bool AllHaveNewAncestor()
        {
            return All("AllHaveNewAncestor", HasNewAncestor);
        }

        public bool NoneHaveNewAncestor()
        {
            return !Any("AnyHasNewAncestor", HasNewAncestor);
        }

        /// <summary>
        /// Whether every item is a folder with children added, deleted or moved and not checked in.
        /// </summary>
        public bool AllAreStructurallyUnresolved()
        {
            return All("AllAreStructurallyUnresolved", IsStructurallyUnresolved);
        }

        public bool NoneAreStructurallyUnresolved()
        {
            return !Any("AnyIsStructurallyUnresolved", IsStructurallyUnresolved);
        }

        public bool NoneAreSymlinks()
        {
            return !Any("AnyIsSymlink", item => item.IsSymlink);
        }

        public bool AllResourcesIgnored()
        {
            return All("AllResourcesIgnored", item => item.SyncInfo.Ignored);
        }

        /// <summary>
        /// Whether the repository of every item's share is logged in.
        /// </summary>
        public bool AllAreConnected()
        {
            return All("AllAreConnected", item =>
            {
                string repositoryId = item.RepositoryId;
                if (string.IsNullOrEmpty(repositoryId))
                {
                    return false;
                }
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositoryById(repositoryId);
                return repository != null && repository.State == TeamRepositoryState.LOGGED_IN;
            });
        }

        /// <summary>
        /// Whether a workspace loaded in the current sandbox has a flow target to deliver to.
        /// </summary>
        public bool SandboxHasDeliverTargets()
        {
            return Fact("SandboxHasDeliverTargets", () =>
            {
                string sandbox = ScmWinExplorerUtils.GetCurrentSandbox();
                return !string.IsNullOrEmpty(sandbox) && SyncCache.Instance.AnyWorkspaceHasCurrentFlowTarget(sandbox);
            });
        }

        private bool HasNewAncestor(FileItem item)
        {
            string parentPath = ResilientPath.GetDirectoryName(item.Path);
            if (string.IsNullOrEmpty(parentPath) || item.Sandbox == null || ResilientPath.Equals(parentPath, item.Sandbox))
            {
                return false;
            }
            FileItem parent;
            if (!_parents.TryGetValue(parentPath, out parent))
            {
                parent = new FileItem(parentPath);
                _parents[parentPath] = parent;
            }
            return parent.SyncInfo.New;
        }

        private static bool IsStructurallyUnresolved(FileItem item)
        {
            return item.IsFolder && item.SyncInfo.StructuralChanges && item.SyncInfo.Unresolved;
        }

        private bool All(string name, Func<FileItem, bool> test)
        {
            return Fact(name, () =>
            {
                if (_items.Count == 0)
                {
                    return false;
                }
                foreach (FileItem item in _items)
                {
                    if (!test(item))
                    {
                        return false;
                    }
                }
                return true;
            });
        }

        private bool Any(string name, Func<FileItem, bool> test)
        {
            return Fact(name, () =>
            {
                foreach (FileItem item in _items)
                {
                    if (test(item))
                    {
                        return true;
                    }
                }
                return false;
            });
        }

        private bool Fact(string name, Func<bool> compute)
        {
            lock (_facts)
            {
                bool value;
                if (!_facts.TryGetValue(name, out value))
                {
                    value = compute();
                    _facts[name] = value;
                }
                return value;
            }
        }
    }
}
