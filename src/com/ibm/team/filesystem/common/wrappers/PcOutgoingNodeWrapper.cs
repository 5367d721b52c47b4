using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// The Outgoing node of a component in Pending Changes: it carries the component context and
    /// the sandbox (CFA) the changes are in, for the actions on all outgoing change sets of the
    /// component.
    /// </summary>
    public class PcOutgoingNodeWrapper : Wrapper
    {
        private readonly ComponentWrapper componentWrapper;
        private readonly string cfa;

        /// <summary>
        /// Both arguments are asserted; CFA must also be non-empty.
        /// </summary>
        public PcOutgoingNodeWrapper(ComponentWrapper componentWrapper, string cfa)
        {
            Wrapper.AssertNotNull("componentWrapper", componentWrapper);
            Wrapper.AssertNotNullOrEmpty("CFA", cfa);
            this.componentWrapper = componentWrapper;
            this.cfa = cfa;
            ViewHint = WrapperViewContext.PENDING_CHANGES;
        }

        public string CFA { get { return cfa; } }

        public override string RepositoryURL { get { return componentWrapper.RepositoryURL; } }

        public string WorkspaceItemID { get { return componentWrapper.WorkspaceId; } }

        public string ComponentId { get { return componentWrapper.ComponentId; } }

        public ComponentWrapper ComponentWrapper { get { return componentWrapper; } }
    }
}
