/*
 * Pairs a component with a non-empty CFA string as a plain Wrapper rather than a ResourceWrapper,
 * so it carries no path. It exposes repository, workspace and component ids read through the
 * component, and it is tagged for the local-change view.
 */
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    public class PcUnresolvedNodeWrapper : Wrapper
    {
        private readonly ComponentWrapper componentWrapper;
        private readonly string cfa;

        public PcUnresolvedNodeWrapper(ComponentWrapper componentWrapper, string cfa)
        {
            Wrapper.AssertNotNull("componentWrapper", componentWrapper);
            Wrapper.AssertNotNullOrEmpty("CFA", cfa);
            this.componentWrapper = componentWrapper;
            this.cfa = cfa;
            ViewHint = WrapperViewContext.LOCALCHANGE;
        }

        public string CFA { get { return cfa; } }

        public override string RepositoryURL { get { return componentWrapper.RepositoryURL; } }

        /// <summary>
        /// This is a plain property rather than an override, and it reads the component's
        /// WorkspaceId.
        /// </summary>
        public string WorkspaceItemID { get { return componentWrapper.WorkspaceId; } }

        public string ComponentId { get { return componentWrapper.ComponentId; } }

        public ComponentWrapper ComponentWrapper { get { return componentWrapper; } }
    }
}
