/*
 * Shows the history of a file identified only by a local path inside a copy file area. The
 * constructor passes no wrapper. ComputeWrapper builds one on demand: it asks the filesystem
 * client for the file's share, takes workspace and component data from SyncCache's loaded
 * workspaces when they are present, resolves the repository URL, and chains workspace, component
 * and file wrappers. The symlink and folder flags are computed lazily and then cached. Result
 * computation, menus and Equals come from ChangeSetsFromFile, while IsEqual compares the two path
 * strings.
 */
using System;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.historyview.view.inputs
{
    /// <summary>
    /// Holds change set entries to show for a specified file in the vew.
    /// </summary>
    public class ChangeSetsFromExternalFile : ChangeSetsFromFile
    {
        /// <summary>
        /// Root of the local copy file area the path belongs to; it is passed along with the path
        /// when resource properties are requested.
        /// </summary>
        private readonly String copyFileArea;
        private readonly String osFileName;
        /// <summary>
        /// Null until IsSymlink is first read; after that the cached answer is reused, so a change
        /// on disk later is not seen.
        /// </summary>
        private bool? isSymlink;
        /// <summary>
        /// Null until IsFolder is first read, then cached in the same way as isSymlink.
        /// </summary>
        private bool? isFolder;

        public bool IsSymlink
        {
            get
            {
                if (!isSymlink.HasValue)
                {
                    isSymlink = SymbolicLinkUtil.IsPathSymlink(osFileName);
                }
                return isSymlink.GetValueOrDefault() && isSymlink.HasValue;
            }
        }

        public bool IsFolder
        {
            get
            {
                if (!isFolder.HasValue)
                {
                    // The path is wrapped with ResilientPath before the directory test.
                    isFolder = ResilientPath.IsDirectory(ResilientPath.GetResilientPath(osFileName));
                }
                return isFolder.GetValueOrDefault() && isFolder.HasValue;
            }
        }


        /// <summary>
        /// Both strings must be non-empty, otherwise an ArgumentException is thrown. No wrapper is
        /// known yet, so null goes to the base; ComputeWrapper supplies it from the path.
        /// </summary>
        public ChangeSetsFromExternalFile(String copyFileArea, String osFileName) : base(null)
        {
            if (String.IsNullOrEmpty(copyFileArea) || String.IsNullOrEmpty(osFileName))
            {
                throw new System.ArgumentException("copyFileArea and osFileName must not be null");
            }

            this.copyFileArea = copyFileArea;
            this.osFileName = osFileName;
        }

        #region ChangeSetResultInput

        /// <summary>
        /// Three units are reserved but only one is handed to the properties call; the rest are
        /// consumed when Done runs in the finally block.
        /// </summary>
        protected override Wrapper ComputeWrapper(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ChangeSetsFromExternalFile_operation_description, 3);
            try
            {
                FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;

                // resolve workspace using the external file
                var resourceProperties = filesystemClient.GetResourceProperties(copyFileArea, osFileName, new SubProgressMonitor(monitor, 1));
                // A file that is not in a share, or that has no item id, cannot be mapped to a
                // repository item, so the lookup stops here with an error status.
                if (resourceProperties.Share == null || resourceProperties.ItemId == null)
                {
                    throw new CoreException(new Status(Severity.Error, ScmUIHistoryViewResources.ChangeSetsFromExternalFile_error_resource_not_shared), null);
                }

                Value contextData = null;
                Value componentData = null;
                // Only workspaces already loaded in the sync cache are searched. If none matches,
                // both DTOs stay null and the wrappers below are built without describing data.
                var wipWS = SyncCache.Instance.GetLoadedWorkspaces();
                foreach (WorkspaceWrapper workspace in wipWS)
                {
                    if (workspace.ItemId == resourceProperties.Share.ContextItemId)
                    {
                        componentData = workspace.DescribingDTO;

                        // The inner break only leaves the component loop; the outer break after it
                        // stops the workspace scan once the owning workspace is found.
                        foreach (ComponentSyncDTO component in ((WorkspaceSyncDTO)workspace.DescribingDTO).Components)
                        {
                            if (component.ComponentItemId == resourceProperties.Share.ComponentItemId)
                            {
                                contextData = component;
                                break;
                            }
                        }
                        break;
                    }
                }

                // The share gives a repository id, not a URL; when no known repository matches
                // that id, UnknownRepositoryException is thrown with the list of known
                // repositories.
                String repoUri = FilesystemClient.DefaultInstance.GetRepositoryUrl(resourceProperties.Share.RepositoryId);
                if (repoUri == null)
                {
                    throw new UnknownRepositoryException(resourceProperties.Share.RepositoryId, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                WorkspaceWrapper cachedWorkspace = new WorkspaceWrapper(repoUri, resourceProperties.Share.ContextItemId, resourceProperties.Share.ContextName, null, componentData, false);
                ComponentWrapper componentWrapper = new ComponentWrapper(cachedWorkspace, resourceProperties.Share.ComponentItemId, resourceProperties.Share.ComponentName, contextData);
                // The display name is the last segment of the server-side full path, and the
                // file's current state id is recorded in the wrapper.
                Wrapper wrapper = new FileItemWrapper(componentWrapper, resourceProperties.ItemId, PathUtil.GetFileNameFromPath(resourceProperties.FullPath), resourceProperties.StateId, null);

                return wrapper;
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion

        #region Equals

        /// <summary>
        /// Two external-file inputs match only when both the area root and the path are equal as
        /// exact, case-sensitive strings, so two spellings of the same location count as different.
        /// </summary>
        public override bool IsEqual(IHistoryInput input)
        {
            if (input == null)
            {
                return false;
            }
            if (input is ChangeSetsFromExternalFile)
            {
                ChangeSetsFromExternalFile fileInput = (ChangeSetsFromExternalFile)input;
                return this.copyFileArea.Equals(fileInput.copyFileArea) && this.osFileName.Equals(fileInput.osFileName);
            }
            return false;
        }

        #endregion
    }
}
