using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Questions about sandboxes and the shares loaded in them: which sandbox a path is in, which
    /// share (top-level folder of a component) owns it, whether a folder or file sits at the top of
    /// a sandbox, and setting the current sandbox aside. A sandbox is a folder holding the
    /// metadata folder of the filesystem daemon (.jazz5, or .jazz3/.jazz4 of older sandboxes).
    /// </summary>
    public static class SandboxUtil
    {
        private static readonly string[] METADATA_FOLDERS = { ".jazz5", ".jazz4", ".jazz3" };

        /// <summary>
        /// The full paths of the shares loaded in the sandbox, as the daemon reports them; empty
        /// when none is.
        /// </summary>
        public static IList<string> GetTopLevelFoldersInTheSandbox(string sandbox)
        {
            List<string> folders = new List<string>();
            string[] shares = FilesystemClient.DefaultInstance.GetTopLevelFolders(sandbox, new NullProgressMonitor());
            if (shares != null)
            {
                foreach (string share in shares)
                {
                    folders.Add(ResilientPath.Combine(sandbox, share));
                }
            }
            return folders;
        }

        /// <summary>
        /// The share root of a path in whatever sandbox holds it, or null when no sandbox does.
        /// </summary>
        public static string GetShareRoot(string path)
        {
            string sandbox = FilesystemClient.DefaultInstance.GetCopyFileArea(path);
            if (sandbox == null)
            {
                return null;
            }
            return GetShareRoot(sandbox, path);
        }

        /// <summary>
        /// The share root of a path in the sandbox: the top-level folder of the sandbox the path
        /// is in (the path itself for a top-level folder), e.g. "C:\sb\proj" for
        /// "C:\sb\proj\src\a.cs" in "C:\sb". Null when the path is not below the sandbox.
        /// </summary>
        public static string GetShareRoot(string sandbox, string path)
        {
            if (sandbox == null || !ResilientPath.IsChildOf(path, sandbox))
            {
                return null;
            }
            string relativePath = ResilientPath.GetRelativePath(path, sandbox).TrimStart('\\', '/');
            int separator = relativePath.IndexOfAny(new char[] { '\\', '/' });
            string topLevelName = separator < 0 ? relativePath : relativePath.Substring(0, separator);
            return ResilientPath.Combine(sandbox, topLevelName);
        }

        /// <summary>
        /// The share root of a path as the daemon knows the shares of the sandbox; the top-level
        /// folder holding the path when the daemon names no share holding it.
        /// </summary>
        public static string GetShareRoot(string sandbox, string path, IProgressMonitor monitor)
        {
            string shareRoot = GetShareRoot2(sandbox, path, monitor);
            return shareRoot ?? GetShareRoot(sandbox, path);
        }

        /// <summary>
        /// The full path of the share that holds the path, as the daemon reports the shares of the
        /// sandbox (the innermost one when shares are nested), or null when none holds it.
        /// </summary>
        public static string GetShareRoot2(string sandbox, string fullPath, IProgressMonitor monitor)
        {
            string[] shares = FilesystemClient.DefaultInstance.GetTopLevelFolders(sandbox, monitor);
            string owner = null;
            if (shares != null)
            {
                foreach (string share in shares)
                {
                    string sharePath = ResilientPath.Combine(sandbox, share);
                    if (ResilientPath.IsSameOrChildOf(fullPath, sharePath) && (owner == null || ResilientPath.IsChildOf(sharePath, owner)))
                    {
                        owner = sharePath;
                    }
                }
            }
            return owner;
        }

        /// <summary>
        /// Whether the folder sits directly in the root of its sandbox.
        /// </summary>
        public static bool IsTopLevelFolder(string path)
        {
            return IsAnExistingSandbox(ResilientPath.GetDirectoryName(path));
        }

        public static bool IsTopLevelFolder(FileSystemInfo info)
        {
            return info != null && IsTopLevelFolder(info.FullName);
        }

        /// <summary>
        /// Whether the folder is the root of a share of its sandbox, as the daemon reports them.
        /// loadedAsAnotherName tells whether the share is loaded under a name other than the
        /// folder's name in the repository.
        /// </summary>
        public static bool IsTopLevelFolder(string path, out bool loadedAsAnotherName)
        {
            loadedAsAnotherName = false;
            string sandbox = FilesystemClient.DefaultInstance.GetCopyFileArea(path);
            if (sandbox == null)
            {
                return false;
            }
            return FilesystemClient.DefaultInstance.IsTopLevelFolder(sandbox, path, out loadedAsAnotherName, new NullProgressMonitor());
        }

        public static bool IsTopLevelFolder(FileSystemInfo info, out bool loadedAsAnotherName)
        {
            loadedAsAnotherName = false;
            return info != null && IsTopLevelFolder(info.FullName, out loadedAsAnotherName);
        }

        /// <summary>
        /// Whether the file sits directly in the root of its sandbox (outside every share).
        /// </summary>
        public static bool IsTopLevelFile(string path)
        {
            return File.Exists(path) && IsAnExistingSandbox(ResilientPath.GetDirectoryName(path));
        }

        /// <summary>
        /// Whether the path is the current sandbox.
        /// </summary>
        public static bool IsCurrentSandbox(string path)
        {
            SandboxWorkingCopy current = SyncCache.Instance.CurrentSandbox;
            return current != null && path != null && ResilientPath.Equals(current.DisplayName, path);
        }

        public static bool IsCurrentSandbox(SandboxItemWrapper wrapper)
        {
            return wrapper != null && wrapper.Handle != null && IsCurrentSandbox(wrapper.Handle.FullName);
        }

        /// <summary>
        /// Copies what the resource properties tell about the item's share into the wrapper: whether
        /// it is shared or ignored, its versionable, and the component, workspace and repository of
        /// its share.
        /// </summary>
        public static void FillInShareDetails(SandboxItemWrapper wrapper, ResourcePropertiesDTO properties)
        {
            wrapper.IsShared = properties.Shared;
            wrapper.IsIgnored = properties.Ignored;
            wrapper.FileId = properties.ItemId;
            wrapper.StateId = properties.StateId;
            ShareDTO share = properties.Share;
            if (share != null)
            {
                wrapper.ComponentItemId = share.ComponentItemId;
                wrapper.ComponentName = share.ComponentName;
                wrapper.ContextItemId = share.ContextItemId;
                wrapper.ContextName = share.ContextName;
                wrapper.IsWorkspaceContext = share.IsWorkspaceContext;
                if (share.RepositoryId != null)
                {
                    wrapper.Repository = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(share.RepositoryId);
                }
                if (share.SandboxPath != null && share.Path != null)
                {
                    wrapper.ShareRoot = ResilientPath.Combine(share.SandboxPath, PathUtil.GetResourcePath(share.Path));
                }
            }
        }

        /// <summary>
        /// Whether the file is locked, by the user or by someone else, as the daemon last reported
        /// the locks.
        /// </summary>
        public static bool IsLocked(string fullPath)
        {
            return LockedResourcesCache.Instance.GetLockInfo(fullPath) != null;
        }

        /// <summary>
        /// Checks a location typed for a new sandbox: it must be an absolute, valid path on an
        /// existing drive, and not inside a sandbox (on disk or one of knownSandboxes, which may be
        /// null).
        /// </summary>
        public static Status ValidateAreaLocation(string location, IList<string> knownSandboxes)
        {
            if (string.IsNullOrEmpty(location) || location.Trim().Length == 0)
            {
                return new Status(Severity.ERROR, FilesystemUILibraryResources.Error_enter_sandbox_location);
            }
            bool? rooted = ResilientPath.IsPathRooted(location);
            if (rooted == null || !ResilientPath.ValidateDirectoryPath(location))
            {
                return new Status(Severity.ERROR, FilesystemUILibraryResources.Error_invalid_path_in_sandbox_location);
            }
            if (rooted == false)
            {
                return new Status(Severity.ERROR, FilesystemUILibraryResources.Error_not_absolute_path_in_sandbox_location);
            }
            string root = Path.GetPathRoot(location);
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                return new Status(Severity.ERROR, FilesystemUILibraryResources.Error_invalid_drive_in_sandbox_location);
            }
            bool nested = FindExistingSandboxInParentHieracrchy(location) != null;
            if (!nested && knownSandboxes != null)
            {
                foreach (string sandbox in knownSandboxes)
                {
                    nested |= ResilientPath.IsChildOf(location, sandbox);
                }
            }
            if (nested)
            {
                return new Status(Severity.ERROR, FilesystemUILibraryResources.NestedSandboxError);
            }
            return Status.OK;
        }

        /// <summary>
        /// Sets the current sandbox aside: the sync cache lets go of its copy file area.
        /// </summary>
        public static void UnsetSandbox(IProgressMonitor monitor, string title)
        {
            CloseFileAreas(monitor, title);
        }

        /// <summary>
        /// Lets go of the current copy file area, so another sandbox can be used.
        /// </summary>
        public static void CloseFileAreas(IProgressMonitor monitor, string title)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, title, 1);
            try
            {
                SyncCache.Instance.UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 1));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The sandbox that holds the path, found by looking for sandbox metadata in the folders
        /// above it (the path itself is not looked at), or null when none does.
        /// </summary>
        public static string FindExistingSandboxInParentHieracrchy(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            for (string parent = ResilientPath.GetDirectoryName(path); !string.IsNullOrEmpty(parent); parent = ResilientPath.GetDirectoryName(parent))
            {
                if (IsAnExistingSandbox(parent))
                {
                    return parent;
                }
            }
            return null;
        }

        /// <summary>
        /// Whether the folder is the root of a sandbox: it holds the sandbox metadata folder.
        /// </summary>
        public static bool IsAnExistingSandbox(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return false;
            }
            foreach (string metadata in METADATA_FOLDERS)
            {
                if (Directory.Exists(Path.Combine(path, metadata)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
