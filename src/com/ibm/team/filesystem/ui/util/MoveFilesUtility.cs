using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.dialogs;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
namespace com.ibm.team.filesystem.ui.util
{

    /// <summary>
    /// Moves selected files or folders within one sandbox: login, pick a destination, then run the
    /// move on an operation runner with a progress dialog.
    /// </summary>
    public class MoveFilesUtility
    {

        /// <summary>
        /// API to move the files or folders
        /// </summary>
        /// <param name="sandbox">where files/folders will be moved into</param>
        /// <param name="oldFileOrFolderFullNames">where the files are moved from</param>
        public static void MoveFilesOrFolders(string sandbox, IList<string> oldFileOrFolderFullNames)
        {
            // The move itself is wrapped in a thread start so it runs only after the login
            // operation has completed; nothing is prompted or moved before that.
            FilesystemUtil.DoLoginOperation(sandbox, oldFileOrFolderFullNames, FilesystemUILibraryResources.MOVE_FILE_OR_FOLDER_ACTION_NAME, new System.Threading.ThreadStart(() => MoveFilesOrFoldersPostLogin(sandbox, oldFileOrFolderFullNames)), true);
        }

        /// <summary>
        /// Prompts the user with the dialog box to select a destination folder to move files/folders to
        /// </summary>
        /// <param name="sandbox"> where files/folders will be moved into</param>
        /// <param name="oldFileOrFolderFullNames">where the files are moved from, this is an assist parameter that determine the "Filter folder"</param>
        /// <returns></returns>
        public static string GetDestinationFolder(string sandbox,
            IList<string> oldFileOrFolderFullNames)
        {
            // The common ancestor of the selection is handed to the dialog as its filter folder;
            // it is null when the list is null or empty.
            MoveInSandboxDialog dialog = new MoveInSandboxDialog(null, sandbox, GetCommonAncestor(sandbox, oldFileOrFolderFullNames));
            WPFUtil.ShowModalDialog(dialog);
            // DialogResult is a nullable bool, so a closed dialog with no result counts the same
            // as Cancel and yields null.
            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                return dialog.DestinationFolder;
            }
            return null;
        }

        /// <summary>
        /// A null or empty destination means the user cancelled the dialog, so the method returns
        /// without moving anything.
        /// </summary>
        private static void MoveFilesOrFoldersPostLogin(string sandbox, IList<string> oldFileOrFolderFullNames)
        {
            //get the folder where the file/folder will be moved to.
            string moveDestination = GetDestinationFolder(sandbox, oldFileOrFolderFullNames);
            if (string.IsNullOrEmpty(moveDestination))
                return;
            MoveFilesOrFoldersPostLogin(sandbox, oldFileOrFolderFullNames, moveDestination);
        }

