using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// The locks on the files of the current sandbox, as the filesystem daemon last reported them:
    /// who holds the lock on each locked file, in which stream. The sync cache refreshes it; views
    /// read the lock of a file by its full path.
    /// </summary>
    public class LockedResourcesCache
    {
        /// <summary>
        /// One lock: the file, its component and stream, and the contributor who holds it.
        /// IsUserLock is true when the current user holds it.
        /// </summary>
        public class LockedResourcesInfo
        {
            public String StreamId { get; set; }
            public String StreamName { get; set; }
            public String ComponentId { get; set; }
            public String ComponentName { get; set; }
            public String FileId { get; set; }
            public String FileName { get; set; }
            public String ContributorId { get; set; }
            public String ContributorName { get; set; }
            public bool IsUserLock { get; set; }
        }

        private static readonly LockedResourcesCache instance = new LockedResourcesCache();

        /// <summary>
        /// Keyed by normalized full path. Replaced as a whole by Update, never changed in place.
        /// </summary>
        private Dictionary<String, LockedResourcesInfo> locksByPath = new Dictionary<String, LockedResourcesInfo>(StringComparer.OrdinalIgnoreCase);

        private LockedResourcesCache() { }

        public static LockedResourcesCache Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Replaces the cached locks with those of the report. A null report empties the cache.
        /// </summary>
        public void Update(LockedResourcesDTO lockedResources, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SyncCache_operation_fetching_locked_resources1, 2);
            try
            {
                Dictionary<String, LockedResourcesInfo> newLocksByPath = new Dictionary<String, LockedResourcesInfo>(StringComparer.OrdinalIgnoreCase);
                if (lockedResources != null)
                {
                    Dictionary<String, String> ownerNames = new Dictionary<String, String>();
                    if (lockedResources.Owners != null)
                    {
                        foreach (ContributorNameDTO owner in lockedResources.Owners)
                        {
                            ownerNames[owner.ContributorItemId] = owner.Name;
                        }
                    }

                    // Locks keyed by stream and versionable; the user's own locks first, so that a
                    // team entry for the same file does not replace them.
                    Dictionary<String, LockedResourcesInfo> locks = new Dictionary<String, LockedResourcesInfo>();
                    AddLocks(locks, lockedResources.UserLocks, true, ownerNames);
                    AddLocks(locks, lockedResources.TeamLocks, false, ownerNames);
                    monitor.Worked(1);

                    if (lockedResources.LockedShareables != null)
                    {
                        foreach (LockedShareableDTO shareable in lockedResources.LockedShareables)
                        {
                            LockedResourcesInfo info;
                            if (shareable.LockedShareable == null || !locks.TryGetValue(GetKey(shareable.StreamItemId, shareable.VersionableItemId), out info))
                            {
                                continue;
                            }
                            String[] segments = shareable.LockedShareable.RelativePath == null ? null : shareable.LockedShareable.RelativePath.Segments;
                            if (shareable.LockedShareable.SandboxPath == null || segments == null || segments.Length == 0)
                            {
                                continue;
                            }
                            info.FileName = segments[segments.Length - 1];
                            String fullPath = Path.Combine(shareable.LockedShareable.SandboxPath, String.Join(Path.DirectorySeparatorChar.ToString(), segments));
                            newLocksByPath[Normalize(fullPath)] = info;
                        }
                    }
                }
                locksByPath = newLocksByPath;
                monitor.Worked(1);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The lock on the file at the full path, or null when it is not locked.
        /// </summary>
        public LockedResourcesInfo GetLockInfo(String resourceFullPath)
        {
            if (String.IsNullOrEmpty(resourceFullPath))
            {
                return null;
            }
            LockedResourcesInfo info;
            locksByPath.TryGetValue(Normalize(resourceFullPath), out info);
            return info;
        }

        /// <summary>
        /// The decoration of the file at the full path (the lock holder), or null when it is not
        /// locked.
        /// </summary>
        public String GetLockDecoration(String resourceFullPath)
        {
            return GetLockDecoration(GetLockInfo(resourceFullPath));
        }

        public String GetLockDecoration(LockedResourcesInfo lockInfo)
        {
            if (lockInfo == null)
            {
                return null;
            }
            return String.Format(FilesystemClientResources.LockedFileDecorator, lockInfo.ContributorName);
        }

        private static void AddLocks(Dictionary<String, LockedResourcesInfo> locks, StreamLockReportDTO[] reports, bool isUserLock, Dictionary<String, String> ownerNames)
        {
            if (reports == null)
            {
                return;
            }
            foreach (StreamLockReportDTO stream in reports)
            {
                if (stream.ComponentLockReports == null)
                {
                    continue;
                }
                foreach (ComponentLockReportDTO component in stream.ComponentLockReports)
                {
                    if (component.VersionableLocks == null)
                    {
                        continue;
                    }
                    foreach (VersionableLockDTO versionableLock in component.VersionableLocks)
                    {
                        String key = GetKey(stream.StreamItemId, versionableLock.VersionableItemId);
                        if (locks.ContainsKey(key))
                        {
                            continue;
                        }
                        String ownerName;
                        ownerNames.TryGetValue(versionableLock.ContributorItemId ?? String.Empty, out ownerName);
                        LockedResourcesInfo info = new LockedResourcesInfo();
                        info.StreamId = stream.StreamItemId;
                        info.StreamName = stream.StreamName;
                        info.ComponentId = component.ComponentItemId;
                        info.FileId = versionableLock.VersionableItemId;
                        info.ContributorId = versionableLock.ContributorItemId;
                        info.ContributorName = ownerName;
                        info.IsUserLock = isUserLock;
                        locks.Add(key, info);
                    }
                }
            }
        }

        private static String GetKey(String streamItemId, String versionableItemId)
        {
            return streamItemId + "/" + versionableItemId;
        }

        private static String Normalize(String path)
        {
            return ResilientPath.GetResilientPath(path).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        }
    }
}
