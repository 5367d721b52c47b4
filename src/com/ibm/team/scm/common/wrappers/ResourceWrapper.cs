/*
 * Base for wrappers of resources inside a component; each subclass must report its workspace ID,
 * component wrapper and relative path.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.common.wrappers {

    public abstract class ResourceWrapper : Wrapper {
        public abstract string WorkspaceId { get; }

        public abstract ComponentWrapper ComponentWrapper { get; }

        public abstract string RelativePath { get; }

        protected ResourceWrapper() {}
    }
}
