/*
 * Undoes the checkout of one or more shared files in the sandbox, choosing per file whether to
 * revert local edits, undo checked-in outgoing change sets, or leave the file alone because
 * unresolved conflicts exist. WorkerRun handles each path on its own: any failure sets the shared
 * result code and moves on to the next path, so one bad file does not stop the rest and the last
 * error recorded is the one returned. Files locked by the current user are collected and, when the
 * unlock preference is on, passed in one batch to UnlockResourcesOperation after the loop. If any
 * conflict was seen, HandleConflict shows a single warning and opens the pending changes view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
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
    /// This class handles the file uncheckout operation during SourceControlFile API
    /// </summary>
    public class UncheckoutOperation : BaseOperation
    {
        protected static readonly int UNCHECKOUT_ERR_BASE = -30;
        public static readonly int UNCHECKOUT_ERR_FILE_NOT_CHECKEDOUT = UNCHECKOUT_ERR_BASE;

        /// <summary>
        /// paths of the files which has to be uncheckout
        /// </summary>
        public String[] m_resourcePaths;

        /// <summary>
        /// SessionDataCache, which stores session information like Sandbox path
        /// </summary>
        public SessionDataCache m_sessionData;

        /// <summary>
        /// Stores the array reference and session data as given; they are checked only when
        /// WorkerRun runs.
        /// </summary>
        public UncheckoutOperation(Dispatcher dispatcher, String title, String[] resourcePaths,
                                   SessionDataCache sessionData) : base(dispatcher, title)
        {
            m_resourcePaths = resourcePaths;
            m_sessionData = sessionData;
        }

        /// <summary>
        /// Variant without a dispatcher; the same fields are set and checked later in WorkerRun.
        /// </summary>
        public UncheckoutOperation(String title, String[] resourcePaths,
                                   SessionDataCache sessionData) : base(title)
        {
            m_resourcePaths = resourcePaths;
            m_sessionData = sessionData;
        }

        protected override int WorkerRun(Object argument, IProgressMonitor monitor)
        {
            // A null or empty path list, missing session data or an unset static sandbox path
            // fails the whole operation before progress begins.
            if (m_resourcePaths == null || m_resourcePaths.Length <= 0 || m_sessionData == null ||
              String.IsNullOrEmpty(SessionDataCache.SandboxPath))
            {
                RTCTrace.Msg(TraceLevel.Error, "UncheckoutOperation.Run(): Sanity check failed");
                return OPERATION_ERR_INVALID_FILE_PATH;
            }

            // Progress runs on 200 units: roughly 100 shared across the paths, 50 after the loop
            // and 25 for unlocking.
            monitor = ProgressMonitorUtil.BeginWork(monitor, DialogTitle, 200); // 200
            int result = OPERATION_OK;
            // Integer share of 100 per path, so 3 paths get 33 units each and 7 paths get 14; the
            // sanity check above rules out dividing by zero.
            int perResourceWorkedUnit = (int)( 100.0 / m_resourcePaths.Length );
            bool isConflictDetected = false;
            List<String> resourcesToUnlock = new List<String>();
            bool unlockOnUndoCheckout = false;

            // Read once before the loop so every path uses the same setting.
            unlockOnUndoCheckout = MsScciPreferenceManager.DefaultInstance.SccPreferences.UnlockFileOnUndoCheckout;
            RTCTrace.Msg(TraceLevel.Verbose, String.Format("UncheckoutOperation.Run(): Preference Uncheckout.UnlockResource = {0}", unlockOnUndoCheckout));

            for (int i = 0; i < m_resourcePaths.Length; i++)
            {
                String resourcePath = m_resourcePaths[i];
                ITeamRepository sourceRepo = null, desktopRepo = null;
                bool forceFetch = true;
                int validateResult;
                ResourcePropertyData sourceProperties = null;
                monitor.Subtask =
                  String.Format(JazzScmScciResourcesUtil.GettingResourceProperties_Subtask, resourcePath);
                if (!MsscciUtil.ValidateRepositoryConnections(TheDispatcher, resourcePath,
                                                              SessionDataCache.SandboxPath,
                                                              true, out sourceProperties,
                                                              ref forceFetch, out sourceRepo, out desktopRepo, out validateResult,
                                                              new SubProgressMonitor(monitor, perResourceWorkedUnit)))
                {
                    // The validation's code is kept and the path skipped; a later path that
                    // succeeds does not reset result.
                    result = validateResult;
                    continue;
                }
                // If the validation left forceFetch false, the properties are fetched again for
                // this path.
                if (!forceFetch)
                    sourceProperties =
                        ResourcePropertyData.GetResourceProperties(resourcePath, SessionDataCache.SandboxPath,
                                                                  true, new SubProgressMonitor(monitor, perResourceWorkedUnit));

                if (sourceProperties == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format(
                      "Checkout: Getting resource properties for {0} failed; skipping it",
                      resourcePath));
                    result = OPERATION_ERR_FAILED;
                    continue;
                }
                if (!sourceProperties.IsShared)
                {
                    TraceLogUtil.TraceError(
                      String.Format("UncheckoutOperation.Run(): Resource {0} is not shared; skipping it", resourcePath));
                    result = OPERATION_ERR_NOT_SOURCE_CONTROLLED;
                    continue;
                }

                IncomingFileSyncInformation[] incomingInfo = null;
                monitor.Subtask =
                  String.Format(JazzScmScciResourcesUtil.GettingSyncStatus_Subtask, resourcePath);
                SyncCache.Instance.GetChangesetDataForIncomingFiles(new[] { sourceProperties.FullPath },
                                                                    new[] { sourceProperties.ItemId }, out incomingInfo,
                                                                    new SubProgressMonitor(monitor, 10));

                OutgoingFileSyncInformation[] outgoingInfo = null;
                SyncCache.Instance.GetChangesetDataForOutgoingFiles(new[] { sourceProperties.ItemId }, out outgoingInfo,
                                                                    new SubProgressMonitor(monitor, 10));

                List<string> resourcesById = null;
                List<string> changesetsById = null;
                SyncCache.Instance.GetUnresolvedChangesDataById(new[] { sourceProperties.ItemId }, out resourcesById,
                                                                out changesetsById,
                                                                new SubProgressMonitor(monitor, 10));

                monitor.Subtask = String.Format(JazzScmScciResourcesUtil.Undoing_Checkout_Subtask, resourcePath);
                // Modified means the item has unresolved changes by id or is marked dirty locally.
                bool isModified = resourcesById != null && resourcesById.Count > 0 || sourceProperties.IsDirty;
                // Conflicts take precedence: nothing is reverted or undone for this file, it is
                // only flagged so the conflict dialog appears once after the loop.
                if (changesetsById != null && changesetsById.Count > 0)
                {
                    TraceLogUtil.TraceWarning(
                      String.Format("UncheckoutOperation.Run(): Conflict detected for {0}", resourcePath));
                    isConflictDetected = true;
                }
                else if (isModified)
                {

                    // Reverts local changes for this single item id in its workspace and
                    // component; the out value is discarded.
                    if (!FilesystemUtil.UndoLocalChanges(sourceRepo, sourceProperties.WorkspaceId,
                                                         sourceProperties.ComponentId, new List<string> { sourceProperties.ItemId },
                                                         SessionDataCache.SandboxPath, out _,
                                                         new SubProgressMonitor(monitor, perResourceWorkedUnit)))
                    {
                        TraceLogUtil.TraceError(
                          String.Format(
                            "UncheckoutOperation.Run(): Error while undoing local change for {0}",
                            sourceProperties.FullPath));
                        result = OPERATION_ERR_FAILED;
                    }
                }
                else if (outgoingInfo != null && outgoingInfo.Length > 0)
                {

                    // step 3: check if the change-set with the modified item exists; if so undo change-set
                    foreach (OutgoingFileSyncInformation info in outgoingInfo)
                    {
                        // Each outgoing change set is fetched from the workspace by id; inactive
                        // ones set OPERATION_ERR_NOT_SUPPORTED and the loop goes on with the
                        // others.
                        ChangeSetSyncDTO changeset = null;
                        changeset = FilesystemClient.DefaultInstance.GetChangeSetInWorkspace(sourceRepo, sourceProperties.WorkspaceId, info.changesetId,
                                                new SubProgressMonitor(monitor, 5));

                        if (!changeset.IsActive)
                        {
                            TraceLogUtil.TraceError(
                                String.Format("UncheckoutOperation.Run(): Undoing change-set with comment {0} is not supported - since it is not active",
                                              changeset.ChangeSetComment));
                            result = OPERATION_ERR_NOT_SUPPORTED;
                        }
                        else
                        {
                            // Passes this item id together with the change set id, so the undo is
                            // aimed at this item within that change set.
                            if (!FilesystemUtil.UndoCheckedInChanges(sourceRepo, sourceProperties.WorkspaceId,
                                                                     sourceProperties.ComponentId, new List<string> { sourceProperties.ItemId },
                                                                     changeset.ChangeSetItemId,
                                                                     SessionDataCache.SandboxPath,
                                                                     new SubProgressMonitor(monitor,
                                                                                            perResourceWorkedUnit)))
                            {
                                TraceLogUtil.TraceError(
                                  String.Format(
                                    "UncheckoutOperation.Run(): Undoing the checked-in changes failed for {0}; Change set with comment: {1}",
                                    sourceProperties.FullPath, changeset.ChangeSetComment));
                                result = OPERATION_ERR_FAILED;
                            }
                        }
                    }

                }
                else if (!isModified)
                {
                    // Reached when the item has no conflicts, no local modification and no
                    // outgoing change sets; only an error trace is written and result is left
                    // unchanged.
                    TraceLogUtil.TraceError(
                      String.Format(
                        "UncheckoutOperation.Run(): Resource {0} is not modified. Nothing to uncheckout.",
                        resourcePath));
                }

                // Checked for every path that got this far, whichever branch ran above; the
                // collected list is used only when the unlock preference is on.
                if (sourceProperties.IsLocked && MsscciUtil.IsResourceLockedByMe(desktopRepo, sourceProperties))
                {
                    resourcesToUnlock.Add(resourcePath);
                }

                // Worked
                monitor.Worked(perResourceWorkedUnit);
            }

            // unlock all locked resources that are passed to this method
            monitor.Worked(50);
            // All collected paths are unlocked in one operation, and its outcome does not change
            // result.
            if (unlockOnUndoCheckout)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "UncheckoutOperation.Run(): Starting off unlocking operation");
                UnlockResourcesOperation op = new UnlockResourcesOperation(TheDispatcher, null);
                op.Run(resourcesToUnlock, new SubProgressMonitor(monitor, 25));
            }
            // Runs once on the UI thread however many paths had conflicts.
            if (isConflictDetected)
                RunInUIThread(new ThreadStart(HandleConflict));
            monitor.Done();
            return result;
        }

        /// <summary>
        /// The pending changes view is opened after the modal warning dialog, with true as the
        /// second argument where RenameOperation passes false.
        /// </summary>
        protected void HandleConflict()
        {
            var incomingConflicts = new BasicMessageDialog(null, JazzScmScciResourcesUtil.ConflictDetected_Title,
                                                           JazzScmScciResourcesUtil.ConflictDetected_OpenPendingChanges,
                                                           SystemIcons.Warning, BasicMessageDialog.OK,
                                                           MessageBoxResult.OK);
            WPFUtil.ShowModalDialog(incomingConflicts);
            MsScciPcViewer.Instance.ShowPendingChangesView(SessionDataCache.SandboxPath, true);
        }
    }
}
