using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Linq;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.util {
    /// <summary>
    /// Helper class for logging in and moving files.
    /// </summary>
    internal class MoveInSolutionHelper {
        /// <summary>
        /// Key under which the "do not show again" choice for the refresh notice is stored;
        /// renaming it makes users who opted out see the notice again.
        /// </summary>
        private const String REFRESH_PROJECT_STORE_NAME = "ManuallyRefreshProjectsAfterMove";

        /// <summary>
        /// Move the files in osPath oldPath to the destination into the jazz repository
        /// This function calls a version of the IDE move command. This version informs the user that the
        /// change of path may cause a loss of history and allow them to cancel the move. If the move goes 
        /// through, the sourceFilesOrFolders list will be updated to reflect the moves that actually went through.
        /// </summary>
        /// 
        /// <param name="sandbox"> A path to the sandbox that contains files and folders to move.</param>
        /// <param name="oldFileOrFolderFullNames"> The full paths of the files and/or folders that will be moved, before being moved.</param>
        public void MoveFilesOrFolders(String sandbox, IList<String> oldFileOrFolderFullNames) {
            // The real move runs only after login succeeds, inside the delegate, so nothing is
            // checked or moved for a sandbox the user cannot reach.
            FilesystemUtil.DoLoginOperation(sandbox, oldFileOrFolderFullNames,
                                            ScmUIResources.MOVE_FILE_OR_FOLDER_ACTION_NAME,
                                            new ThreadStart(delegate
                                            {
                                                MoveFilesOrFoldersPostLogin(sandbox, oldFileOrFolderFullNames);
                                            }), true);
        }

        private void MoveFilesOrFoldersPostLogin(string sandbox, IList<string> oldFileOrFolderFullNames)
        {
            // A null or empty destination means no target was chosen, and the whole move is
            // skipped without any warning.
            String destinationFolder = MoveFilesUtility.GetDestinationFolder(sandbox, oldFileOrFolderFullNames);

            if (!String.IsNullOrEmpty(destinationFolder))
            {
                Boolean failedToDetermine;
                Boolean isAcrossComponents = IsMoveAcrossComponents(sandbox, oldFileOrFolderFullNames, destinationFolder, out failedToDetermine);

                Boolean moveAllowed = true;

                // An undetermined result gets the generic warning instead of silently allowing the
                // move, so the user still decides whether to risk history.
                if (failedToDetermine)
                {
                    moveAllowed = ShowGenericWarningForLossOfHistory();
                }
                else if (isAcrossComponents)
                {
                    moveAllowed = ShowWarningForLossOfHistory();
                }
                if (moveAllowed)
                {
                    // The refresh notice is shown before the move, so the user has read it by the
                    // time projects change underneath the solution.
                    InformUserForSolutionRefresh();
                    MoveFilesUtility.MoveFilesOrFoldersPostLogin(sandbox, oldFileOrFolderFullNames, destinationFolder);
                }
            }
        }

        /// <summary>
        /// Determine if the moved files are being moved across components.
        /// </summary>
        /// 
        /// <param name="sandbox"> Path to the sandbox.</param>
        /// <param name="oldFileOrFolderFullNames">Paths to the files and folders that are being moved.</param>
        /// <param name="destinationFolder"> The OSPath to the folder that the files will be moved into.</param>
        /// <param name="failedToDetermine"> Whether or not we were able to determine if the move was across components or not</param>
        /// <returns> True if the moves are happening across components, false otherwise.</returns>
        private bool IsMoveAcrossComponents(string sandbox, IList<String> oldFileOrFolderFullNames, String destinationFolder,
                                           out bool failedToDetermine)
        {
            // The out value must be set on every path; it starts false and only takes the final
            // result after the blocking run has completed.
            failedToDetermine = false;
            ResourcePropertiesDTO destinationResourceProperty = null;
            ResourcePropertiesDTO[] movedFilesResourceProperties = null;
            bool foundCrossComponentMove = false;
            bool cantDecide = false;

            //For some reason it is necesary to show the progress information in the status bar.
            //Trying to show it in part of the dialog does not work.
            VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher,
                                                                             ScmUIResources.MoveFileOrFolderTitle);

            OperationRunner<object, object> anotherRunner = new OperationRunner<object,object>(viewer);
            // Blocking makes Run return only after the completion delegate has set cantDecide and
            // foundCrossComponentMove, so the values read at the end are final.
            anotherRunner.IsBlocking = true;

            anotherRunner.Run(
                delegate(object nullObj, IProgressMonitor monitor) 
                {
                    // Ten units are split into 3 for the destination lookup and 6 for the moved
                    // items, leaving one unit unused.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                    try
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        destinationResourceProperty = client.GetResourcePropertiesFromOSPath(destinationFolder,
                                                                                             new SubProgressMonitor(
                                                                                                 monitor, 3));
                        movedFilesResourceProperties = client.GetResourcePropertiesFromOSPaths(
                            oldFileOrFolderFullNames.ToArray(),
                            new SubProgressMonitor(
                                monitor, 6));

                        return null;
                    }
                    finally{
                        // Done runs even when a lookup throws, so the status bar progress always
                        // finishes.
                        monitor.Done();
                    }
                }, null,
                delegate(Object nullObj, Object result, bool isCancelled,
                         Exception error) 
                {
                    // Cancellation or an error makes the answer unknown rather than "same
                    // component", which leads to the generic warning.
                    if (isCancelled || error != null)
                    {
                        RTCTrace.Msg(TraceLevel.Info,
                                     "Failed to determine if resource move from solution explorer is across components::\n " +
                                     "Operation Cancelled: " + isCancelled + "\n" +
                                     "Error: " + error);
                        cantDecide = true;
                        return;
                    }
                    String componentItemId = null;
                    // A destination that is not shared, or has no share or component id, cannot be
                    // compared against, so the move counts as undecided.
                    if (destinationResourceProperty != null && destinationResourceProperty.Shared && destinationResourceProperty.Share != null)
                    {
                        componentItemId = destinationResourceProperty.Share.ComponentItemId;
                    }
                    cantDecide = (componentItemId == null);

                    // A null result for the moved items leaves the move neither undecided nor
                    // across components, so it proceeds with no warning.
                    if (!cantDecide && movedFilesResourceProperties != null)
                    {
                        foreach (ResourcePropertiesDTO resource in movedFilesResourceProperties)
                        {
                            if (resource.Shared && resource.Share != null)
                            {
                                String movedResourceComponentItemId = resource.Share.ComponentItemId;
                                // A moved item with a null component id counts as a
                                // cross-component move; the first mismatch stops the scan.
                                if (movedResourceComponentItemId == null ||
                                    !movedResourceComponentItemId.Equals(componentItemId))
                                {
                                    foundCrossComponentMove = true;
                                    return;
                                }
                            }
                            else
                            {
                                // One unshared moved item makes the whole move undecided, even if
                                // items checked earlier matched the destination.
                                cantDecide = true;
                                return;
                            }
                        }
                    }
                }
                );

            failedToDetermine = cantDecide;
            return foundCrossComponentMove;
        }

        private Boolean ShowGenericWarningForLossOfHistory()
        {
            return ShowOkCancelMessage(ScmUIResources.GenericHistoryWillBeLostMessage);
        }

        private Boolean ShowWarningForLossOfHistory()
        {
            return ShowOkCancelMessage(ScmUIResources.HistoryWillBeLostMessage);
        }

        private Boolean ShowOkCancelMessage(String message)
        {
            MessageBoxResult result =
                            MessageDialog.OkCancel(
                                null,
                                ScmUIResources.MoveFileOrFolderTitle,
                                message,
                                System.Drawing.SystemIcons.Warning, MessageBoxResult.OK);
            // Any result other than OK, including closing the dialog, cancels the move.
            return result == MessageBoxResult.OK;
        }

        private void InformUserForSolutionRefresh()
        {
            DoNotAskAgainCheckbox doNotAskAgain = new DoNotAskAgainCheckbox(REFRESH_PROJECT_STORE_NAME, ScmUIResources.DONT_SHOW_AGAIN);

            // Once the user has opted out, the notice is never shown again.
            if (doNotAskAgain.DoNotShowAgain())
            {
                return;
            }

            String message = ScmUIResources.SolutionRefreshNeededMessage;

            BasicMessageDialog dialog = new BasicMessageDialog(null, ScmUIResources.MoveFileOrFolderTitle,
                                                               message, System.Drawing.SystemIcons.Information,
                                                               BasicMessageDialog.OK, MessageBoxResult.OK);
            dialog.SetDialogContent(doNotAskAgain.CreateDialogContent());
            WPFUtil.ShowModalDialog(dialog);
        }
    }
}
