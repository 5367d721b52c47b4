/*
 * Holds one workspace from the sync data under its cfa; the operations read the repository URL and
 * workspace item id from contextWorkspace.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.common;
    public class WorkspaceArtifact : PendingChangesArtifact
    {
        public readonly WorkspaceSyncDTO contextWorkspace;
        public WorkspaceArtifact(String cfa, WorkspaceSyncDTO contextWorkspace) : base(cfa)
        {
            this.contextWorkspace = contextWorkspace;
        }
    }
}
