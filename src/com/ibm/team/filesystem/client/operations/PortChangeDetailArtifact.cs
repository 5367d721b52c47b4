/*
 * Wraps one ChangeDetailWrapper under a cfa passed in directly; the constructor assigns only the
 * wrapper and the cfa.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System;
    using com.ibm.team.filesystem.common.wrappers;
    public class PortChangeDetailArtifact : PendingChangesArtifact
    {
        public readonly PortChangeDetailArtifact changeDetailArtifact;
        public readonly ChangeDetailWrapper changeDetailWrapper;
        public PortChangeDetailArtifact(String cfa, ChangeDetailWrapper wrapper) : base(cfa)
        {
            this.changeDetailWrapper = wrapper;
        }
    }
}