        /// <summary>
        /// Returns the deepest folder that contains every selected item. Example: C:\s\a\x.txt and
        /// C:\s\a\b\y.txt give C:\s\a. With one item it is that item's parent.
        /// </summary>
        private static string GetCommonAncestor(string sandbox, IList<string> oldFileOrFolderFullNames)
        {
            //no (valid) selected file or folder
            if (oldFileOrFolderFullNames == null || oldFileOrFolderFullNames.Count < 1)
                return null;

            //get all selected files/folders common ancestor. 
            String folderFullName = System.IO.Directory.GetParent(oldFileOrFolderFullNames[0]).FullName;
            // Once the first parent is already the sandbox root no higher common folder is wanted,
            // so the walk is skipped.
            if (oldFileOrFolderFullNames.Count == 1 || ResilientPath.Equals(folderFullName, sandbox))
                return folderFullName;

            //there are more than 1 file/folder
            foreach (String oldFileOrFolderFullName in oldFileOrFolderFullNames)
            {
                //a folder name can be contained within another folder name:
                //1 \one\twothree
                //2 \onetwo\three
                //"\one" must not be taken as an ancestor of "\onetwo", so whole folder names are compared
                bool isComplete = false;

                String currentFolderFullName = System.IO.Directory.GetParent(oldFileOrFolderFullName).FullName;
                // Climbs folderFullName one parent at a time until it equals or encloses the
                // current item's parent; appending the separator keeps C:\one from matching
                // C:\onetwo.
                while (!isComplete)
                {
                    // The prefix test ignores case. The climb only ends if some ancestor matches,
                    // so every item is expected to share a root with the first.
                    if (ResilientPath.Equals(currentFolderFullName, folderFullName) ||
                        currentFolderFullName.StartsWith(folderFullName.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                    {
                        isComplete = true;
                    }
                    else
                    {
                        //move a folder back
                        folderFullName = System.IO.Directory.GetParent(folderFullName).FullName;
                    }
                }
                // Reaching the sandbox root means no narrower ancestor can exist, so the remaining
                // items are not examined.
                if (ResilientPath.Equals(folderFullName, sandbox))
                    break;
            }
            return folderFullName;
        }

        /// <summary>
        /// move file/folder
        /// </summary>
        /// <param name="sandbox">file/folder belongs to</param>
        /// <param name="oldFileOrFolderFullNames">to be moved file/folder full names</param>
        /// <param name="moveDestination">to be moved to</param>
        public static void MoveFilesOrFoldersPostLogin(string sandbox, IList<string> oldFileOrFolderFullNames,
            String moveDestination)
        {
            //actually run the move operation.
            IProgressViewer operationRunnerProgressViewer = new ProgressMonitorDialog(null,
                FilesystemUILibraryResources.MOVE_FILE_OR_FOLDER_ACTION_NAME);
            // The runner calls RunOperation with the parameters and then RunCompleted with its
            // result, cancel flag and error.
            OperationRunner<MoveFileParams, object> runner = new OperationRunner<MoveFileParams, object>(
                operationRunnerProgressViewer);

            //MoveFileParams parameters
            List<MoveFileInfo> moveFileInfoList = new List<MoveFileInfo>();

            // populate the list 
            if (oldFileOrFolderFullNames.Count > 0)
            {
                // The new path of each item is the destination plus the item's own file or folder
                // name, so the items keep their names and are only moved under the destination.
                foreach (string oldFileOrFileFullName in oldFileOrFolderFullNames)
                {
                    MoveFileInfo moveFileInfo = new MoveFileInfo();
                    moveFileInfo.OldFileOrFlderFullName = oldFileOrFileFullName;

                    string shortName = ResilientPath.GetFileName(moveFileInfo.OldFileOrFlderFullName);
                    moveFileInfo.NewFileOrFolderFullName = ResilientPath.Combine(moveDestination, shortName);

                    //not moved
                    if (moveFileInfo.NewFileOrFolderFullName == oldFileOrFileFullName)
                    {
                        // Show error message. Cannot move file to be a sibling
                        MessageDialog.SimpleErrorMessage(null, FilesystemUILibraryResources.MOVE_IN_REPOSITORY_FAILED_TITLE, String.Format(FilesystemUILibraryResources.MoveFileDestinationSameAsSourceError, shortName));
                        // A single item whose destination equals its current path stops the whole
                        // request before any move starts; none of the items are moved.
                        return;
                    }
                    moveFileInfoList.Add(moveFileInfo);
                }
                MoveFileParams moveFileParams = new MoveFileParams
                {
                    Sandbox = sandbox,
                    DestinationFolder = moveDestination,
                    MoveFileInfo = new MoveFileInfo[moveFileInfoList.Count]
                };
                // This replaces the array sized in the initializer above with the filled list, so
                // MoveFileInfo always holds exactly the built entries.
                moveFileParams.MoveFileInfo = moveFileInfoList.ToArray();
                // Runs only for a non-empty selection; an empty list passes silently and shows no
                // dialog.
                runner.Run(RunOperation, moveFileParams, RunCompleted);
            }
        }

        /// <summary>
        /// Progress is split into 100 units: 10 to start, 10 for the sync check, 30 for the move
        /// and 10 in finally. The remaining units are never reported before Done.
        /// </summary>
        private static Object RunOperation(MoveFileParams parms, IProgressMonitor monitor)
        {

            try
            {
                // BeginWork may return a different monitor, and that one is used for every later
                // report, including the one in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemUILibraryResources.MOVE_MESSAGE, parms.DestinationFolder), 100);
                monitor.Worked(10); //STARTED

                // check for out of sync before moving the file
                List<String> outOfSyncComponent;
                // The sync check runs before any file is touched, so an out-of-sync workspace
                // aborts the move with nothing changed.
                if (FilesystemUtil.AreThereOutOfSyncWorkspaces(out outOfSyncComponent,
                    new SubProgressMonitor(monitor, 10)))
                {
                    // This exception type is caught by RunCompleted, which shows the out-of-sync
                    // warning for the listed components in place of the generic failure.
                    throw new WorkspaceOutofSyncException(FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE,
                        outOfSyncComponent);
                }

                if (parms.MoveFileInfo != null && parms.MoveFileInfo.Length != 0)
                {
                    // The two arrays are filled in the same order, so index i of the old names
                    // pairs with index i of the new names in the Move call.
                    string[] newFileOrFolderFullNames = new string[parms.MoveFileInfo.Length];
                    string[] oldFileOrFolderFullNames = new string[parms.MoveFileInfo.Length];
                    int i = 0;
                    foreach (MoveFileInfo info in parms.MoveFileInfo)
                    {
                        newFileOrFolderFullNames[i] = info.NewFileOrFolderFullName;
                        oldFileOrFolderFullNames[i] = info.OldFileOrFlderFullName;
                        i++;
                    }

                    // Move the to be moved file/folder to the new file/folder
                    FilesystemClient.DefaultInstance.Move(parms.Sandbox, oldFileOrFolderFullNames,
                        newFileOrFolderFullNames, new SubProgressMonitor(monitor, 30));
                }
                return null;
            }
            finally
            {
                // Runs on both success and exception, so the progress dialog is always closed.
                monitor.Worked(10); //COMPLETED
                monitor.Done();
            }
        }

        /**
         * Execute after the long running task has completed
         * 
         * @param parms, the parameters used in the operation
         */

        private static void RunCompleted(MoveFileParams parms, Object result, bool isCancelled, Exception error)
        {
            // A cancel with no error is ignored silently; only errors are logged and shown.
            if (isCancelled || error != null)
            {
                if (error != null)
                {
                    // Every error is written to the trace at warning level before it is shown to
                    // the user.
                    RTCTrace.Msg(TraceLevel.Warning, "Error renaming file or folder " + error);
                }
                if (error is WorkspaceOutofSyncException)
                {
                    FilesystemUtil.WarnOutOfSyncWorkspaces((error as WorkspaceOutofSyncException));
                }
                else
                {
                    // A cancel that also has an error reaches this branch too, as long as the
                    // error is not an out-of-sync exception.
                    ExceptionHandler.Handle(FilesystemUILibraryResources.MOVE_IN_REPOSITORY_FAILED_TITLE,
                        string.Format(FilesystemUILibraryResources.MOVE_FAILED_MESSAGE, parms.DestinationFolder),
                        error);
                }
            }
        }
    }
}
