using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// One incoming change set for a loaded workspace, with the versionables of it that the caller
    /// asked about. Plain holder with public fields, filled by the sync cache.
    /// </summary>
    public class IncomingFileSyncInformation
    {
        /// <summary>
        /// The versionables of the change set that were asked for, with their names, path hints and
        /// new path hints (after a move or rename).
        /// </summary>
        public List<String> versionableIds;
        public List<String> versionableNames;
        public List<String> pathHints;
        public List<String> newPathHints;

        /// <summary>
        /// The change set, in the flow target it comes from.
        /// </summary>
        public String sourceChangesetId;

        /// <summary>
        /// The loaded workspace that receives the change set, and its incoming flow target.
        /// </summary>
        public String sourceRepositoryURI;
        public String sourceWorkspaceId;
        public String targetRepositoryURI;
        public String targetWorkspaceId;

        public WorkspaceSyncDTO wkspSyncDTO = null;
        public ComponentSyncDTO compSyncDTO = null;
        public ChangeSetSyncDTO changeSetSyncDTO = null;

        public IncomingFileSyncInformation() { }
    }
}
