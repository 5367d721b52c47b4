/*
 * Renames a file or folder in a sandbox. It asks for the new name and refuses to rename a
 * top-level folder while a solution is open, then runs the rename in the background behind a
 * progress dialog. Top-level files and folders are renamed through RenameInRepository, after a
 * check that their sharing component has no unresolved changes. Other items use a plain Rename to
 * a path built from the parent directory. RunCompleted turns failures into a check-in prompt, a
 * list of details parsed from repository error JSON, or a generic error dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.ui.resources;
using Path = System.IO.Path;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.io;
using System.IO;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.core;
using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;
using TeamRepositoryException = com.ibm.team.repository.TeamRepositoryException;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using com.ibm.team.foundation.json;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

namespace com.ibm.team.filesystem.ui.util
{
    public class RenameFilesUtility_VS 
    {
        /// <summary>
        /// Holds the per-item messages taken from the "-children" entries of repository error data.
        /// </summary>
        private class RenameExceptionDetails
        {
            public List<string> Details { get; private set; }

            public RenameExceptionDetails (List<string> details)
            {
                Details = details;
            }
        }

        /// <summary>
        /// Carries the inputs from the UI thread to RunOperation and then to RunCompleted.
        /// </summary>
        public class RenameFileParms
        {
            public string Sandbox { get; set; }
            public string NewName { get; set; }
            public string OldFullPath { get; set; }
        }

        /// <summary>
        /// Thrown by RunOperation and recognized by type in RunCompleted, which shows a check-in
        /// prompt instead of an error.
        /// </summary>
        private class UnresolvedChangesInFolderToRenameException : Exception
        {
            public UnresolvedChangesInFolderToRenameException() 
            {   
            }
        }

        /// <summary>
        /// isFolder only picks the dialog title. A cancelled dialog or an empty name ends the
        /// method without doing anything.
        /// </summary>
        public static void RenameFileOrFolder (string sandbox, string path, bool isFolder)
        {
            string dialogTitle = isFolder ? FileSystemUILibraryConstants.RenameFolderTitle : FileSystemUILibraryConstants.RenameFileTitle;
            string oldName = ResilientPath.GetFileName(path);

            // first, query the new name
            var inputDialog = new InputDialog(null, dialogTitle, FileSystemUILibraryConstants.NewNameMessage, oldName);
            WPFUtil.ShowModalDialog(inputDialog);

            if (!String.IsNullOrEmpty(inputDialog.Result))
            {
                string newName = inputDialog.Result;
                    
                // if the top level folder is loaded then close the solution
                if (SandboxUtil.IsTopLevelFolder(path))
                {
                    string solutionFile = ScmUtil.GetSolutionFile();
                    if (!String.IsNullOrEmpty(solutionFile))
                    {
                        // there is a solution open. ask the user to close it first.
                        MessageDialog.Info(FileSystemUILibraryConstants.RenameInRepository, FileSystemUILibraryConstants.CloseSolutionMessage);
                        return;
                    }
                }

                // do the actual rename in the background.
                IProgressViewer viewer = new ProgressMonitorDialog(null, string.Format(FileSystemUILibraryConstants.RenameInRepositoryMessage, oldName, newName));
                OperationRunner<RenameFileParms, Object> runner = new OperationRunner<RenameFileParms, Object>(viewer);
                
                RenameFileParms parms = new RenameFileParms();
                parms.Sandbox = sandbox;
                parms.NewName = inputDialog.Result;
                parms.OldFullPath = path;
                
                runner.Run(RunOperation, parms, RunCompleted);
            }
        }

        /// <summary>
        /// Progress always totals 100 units. On the top-level path: 10 at the start, 20 for
        /// properties, 50 for the rename and 10 in finally. On the other path: 10, then 70, then
        /// 10. The returned null is not used by RunCompleted.
        /// </summary>
        public static Object RunOperation(RenameFileParms parms, IProgressMonitor monitor)
        {
            try
            {
                string oldName = ResilientPath.GetFileName(parms.OldFullPath);
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FileSystemUILibraryConstants.RenameInRepositoryMessage, oldName, parms.NewName), 100);
                monitor.Worked(10);

                // newFullPath is the parent directory plus the new name; only the non-top-level
                // branch uses it.
                DirectoryInfo parent = Directory.GetParent(parms.OldFullPath);
                string newFullPath = ResilientPath.Combine(parent.FullName, parms.NewName);

                // is this a top level folder?
                if (SandboxUtil.IsTopLevelFolder(parms.OldFullPath) || SandboxUtil.IsTopLevelFile(parms.OldFullPath))
                {
                    // rename of a top level file or folder. need to do a rename for the sharing attributes.
                    ResourcePropertiesDTO resourceDto = FilesystemClient.DefaultInstance.GetResourceProperties(parms.Sandbox, parms.OldFullPath,
                        false, new SubProgressMonitor(monitor, 20));

                    // if the sharing component has unresolved changes then we cannot do the rename.
                    if (SharingComponentHasUnresolvedChanges(resourceDto))
                    {
                        // Thrown on the worker, so it reaches RunCompleted as the error argument.
                        throw new UnresolvedChangesInFolderToRenameException();
                    }

                    // The repository rename takes the resource's properties and both names rather
                    // than full paths.
                    FilesystemClient.DefaultInstance.RenameInRepository(parms.Sandbox, resourceDto, parms.NewName, oldName, new SubProgressMonitor(monitor, 50));

                }
                else
                {
                    // normal file or folder rename. we don't have to do a rename for the sharing component. the sharing
                    // component reside on the top level folder.
                    FilesystemClient.DefaultInstance.Rename(parms.Sandbox, parms.OldFullPath, newFullPath, new SubProgressMonitor(monitor, 70));
                }

                return null;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// A successful run shows nothing. Cancellation without an error also reaches the generic
        /// handler at the end, with a null error.
        /// </summary>
        static void RunCompleted(RenameFileParms parms, Object result, bool isCancelled, Exception error)
        {
            if (isCancelled || (error != null))
            {
                if (error != null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error renaming file or folder " + error);

                    if (error is UnresolvedChangesInFolderToRenameException)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "The top level folder being renamed has unresolved changes. Prompt the user to checkin.");
                        MessageDialog.Info(FileSystemUILibraryConstants.RenameInRepository, FileSystemUILibraryConstants.PromptForCheckin);
                        return;
                    }
                    else if (error is TeamRepositoryException)
                    {
                        // parse out the error data and display detailed errors.
                        TeamRepositoryException repoExp = error as TeamRepositoryException;
                        // Error data that is not a JSONObject gives null, which falls through to
                        // the generic handler.
                        RenameExceptionDetails details = ParseExceptionForDetails(repoExp.ErrorStatusData as JSONObject);
                        // details is non-null whenever "-children" had entries, even if none
                        // carried a message, so the dialog can show an empty list.
                        if (details != null)
                        {
                            DetailedMultipleMessageDialog dialog = new DetailedMultipleMessageDialog(null, FileSystemUILibraryConstants.RenameInRepositoryFailedTitle,
                                error.Message, details.Details.ToArray(), SystemIcons.Error, DetailedMultipleMessageDialog.OK_Cancel, MessageBoxResult.OK);
                            WPFUtil.ShowModalDialog(dialog);

                            return;
                        }
                    }
                }

                // Reached for cancellation, for other exception types, and for repository errors
                // without a "-children" array.
                string message = string.Format(FileSystemUILibraryConstants.RenameInRepositoryFailedMessage, parms.OldFullPath, parms.NewName);
                ExceptionHandler.Handle(null, FileSystemUILibraryConstants.RenameInRepositoryFailedTitle, message, error);
            }
        }

        /// <summary>
        /// Only a shared resource whose share names a non-empty component id is checked against
        /// pending changes; every other case returns false.
        /// </summary>
        private static bool SharingComponentHasUnresolvedChanges(ResourcePropertiesDTO resourceDto)
        {
            if (resourceDto != null && resourceDto.Shared)
            {
                ShareDTO share = resourceDto.Share;
                if (share != null)
                {
                    string componentId = share.ComponentItemId;
                    if (!string.IsNullOrEmpty(componentId))
                    {
                        return PendingChangesUtil.ComponentHasUnresolvedChanges(componentId);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This function parses out the affected ids or whatever details are provided in the exception data.
        /// </summary>
        private static RenameExceptionDetails ParseExceptionForDetails (JSONObject errorData)
        {
            // Collects each non-empty "-message" from the "-children" array. For example, children
            // with messages "a" and "" yield ["a"]. It returns null when the data is null, the
            // array is missing or empty, or parsing throws, for instance when an element is not a
            // JSONObject.
            RenameExceptionDetails details = null;

            try
            {
                if (errorData != null)
                {
                    JSONArray children = errorData.Get("-children") as JSONArray;
                    if (children != null && children.Count > 0)
                    {
                        List<string> detailsList = new List<string>(children.Count);

                        foreach (JSONObject child in children)
                        {
                            if (child != null)
                            {
                                string message = child.Get("-message") as string;
                                if (!string.IsNullOrEmpty(message))
                                {
                                    detailsList.Add(message);
                                }
                            }
                        }

                        details = new RenameExceptionDetails(detailsList);
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to parse rename in repository exception. Won't be able to show any detailed information: " + e);
            }

            return details;
        }
    }
}
