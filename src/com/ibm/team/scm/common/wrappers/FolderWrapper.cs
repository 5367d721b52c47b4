/*
 * Identifies a folder inside a component, keeping the ComponentWrapper and answering repository,
 * workspace and component questions through it. The folder ID is required, while the Folder item
 * and the describing DTO are optional. A relative path is known only when the describing DTO is
 * one of the two sync change types.
 */
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.common.wrappers {

    public class FolderWrapper : ResourceWrapper {
        private readonly ComponentWrapper componentWrapper;
        private readonly string folderId;
        private readonly Folder folderItem;
        private readonly Value describingDTO;

        public FolderWrapper(ComponentWrapper componentWrapper, string folderId, Folder folderItem, Value describingDTO = null) {
            AssertNotNull("componentWrapper", componentWrapper);
            AssertNotNullOrEmpty("folderId", folderId);

            // The wrapper is kept by reference rather than having its fields copied, so these
            // values always come from the current wrapper.
            this.componentWrapper = componentWrapper;
            this.folderId = folderId;
            this.folderItem = folderItem;
            this.describingDTO = describingDTO;
        }

        public override string RepositoryURL {
            get { return componentWrapper.RepositoryURL; }
        }

        public override string WorkspaceId {
            get { return componentWrapper.WorkspaceId; }
        }

        public string ComponentId {
            get { return componentWrapper.ComponentId; }
        }

        public override ComponentWrapper ComponentWrapper {
            get { return this.componentWrapper; }
        }

        public string FolderId {
            get { return folderId; }
        }

        public Folder FolderItem {
            get { return folderItem; }
        }

        public Value DescribingDTO {
            get { return describingDTO; }
        }

        /// <summary>
        /// LocalChangeSyncDTO is tested first, so a DTO that matches both kinds yields Path rather
        /// than PathHint. With no DTO, which is the default, the path is null.
        /// </summary>
        public override string RelativePath {
            get {
                if (describingDTO is LocalChangeSyncDTO) {
                    return (describingDTO as LocalChangeSyncDTO).Path;
                } else if (describingDTO is ChangeSyncDTO) {
                    return (describingDTO as ChangeSyncDTO).PathHint;
                }
                return null;
            }
        }
    }
}
