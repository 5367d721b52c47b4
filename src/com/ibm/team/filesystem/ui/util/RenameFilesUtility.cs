/*
 * Renames a file or folder in a sandbox through a chain of UI and background steps.
 * RenameFileOrFolder runs the login operation for the one path and hands the rest of the work over
 * as a delegate. RenameFileOrFolderPostLogin then asks for a new name in a modal dialog. A
 * non-empty answer is packed into RenameFileParms and given to an operation runner with a progress
 * dialog, which takes RunOperation as the work and RunCompleted as the completion handler.
 * RunOperation stops if any workspace is out of sync. Otherwise it picks a repository rename or a
 * sandbox rename depending on whether the path is top-level.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.util;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.common.exceptions;

#endregion

namespace com.ibm.team.filesystem.ui.util
{
    public class RenameFilesUtility
    {

        public class RenameFileParms
        {
            public string Sandbox { get; set; }
            public string NewName { get; set; }
            public string OldFullPath { get; set; }
        }

        public static void RenameFileOrFolder(string sandbox, string path, bool isFolder)
        {
            string title;
            if (!isFolder)
            {
                title = FilesystemUILibraryResources.RENAME_FILE_TITLE;
            }
            else
            {
                title = FilesystemUILibraryResources.RENAME_FOLDER_TITLE;
            }

            // The single path is wrapped in an array because the login operation takes a list of
            // paths.
            List<String> pathList = new List<String>();
            pathList.Add(path);

            FilesystemUtil.DoLoginOperation(sandbox, pathList.ToArray(), title,
        new ThreadStart(delegate
        {
            RenameFileOrFolderPostLogin(sandbox, path, isFolder);
        }), true
                );

        }

        private static void RenameFileOrFolderPostLogin(string sandbox, string path, bool isFolder)
        {
            string title;
            if (!isFolder)
            {
                title = FilesystemUILibraryResources.RENAME_FILE_TITLE;
            }
            else
            {
                title = FilesystemUILibraryResources.RENAME_FOLDER_TITLE;
            }

            // The current name pre-fills the input dialog and also appears in the progress
            // message.
            string oldName = ResilientPath.GetFileName(path);

            InputDialog inputDialog = new InputDialog(null, title, FilesystemUILibraryResources.NEW_NAME_MESSAGE, oldName);

            WPFUtil.ShowModalDialog(inputDialog);

            // A null or empty result ends the method without starting any rename.
            if (!string.IsNullOrEmpty(inputDialog.Result))
            {
                string newName = inputDialog.Result;
                OperationRunner<RenameFileParms, object> runner = new OperationRunner<RenameFileParms, object>(new ProgressMonitorDialog(null, String.Format(FilesystemUILibraryResources.RENAME_IN_REPOSITORY_MESSAGE, oldName, newName)));
                RenameFileParms parms = new RenameFileParms();
                parms.Sandbox = sandbox;
                parms.NewName = inputDialog.Result;
                parms.OldFullPath = path;
                runner.Run(RunOperation, parms, RunCompleted);
            }
        }


        /// <summary>
        /// Always returns null; failures leave the method as exceptions.
        /// </summary>
        public static object RunOperation(RenameFileParms parms, IProgressMonitor monitor)
        {

            try
            {
                string fileOrFolderName = ResilientPath.GetFileName(parms.OldFullPath);
                // Progress is counted in 100 units: 10 at the start, 10 for the sync check, then
                // 60 (20 + 40) for a top-level item or 70 otherwise, and 10 in the finally block.
                monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemUILibraryResources.RENAME_IN_REPOSITORY_MESSAGE, fileOrFolderName, parms.NewName), 100);

                monitor.Worked(10);

                //check if out of sync
                List<string> outOfSyncWorkspaces;
                // Throwing here stops the work before any rename and carries the list of
                // out-of-sync workspaces to the exception.
                if (FilesystemUtil.AreThereOutOfSyncWorkspaces(out outOfSyncWorkspaces,
                    new SubProgressMonitor(monitor, 10)))
                {
                    throw new WorkspaceOutofSyncException(FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE, outOfSyncWorkspaces);
                }

                // The new path keeps the old parent folder, so "C:\sb\proj\a.txt" with new name
                // "b.txt" gives "C:\sb\proj\b.txt"; only the sandbox rename branch uses this path.
                string renamedFullPath = ResilientPath.Combine(Directory.GetParent(parms.OldFullPath).FullName, parms.NewName);
                bool topLevelFlag;
                // Top-level folders and files are renamed in the repository using their resource
                // properties and old name; anything deeper is renamed from the old path to the new
                // path in the sandbox.
                if (SandboxUtil.IsTopLevelFolder(parms.OldFullPath, out topLevelFlag) ||
                    SandboxUtil.IsTopLevelFile(parms.OldFullPath)) {
                    ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(parms.Sandbox, parms.OldFullPath, false, new SubProgressMonitor(monitor, 20));
                    FilesystemClient.DefaultInstance.RenameInRepository(parms.Sandbox, properties, parms.NewName, fileOrFolderName, new SubProgressMonitor(monitor, 40));
                }
                else
                {
                    FilesystemClient.DefaultInstance.Rename(parms.Sandbox, parms.OldFullPath, renamedFullPath, 
                        new SubProgressMonitor(monitor, 70));
                }

            }
            finally
            {
                // Runs whether or not an exception was thrown, so the monitor is always marked
                // done.
                monitor.Worked(10);
                monitor.Done();
            }

           return null;
        }


        private static void RunCompleted(RenameFileParms parms, object result, bool isCancelled, Exception error)
        {
            // Every error is traced as a warning first. Out-of-sync errors get their own warning
            // and skip the generic handler; every other error goes to the exception handler under
            // the rename-failed title. The cancel flag and the result are not examined.
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error renaming file or folder " + error);

                if (error is WorkspaceOutofSyncException)
                {
                    FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                    return;
                }

                ExceptionHandler.Handle(null, FilesystemUILibraryResources.RENAME_IN_REPOSITORY_FAILED_TITLE, FilesystemUILibraryResources.RENAME_IN_REPOSITORY_FAILED_TITLE, error);
            }
            return;
        }

       
    }
}
