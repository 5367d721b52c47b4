/*
 * Wraps one PortChangeWrapper under a cfa passed in directly; the constructor assigns only the
 * wrapper and the cfa.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System;
    using com.ibm.team.filesystem.common.wrappers;
    public class PortVersionableChangeArtifact : PendingChangesArtifact
    {
        public readonly PortVersionableChangeArtifact portArtifact;
        public readonly PortChangeWrapper portChangeWrapper;
        public PortVersionableChangeArtifact(String cfa, PortChangeWrapper wrapper) : base(cfa)
        {
            this.portChangeWrapper = wrapper;
        }
    }
}
