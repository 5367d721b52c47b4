/*
 * Renames or moves one shared file or folder inside a sandbox and records the change in source
 * control. WorkerRun checks the paths and the repository connection, refuses moves into another
 * component, and asks the user to confirm when it finds incoming changes, unresolved changes or an
 * item already at the target. It then moves the item on disk, refreshes the sync view and asks the
 * filesystem client to combine the resulting delete and add. After that it checks the item in, can
 * associate a work item and deliver, and points the user to the pending changes view when delivery
 * is off or a step failed. A finally block moves the item back to the old path whenever the undo
 * flag was set along the way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.@internal;
using SessionDataCache = com.ibm.team.msscci.@internal.SessionDataCache;
using com.ibm.team.msscci.util;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.msscci.operations
{
    /// <summary>
    /// 
    /// This class handles the file rename operation during SourceControlFile API
    /// </summary>
    public class RenameOperation : BaseOperation
    {
        /// <summary>
        /// Path of the item before the rename; it must exist when WorkerRun starts, and the finally
        /// block moves the item back here on undo.
        /// </summary>
        private readonly string m_oldPath;
        /// <summary>
        /// Target path; its parent folder is looked up to check that it lies in the same component
        /// as the source.
        /// </summary>
        private readonly string m_newPath;
        /// <summary>
        /// Only passed on to work item association after check-in; the sandbox path itself is read
        /// from the static SessionDataCache.SandboxPath.
        /// </summary>
        private readonly SessionDataCache m_sessionData;

        /// <summary>
        /// Rename result codes count down from -50, so a failed check-in returns -50 and a failed
        /// work item association returns -51.
        /// </summary>
        protected static readonly int RENAME_ERR_BASE = -50;
        public static readonly int RENAME_ERR_CHECKIN_FAILED = RENAME_ERR_BASE;
        public static readonly int RENAME_ERR_ASSOCIATE_WI_FAILED = RENAME_ERR_BASE - 1;
        /// <summary>
        /// Also passes a dispatcher to the base operation; the paths are stored as given and
        /// checked only when WorkerRun runs.
        /// </summary>
        public RenameOperation(Dispatcher dispatcher, String oldPath, String newPath, String title,
          SessionDataCache sessionData)
          : base(dispatcher, title)
        {
            m_oldPath = oldPath;
            m_newPath = newPath;
            m_sessionData = sessionData;
        }

        /// <summary>
        /// Variant without a dispatcher; paths and session data are stored as given and checked
        /// only when WorkerRun runs.
        /// </summary>
        public RenameOperation(String oldPath, String newPath, String title,
          SessionDataCache sessionData)
          : base(title)
        {
            m_oldPath = oldPath;
            m_newPath = newPath;
            m_sessionData = sessionData;
        }

        /// <summary>
        /// Returns OPERATION_OK, one of the base OPERATION_ codes, a RENAME_ERR code, or the code
        /// produced by connection validation or delivery validation.
        /// </summary>
        protected override int WorkerRun(Object argument, IProgressMonitor monitor)
        {
            // Both paths must be non-empty and the old path must exist; this check returns before
            // progress is started, so monitor.Done is not reached on this path.
            if (String.IsNullOrEmpty(m_oldPath) || String.IsNullOrEmpty(m_newPath) ||
              !ResilientPath.Exists(m_oldPath))
            {
                RTCTrace.Msg(TraceLevel.Error, "RenameOperation.Run(): Sanity check failed");
                return OPERATION_ERR_INVALID_FILE_PATH;
            }

            int result = OPERATION_OK;
            // Decided from the old path while it still exists; the same flag selects Directory or
            // File calls both for the move and for the move back in the finally block.
            bool isDirectory = MsscciUtil.IsDirectory(m_oldPath);
            // When true at the end, the finally block moves the item from the new path back to the
            // old one; it is set from the keep-local preference after a successful move and by a
            // failed CombineDeleteAdd or check-in.
            bool undo = false;

            ResourcePropertyData sourceProperties = null;
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, DialogTitle, 100);
                monitor.Worked(10); // 10%

                ITeamRepository sourceRepo = null, desktopRepo = null;
                // Passed by reference starting as true; after the call only sourceProperties,
                // sourceRepo and result are used here.
                bool forceFetch = true;
                // On failure the validation supplies the error code through result, which is
                // returned unchanged; the finally block still calls monitor.Done.
                if (!MsscciUtil.ValidateRepositoryConnections(TheDispatcher, m_oldPath, SessionDataCache.SandboxPath,
                                                              true,
                                                              out sourceProperties, ref forceFetch, out sourceRepo,
                                                              out desktopRepo, out result,
                                                              new SubProgressMonitor(monitor, 10)))
                    return result;

                if (sourceProperties == null)
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 String.Format("RenameOperation.Run(): Error getting resource properties for {0}",
                                               m_oldPath));
                    return (result = OPERATION_ERR_FAILED);
                }

                if (!sourceProperties.IsShared)
                {
                    TraceLogUtil.TraceError(
                      String.Format("RenameOperation.Run(): Resource {0} is not shared", m_oldPath));
                    return (result = OPERATION_ERR_NOT_SOURCE_CONTROLLED);
                }


                // A null or empty parent folder for the new path is treated as an invalid
                // destination.
                var destDir = ResilientPath.GetDirectoryName(m_newPath);
                if (String.IsNullOrEmpty(destDir))
                {
                    TraceLogUtil.TraceError(
                      String.Format("RenameOperation.Run(): Destination folder is invalid"));
                    return (result = OPERATION_ERR_INVALID_FILE_PATH);
                }
                // If no properties come back for the destination folder, the component check below
                // is skipped and the rename goes on.
                ResourcePropertyData destProperties = ResourcePropertyData.GetResourceProperties(destDir,
                                                                                                  SessionDataCache
                                                                                                    .SandboxPath, false,
                                                                                                  new SubProgressMonitor
                                                                                                    (monitor, 5));

                //RenameOperation/Move - this operation works for items which belong to the same component in the source control
                if (destProperties != null && !sourceProperties.ComponentId.Equals(destProperties.ComponentId))
                {
                    TraceLogUtil.TraceError(
                      String.Format("RenameOperation.Run(): The destination folder belongs to a different component. This is not supported"));
                    return (result = OPERATION_ERR_NOT_SUPPORTED);
                }

                // check for incoming changes or unresolved conflicts; ask the user before proceeding
                IncomingFileSyncInformation[] incomingInfo = null;
                // Both sync cache lookups use only the source item id, so anything already at the
                // destination is caught solely by the existence check on the new path below.
                SyncCache.Instance.GetChangesetDataForIncomingFiles(new[] {sourceProperties.FullPath},
                                                                    new[] {sourceProperties.ItemId}, out incomingInfo,
                                                                    new SubProgressMonitor(monitor, 10));

                List<string> resourcesById = null;
                List<string> changesetsById = null;
                SyncCache.Instance.GetUnresolvedChangesDataById(new[] {sourceProperties.ItemId}, out resourcesById,
                                                                out changesetsById,
                                                                new SubProgressMonitor(monitor, 10));

                bool proceed = true;
                // incoming changesets were found OR there was a resource found matching the destination path
                if (incomingInfo != null && incomingInfo.Length > 0 || (changesetsById != null && changesetsById.Count > 0) ||
                  ResilientPath.Exists(m_newPath))
                {
                    // The dialog is shown through RunInUIThread with No as its default; the answer
                    // is written into the captured proceed variable, which is read after the call.
                    RunInUIThread(new ThreadStart(() =>
                                    {
                                        var bmd = new BasicMessageDialog(null, JazzScmScciResourcesUtil.Rename_Operation,
                                                                         JazzScmScciResourcesUtil.PotentialConflictsDetected +
                                                                         String.Format(
                                                                           JazzScmScciResourcesUtil.Proceed_Question,
                                                                           JazzScmScciResourcesUtil.Rename),
                                                                         SystemIcons.Information,
                                                                         BasicMessageDialog.Yes_No, MessageBoxResult.No);
                                        WPFUtil.ShowModalDialog(bmd);
                                        proceed = bmd.Result == MessageBoxResult.Yes;
                                    }));
                }

                if (!proceed)
                {
                    RTCTrace.Msg(TraceLevel.Info, "RenameOperation.Run(): Returning since user cancelled operation");
                    return (result = OPERATION_CANCELLED);
                }
                try
                {
                    // An existing item at the new path is deleted first, recursively for folders,
                    // because Directory.Move and File.Move throw when the destination exists;
                    // anything still left at the old path after the move is deleted as well.
                    if (isDirectory)
                    {
                        if (ResilientPath.Exists(m_newPath))
                        {
                            RTCTrace.Msg(TraceLevel.Verbose,
                                         String.Format(
                                           "RenameOperation.Run(): Before Move; New Path {0} exists; deleting", m_newPath));
                            Directory.Delete(m_newPath, true);
                        }
                        Directory.Move(m_oldPath, m_newPath);
                        if (ResilientPath.Exists(m_oldPath))
                        {
                            RTCTrace.Msg(TraceLevel.Verbose,
                                         String.Format(
                                           "RenameOperation.Run(): After Move; Old Path {0} still exists; deleting", m_newPath));
                            Directory.Delete(m_oldPath, true);
                        }
                    }
                    else
                    {
                        if (ResilientPath.Exists(m_newPath))
                        {
                            RTCTrace.Msg(TraceLevel.Verbose,
                                         String.Format(
                                           "RenameOperation.Run(): Before Move; New Path {0} exists; deleting", m_newPath));
                            File.Delete(m_newPath);
                        }
                        File.Move(m_oldPath, m_newPath);
                        if (ResilientPath.Exists(m_oldPath))
                        {
                            RTCTrace.Msg(TraceLevel.Verbose,
                                         String.Format(
                                           "RenameOperation.Run(): After Move; Old Path {0} still exists; deleting", m_newPath));
                            File.Delete(m_oldPath);
                        }
                    }
                    // With the keep-local preference on, undo is set although the move worked, so
                    // after check-in and the remaining steps the finally block moves the item back
                    // to its old path on disk.
                    undo =
                      MsScciPreferenceManager.DefaultInstance.SccPreferences.KeepLocalFileAfterRename;
                    RTCTrace.Msg(TraceLevel.Verbose, "RenameOperation.Run(): Preference Rename.KeepLocalFile: " + undo);
                }
                catch (Exception ex)
                {
                    // Any failure in the local delete or move ends the operation while undo is
                    // still false, so nothing is moved back.
                    TraceLogUtil.TraceError(String.Format("RenameOperation.Run(): Error while renaming locally: {0} -> {1}",
                                                          m_oldPath, m_newPath));
                    RTCTrace.Exception(ex);
                    return (result = OPERATION_ERR_FAILED);
                }

                // Refreshes the sandbox sync view after the disk move and before the delete and
                // add are combined.
                FilesystemClient.DefaultInstance.GetRefreshSyncView(SessionDataCache.SandboxPath,
                                                                    new SubProgressMonitor(monitor, 15));

                // Only logged; the operation goes on even if something is still present at the old
                // path.
                if (ResilientPath.Exists(m_oldPath))
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 String.Format("RenameOperation.Run(): Resource {0} still existing after move!!!",
                                               m_oldPath));
                }

                try
                {
                    // Combines the deletion at the old path with the addition at the new path in
                    // the sandbox; this step has the largest progress share, 70 units.
                    FilesystemClient.DefaultInstance.CombineDeleteAdd(SessionDataCache.SandboxPath, m_oldPath, m_newPath,
                                                                      new SubProgressMonitor(monitor, 70));
                }
                catch (Exception ex)
                {
                    TraceLogUtil.TraceError("RenameOperation.Run(): Error doing CombineDeleteAdd");
                    RTCTrace.Exception(ex);
                    // Setting undo makes the finally block restore the item to its old path before
                    // the error is returned.
                    undo = true;
                    return (result = OPERATION_ERR_FAILED);
                }

                // The subtask text with "old -> new" filled in; it serves as the check-in comment
                // and is also passed to work item association.
                var comment = String.Format(JazzScmScciResourcesUtil.Renaming_Files_Subtask, ( m_oldPath + " -> " + m_newPath ));

                // check-in the modified resources
                var checkInResult = FilesystemClient.DefaultInstance.CheckInVersionables(SessionDataCache.SandboxPath,
                                                                                          sourceRepo.ConnectionInfo.
                                                                                            RepositoryURI,
                                                                                          sourceProperties.WorkspaceId,
                                                                                          sourceProperties.ComponentId, null,
                                                                                          comment,
                                                                                          new[] {sourceProperties.ItemId},
                                                                                          null, null,
                                                                                          new SubProgressMonitor(monitor,
                                                                                                                 50));

                // No changed resources where checked-in
                if (checkInResult == null || checkInResult.ChangeSetsCommitted == null || checkInResult.ChangeSetsCommitted.Length <= 0)
                {
                    // A null result or no committed change sets counts as a failed check-in; undo
                    // is set so the disk move is reverted, and -50 is returned.
                    TraceLogUtil.TraceError("RenameOperation.Run(): Error while checking in the changes");
                    undo = true;
                    return (result = RENAME_ERR_CHECKIN_FAILED);
                }

                // Update Work item changeset associations.
                if (MsScciPreferenceManager.DefaultInstance.SccPreferences.AssociateWorkitemOnCheckIn &&
                  !MsscciUtil.AssociateWorkItem(TheDispatcher, sourceProperties.RepositoryURI,
                                                checkInResult.ChangeSetsCommitted, comment, null, null, null,
                                                m_sessionData,
                                                new SubProgressMonitor(monitor, 20)))
                {
                    // Reached only when association is enabled and fails; -51 is returned without
                    // setting undo, so the moved item and its check-in stay in place.
                    TraceLogUtil.TraceWarning("RenameOperation.Run(): Error associating workitem");
                    return (result = RENAME_ERR_ASSOCIATE_WI_FAILED);
                }

                if (MsScciPreferenceManager.DefaultInstance.SccPreferences.DeliverFilesAfterRename)
                {
                    // The outgoing sync data for the change sets just committed is looked up by
                    // their ids and then delivered from the sandbox.
                    OutgoingFileSyncInformation[] changesToDeliver = null;
                    SyncCache.Instance.CurrentSyncCache.GetChangeSetDataForChangeSetIds(checkInResult.ChangeSetsCommitted,
                                                                                        out changesToDeliver,
                                                                                        new SubProgressMonitor(monitor, 10));

                    var deliverResult = MsscciUtil.Deliver(SessionDataCache.SandboxPath, changesToDeliver,
                                                           new SubProgressMonitor(monitor, 10));

                    // handle post deliver of the change-set
                    if (!MsscciUtil.ValidatePostDeliver(deliverResult, TheDispatcher, out result))
                    {
                        // ValidatePostDeliver writes its own code into result; anything other than
                        // OPERATION_OK also makes the dialog below show the error text.
                        TraceLogUtil.TraceError("RenameOperation.Run(): Error during delivery; Result = " + result);
                    }
                    else
                    {

                        TraceLogUtil.TraceInfo("RenameOperation.Run(): Rename changes delivered");
                    }
                }


                /* Inform user to open pending changesview */
                if (result != OPERATION_OK || !MsScciPreferenceManager.DefaultInstance.SccPreferences.DeliverFilesAfterRename)
                {
                    // Shown when result is not OK or delivery is turned off; the pending changes
                    // view is opened first, and the dialog text names an error only when result is
                    // not OK.
                    RunInUIThread(new ThreadStart(() =>
                    {
                        String descriptionText = result != OPERATION_OK ? JazzScmScciResourcesUtil.ErrorDetected_OpenPendingChanges : JazzScmScciResourcesUtil.RenameFiles_OpenPendingChanges_Message;
                        var msg = new BasicMessageDialog(null, JazzScmScciResourcesUtil.Rename_Operation,
                                                          descriptionText,
                                                          SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                        MsScciPcViewer.Instance.ShowPendingChangesView(SessionDataCache.SandboxPath, false);
                        // Show dialog
                        WPFUtil.ShowModalDialog(msg);
                    }));
                }
            }
            finally
            {
                // The move back picks Directory.Move or File.Move from the isDirectory flag; an
                // exception is only logged, so the method still returns the result set earlier.
                if (undo)
                {
                    try
                    {
                        if (isDirectory)
                        {
                            Directory.Move(m_newPath, m_oldPath);
                        }
                        else
                        {
                            File.Move(m_newPath, m_oldPath);
                        }
                        RTCTrace.Msg(TraceLevel.Info,
                                     String.Format("RenameOperation.Run(): Moved back resource {0} to {1}", m_newPath,
                                                   m_oldPath));
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Error,
                                     String.Format("RenameOperation.Run(): Error while moving back resource {0} to {1}",
                                                   m_newPath, m_oldPath));
                        RTCTrace.Exception(ex);
                    }

                    // Logged as a warning when the move back did not clear the new path, for
                    // example because it threw.
                    if (ResilientPath.Exists(m_newPath))
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                                     String.Format("RenameOperation.Run(): New path {0} still exists after move back!!!",
                                                   m_newPath));
                    }
                }

                // Runs on every path once progress was started, including early returns and
                // exceptions inside the try.
                monitor.Done();
            }

            return result;
        }
    }
}
