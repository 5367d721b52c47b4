/*
 * Finds the version a file reached in one change set, so that state can be shown in the history
 * view. GetFileState loads the change set from the file's workspace and hands it to
 * FindChangeForFile. FindChangeForFile walks the folder groups and their changes to find the entry
 * for the file item. The after-state id of that entry is the result. If either lookup finds
 * nothing, the result is null rather than an exception.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class AfterChangeSetFileStateProvider : IFileStateProvider
    {
        private readonly FileItemWrapper fileItem;
        private readonly string changeSetItemId;
        
        public AfterChangeSetFileStateProvider(FileItemWrapper fileItem, string changeSetItemId)
        {
            this.fileItem = fileItem;
            this.changeSetItemId = changeSetItemId;
        }

        /// <summary>
        /// Returns null in two cases: the change set is not found in fileItem.WorkspaceId, or the
        /// change set does not touch fileItem.FileItemId. Callers must treat null as "no state".
        /// </summary>
        public string GetFileState(ITeamRepository rep, IProgressMonitor monitor)
        {
            FilesystemClient instance = FilesystemClient.DefaultInstance;
            ChangeSetSyncDTO changeSet = instance.GetChangeSetInWorkspace(rep, fileItem.WorkspaceId, changeSetItemId, monitor);
            if (changeSet != null)
            {
                ChangeSyncDTO change = FindChangeForFile(changeSet, fileItem.FileItemId);
                if (change != null)
                {
                    return change.AfterStateId;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches two levels, folder groups and then changes, and returns the first change whose
        /// VersionableItemId equals fileItemId by string value. A null list at either level counts
        /// as having no entries.
        /// </summary>
        protected static ChangeSyncDTO FindChangeForFile(ChangeSetSyncDTO changeSet, string fileItemId)
        {
            if (changeSet.Changes == null)
            {
                return null;
            }

            foreach (ChangeFolderSyncDTO folderChange in changeSet.Changes)
            {
                if (folderChange.Changes != null)
                {
                    foreach (ChangeSyncDTO change in folderChange.Changes)
                    {
                        if (change.VersionableItemId == fileItemId)
                        {
                            return change;
                        }
                    }
                }
            }

            return null;
        }
    }
}
