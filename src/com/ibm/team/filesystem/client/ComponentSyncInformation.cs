using System;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// One component loaded in a sandbox, with the workspace it is loaded from and that
    /// workspace's incoming and outgoing flow targets.
    /// </summary>
    public class ComponentSyncInformation
    {
        public String componentItemId;
        public String sourceRepositoryURI;
        public String sourceWorkspaceId;
        public String targetIncomingRepositoryURI;
        public String targetIncomingWorkspaceId;
        public String targetOutgoingRepositoryURI;
        public String targetOutgoingWorkspaceId;

        public WorkspaceSyncDTO wkspSyncDTO = null;
        public ComponentSyncDTO compSyncDTO = null;

        public ComponentSyncInformation() { }
    }
}
