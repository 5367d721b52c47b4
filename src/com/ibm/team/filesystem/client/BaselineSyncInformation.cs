/*
 * Groups a component and baseline identifier with source and target repository and workspace
 * identifiers, plus three sync DTO references.
 */
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client
{
    public class BaselineSyncInformation
    {
        public string componentItemId;
        public string baselineItemId;
        public string sourceRepositoryURI;
        public string sourceWorkspaceId;
        public string targetRepositoryURI;
        public string targetWorkspaceId;
        /// <summary>
        /// The three DTO fields start null until assigned, so readers must check them before use.
        /// </summary>
        public WorkspaceSyncDTO wkspSyncDTO = null;
        public ComponentSyncDTO compSyncDTO = null;
        public BaselineSyncDTO baselineSyncDTO = null;
        public BaselineSyncInformation() { }
    }
}
