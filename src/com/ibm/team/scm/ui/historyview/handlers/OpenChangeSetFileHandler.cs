/*
 * Downloads one version of a file from a change set and opens it locally. The handler creates an
 * OpenRemoteFileOperation, and the operation fetches the file content into a local file. Which
 * version is fetched depends on the operation's input. With a state id, it fetches that state
 * under the wrapper's name. Without one, it looks up the change set in the file's workspace and
 * fetches the change's after state under the name from the change's path hint. RunCompleted takes
 * LoadedFileName and opens it. TestHandler runs the same flow synchronously and returns the file
 * name or error instead of opening anything.
 */
using System;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;

using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;

using com.ibm.team.foundation.dtos;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class OpenChangeSetFileHandler : OperationCommandHandler
    {
        private readonly HistoryView historyView;
        private readonly FileItemWrapper input;
        private readonly String changeSetItemId;
        private readonly String changeSetStateId;

        /// <summary>
        /// Set to true only by TestHandler. When true, RunCompleted stores the error in exception
        /// and skips opening the file.
        /// </summary>
        private bool isTestContext;
        private Exception exception;
        private String fileName;

        /// <summary>
        /// Chains to the three-argument constructor, then stores an explicit state id so the
        /// operation skips the change set lookup.
        /// </summary>
        public OpenChangeSetFileHandler(HistoryView historyView, FileItemWrapper input, String changeSetItemId, String changeSetStateId)
            : this(historyView, input, changeSetItemId)
        {
            this.changeSetStateId = changeSetStateId;
        }

        public OpenChangeSetFileHandler(HistoryView historyView, FileItemWrapper input, String changeSetItemId)
            : base(historyView, HistoryCommands.OpenChangeSetFile)
        {
            this.historyView = historyView;
            this.input = input;
            this.changeSetItemId = changeSetItemId;
        }

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.OpenChangeSetFileBinding_title; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.OpenChangeSetFileBinding_error; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new OpenRemoteFileOperation(input, changeSetItemId, changeSetStateId);
        }

        /// <summary>
        /// On cancellation or error, normal runs defer to the base handler's reporting. Test runs
        /// instead record the error, which is null when the run was only cancelled.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            if (cancelled || error != null)
            {
                if (isTestContext)
                {
                    exception = error;
                    return;
                }

                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            // Stored in a field so TestHandler can read it back after RunCompleted returns.
            fileName = ((OpenRemoteFileOperation)operation).LoadedFileName;
            try
            {
                if (!isTestContext)
                {
                    ScmClientUIEnvironment.CurrentFileOpenUtility.OpenFile(fileName, false);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(ParentControl, ActionTitle, 
                                            String.Format(ScmUIHistoryViewResources.OpenChangeSetFileBinding_error_failed_to_open, fileName)
                                        , e);
            }
        }

        /// <summary>
        /// Sets isTestContext permanently for this handler instance. It then runs the operation on
        /// the calling thread with a NullProgressMonitor. Thrown exceptions are caught and passed
        /// to RunCompleted as the error, the same way the asynchronous path reports them.
        /// </summary>
        public void TestHandler(object sender, out String fileName, out Exception exception)
        {
            this.isTestContext = true;

            OpenRemoteFileOperation op = new OpenRemoteFileOperation(input, changeSetItemId, changeSetStateId);

            bool result = false;
            Exception error = null;
            try
            {
                result = op.Run(new NullProgressMonitor());
            }
            catch (Exception e)
            {
                error = e;
            }

            // Always passes cancelled as false, because the synchronous run here has no
            // cancellation path.
            RunCompleted(op, result, false, error);
            fileName = this.fileName;
            exception = this.exception;
        }
    }

    /// <summary>
    /// Downloads one file version. After a successful Run, LoadedFileName holds the local file name
    /// returned by GetRemoteFile.
    /// </summary>
    class OpenRemoteFileOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly String changeSetItemId;
        private readonly String changeSetStateId;
        public String LoadedFileName 
        { 
            get; 
            private set; 
        }

        public OpenRemoteFileOperation(FileItemWrapper fileItem, String changeSetItemId, String changeSetStateId)
        {
            this.fileItem = fileItem;
            this.changeSetItemId = changeSetItemId;
            this.changeSetStateId = changeSetStateId;
        }

        /// <summary>
        /// Throws, rather than returning false, when the repository is unknown or no change is
        /// found. Run returns true only after the download call completes.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(
                monitor,
                ScmUIHistoryViewResources.OpenChangeSetFileBinding_operation_description,
                8);
            try
            {
                FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;

                String repositoryAddress = fileItem.RepositoryURL;
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryAddress);
                if (repository == null)
                {
                    throw new UnknownRepositoryException(repositoryAddress, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                monitor.Worked(1);
                String remoteFileName;
                String versionId = null;
                // With no state id, the version is taken from the change set as seen in the file's
                // workspace. For example, an empty changeSetStateId leads to
                // GetChangeSetInWorkspace and FindChangeForFile, and the change's AfterStateId
                // becomes versionId.
                if (String.IsNullOrEmpty(changeSetStateId))
                {
                    ChangeSetSyncDTO changeSet = filesystemClient.GetChangeSetInWorkspace(repository, fileItem.WorkspaceId, changeSetItemId, new SubProgressMonitor(monitor, 3));
                    // Stops here if the user cancelled during the change set fetch, before the
                    // download starts.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    ChangeSyncDTO change = null;
                    if (changeSet != null)
                    {
                        change = filesystemClient.FindChangeForFile(changeSet, fileItem.FileItemId);
                    }

                    if (change == null)
                    {
                        throw new Exception(ScmUIHistoryViewResources.OpenChangeSetFileBinding_no_state);
                    }

                    remoteFileName = PathUtil.GetFileNameFromWorkspacePath(change.PathHint);
                    versionId = change.AfterStateId;
                } else
                {
                    // With an explicit state id there is no change entry to take a path from, so
                    // the wrapper's current name is used for the local file.
                    remoteFileName = fileItem.Name;
                    versionId = changeSetStateId;
                }

                // The download is keyed by context, component, item and version ids.
                // remoteFileName is used only to name the local copy.
                LoadedFileName =
                    filesystemClient.GetRemoteFile(repository, fileItem.ContextId, fileItem.ComponentId, fileItem.FileItemId, versionId, remoteFileName, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
            // Reached only when no exception was thrown. The finally block has already closed the
            // monitor.
            return true;
        }
    }

}
