using System;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// One workspace loaded in a sandbox with its incoming and outgoing flow targets.
    /// </summary>
    public class WorkspaceSyncInformation
    {
        public String sourceRepositoryURI;
        public String workspaceItemId;
        public String targetIncomingRepositoryURI;
        public String targetIncomingWorkspaceId;
        public String targetOutgoingRepositoryURI;
        public String targetOutgoingWorkspaceId;

        public WorkspaceSyncDTO wkspSyncDTO = null;

        public WorkspaceSyncInformation() { }
    }
}
