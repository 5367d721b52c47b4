/*
 * Opens a local sandbox file through the client environment's file-open utility, inside a progress
 * dialog. An instance holds either a FileItemWrapper, resolved to a sandbox-relative path through
 * FindShareableInSandbox, or a file name that is used directly. StartOpenLocalFileOperation runs
 * OpenLocalFile on the runner with the wrapper, and RunCompleted turns the outcome into messages.
 * A missing copy file area, an unresolved item, or a missing OS file each raise
 * LocalFileNotFoundException, which is shown as an info message.
 */
using System;
using System.IO;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.common.exceptions;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.ui.util {
    public class OpenLocalFileUtility {

	    private DependencyObject parent;
        private FileItemWrapper fileItemWrapper;
        private string fileName;
        /// <summary>
        /// Passed to OpenFile. It is set only by the file-name constructor and is false otherwise.
        /// </summary>
        private bool special;

        /// <summary>
        /// Leaves fileName null, so OpenLocalFile resolves the path from the wrapper.
        /// </summary>
        public OpenLocalFileUtility(DependencyObject parent, FileItemWrapper fileItemWrapper) {
            this.parent = parent;
            this.fileItemWrapper = fileItemWrapper;
        }

        /// <summary>
        /// Leaves the wrapper null, so OpenLocalFile uses fileName as the item path.
        /// </summary>
        public OpenLocalFileUtility(DependencyObject parent, string fileName, bool special = false) {
            this.parent = parent;
            this.fileName = fileName;
            this.special = special;
        }

        public void StartOpenLocalFileOperation() {
            IProgressViewer progressViewer = new ProgressMonitorDialog(parent, ScmUILibraryCommonMessages.OpeningLocalFile);
            // This catch handles exceptions thrown while building or starting the runner. Failures
            // inside OpenLocalFile are handled by RunCompleted as its error argument.
            try {
                OperationRunner<FileItemWrapper, object> operationRunner = new OperationRunner<FileItemWrapper, object>(progressViewer);
                operationRunner.Run(OpenLocalFile, fileItemWrapper, RunCompleted);
            } catch (Exception e) {
                ExceptionHandler.Handle(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.GenericErrorOpeningFile, e);
            }
        }

        private object OpenLocalFile(FileItemWrapper fileItem, IProgressMonitor monitor) {
            // The 50 units split into 25 for resolving the item and 25 for the OS path, so a
            // file-name open uses only 25.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.OpeningLocalFile, 50);
            try {
                string copyFileArea = SyncCache.Instance.GetCopyFileArea();
                if (copyFileArea != null) {
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    string itemPath = null;
                    if (fileItem != null) {
                        itemPath = GetLocalFilePath(fileItem, copyFileArea, monitor);
                    } else {
                        itemPath = fileName;
                    }
                    // Either route can end with a null path, and it is treated the same as a
                    // missing file.
                    if (itemPath == null) {
                        throw new LocalFileNotFoundException();
                    }
                    string osPath = client.GetOSPath(copyFileArea, itemPath, new SubProgressMonitor(monitor, 25));
                    // Cancellation is checked after the path is resolved and before the file is
                    // opened.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    if (System.IO.File.Exists(osPath)) {
                        ScmClientUIEnvironment.CurrentFileOpenUtility.OpenFile(osPath, special);
                    } else {
                        throw new LocalFileNotFoundException();
                    }
                } else {
                    throw new LocalFileNotFoundException();
                }
            } finally {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Cancel is tested first. The two known exceptions produce info dialogs instead of error
        /// reports, and any other error goes to the generic handler.
        /// </summary>
        private void RunCompleted(FileItemWrapper fileItem, object result, bool cancelled, Exception error) {
            if (cancelled) {
                return;
            }
            if (error is LocalFileNotFoundException) {
                MessageDialog.Info(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.LocalFileNotFound);
                return;
            }
            if (error is DefaultEditorNotFoundException) {
                MessageDialog.Info(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.DefaultEditorNotFound);
                return;
            }
            if (error != null) {
                ExceptionHandler.Handle(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.GenericErrorOpeningFile, error);
            }
        }

        private string GetLocalFilePath(FileItemWrapper fileItem, string copyFileArea, IProgressMonitor monitor) {
            FilesystemClient client = FilesystemClient.DefaultInstance;
            // The literal "file" is passed with the wrapper's repository, workspace, component and
            // item ids; the result can be null, which the caller handles.
            return client.FindShareableInSandbox(copyFileArea, fileItem.RepositoryURL, fileItem.WorkspaceId, fileItem.ComponentId, fileItem.FileItemId, "file", new SubProgressMonitor(monitor, 25));
        }
    }
}
