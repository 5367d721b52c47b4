/*
 * Groups a list of changes under the change set they belong to. Its cfa is read through
 * changeSetArtifact, then componentArtifact, then workspaceArtifact, in that order; the list is
 * stored as given.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System.Collections.Generic;
    using com.ibm.team.filesystem.rest.client.changeset;
    using com.ibm.team.filesystem.rest.client.sync;
    public class ChangeFolderArtifact : PendingChangesArtifact
    {
        public readonly ChangeSetArtifact changeSetArtifact;
        public readonly List<ChangeSyncDTO> changes;
        public ChangeFolderArtifact(ChangeSetArtifact changeSetArtifact, List<ChangeSyncDTO> changes) : base(changeSetArtifact.componentArtifact.workspaceArtifact.cfa)
        {
            this.changeSetArtifact = changeSetArtifact;
            this.changes = changes;
        }
    }
}
