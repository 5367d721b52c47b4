using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// One outgoing change set of a loaded workspace, with the versionables of it that the caller
    /// asked about. Plain holder with public fields, filled by the sync cache.
    /// </summary>
    public class OutgoingFileSyncInformation
    {
        /// <summary>
        /// The versionables of the change set that were asked for, with their names and path
        /// hints at the same index.
        /// </summary>
        public List<String> versionableIds;
        public List<String> versionableNames;
        public List<String> pathHints;

        public String changesetId;
        public String changeSetComment;
        public bool isActive;
        public WorkItemInfo[] workItemInfos;

        /// <summary>
        /// The workspace the change set is in, and the flow target it goes out to.
        /// </summary>
        public String sourceRepositoryURI;
        public String sourceWorkspaceId;
        public String targetRepositoryURI;
        public String targetWorkspaceId;

        public WorkspaceSyncDTO wkspSyncDTO = null;
        public ComponentSyncDTO compSyncDTO = null;
        public ChangeSetSyncDTO changeSetSyncDTO = null;

        public OutgoingFileSyncInformation() { }
    }
}
