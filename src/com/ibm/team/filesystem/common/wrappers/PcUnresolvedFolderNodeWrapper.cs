/*
 * Represents an unresolved folder from sync data, together with its component and a non-empty CFA
 * string, for the local-change view. Repository, workspace and component ids are all read through
 * the component. The relative path is the folder DTO's Path.
 */
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.common.wrappers
{
    public class PcUnresolvedFolderNodeWrapper : ResourceWrapper
    {
        private readonly ComponentWrapper componentWrapper;
        private readonly UnresolvedFolderSyncDTO folderDTO;
        private readonly string cfa;

        public PcUnresolvedFolderNodeWrapper(ComponentWrapper componentWrapper, UnresolvedFolderSyncDTO folderDTO, string cfa)
        {
            // All three arguments are required, and cfa must also be non-empty.
            Wrapper.AssertNotNull("componentWrapper", componentWrapper);
            Wrapper.AssertNotNull("folderDTO", folderDTO);
            Wrapper.AssertNotNullOrEmpty("CFA", cfa);
            this.componentWrapper = componentWrapper;
            this.folderDTO = folderDTO;
            this.cfa = cfa;
            // The node is tagged for the local-change view context, unlike the query-result hint
            // used for sandbox items.
            ViewHint = WrapperViewContext.LOCALCHANGE;
        }

        public string CFA { get { return cfa; } }

        public override string RepositoryURL { get { return componentWrapper.RepositoryURL; } }

        public override string WorkspaceId { get { return componentWrapper.WorkspaceId; } }

        public string ComponentId { get { return componentWrapper.ComponentId; } }

        public override ComponentWrapper ComponentWrapper { get { return componentWrapper; } }

        public override string RelativePath
        {
            get
            {
                return (folderDTO == null) ? null : folderDTO.Path;
            }
        }

        public UnresolvedFolderSyncDTO FolderDTO { get { return folderDTO; } }
    }
}
