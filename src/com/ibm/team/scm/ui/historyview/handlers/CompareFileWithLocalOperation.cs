/*
 * Compares one historical state of a file with the file on local disk. Run first needs an open
 * copy file area and a repository the client knows. When no state id was supplied, it resolves the
 * state from the file's change in the given change set. It then finds the local path, first from
 * the sandbox and then from the item's relative path, and opens the compare editor on the state
 * and that path. Failures come out as CoreException or UnknownRepositoryException with a status
 * whose severity tells the user how serious the failure is.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.status;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.common.wrappers;
using FilesystemClient = com.ibm.team.filesystem.client.FilesystemClient;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    internal class CompareFileWithLocalOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly string changeSetItemId;
        private readonly string stateId;

        public CompareFileWithLocalOperation(FileItemWrapper fileItem, string changeSetItemId, string stateId)
        {
            this.fileItem = fileItem;
            this.changeSetItemId = changeSetItemId;
            this.stateId = stateId;
        }

        /// <summary>
        /// Fails with an error status when no copy file area is open or the repository is unknown,
        /// and with a warning when no local path can be found. Otherwise it opens the compare
        /// editor for stateId, or for the after state of the file's change when no state id was
        /// given, against the local file.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ComparingWithLocalFile_operation_description, 8);
            try
            {
                // The shared client instance is used both for the change set fetch and for the
                // sandbox lookup.
                FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;

                string fileRepositoryUrl = fileItem.RepositoryURL;

                // Get CFA
                string copyFileArea = SyncCache.Instance.GetCopyFileArea();

                if(copyFileArea == null)
                {
                   throw new CoreException(new Status(
                       Severity.Error,
                       ScmUIHistoryViewResources.ComparingWithLocalFile_error_nosolution_open), null);
                }

                // Get repo
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(fileRepositoryUrl);

                if(repository == null)
                {
                    // The exception carries the requested URL together with the repositories the
                    // client currently knows.
                    throw new UnknownRepositoryException(fileRepositoryUrl, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                monitor.Worked(1);

                // Get changeset, changes
                string compareStateId = stateId;
                if(stateId == null)
                {
                    // When no state was given, the change set must contain a change to this file,
                    // or the compare stops with a "no state" error. The after state of the change
                    // found is used for the compare.
                    ParmsGetChangeSets getChangeSetParms = CreateGetChangeSetParms(repository, changeSetItemId);

                    ChangeSetSyncDTO[] changeSetDTOs = filesystemClient.GetChangeSetDTOs(getChangeSetParms,
                           new SubProgressMonitor(monitor, 3));

                    // Cancellation is checked right after the remote fetch, so a cancelled run
                    // stops before the change lookup and the sandbox search.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    // Only the first returned change set is searched. The first change whose
                    // versionable id matches the file is used.
                    ChangeSyncDTO change = filesystemClient.FindChangeForFile(changeSetDTOs[0], fileItem.FileItemId);

                    if(change == null)
                    {
                        throw new CoreException(new Status(
                       Severity.Error,
                       ScmUIHistoryViewResources.ComparingWithLocalFile_error_nostate), null);
                    }
                    // The after state is the file's content as that change set left it.
                    compareStateId = change.AfterStateId;
                }

                // Find local Sandbox relative path
                String localPath = filesystemClient.FindShareableInSandbox(copyFileArea, 
                    fileRepositoryUrl, fileItem.ContextTypeId, fileItem.ContextId, fileItem.ComponentId, fileItem.FileItemId, "file",
                    new SubProgressMonitor(monitor, 2));

                if(String.IsNullOrEmpty(localPath))
                {
                    // fall back to the item's relative path
                    localPath = GetLocalPath(copyFileArea);
                }

                // Reached when the sandbox search and the relative-path fallback both give
                // nothing, for example when the file is not loaded. The message names the file.
                if(String.IsNullOrEmpty(localPath))
                {
                    throw new CoreException(new Status(
                        Severity.Warning,
                       String.Format(ScmUIHistoryViewResources.CompareFileWithLocalHandler_NotLoadedDialogMessage, fileItem.Name)), null);
                }

                // The local path from either source is handed over unchanged, together with the
                // copy file area and the chosen state id.
                OpenCompareEditor.OpenOnChangeAndLocal(fileRepositoryUrl, copyFileArea, fileItem.FileItemId, compareStateId, localPath,
                    new SubProgressMonitor(monitor, 3));
            }
            finally
            {
                monitor.Done();
            }
            // Returning true is the only normal result. Every failure leaves through an exception,
            // after the finally block has called Done.
            return true;
        }

        /// <summary>
        /// Uses the repository's own connection URI, not the file's URL string, for both the
        /// request and its workspace context.
        /// </summary>
        private ParmsGetChangeSets CreateGetChangeSetParms(ITeamRepository repository, string changeSetId)
        {
            com.ibm.team.filesystem.client.rest.parameters.ParmsContext context = new com.ibm.team.filesystem.client.rest.parameters.ParmsContext();
            context.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            context.itemId = fileItem.WorkspaceId;
            context.type = "workspace";

            com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet parmsResolve = new com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet();
            parmsResolve.context = context;
            parmsResolve.includeChanges = true;

            com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets();
            parms.changeSetItemIds = new String[] { changeSetId };
            parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            parms.settings = parmsResolve;

            return parms;
        }

        /// <summary>
        /// Gives the item's relative path as stored on the wrapper, or null when there is no file
        /// item.
        /// </summary>
        private String GetLocalPath(String copyFileArea)
        {
            if(fileItem != null)
            {
                return fileItem.RelativePath;
            }
            return null;
        }
    }
}
