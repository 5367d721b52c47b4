/*
 * Wraps one changed folder of a change set for the sync view. The change set wrapper supplies the
 * repository, workspace and component values, and the folder DTO supplies only the relative path.
 * Both are asserted when the wrapper is built and cannot be replaced afterwards.
 */
#region Using Directives

using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.rest.client.sync;

#endregion

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>A node that represents a changed folder of a change set</summary>
    public class PcChangeFolderNodeWrapper : ResourceWrapper
    {
        private readonly ChangeSetWrapper changeSetWrapper;
        private readonly ChangeFolderSyncDTO folderDTO;

        public PcChangeFolderNodeWrapper(ChangeSetWrapper changeSetWrapper, ChangeFolderSyncDTO folderDTO) : base()
        {
            // Both arguments are asserted before they are stored, and the getters below read
            // through the change set wrapper without checking it for null.
            AssertNotNull("changesetWrapper", changeSetWrapper);
            AssertNotNull("folderDTO", folderDTO);
            this.changeSetWrapper = changeSetWrapper;
            this.folderDTO = folderDTO;
            // The node is tagged for the sync view, as the change request node is.
            ViewHint = WrapperViewContext.SYNC_VIEW;
        }

        public override string RepositoryURL
        {
            get { return changeSetWrapper.RepositoryURL; }
        }

        public override string WorkspaceId
        {
            get { return changeSetWrapper.WorkspaceId; }
        }

        public string ComponentId
        {
            get { return changeSetWrapper.ComponentId; }
        }


        public ChangeSetWrapper ChangeSetWrapper
        {
            get { return changeSetWrapper; }
        }

        /// <summary>
        /// This is read from the change set wrapper on every access rather than stored, so it
        /// reflects that wrapper's current value.
        /// </summary>
        public override ComponentWrapper ComponentWrapper
        {
            get { return changeSetWrapper.ComponentWrapper; }
        }

        public override string RelativePath
        {
            get
            {
                // folderDTO is asserted non-null in the constructor, so this branch returns null
                // only if that assertion lets a null through.
                if (this.folderDTO == null)
                    return null;

                return folderDTO.Path;
            }
        }

        public ChangeFolderSyncDTO FolderDTO
        {
            get { return this.folderDTO; }
        }
    }
}
