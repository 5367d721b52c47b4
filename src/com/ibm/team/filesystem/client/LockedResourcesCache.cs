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

        /// <summary>
        /// Identifies a lock: the file, its component and the stream it is locked in.
        /// </summary>
        public class LockedResourcesKey
        {
            public LockedResourcesKey(String fileId, String componentId, String streamId)
            {
                FileId = fileId;
                ComponentId = componentId;
                StreamId = streamId;
            }

            public String FileId { get; private set; }
            public String ComponentId { get; private set; }
            public String StreamId { get; private set; }

            public override bool Equals(object obj)
            {
                LockedResourcesKey other = obj as LockedResourcesKey;
                return other != null && String.Equals(FileId, other.FileId)
                    && String.Equals(ComponentId, other.ComponentId) && String.Equals(StreamId, other.StreamId);
            }

            public override int GetHashCode()
            {
                return (FileId ?? String.Empty).GetHashCode() ^ (ComponentId ?? String.Empty).GetHashCode() ^ (StreamId ?? String.Empty).GetHashCode();
            }
        }

        /// <summary>
        /// How many files of a component are locked by the current user and by others.
        /// </summary>
        public class ComponentLockInfo
        {
            public int UserLocksCount { get; set; }
            public int TeamLocksCount { get; set; }
        }

        private static readonly LockedResourcesCache instance = new LockedResourcesCache();

        /// <summary>
        /// Keyed by normalized full path. Replaced as a whole by Update, never changed in place.
        /// </summary>
        private Dictionary<String, LockedResourcesInfo> locksByPath = new Dictionary<String, LockedResourcesInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Every reported lock by file, component and stream. Replaced as a whole by Update.
        /// </summary>
        private Dictionary<LockedResourcesKey, LockedResourcesInfo> locksByKey = new Dictionary<LockedResourcesKey, LockedResourcesInfo>();

        /// <summary>
        /// The locks of the team report, keyed by file id, component id and stream id joined with
        /// no separator. Replaced as a whole by Update.
        /// </summary>
        private Dictionary<String, LockedResourcesInfo> teamLocksByKey = new Dictionary<String, LockedResourcesInfo>();

        private Dictionary<String, ComponentLockInfo> locksByComponent = new Dictionary<String, ComponentLockInfo>();

        private Dictionary<String, String> contributorNames = new Dictionary<String, String>();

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
                Dictionary<LockedResourcesKey, LockedResourcesInfo> newLocksByKey = new Dictionary<LockedResourcesKey, LockedResourcesInfo>();
                Dictionary<String, LockedResourcesInfo> newTeamLocksByKey = new Dictionary<String, LockedResourcesInfo>();
                Dictionary<String, ComponentLockInfo> newLocksByComponent = new Dictionary<String, ComponentLockInfo>();
                Dictionary<String, String> ownerNames = new Dictionary<String, String>();
                if (lockedResources != null)
                {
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
                    foreach (LockedResourcesInfo info in locks.Values)
                    {
                        newLocksByKey[new LockedResourcesKey(info.FileId, info.ComponentId, info.StreamId)] = info;
                        ComponentLockInfo componentInfo;
                        if (!newLocksByComponent.TryGetValue(info.ComponentId ?? String.Empty, out componentInfo))
                        {
                            componentInfo = new ComponentLockInfo();
                            newLocksByComponent[info.ComponentId ?? String.Empty] = componentInfo;
                        }
                        if (info.IsUserLock)
                        {
                            componentInfo.UserLocksCount++;
                        }
                        else
                        {
                            componentInfo.TeamLocksCount++;
                        }
                    }
                    // The team report on its own, the user's locks in the team's streams included.
                    Dictionary<String, LockedResourcesInfo> teamLocks = new Dictionary<String, LockedResourcesInfo>();
                    AddLocks(teamLocks, lockedResources.TeamLocks, false, ownerNames);
                    foreach (LockedResourcesInfo info in teamLocks.Values)
                    {
                        newTeamLocksByKey[info.FileId + info.ComponentId + info.StreamId] = info;
                    }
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
                // The file names come from the shareables, which name only the entries of the
                // combined report: the team entries take theirs from there.
                foreach (LockedResourcesInfo info in newTeamLocksByKey.Values)
                {
                    LockedResourcesInfo reported;
                    if (info.FileName == null && newLocksByKey.TryGetValue(new LockedResourcesKey(info.FileId, info.ComponentId, info.StreamId), out reported))
                    {
                        info.FileName = reported.FileName;
                    }
                }
                locksByPath = newLocksByPath;
                locksByKey = newLocksByKey;
                teamLocksByKey = newTeamLocksByKey;
                locksByComponent = newLocksByComponent;
                contributorNames = ownerNames;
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
        /// The keys of every reported lock.
        /// </summary>
        public ICollection<LockedResourcesKey> AllLockedResourcesKeys
        {
            get { return locksByKey.Keys; }
        }

        /// <summary>
        /// The lock of the key, or null when it is no longer reported.
        /// </summary>
        public LockedResourcesInfo GetLockInfo(LockedResourcesKey key)
        {
            if (key == null)
            {
                return null;
            }
            LockedResourcesInfo info;
            locksByKey.TryGetValue(key, out info);
            return info;
        }

        /// <summary>
        /// The lock on the file in the component and stream, or null when it is not locked.
        /// </summary>
        public LockedResourcesInfo GetLockInfo(String fileId, String componentId, String streamId)
        {
            return GetLockInfo(new LockedResourcesKey(fileId, componentId, streamId));
        }

        /// <summary>
        /// The lock of the team report under the file id, component id and stream id joined with
        /// no separator, or null.
        /// </summary>
        public LockedResourcesInfo GetTeamLockInfo(String lockKey)
        {
            if (lockKey == null)
            {
                return null;
            }
            LockedResourcesInfo info;
            teamLocksByKey.TryGetValue(lockKey, out info);
            return info;
        }

        /// <summary>
        /// How many files of the component are locked; both counts are zero when none is.
        /// </summary>
        public ComponentLockInfo GetLockInfoForComponent(String componentId)
        {
            ComponentLockInfo info;
            if (componentId != null && locksByComponent.TryGetValue(componentId, out info))
            {
                return info;
            }
            return new ComponentLockInfo();
        }

        /// <summary>
        /// The name of a lock owner of the last report; the id itself when the report did not
        /// name it.
        /// </summary>
        public String GetContributorName(String contributorId)
        {
            bool valueFromCache = false;
            return GetContributorName(contributorId, ref valueFromCache);
        }

        /// <summary>
        /// As GetContributorName; valueFromCache tells whether the report named the owner.
        /// </summary>
        public String GetContributorName(String contributorId, ref bool valueFromCache)
        {
            String name;
            valueFromCache = contributorId != null && contributorNames.TryGetValue(contributorId, out name) && name != null;
            if (valueFromCache)
            {
                return contributorNames[contributorId];
            }
            return contributorId;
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
