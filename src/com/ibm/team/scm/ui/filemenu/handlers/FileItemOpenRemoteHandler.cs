/*
 * Opens a stored remote version of a file in an editor. CmdExecuted builds FileBrowserArguments
 * from the wrapper, choosing the version state that fits the wrapper's context. It then runs
 * OpenRemoteFile through an OperationRunner with a progress dialog, and RunCompleted reports the
 * outcome. OpenRemoteFile resolves the repository, fetches the file to a local path through
 * FilesystemClient and opens it, checking for cancellation between steps. CmdCanExecute limits the
 * command to regular files with both an item id and a state id.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.exceptions;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.filesystem.rest.client.sync;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.ui.filemenu.handlers
{
    public class FileItemOpenRemoteHandler
    {
        private readonly FileItemWrapper fileItemWrapper;
        private DependencyObject parent;
        /// <summary>
        /// Set once at construction and read only by CmdCanExecute.
        /// </summary>
        private readonly bool isRegularFile;

        public FileItemOpenRemoteHandler(FileItemWrapper fileItemWrapper, DependencyObject parent, bool isRegularFile)
        {
            this.fileItemWrapper = fileItemWrapper;
            this.parent = parent;
            this.isRegularFile = isRegularFile;
        }

        /// <summary>
        /// Executes the OpenRemoteFile command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            FileBrowserArguments fileArgument = GetRemoteFileArgument();
            // When the arguments fail their own validity check, nothing runs and the event is left
            // unhandled.
            if (fileArgument == null || !fileArgument.areArgsValid())
            {
                return;
            }

            IProgressViewer progressViewer = new ProgressMonitorDialog(parent, ScmUILibraryCommonMessages.OpeningRemoteFile);
            try
            {
                OperationRunner<FileBrowserArguments, object> operationRunner = new OperationRunner<FileBrowserArguments, object>(progressViewer);
                // The runner calls OpenRemoteFile with fileArgument and a monitor, and
                // RunCompleted receives the cancelled flag and any error. The catch below handles
                // exceptions that escape Run itself.
                operationRunner.Run(OpenRemoteFile, fileArgument, RunCompleted);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.GenericErrorOpeningFile, e);
            }

            // Handled is set even after a failure in the catch, but not on the early return above.
            args.Handled = true;
        }

        /// <summary>
        /// Repository, context, component, item id and name are copied straight from the wrapper;
        /// only the state id depends on the wrapper context.
        /// </summary>
        private FileBrowserArguments GetRemoteFileArgument()
        {
            FileBrowserArguments fileArgument = new FileBrowserArguments();
            fileArgument.repositoryURL = fileItemWrapper.RepositoryURL;
            fileArgument.contextID = fileItemWrapper.ContextId;
            fileArgument.componentID = fileItemWrapper.ComponentId;
            fileArgument.fileItemID = fileItemWrapper.FileItemId;
            fileArgument.fileName = fileItemWrapper.Name;

            // For a local change this picks the target state; for a conflict, the proposed
            // contributor state; for component or sandbox sync rows, the after state; and for any
            // other context, the wrapper's own state id.
            switch (fileItemWrapper.ContextHint)
            {
                case WrapperContext.WorkspaceLocalChangeWrapper:
                    LocalChangeSyncDTO localChangeDto = fileItemWrapper.DescribingDTO as LocalChangeSyncDTO;
                    fileArgument.stateID = localChangeDto.TargetVersionableStateId;
                    break;
                case WrapperContext.WorkspaceConflictWrapper:
                    ConflictSyncDTO conflictDto = fileItemWrapper.DescribingDTO as ConflictSyncDTO;
                    fileArgument.stateID = conflictDto.ProposedContributorVersionableStateId;
                    break;
                case WrapperContext.WorkspaceUnresolvedConflictWrapper:
                    LocalConflictSyncDTO localConflictDto = fileItemWrapper.DescribingDTO as LocalConflictSyncDTO;
                    fileArgument.stateID = localConflictDto.ProposedContributorVersionableStateId;
                    break;
                case WrapperContext.IncomingChangeWrapper:
                    ChangeSyncDTO changeSyncDTO = fileItemWrapper.DescribingDTO as ChangeSyncDTO;
                    // For an incoming change, a recorded last merge state wins. With no merge
                    // state, the before state is shown.
                    if (changeSyncDTO.LastMergeState == null)
                    {
                        fileArgument.stateID = changeSyncDTO.BeforeStateId;
                    }
                    else
                    {
                        fileArgument.stateID = changeSyncDTO.LastMergeState;
                    }
                    break;
                case WrapperContext.ComponentSyncWrapper:
                case WrapperContext.SandboxSyncWrapper:
                    ChangeSyncDTO syncDTO = fileItemWrapper.DescribingDTO as ChangeSyncDTO;
                    fileArgument.stateID = syncDTO.AfterStateId;
                    break;
                default:
                    fileArgument.stateID = fileItemWrapper.FileItemStateId;
                    break;
            }
            return fileArgument;
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // For example, isRegularFile true with FileItemId set but FileItemStateId empty
            // disables the command and writes a warning trace.
            if ((isRegularFile) && (!string.IsNullOrEmpty(fileItemWrapper.FileItemId) && (!string.IsNullOrEmpty(fileItemWrapper.FileItemStateId))))
            {
                e.CanExecute = true;
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Warning, "FileItemOpenRemoteHandler.CmdCanExecute(): Disabling because either is not a regular file, or invalid item id or state id");
                e.CanExecute = false;
            }
        }
        /// <summary>
        /// Static so the runner can call it with only the argument and a monitor. It has no result
        /// to hand back, so every path that returns gives null.
        /// </summary>
        public static object OpenRemoteFile(FileBrowserArguments arg, IProgressMonitor monitor)
        {
            // Without a context id, it returns before the monitor is begun.
            if (arg.contextID == null)
                return null;

            // Declares 2 units of work: 1 is reported after the repository lookup, and a 2-unit
            // sub-monitor is handed to the download.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.OpeningRemoteFile, 2);
            try
            {
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                string repositoryURL = arg.repositoryURL;
                var repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                monitor.Worked(1);
                ProgressMonitorUtil.CheckCancel(monitor);
                // GetRemoteFile returns the local file name that OpenFile receives below, with
                // false as OpenFile's second argument.
                string fileName = fsClient.GetRemoteFile(repository, arg.contextID, arg.componentID, arg.fileItemID,
                                                    arg.stateID, arg.fileName,
                                                    new SubProgressMonitor(monitor, 2));
                // The cancellation checks sit between lookup, download and open, so a cancel is
                // noticed before the next step starts.
                ProgressMonitorUtil.CheckCancel(monitor);
                ScmClientUIEnvironment.CurrentFileOpenUtility.OpenFile(fileName, false);
            }
            finally
            {
                // Done runs in finally, so the monitor is closed even when a step throws.
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// A cancelled run shows nothing. A missing default editor gets an informational message
        /// instead of the generic error dialog. Any other error goes to ExceptionHandler, and
        /// success shows nothing.
        /// </summary>
        private void RunCompleted(FileBrowserArguments arg, object result, bool cancelled, Exception error)
        {
            if (cancelled) return;
            if (error is DefaultEditorNotFoundException)
            {
                MessageDialog.Info(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.DefaultEditorNotFound);
            }
            else if (error != null)
            {
                ExceptionHandler.Handle(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.GenericErrorOpeningFile, error);
            }
        }
    }
}
