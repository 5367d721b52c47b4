/*
 * Static helpers for a source-control integration layer that sits between host-facing operations
 * and the file-system, repository and work item clients. They check the results of deliver, share
 * and accept calls and turn them into BaseOperation result codes, which
 * ConvertBaseOpErrorToMsScciError then maps to the integers handed back to the host. Repository
 * checks log in, listen for cancel and login-error events, and can offer a connection dialog.
 * Every dialog goes through RunInUIThread, which runs synchronously on the given dispatcher. Other
 * helpers fetch or walk remote items, walk local folders, compare and validate paths, and find a
 * work item to link to delivered change sets.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.msscci.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.msscci.common;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.msscci.common.clientenv;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.msscci.common.@internal.preferences;
using BaseOperation = com.ibm.team.msscci.@internal.BaseOperation;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.data;


namespace com.ibm.team.msscci.common.util
{
    /// <summary>
    /// Holds only static members and keeps no state of its own; the state it reads and changes
    /// lives in SessionDataCache, the FilesystemClient and repository client singletons, and the
    /// preference manager.
    /// </summary>
    public class MsscciUtil
    {
        /// <summary>
        /// Application names that callers compare against SessionDataCache.ApplicationName through
        /// IsApplication.
        /// </summary>
        public static readonly string MATLAB = "MATLAB";

        public static readonly string RHAPSODY = "Rhapsody";

        /// <summary>
        /// string.Compare here is case-sensitive, so a name that differs only in case does not
        /// match. Two null values compare equal and return true.
        /// </summary>
        public static bool IsApplication(string appName)
        {
            return (string.Compare(SessionDataCache.ApplicationName, appName) == 0);
        }

        /// <summary>
        /// Runs proc synchronously through Dispatcher.Invoke, so the caller blocks until it
        /// finishes. Any value the delegate assigns to a captured variable is therefore visible
        /// right after the call, which AssociateWorkItem and ValidateRepositoryConnection rely on.
        /// A null proc does nothing.
        /// </summary>
        public static void RunInUIThread(Dispatcher dispatcher, ThreadStart proc)
        {
            if (proc == null)
            {
                return;
            }

            // Dispatcher.CurrentDispatcher belongs to the calling thread, so with no dispatcher
            // given the delegate runs on the caller's own thread.
            if (dispatcher == null)
            {
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            dispatcher.Invoke(
                DispatcherPriority.Normal,
                (ThreadStart)delegate
                    {
                        // The override cursor is cleared while proc runs, so a dialog it opens
                        // shows the normal pointer. The finally block restores the previous cursor
                        // even when proc throws.
                        var oldCursor = Mouse.OverrideCursor;

                        try
                        {
                            Mouse.OverrideCursor = null;
                            proc();
                        }
                        catch (Exception t)
                        {
                            // Exceptions from proc are traced and swallowed, so callers get no
                            // failure signal. They have to detect failure through values the
                            // delegate sets, for example a variable left null.
                            RTCTrace.Exception(t);
                        }
                        finally
                        {
                            Mouse.OverrideCursor = oldCursor;
                        }
                    });
        }

        /// <summary>
        /// WPF dialogs need a single-threaded apartment thread. This check logs the thread id and
        /// returns false instead of throwing, and the caller decides whether to stop.
        /// </summary>
        public static bool ValidateThreadApartmentState(SessionDataCache sdc)
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                TraceLogUtil.TraceError(sdc, String.Format("Thread {0} in a non-STA thread. This function needs to be invoked in a STA thread", Thread.CurrentThread.ManagedThreadId));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the advice shown for a failed operation. If the exception is a
        /// TeamRepositoryException with at least one ProcessAdvise entry, those entries are
        /// returned. Otherwise, if it has a message, the message is wrapped in one ERROR-severity
        /// GenericOperation titled operationTitle, holding a single sub-operation. Any other
        /// exception type, or one with neither advice nor message, gives null.
        /// </summary>
        public static com.ibm.team.foundation.core.data.OperationData[] GetAdvises(Exception exception, string operationTitle)
        {
            if (exception is com.ibm.team.repository.TeamRepositoryException)
            {
                com.ibm.team.repository.TeamRepositoryException tre = (exception as com.ibm.team.repository.TeamRepositoryException);

                if (tre.ProcessAdvise != null && tre.ProcessAdvise.Length > 0)
                {
                    return tre.ProcessAdvise;
                }
                else if (!string.IsNullOrEmpty(tre.Message))
                {
                    com.ibm.team.foundation.core.data.GenericOperation operation = new com.ibm.team.foundation.core.data.GenericOperation(string.Empty, com.ibm.team.foundation.core.data.Severity.ERROR, operationTitle);
                    com.ibm.team.foundation.core.data.SubOperationData subOperation = new com.ibm.team.foundation.core.data.SubOperationData(string.Empty);

                    subOperation.Message = tre.Message;
                    subOperation.Problem = string.Empty;

                    operation.AddAdvise(subOperation);
	                 
                    return new com.ibm.team.foundation.core.data.OperationData[] { operation };
                }
            }

            return null;
        }

        /// <summary>
        /// Checks a deliver result in a fixed order and stops at the first failure, setting
        /// opResult. A null result or out-of-sync components give OPERATION_ERR_FAILED. Held locks
        /// give OPERATION_ERR_LOCKED after the locks dialog is shown. Conflicts give
        /// OPERATION_ERR_CONFLICT. Unchecked-in changes are only traced as a warning and never fail
        /// the delivery.
        /// </summary>
        public static bool ValidatePostDeliver(DeliverResultDTO deliverResult, Dispatcher dispatcher, SessionDataCache sdc, out int opResult)
        {
            // opResult is an out parameter, so it is set before any check and every return path
            // leaves it assigned.
            opResult = BaseOperation.OPERATION_OK;

            if (deliverResult == null)
            {
                TraceLogUtil.TraceError(sdc, "MsScciUtil.ValidatePostDeliver(): Deliver Failed - Null result");
                opResult = BaseOperation.OPERATION_ERR_FAILED;
                return false;
            }

            if (deliverResult.OutOfSyncShares != null && deliverResult.OutOfSyncShares.Length > 0)
            {
                TraceLogUtil.TraceError(sdc, "MsScciUtil.ValidatePostDeliver(): Deliver Failed - One or more components are out of sync");
                opResult = BaseOperation.OPERATION_ERR_FAILED;
                return false;
            }

            if (deliverResult.ConfigurationsWithUncheckedInChanges != null && deliverResult.ConfigurationsWithUncheckedInChanges.Length > 0)
            {
                RTCTrace.Msg(TraceLevel.Warning, "MsScciUtil.ValidatePostDeliver(): Unchecked in configurations");
            }

            if (deliverResult.LocksWereHeld != null && deliverResult.LocksWereHeld.Length > 0)
            {
                // The locks dialog is shown synchronously before the error is traced, so the
                // caller only gets OPERATION_ERR_LOCKED after the user closes it.
                RunInUIThread(
                    dispatcher,
                    () =>
                    {
                        LocksHeldDialog dlg = new LocksHeldDialog(null, deliverResult.LocksWereHeld, false);
                        dlg.ShowLocksHeldDialog();
                    });

                TraceLogUtil.TraceError(sdc, "MsScciUtil.ValidatePostDeliver(): Deliver Failed - One or more files are locked out by other users");

                opResult = BaseOperation.OPERATION_ERR_LOCKED;
                return false;
            }

            // A conflict is found when any report sets HasConflicts or any of its components lists
            // at least one conflicted item id; either is enough to fail the delivery. A result
            // with no structured reports passes this check.
            if (deliverResult.StructuredResult != null && deliverResult.StructuredResult.Length > 0)
            {
                StructuredUpdateReportDTO[] structuredResult = deliverResult.StructuredResult;

                bool bHasConflicts = false;

                foreach (StructuredUpdateReportDTO update in structuredResult)
                {
                    if (update.HasConflicts)
                    {
                        bHasConflicts = true;
                        break;
                    }

                    foreach (StructuredComponentUpdateReportDTO comp in update.Components)
                    {
                        if (comp.ConflictedItemIds.Length > 0)
                        {
                            bHasConflicts = true;
                            break;
                        }
                    }
                }

                if (bHasConflicts)
                {
                    TraceLogUtil.TraceError(sdc, "MsScciUtil.ValidatePostDeliver(): Deliver Failed - Conflicts found during deliver");

                    opResult = BaseOperation.OPERATION_ERR_CONFLICT;
                    return false;
                }
            }

            opResult = BaseOperation.OPERATION_OK;
            return true;
        }

        /// <summary>
        /// Checks a share result in order and stops at the first failure. A null result gives
        /// OPERATION_ERR_FAILED and cancellation gives OPERATION_CANCELLED. Then come commit
        /// dilemmas, sandbox update dilemmas, shares that span several sandboxes
        /// (OPERATION_ERR_INVALID_FILE_PATH) and share overlaps (OPERATION_ERR_FAILED). Having no
        /// committed change sets is only traced as a warning.
        /// </summary>
        public static bool ValidatePostShare(Dispatcher dispatcher, ShareResultDTO shareResult, out int opResult)
        {
            opResult = BaseOperation.OPERATION_OK;

            if (shareResult == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "MsScciUtil.ValidatePostShare(): share result dto is null");
                opResult = BaseOperation.OPERATION_ERR_FAILED;
                return false;
            }

            if (shareResult.Cancelled)
            {
                RTCTrace.Msg(TraceLevel.Warning, "MsScciUtil.ValidatePostShare(): Share was Cancelled");
                opResult = BaseOperation.OPERATION_CANCELLED;
                return false;
            }

            if (shareResult.ChangeSetsCommitted == null || shareResult.ChangeSetsCommitted.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Warning, "MsScciUtil.ValidatePostShare(): ChangeSetsCommitted is Null or None");
            }

            if (shareResult.CommitDilemma != null)
            {
                // The trace records, as true or false for each, which of the five dilemma lists
                // are non-empty, whatever the outcome below.
                RTCTrace.Msg(TraceLevel.Error, String.Format("MsScciUtil.ValidatePostShare(): Commit dilemma; broken links = {0}, encoding failures = {1}, line delimiter failures = {2}, non-interoperable links = {3}, predecessor deleted shareables = {4}", (shareResult.CommitDilemma.BrokenLinks != null && shareResult.CommitDilemma.BrokenLinks.Length > 0), (shareResult.CommitDilemma.EncodingFailures != null && shareResult.CommitDilemma.EncodingFailures.Length > 0), (shareResult.CommitDilemma.LineDelimiterFailures != null && shareResult.CommitDilemma.LineDelimiterFailures.Length > 0), (shareResult.CommitDilemma.NonInteroperableLinks != null && shareResult.CommitDilemma.NonInteroperableLinks.Length > 0), (shareResult.CommitDilemma.PredecessorDeletedShareables != null && shareResult.CommitDilemma.PredecessorDeletedShareables.Length > 0)));

                // Encoding, line-delimiter and deleted-predecessor problems fail the share
                // outright. They are checked before the link lists, so no link dialog appears in
                // that case.
                if ((shareResult.CommitDilemma.EncodingFailures != null && shareResult.CommitDilemma.EncodingFailures.Length > 0) ||
                    (shareResult.CommitDilemma.LineDelimiterFailures != null && shareResult.CommitDilemma.LineDelimiterFailures.Length > 0) ||
                    (shareResult.CommitDilemma.PredecessorDeletedShareables != null && shareResult.CommitDilemma.PredecessorDeletedShareables.Length > 0))
                {
                    opResult = BaseOperation.OPERATION_ERR_FAILED;
                    return false;
                }

                // Broken or non-interoperable links only produce a warning dialog, with one line
                // per link location. The method then carries on with the remaining checks and can
                // still return true.
                if ((shareResult.CommitDilemma.BrokenLinks != null && shareResult.CommitDilemma.BrokenLinks.Length > 0) ||
                    (shareResult.CommitDilemma.NonInteroperableLinks != null && shareResult.CommitDilemma.NonInteroperableLinks.Length > 0))
                {
                    // The detail text is built here, off the UI thread. The lambda below captures
                    // it and reads it on the dispatcher thread when it builds the dialog.
                    string detailedMessage = String.Empty;

                    for (int i = 0; shareResult.CommitDilemma.BrokenLinks != null && i < shareResult.CommitDilemma.BrokenLinks.Length; ++i)
                    {
                        detailedMessage += (String.Format(com.ibm.team.msscci.resources.JazzScmScciResourcesUtil.ShareError_BrokenLinkMessage, shareResult.CommitDilemma.BrokenLinks[i].Location) + System.Environment.NewLine);
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("Broken Link Location = {0}, Type = {1}, Target = {2}", shareResult.CommitDilemma.BrokenLinks[i].Location, shareResult.CommitDilemma.BrokenLinks[i].Type, shareResult.CommitDilemma.BrokenLinks[i].Target));
                    }

                    for (int i = 0; shareResult.CommitDilemma.NonInteroperableLinks != null && i < shareResult.CommitDilemma.NonInteroperableLinks.Length; ++i)
                    {
                        detailedMessage += (String.Format(com.ibm.team.msscci.resources.JazzScmScciResourcesUtil.ShareError_NonInteroperableLinkMessage, shareResult.CommitDilemma.NonInteroperableLinks[i].Location) + System.Environment.NewLine);
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("Non-Interoperable Link Location = {0}, Type = {1}, Target = {2}", shareResult.CommitDilemma.NonInteroperableLinks[i].Location, shareResult.CommitDilemma.NonInteroperableLinks[i].Type, shareResult.CommitDilemma.NonInteroperableLinks[i].Target));
                    }

                    string title = JazzScmScciResourcesUtil.ShareMessage + " - " + JazzScmScciResourcesUtil.GenericErrorTitle;

                    RunInUIThread(
                        dispatcher,
                        () =>
                        {
                            BasicMessageDialogWithDetails errorDialog = new BasicMessageDialogWithDetails(
                                null,
                                title,
                                new com.ibm.team.foundation.ui.MessageDetails(
                                    JazzScmScciResourcesUtil.ShareError_BrokenOnNonInteroperableLinksError,
                                    null,
                                    null,
                                    detailedMessage),
                                System.Drawing.SystemIcons.Warning,
                                BasicMessageDialog.OK,
                                MessageBoxResult.OK);

                            WPFUtil.ShowModalDialog(errorDialog);
                        });
                }
            }

            // Files backed up to the shed, or shareables whose content was deleted, fail the
            // share. A dilemma object whose two lists are both empty passes.
            if (shareResult.SandboxUpdateDilemma != null)
            {
                if ((shareResult.SandboxUpdateDilemma.BackedUpToShed != null && shareResult.SandboxUpdateDilemma.BackedUpToShed.Length > 0) ||
                    (shareResult.SandboxUpdateDilemma.DeletedContentShareables != null && shareResult.SandboxUpdateDilemma.DeletedContentShareables.Length > 0))
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("MsScciUtil.ValidatePostShare(): SandboxUpdateDilemma occurred; backed up to shed = {0}, deleted content shareables = {1}", (shareResult.SandboxUpdateDilemma.BackedUpToShed != null && shareResult.SandboxUpdateDilemma.BackedUpToShed.Length > 0), (shareResult.SandboxUpdateDilemma.DeletedContentShareables != null && shareResult.SandboxUpdateDilemma.DeletedContentShareables.Length > 0)));

                    opResult = BaseOperation.OPERATION_ERR_FAILED;
                    return false;
                }
            }

            // Resources that fall in more than one sandbox are reported as a path problem rather
            // than a general failure.
            if (shareResult.MultipleSandboxShares != null && shareResult.MultipleSandboxShares.Length > 0)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("MsScciUtil.ValidatePostShare(): Trying to share resources across multiple sandboxes"));
                opResult = BaseOperation.OPERATION_ERR_INVALID_FILE_PATH;
                return false;
            }

            if (shareResult.ShareOverlaps != null && shareResult.ShareOverlaps.Length > 0)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("MsScciUtil.ValidatePostShare(): Share overlaps occurred"));
                opResult = BaseOperation.OPERATION_ERR_FAILED;
                return false;
            }

            opResult = BaseOperation.OPERATION_OK;
            return true;
        }

        /// <summary>
        /// Validates the outcome of an accept. It returns false at once for an empty sandbox path,
        /// no versionables, or any null result or instruction argument. Past those checks it runs
        /// every remaining test instead of stopping at the first, so each problem is traced. It
        /// returns false if any test failed.
        /// </summary>
        public static bool ValidatePostAccept(string sandboxPath, string[] versionables, WorkspaceUpdateResultDTO dto, ParmsPendingChangesDilemmaHandler pendingChangesInstruction, ParmsOutOfSyncInstructions outOfSyncInstruction, ParmsSandboxUpdateDilemmaHandler sandboxUpdateInstruction)
        {
            if (string.IsNullOrEmpty(sandboxPath) || versionables == null || versionables.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "MsScciUtil.ValidatePostAccept(): Sandbox is Null or Empty; or versionables is Null or None");
                return false;
            }

            if (dto == null || pendingChangesInstruction == null || outOfSyncInstruction == null || sandboxUpdateInstruction == null)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): One or more input is invalid; dto = {0}, pendingChangesInstruction = {1}, outofSyncInstruction = {2}, sandboxUpdateInstruction = {3}", dto == null, pendingChangesInstruction == null, outOfSyncInstruction == null, sandboxUpdateInstruction == null));
                return false;
            }

            bool bOpSuccess = true;

            if (dto.CommitDilemma != null)
            {
                if ((dto.CommitDilemma.BrokenLinks != null && dto.CommitDilemma.BrokenLinks.Length > 0) ||
                    (dto.CommitDilemma.EncodingFailures != null && dto.CommitDilemma.EncodingFailures.Length > 0) ||
                    (dto.CommitDilemma.LineDelimiterFailures != null && dto.CommitDilemma.LineDelimiterFailures.Length > 0) ||
                    (dto.CommitDilemma.NonInteroperableLinks != null && dto.CommitDilemma.NonInteroperableLinks.Length > 0) ||
                    (dto.CommitDilemma.PredecessorDeletedShareables != null && dto.CommitDilemma.PredecessorDeletedShareables.Length > 0))
                {
                    bOpSuccess = false;

                    RTCTrace.Msg(TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): Commit dilemma; broken links = {0}, encoding failures = {1}, line delimiter failures = {2}, non-interoperable links = {3}, predecessor deleted shareables = {4}", (dto.CommitDilemma.BrokenLinks != null && dto.CommitDilemma.BrokenLinks.Length > 0), (dto.CommitDilemma.EncodingFailures != null && dto.CommitDilemma.EncodingFailures.Length > 0), (dto.CommitDilemma.LineDelimiterFailures != null && dto.CommitDilemma.LineDelimiterFailures.Length > 0), (dto.CommitDilemma.NonInteroperableLinks != null && dto.CommitDilemma.NonInteroperableLinks.Length > 0), (dto.CommitDilemma.PredecessorDeletedShareables != null && dto.CommitDilemma.PredecessorDeletedShareables.Length > 0)));
                }
            }

            // Unchecked-in changes fail the accept only when the pending-changes instruction is
            // anything other than the exact string "no". With "no" they are tolerated.
            if (dto.ConfigurationsWithUncheckedInChanges != null && dto.ConfigurationsWithUncheckedInChanges.Length > 0 && pendingChangesInstruction.pendingChangesInstruction != "no")
            {
                RTCTrace.Msg(TraceLevel.Error, "MsScciUtil.ValidatePostAccept(): Pending Changes Instruction != NO");
                bOpSuccess = false;
            }

            if (dto.SandboxUpdateDilemma != null)
            {
                if ((dto.SandboxUpdateDilemma.BackedUpToShed != null && dto.SandboxUpdateDilemma.BackedUpToShed.Length > 0) ||
                    (dto.SandboxUpdateDilemma.DeletedContentShareables != null && dto.SandboxUpdateDilemma.DeletedContentShareables.Length > 0))
                {
                    bOpSuccess = false;

                    RTCTrace.Msg(TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): SandboxUpdateDilemma occurred; backed up to shed = {0}, deleted content shareables = {1}", (dto.SandboxUpdateDilemma.BackedUpToShed != null && dto.SandboxUpdateDilemma.BackedUpToShed.Length > 0), (dto.SandboxUpdateDilemma.DeletedContentShareables != null && dto.SandboxUpdateDilemma.DeletedContentShareables.Length > 0)));
                }
            }

            // Items that could not be updated, or sibling shares still waiting to be added, count
            // as failures.
            if (dto.UpdateDilemma != null)
            {
                if ((dto.UpdateDilemma.InaccessibleForUpdate != null && dto.UpdateDilemma.InaccessibleForUpdate.Length > 0) ||
                    (dto.UpdateDilemma.SiblingSharesToAdd != null && dto.UpdateDilemma.SiblingSharesToAdd.Length > 0))
                {
                    bOpSuccess = false;

                    RTCTrace.Msg(TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): Update Dilemma occurred; Inaccessible for Update = {0}, Sibling Shares to Add= {1}", (dto.UpdateDilemma.InaccessibleForUpdate != null && dto.UpdateDilemma.InaccessibleForUpdate.Length > 0), (dto.UpdateDilemma.SiblingSharesToAdd != null && dto.UpdateDilemma.SiblingSharesToAdd.Length > 0)));
                }
            }

            if (dto.OutOfSyncShares != null && dto.OutOfSyncShares.Length > 0)
            {
                bOpSuccess = false;
                RTCTrace.Msg(TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): out of sync shares; count = {0}", dto.OutOfSyncShares.Length));
            }

            // Last, the file system is asked whether any of the versionables are now in conflict
            // inside the sandbox. This call reports no progress, because it gets a
            // NullProgressMonitor.
            if (FilesystemUtil.CheckFilesInConflict(versionables, sandboxPath, new NullProgressMonitor()))
            {
                bOpSuccess = false;
                RTCTrace.Msg(TraceLevel.Error, "MsScciUtil.ValidatePostAccept(): Checkin conflict occurred; backed up to shed = {0}");
            }

            return bOpSuccess;
        }

        /// <summary>
        /// Fetches one remote item into resourcePath. resourcePath, wsItemId, remotePath and
        /// componentId are required, and an empty one gives false. A missing sandboxPath is derived
        /// from resourcePath. The item's type decides what happens: a folder is created locally,
        /// and anything else is downloaded to a temporary file and copied over the target.
        /// </summary>
        public static bool GetRemoteItem(ITeamRepository repository, string resourcePath, string sandboxPath, string wsItemId, string targetWsItemId, string targetRepositoryUri, string componentId, string remotePath, IProgressMonitor monitor)
        {
            if (string.IsNullOrEmpty(resourcePath) ||
                string.IsNullOrEmpty(wsItemId) ||
                string.IsNullOrEmpty(remotePath) ||
                string.IsNullOrEmpty(componentId))
            {
                return false;
            }

            if (string.IsNullOrEmpty(sandboxPath))
            {
                sandboxPath = GetSandboxPath(resourcePath);
            }

            // The monitor gets 40 units, 20 of them for the item lookup. The finally block calls
            // Done on every exit, including the early returns.
            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.Getting_Resource, 40);

            try
            {
                com.ibm.team.scm.rich.rest.dto.ScmVersionable path = FilesystemClient.DefaultInstance.GetRemoteItemInfo(repository, resourcePath, sandboxPath, wsItemId, targetWsItemId, targetRepositoryUri, componentId, remotePath, new SubProgressMonitor(monitor, 20));

                if (path == null || path.Versionable == null)
                {
                    return false;
                }

                // For a folder, true comes back only when the directory was just created. If it
                // already exists, or creation throws, control falls through to the final return
                // false.
                if ("com.ibm.team.scm.Folder".Equals(path.Versionable.TypeName))
                {
                    if (!Directory.Exists(resourcePath))
                    {
                        try
                        {
                            Directory.CreateDirectory(resourcePath);
                            return true;
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Error, String.Format("Failed to create directory {0}", resourcePath));
                            RTCTrace.Exception(e);
                        }
                    }
                }
                else
                {
                    string fileName = PathUtil.GetFileNameFromPath(resourcePath);

                    string tmpFile = FilesystemClient.DefaultInstance.GetRemoteFile(repository,
                        path.Context.ItemId,
                        componentId,
                        path.Versionable.ItemId,
                        path.Versionable.StateId,
                        fileName,
                        null);

                    // An existing target has its read-only flag cleared first, because File.Copy
                    // with overwrite fails on a read-only destination. If the flag cannot be
                    // cleared, the method returns false without copying.
                    if (ResilientPath.Exists(resourcePath) && !UpdateReadOnlyAttribute(resourcePath, false))
                    {
                        RTCTrace.Msg(TraceLevel.Error, String.Format("Failed to unset read-only attribute of {0}", resourcePath));
                        return false;
                    }

                    try
                    {
                        // Overwrite is on, so existing content is replaced. A failed copy is
                        // traced and ends in false.
                        File.Copy(tmpFile, resourcePath, true);
                        return true;
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Error, String.Format("Error during copying the temp file {0} to {1}", tmpFile, resourcePath));
                        RTCTrace.Exception(e);
                    }
                }
            }
            finally
            {
                monitor.Done();
            }

            return false;
        }

        /// <summary>
        /// Returns true when the attribute was written. Any exception from the attribute calls is
        /// traced and gives false.
        /// </summary>
        public static bool UpdateReadOnlyAttribute(string path, bool readOnly)
        {
            try
            {
                if (IsDirectory(path))
                {
                    DirectoryInfo di = new DirectoryInfo(path);
                    di.Attributes = FileAttributes.Normal;
                }
                else
                {
                    FileInfo fi = new FileInfo(path);
                    fi.IsReadOnly = readOnly;
                }
                return true;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("Error updating readonly attribute for {0}", path));
                RTCTrace.Exception(e);
            }

            return false;
        }

        /// <summary>
        /// Reads the read-only flag of a file or a directory. Any exception gives false, the same
        /// answer as for a writable item.
        /// </summary>
        public static bool IsResourceReadOnly(string path)
        {
            try
            {
                if (IsDirectory(path))
                {
                    DirectoryInfo di = new DirectoryInfo(path);
                    return ((di.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
                }
                else
                {
                    FileInfo fi = new FileInfo(path);
                    return fi.IsReadOnly;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("Error retrieving readonly attribute for {0}", path));
                RTCTrace.Exception(e);
            }

            return false;
        }

        /// <summary>
        /// Collects the positions of each incoming entry whose versionable ids or path hints
        /// contain itemString. indicies stays null when the array is null or empty or itemString is
        /// empty; otherwise it is a list that may be empty. Example: a match in entries 0 and 2 of
        /// three gives [0, 2] and true.
        /// </summary>
        public static bool IsItemPartOfIncomingChanges(IncomingFileSyncInformation[] inSyncInfos, string itemString, out List<int> indicies)
        {
            indicies = null;
            if (inSyncInfos == null || inSyncInfos.Length <= 0 || string.IsNullOrEmpty(itemString))
            {
                return false;
            }

            indicies = new List<int>();

            for (int i = 0; i < inSyncInfos.Length; ++i)
            {
                if (inSyncInfos[i].versionableIds.Contains(itemString) ||
                    inSyncInfos[i].pathHints.Contains(itemString))
                {
                    indicies.Add(i);
                }
            }

            return (indicies.Count > 0);
        }

        /// <summary>
        /// Works like IsItemPartOfIncomingChanges for outgoing entries but matches only versionable
        /// ids. itemId is not checked for emptiness.
        /// </summary>
        public static bool IsItemPartOfOutgoingChanges(OutgoingFileSyncInformation[] outSyncInfos, string itemId, out List<int> indicies)
        {
            indicies = null;
            if (outSyncInfos == null || outSyncInfos.Length <= 0)
            {
                return false;
            }

            indicies = new List<int>();

            for (int i = 0; i < outSyncInfos.Length; ++i)
            {
                if (outSyncInfos[i].versionableIds.Contains(itemId))
                {
                    indicies.Add(i);
                }
            }

            return (indicies.Count > 0);
        }

        /// <summary>
        /// Returns true when any listed path lies under path. It uses ResilientPath.IsChildOf with
        /// the child first, the same argument order GetShareRootPath uses. path must exist or be a
        /// directory, and null or empty input gives false.
        /// </summary>
        public static bool IsChildInList(IEnumerable<string> paths, string path)
        {
            if (paths == null || string.IsNullOrEmpty(path) || (!ResilientPath.Exists(path) && !IsDirectory(path)))
            {
                return false;
            }

            foreach (string p in paths)
            {
                if (ResilientPath.IsChildOf(p, path))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The reverse of IsChildInList: returns true when path lies under any of the listed paths.
        /// Here path must exist.
        /// </summary>
        public static bool IsAncestorInList(IEnumerable<string> paths, string path)
        {
            if (paths == null || string.IsNullOrEmpty(path) || !ResilientPath.Exists(path))
            {
                return false;
            }

            foreach (string p in paths)
            {
                if (ResilientPath.IsChildOf(path, p))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Called once for each remote item EnumerateRemoteItems visits, with its local full path.
        /// versionable is null when the lookup for that path found nothing.
        /// </summary>
        public  delegate void EnumerateRemoteItemCallback(string fullPath, Versionable versionable);

        /// <summary>
        /// Walks remote items starting at path. The callback runs first for path itself. With
        /// DescendOneLevel it then runs for each child the lookup returned; with DescendRecursively
        /// each child's whole subtree is walked by a recursive call. If any required argument is
        /// missing, the method returns without calling back.
        /// </summary>
        public static void EnumerateRemoteItems(ITeamRepository repository, string wsItemId, string targetWsItemId, string targetRepositoryUri, string compItemId, string path, string sandboxPath, string remotePath, FolderEnumeration folderEnumeration, EnumerateRemoteItemCallback enumerateRemoteItemCb, IProgressMonitor monitor)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(sandboxPath) || string.IsNullOrEmpty(remotePath) || enumerateRemoteItemCb == null || repository == null || string.IsNullOrEmpty(wsItemId) || string.IsNullOrEmpty(compItemId))
            {
                return;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.Getting_Resource, 100);

            try
            {
                string fullPath = ResilientPath.GetFullPath(path);

                monitor.Subtask = string.Format(JazzScmScciResourcesUtil.Getting_Resource_Subtask, fullPath);

                com.ibm.team.scm.rich.rest.dto.ScmVersionable versionableDTO = FilesystemClient.DefaultInstance.GetRemoteItemInfo(repository, fullPath, sandboxPath, wsItemId, targetWsItemId, targetRepositoryUri, compItemId, remotePath, new SubProgressMonitor(monitor, 10));

                RTCTrace.Msg(TraceLevel.Verbose, String.Format("MsScciUtil.EnumerateRemoteItems(): Enumerating remote item '{0}'. Item Valid = {1}", remotePath, (versionableDTO != null)));

                // Invoke callback for the current path
                enumerateRemoteItemCb(fullPath, (versionableDTO != null ? versionableDTO.Versionable : null));

                // Check if subfolder exists; if they do, then need to recursively descend into these folders
                if (versionableDTO != null && versionableDTO.Children != null && versionableDTO.Children.Length > 0 && folderEnumeration != FolderEnumeration.DoNotDescend)
                {
                    for (int i = 0; i < versionableDTO.Children.Length; ++i)
                    {
                        Versionable v = versionableDTO.Children[i];

                        // Local child paths are joined with ResilientPath.Combine while the remote
                        // path grows with "/", so the two stay in step: remote "/proj" with child
                        // "src" becomes "/proj/src".
                        string childFPath = ResilientPath.Combine(fullPath, v.Name);

                        if (folderEnumeration == FolderEnumeration.DescendRecursively)
                        {
                            EnumerateRemoteItems(repository, wsItemId, targetWsItemId, targetRepositoryUri, compItemId, childFPath, sandboxPath, remotePath + "/" + v.Name, folderEnumeration, enumerateRemoteItemCb, monitor);
                        }
                        else
                        {
                            RTCTrace.Msg(TraceLevel.Verbose, String.Format("MsScciUtil.EnumerateRemoteItems(): Enumerating child item '{0}'. Item Valid = {1}", remotePath + "/" + v.Name, (v != null)));
                            enumerateRemoteItemCb(childFPath, v);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are traced and swallowed. A failed lookup inside a recursive call
                // therefore ends only that subtree, and the parent's loop goes on with the next
                // child.
                RTCTrace.Exception(e);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// True only when the repository is logged in and the current contributor's item id equals
        /// the resource's LockedBy value. A null repository, null properties or no current
        /// contributor gives false.
        /// </summary>
        public static bool IsResourceLockedByMe(ITeamRepository repository, ResourcePropertyData resProp)
        {
            if (repository == null || !IsRepositoryLoggedIn(repository) || resProp == null)
            {
                return false;
            }

            com.ibm.team.repository.Contributor curUser = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);

            return (curUser != null && curUser.ItemId != null && curUser.ItemId.Equals(resProp.LockedBy));
        }

        /// <summary>
        /// Creates a new folder under the temp directory, named from the local time to the second
        /// in the pattern yyyyMMdd_HHmmss. While a folder of that name already exists, the loop
        /// keeps recomputing until the clock reaches a new second. Returns the path, or null if
        /// creation throws.
        /// </summary>
        public static string CreateTemporaryDirectory()
        {
            string tmpDir = null;

            do
            {
                string uniqueSuffix = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                tmpDir = ResilientPath.GetResilientPath(Path.GetTempPath());
                tmpDir += Path.DirectorySeparatorChar + uniqueSuffix;
            }
            while (Directory.Exists(tmpDir));

            try
            {
                Directory.CreateDirectory(tmpDir);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("Creation of temporary directory {0} failed", tmpDir));
                RTCTrace.Exception(e);
                tmpDir = null;
            }

            return tmpDir;
        }

        /// <summary>
        /// A path that does not exist gives false. Otherwise the Directory bit of the full path's
        /// attributes decides.
        /// </summary>
        public static bool IsDirectory(string path)
        {
            if (!ResilientPath.Exists(path))
            {
                return false;
            }

            FileAttributes attr = File.GetAttributes((ResilientPath.GetFullPath(path)));

            // Return true if "Directory" bit is set there
            return ((attr & FileAttributes.Directory) != 0);
        }

        /// <summary>
        /// Maps BaseOperation result codes to the integers returned to the host. OK maps to 0 and
        /// cancellation to the positive value 2; each listed error maps to a negative value.
        /// Connection failure and client-server version mismatch share -29. Any code not listed
        /// passes through unchanged.
        /// </summary>
        public static int ConvertBaseOpErrorToMsScciError(int opError)
        {
            if (opError == BaseOperation.OPERATION_OK)
            {
                return 0;
            }

            if (opError == BaseOperation.OPERATION_ERR_NOT_SUPPORTED)
            {
                return -14;
            }

            if (opError == BaseOperation.OPERATION_ERR_NOT_SOURCE_CONTROLLED)
            {
                return -11;
            }

            if (opError == BaseOperation.OPERATION_ERR_INVALID_FILE_PATH)
            {
                return -24;
            }

            if (opError == BaseOperation.OPERATION_ERR_INVALID_AUTHENTICATION)
            {
                return -21;
            }

            if (opError == BaseOperation.OPERATION_ERR_FAILED)
            {
                return -16;
            }

            if (opError == BaseOperation.OPERATION_ERR_CONNECTION_FAILURE)
            {
                return -29;
            }

            if (opError == BaseOperation.OPERATION_CANCELLED)
            {
                return 2;
            }

            if (opError == BaseOperation.OPERATION_ERR_CLIENT_SERVER_VERSION_MISMATCH)
            {
                return -29;
            }

            if (opError == BaseOperation.OPERATION_ERR_LOCKED)
            {
                return -6;
            }

            if (opError == BaseOperation.OPERATION_ERR_CONFLICT)
            {
                return -9;
            }

            return opError;
        }

        /// <summary>
        /// A null repository gives false. Otherwise only the CLIENT_SERVER_VERSION_MISMATCH error
        /// state counts, whatever the connection state.
        /// </summary>
        public static bool IsClientServerVersionMismatch(ITeamRepository repository)
        {
            if (repository == null)
            {
                return false;
            }

            return (repository.ErrorState == TeamRepositoryErrorState.CLIENT_SERVER_VERSION_MISMATCH);
        }

        /// <summary>
        /// A LOGIN_CANCELLED state counts only when no error state is set; with any error state
        /// set, this returns false.
        /// </summary>
        public static bool IsLoginCancelled(ITeamRepository repository)
        {
            if (repository == null)
            {
                return false;
            }

            return (repository.State == TeamRepositoryState.LOGIN_CANCELLED && repository.ErrorState == TeamRepositoryErrorState.NONE);
        }

        /// <summary>
        /// Being logged in also requires that no error state is set, so a LOGGED_IN repository that
        /// carries an error returns false.
        /// </summary>
        public static bool IsRepositoryLoggedIn(ITeamRepository repository)
        {
            if (repository == null)
            {
                return false;
            }

            return (repository.State == TeamRepositoryState.LOGGED_IN && repository.ErrorState == TeamRepositoryErrorState.NONE);
        }

        /// <summary>
        /// Only checked while the repository is not logged in. Communication and general repository
        /// errors count here along with invalid credentials and access errors, so
        /// ValidateRepositoryConnections reports all four as OPERATION_ERR_INVALID_AUTHENTICATION.
        /// </summary>
        public static bool IsAuthenticationError(ITeamRepository repository)
        {
            if (repository == null)
            {
                return false;
            }

            if (repository.State != TeamRepositoryState.LOGGED_IN)
            {
                if (repository.ErrorState == TeamRepositoryErrorState.INVALID_CREDENTIALS ||
                    repository.ErrorState == TeamRepositoryErrorState.ACCESS_ERROR ||
                    repository.ErrorState == TeamRepositoryErrorState.COMMUNICATION_ERROR ||
                    repository.ErrorState == TeamRepositoryErrorState.TEAM_REPOSITORY_ERROR)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Connects to the repository of resourcePath's workspace and, on request, to its target
        /// repository. bComputedFully is both input and output. False on entry means only the basic
        /// properties are read and the method returns after the first connection. True means the
        /// full properties are read and the target repository is also validated. It comes back
        /// false when the path is invalid or the workspace connection fails.
        /// </summary>
        public static bool ValidateRepositoryConnections(Dispatcher dispatcher, string resourcePath, string sandboxPath, SessionDataCache sdc, bool bCreateConnectionIfNew, out ResourcePropertyData resourceProperties, ref bool bComputedFully, out ITeamRepository wsRepository, out ITeamRepository targetRepository, out int opResult, IProgressMonitor monitor)
        {
            resourceProperties = null;
            wsRepository = null;
            targetRepository = null;
            opResult = BaseOperation.OPERATION_OK;

            if (dispatcher == null)
            {
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            if (string.IsNullOrEmpty(sandboxPath))
            {
                sandboxPath = GetSandboxPath(resourcePath);
            }

            resourceProperties = ResourcePropertyData.GetResourceProperties(resourcePath, sandboxPath, false, monitor);

            // An empty or missing resource path fails with OPERATION_ERR_INVALID_FILE_PATH before
            // any connection is tried.
            if (string.IsNullOrEmpty(resourcePath) || !ResilientPath.Exists(resourcePath))
            {
                bComputedFully = false;
                opResult = BaseOperation.OPERATION_ERR_INVALID_FILE_PATH;
                return false;
            }

            if (!ValidateRepositoryConnection(dispatcher, resourceProperties.RepositoryURI, sdc, bCreateConnectionIfNew, out wsRepository, monitor))
            {
                // When no repository object came back, the result is OPERATION_CANCELLED if a
                // connection dialog could have been offered, and a connection failure otherwise.
                // The later branches test cancel, then authentication, then version mismatch, and
                // the first match wins.
                if (wsRepository == null)
                {
                    opResult = ((bCreateConnectionIfNew) ? BaseOperation.OPERATION_CANCELLED : BaseOperation.OPERATION_ERR_CONNECTION_FAILURE);
                }
                else if (IsLoginCancelled(wsRepository))
                {   
                    opResult = BaseOperation.OPERATION_CANCELLED;
                }
                else if (IsAuthenticationError(wsRepository))
                {
                    opResult = BaseOperation.OPERATION_ERR_INVALID_AUTHENTICATION;
                }
                else if (IsClientServerVersionMismatch(wsRepository))
                {
                    opResult = BaseOperation.OPERATION_ERR_CLIENT_SERVER_VERSION_MISMATCH;
                }
                else
                {
                    opResult = BaseOperation.OPERATION_ERR_CONNECTION_FAILURE;
                }

                bComputedFully = false;

                TraceLogUtil.TraceError(sdc, String.Format("Validation of repository '{0}' failed. Result = {1}", resourceProperties.RepositoryURI, opResult));
                
                return false;
            }

            // The caller asked only for the basic check. targetRepository stays null and
            // resourceProperties keeps the basic set.
            if (!bComputedFully)
            {
                opResult = BaseOperation.OPERATION_OK;
                return true;
            }

            resourceProperties = ResourcePropertyData.GetResourceProperties(resourcePath, sandboxPath, true, monitor);
            bComputedFully = true;

            // When the target URI equals the workspace URI, ignoring case, the workspace
            // connection is reused for the target and no second login happens.
            if (String.Compare(resourceProperties.RepositoryURI, resourceProperties.TargetRepositoryURI, true) == 0)
            {
                targetRepository = wsRepository;
                opResult = BaseOperation.OPERATION_OK;
                return true;
            }

            // A failed target check leaves bComputedFully true and wsRepository set, so the caller
            // can tell that the first connection succeeded.
            if (!ValidateRepositoryConnection(dispatcher, resourceProperties.TargetRepositoryURI, sdc, bCreateConnectionIfNew, out targetRepository, monitor))
            {
                if (targetRepository == null)
                {
                    opResult = ((bCreateConnectionIfNew) ? BaseOperation.OPERATION_CANCELLED : BaseOperation.OPERATION_ERR_CONNECTION_FAILURE);
                }
                else if (IsLoginCancelled(targetRepository))
                {
                    opResult = BaseOperation.OPERATION_CANCELLED;
                }
                else if (IsAuthenticationError(targetRepository))
                {
                    opResult = BaseOperation.OPERATION_ERR_INVALID_AUTHENTICATION;
                }
                else if (IsClientServerVersionMismatch(targetRepository))
                {
                    opResult = BaseOperation.OPERATION_ERR_CLIENT_SERVER_VERSION_MISMATCH;
                }
                else
                {
                    opResult = BaseOperation.OPERATION_ERR_CONNECTION_FAILURE;
                }

                TraceLogUtil.TraceError(sdc, String.Format("Validation of target repository connection {0} failed. Result = {1}", resourceProperties.TargetRepositoryURI, opResult));

                return false;
            }

            opResult = BaseOperation.OPERATION_OK;
            return true;
        }

        /// <summary>
        /// Event callback for failed SCM logins. Only a client-server version mismatch is handled.
        /// It shows a dialog with the client version, server version and download link, taken from
        /// the VersionMismatchData of the TeamRepositoryException nested inside the event's inner
        /// exception. Missing values become empty strings, and any other error state is ignored.
        /// </summary>
        public static void ScmLoginErrorCb(Dispatcher dispatcher, SessionDataCache sdc, string repositoryURI, FailedRequestEventArgs e)
        {
            if (e == null || e.repository == null)
            {
                return;
            }

            if (dispatcher == null)
            {
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            if (e.repository.ErrorState == TeamRepositoryErrorState.CLIENT_SERVER_VERSION_MISMATCH)
            {
                TraceLogUtil.TraceError(sdc, "Authentication Failed: Client-Server Version Mismatch");

                RunInUIThread(
                        dispatcher,
                        () =>
                            {
                                try
                                {
                                    BasicMessageDialog messageDialog = new BasicMessageDialog(null, JazzScmScciResourcesUtil.GenericErrorTitle, e.repository.ErrorMessage, System.Drawing.SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);

                                    com.ibm.team.repository.TeamRepositoryException teamRepoException = e.innerException as com.ibm.team.repository.TeamRepositoryException;
                                    string clientVersion = string.Empty;
                                    string serverVersion = string.Empty;
                                    string downloadURL = string.Empty;

                                    if (teamRepoException != null)
                                    {
                                        com.ibm.team.repository.TeamRepositoryException innerTeamRepoException = teamRepoException.InnerException as com.ibm.team.repository.TeamRepositoryException;

                                        if (innerTeamRepoException != null && innerTeamRepoException.VersionMismatchData != null)
                                        {
                                            clientVersion = (innerTeamRepoException.VersionMismatchData.ClientVersion != null) ? innerTeamRepoException.VersionMismatchData.ClientVersion : string.Empty;
                                            serverVersion = (innerTeamRepoException.VersionMismatchData.ServerVersion != null) ? innerTeamRepoException.VersionMismatchData.ServerVersion : string.Empty;
                                            downloadURL = (innerTeamRepoException.VersionMismatchData.DownloadURL != null) ? innerTeamRepoException.VersionMismatchData.DownloadURL : string.Empty;
                                        }
                                    }

                                    RepositoryLoginErrorControl view = new RepositoryLoginErrorControl(e.repository, serverVersion, clientVersion, JazzScmScciResourcesUtil.GenericErrorTitle, downloadURL);
                                    messageDialog.SetDialogContent(view);

                                    WPFUtil.ShowModalDialog(messageDialog);
                                }
                                catch (Exception except)
                                {
                                    // Dialog errors are traced inside the delegate, so they never
                                    // reach RunInUIThread's own handler.
                                    RTCTrace.Msg(TraceLevel.Error, "MsScciUtil.ScmLoginErrorCb(): Error displaying Client-Server Version mismatch dialog");
                                    RTCTrace.Exception(except);
                                }
                            });
            }
        }

        /// <summary>
        /// Gets a logged-in repository for repositoryURI. An existing connection that is already
        /// logged in returns at once. Otherwise a login is tried with cancel and SCM login-error
        /// listeners attached. If that fails without a cancel and bCreateConnectionIfNew is true, a
        /// dialog lets the user create a connection, which is then logged in. repository can be set
        /// even when false is returned, so callers can inspect its state.
        /// </summary>
        public static bool ValidateRepositoryConnection(Dispatcher dispatcher, string repositoryURI, SessionDataCache sdc, bool bCreateConnectionIfNew, out ITeamRepository repository, IProgressMonitor monitor)
        {
            repository = null;

            if (dispatcher == null)
            {
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            bool loginCancelled = false;
            EventHandler<FailedRequestEventArgs> scmLoginErrorHandler = null;
            EventHandler<RepositoryOperationEventArgs> repoLoginCanceledHandler = null;

            // The monitor gets 100 units. Each login attempt takes 50 and the connection dialog
            // step reports 50.
            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.ValidatingRepositoryTitle, 100);
            
            try
            {
                Status status = null;

                repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);
                if (repository != null)
                {
                    if (IsRepositoryLoggedIn(repository))
                    {
                        return true;
                    }

                    // The cancel event flag is checked alongside IsLoginCancelled, so either
                    // signal stops the method before the new-connection dialog.
                    repoLoginCanceledHandler = (sender, e) => { loginCancelled = true; };
                    TeamRepositoryEventMediator.DefaultInstance.RepositoryLoginCanceled += repoLoginCanceledHandler;

                    // Login errors raised during this call go to ScmLoginErrorCb, which shows its
                    // dialog through the same dispatcher.
                    scmLoginErrorHandler = (sender, e) => { ScmLoginErrorCb(dispatcher, sdc, repositoryURI, e); };
                    TransportErrorEventMediator.DefaultInstance.ScmLoginError += scmLoginErrorHandler;

                    status = RepositoryConnectionDialog.PerformLogin(new RepositoryConnectionDialog.LoginInput(dispatcher, repository, true), new SubProgressMonitor(monitor, 50));

                    // Success needs an OK status and a logged-in repository afterwards; an OK
                    // status alone is not enough.
                    if (status == Status.OK && IsRepositoryLoggedIn(repository))
                    {
                        TraceLogUtil.TraceInfo(sdc, String.Format("Logged into repository '{0}' as '{1}'", repository.ConnectionInfo.RepositoryURI, repository.ConnectionInfo.UserName));
                        return true;
                    }

                    // A cancelled login returns false without offering the creation dialog, even
                    // when bCreateConnectionIfNew is true.
                    if (IsLoginCancelled(repository) || loginCancelled)
                    {
                        return false;
                    }
                }

                if (!bCreateConnectionIfNew)
                {
                    return false;
                }

                // repo is assigned inside the delegate. RunInUIThread blocks until the delegate
                // finishes, so repo holds the new connection, or null, when it is read after the
                // call.
                ITeamRepository repo = null;

                RunInUIThread(
                        dispatcher,
                        () =>
                        {
                            try
                            {
                                RepositoryConnectionDialog dialog = new RepositoryConnectionDialog(null, repo, repositoryURI);
                                WPFUtil.ShowModalDialog(dialog);

                                if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
                                {
                                    TeamRepositoryConnectionInfo connInfo = dialog.ConnectionInfo;

                                    // A URI that is blank after trimming creates no connection and
                                    // leaves repo null.
                                    if (connInfo.RepositoryURI.Trim().Length != 0)
                                    {
                                        repo = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(connInfo);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                repo = null;
                                RTCTrace.Msg(TraceLevel.Error, "Error creating repository (inside delegate)");
                                RTCTrace.Exception(e);
                            }
                        });

                repository = repo;
                monitor.Worked(50);

                // The user cancelling the dialog, or an error inside it, leaves repository null
                // and gives false.
                if (repository == null)
                {
                    return false;
                }
                else if (IsRepositoryLoggedIn(repository))
                {
                    return true;
                }

                status = RepositoryConnectionDialog.PerformLogin(new RepositoryConnectionDialog.LoginInput(dispatcher, repository, true), new SubProgressMonitor(monitor, 50));
                if(status == Status.OK && IsRepositoryLoggedIn(repository))
                {
                    TraceLogUtil.TraceInfo(sdc, String.Format("Logged into repository '{0}' as '{1}'", repository.ConnectionInfo.RepositoryURI, repository.ConnectionInfo.UserName));
                    return true;
                }

                return false;
            }
            finally
            {
                // Both handlers are detached here on every exit path, including the early returns,
                // so the singleton mediators keep no reference to this call's closures.
                if (scmLoginErrorHandler != null)
                {
                    TransportErrorEventMediator.DefaultInstance.ScmLoginError -= scmLoginErrorHandler;
                }

                if (repoLoginCanceledHandler != null)
                {
                    TeamRepositoryEventMediator.DefaultInstance.RepositoryLoginCanceled -= repoLoginCanceledHandler;
                }

                monitor.Done();
            }
        }

        /// <summary>
        /// Compares two paths after resolving each to a full path, trimming trailing backslashes
        /// and ignoring case. Example: C:\Work\ and c:\work become C:\Work and c:\work, which are
        /// equal. Either argument null gives false. Path.GetFullPath throws on a malformed path.
        /// </summary>
        public static bool PathsEqual(string path1, string path2)
        {
            if (path1 != null && path2 != null)
            {
                string path1Full = Path.GetFullPath(path1).TrimEnd(new char[] {'\\'});
                string path2Full = Path.GetFullPath(path2).TrimEnd(new char[] { '\\' });
                return (String.Compare(path1Full, path2Full, StringComparison.InvariantCultureIgnoreCase) == 0);
            }

            return false;
        }

        /// <summary>
        /// True only when each resource path is the project path or lies under it. An empty list or
        /// empty project path gives false.
        /// </summary>
        public static bool ValidateCommonProjectPaths(string[] resourcePaths, string projectPath)
        {
            if (resourcePaths == null || resourcePaths.Length <= 0 || string.IsNullOrEmpty(projectPath))
            {
                return false;
            }

            for (int i = 0; i < resourcePaths.Length; ++i)
            {
                if (!ResilientPath.IsSameOrChildOf(resourcePaths[i], projectPath)) 
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The sandbox must be the file-system client's current sandbox, and each resource's copy
        /// file area must be that same sandbox. The first mismatch is traced and gives false.
        /// </summary>
        public static bool ValidateCommonSandboxPath(SessionDataCache sdc, string[] resourcePaths, string sandboxPath)
        {
            if (resourcePaths == null || resourcePaths.Length <= 0 || string.IsNullOrEmpty(sandboxPath))
            {
                return false;
            }

            if (!PathsEqual(sandboxPath, FilesystemClient.DefaultInstance.CurrentSandbox))
            {
                TraceLogUtil.TraceError(sdc, String.Format("MsScciUtil.ValidateCommonSandboxPath(): The sandbox {0} is not same as the current sandbox", sandboxPath));
                return false;
            }

            for (int i = 0; i < resourcePaths.Length; ++i)
            {
                string resSandboxFAPath = FilesystemClient.DefaultInstance.GetCopyFileAreaLocally(resourcePaths[i]);

                if (!PathsEqual(sandboxPath, resSandboxFAPath))
                {
                    TraceLogUtil.TraceError(sdc, String.Format("MsScciUtil.ValidateCommonSandboxPath(): The file {0} is outside the current sandbox", resourcePaths[i]));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each path, resolved to a full path, must exist. The first missing one is traced and
        /// fails the check, and an empty array fails too.
        /// </summary>
        public static bool ValidatePaths(SessionDataCache sdc, string[] resourcePaths)
        {
            if (resourcePaths == null || resourcePaths.Length <= 0)
            {
                return false;
            }

            for (int i = 0; i < resourcePaths.Length; ++i)
            {
                if (!ResilientPath.Exists(ResilientPath.GetFullPath(resourcePaths[i])))
                {
                    TraceLogUtil.TraceError(sdc, String.Format("MsScciUtil.ValidatePaths(): The resource path '{0}' does not exist", resourcePaths[i]));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Called with the full path of each local item EnumerateChildren visits.
        /// </summary>
        public delegate void EnumerateChildrenCallback(string fullPath);

        /// <summary>
        /// Depth used by EnumerateChildren and EnumerateRemoteItems. DoNotDescend visits only the
        /// starting item, DescendOneLevel adds its direct children, and DescendRecursively visits
        /// the whole tree.
        /// </summary>
        public enum FolderEnumeration
        {   
            DoNotDescend = 0, 
            DescendOneLevel = 1, 
            DescendRecursively = 2
        };

        /// <summary>
        /// Visits path and then, if it is a directory, its entries from
        /// Directory.GetFileSystemEntries, which lists both files and folders, depth-first.
        /// Example: folder A holds file f and folder B, and B holds file g. DescendOneLevel calls
        /// back for A, A\f and A\B; DescendRecursively also reaches A\B\g right after A\B. A
        /// missing path or null callback does nothing.
        /// </summary>
        public static void EnumerateChildren(string path, FolderEnumeration folderEnumeration, EnumerateChildrenCallback enumerateChildCallback)
        {
            if (string.IsNullOrEmpty(path) || enumerateChildCallback == null || !ResilientPath.Exists(path))
            {
                return;
            }

            string fullPath = ResilientPath.GetFullPath(path);

            RTCTrace.Msg(TraceLevel.Verbose, String.Format("MsScciUtil.EnumerateChildren(): Enumerating child '{0}'.", fullPath));
            enumerateChildCallback(fullPath);

            if (IsDirectory(fullPath) && folderEnumeration != FolderEnumeration.DoNotDescend)
            {
                string[] subDirPaths = Directory.GetFileSystemEntries(fullPath);

                for (int i = 0; subDirPaths != null && i < subDirPaths.Length; ++i)
                {
                    if (folderEnumeration == FolderEnumeration.DescendRecursively)
                    {
                        EnumerateChildren(subDirPaths[i], folderEnumeration, enumerateChildCallback);
                    }
                    else
                    {
                        string fPath = ResilientPath.GetFullPath(subDirPaths[i]);
                        RTCTrace.Msg(TraceLevel.Verbose, String.Format("MsScciUtil.EnumerateChildren(): Enumerating child '{0}'.", fPath));
                        enumerateChildCallback(fPath);
                    }
                }
            }
        }

        /// <summary>
        /// A project path passes when it is a valid directory path, exists, accepts a newly created
        /// folder and is not a file. A failure is traced as a warning.
        /// </summary>
        public static bool ValidateProjectPath(SessionDataCache sdc, string projectPath)
        {
            bool bValid = (ResilientPath.ValidateDirectoryPath(projectPath) && ResilientPath.Exists(projectPath) && ValidateWritePermissionToDirectory(sdc, projectPath) && !File.Exists(projectPath));

            if (!bValid)
            {
                TraceLogUtil.TraceWarning(sdc, String.Format("MsScciUtil.ValidateProjectPath(): Project Path {0} Validation failed", projectPath));
            }

            return bValid;
        }

        /// <summary>
        /// Tests write access by creating a ".test" subfolder and then deleting it. True only when
        /// both steps succeed; any failure is traced as a warning.
        /// </summary>
        public static bool ValidateWritePermissionToDirectory(SessionDataCache sdc, string directory)
        {
            bool valid = false;
            string testDir = null;

            try
            {
                testDir = directory + Path.DirectorySeparatorChar + ".test";

                // Create a directory at this path
                DirectoryInfo dirInfo = Directory.CreateDirectory(testDir);

                if (dirInfo != null)
                {
                    valid = true;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }

            if (valid)
            {
                try
                {
                    // The probe folder is removed again. If removal fails, the directory is
                    // reported as not writable.
                    Directory.Delete(testDir);
                }
                catch (Exception e)
                {
                    RTCTrace.Exception(e);
                    valid = false;
                }
            }

            if (!valid)
            {
                TraceLogUtil.TraceWarning(sdc, String.Format("No write permission to {0}", directory));
            }

            return valid;
        }

        /// <summary>
        /// Returns the copy file area that holds filePath, or null for an empty path.
        /// </summary>
        public static string GetSandboxPath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
	        {
                return null;
	        }

            return FilesystemClient.DefaultInstance.GetCopyFileAreaLocally(filePath);
        }

        /// <summary>
        /// Returns the top-level folder under the sandbox that contains path, walking up one parent
        /// at a time until the parent equals the sandbox. Example: sandbox C:\sb and path
        /// C:\sb\proj\src\a.c give C:\sb\proj. Returns null when path is not under the sandbox or
        /// the walk runs out of parents without a match.
        /// </summary>
        public static string GetShareRootPath(string sandboxPath, string path)
        {
            if (!ResilientPath.IsChildOf(path, sandboxPath))
            {
                return null;
            }

            for (string parentDir = ResilientPath.GetDirectoryName(path); !string.IsNullOrEmpty(parentDir); parentDir = ResilientPath.GetDirectoryName(path))
            {
                if (PathsEqual(sandboxPath, parentDir))
                {
                    return path;
                }

                // Each pass moves path up one level, so the value returned is the last path whose
                // parent is the sandbox.
                path = parentDir;
            }
                        
            return null;
        }

        /// <summary>
        /// Delivers the given outgoing change sets from the sandbox with the default dilemma
        /// handlers, in one call given 25 of 30 work units. An empty sandbox path or no change sets
        /// returns null without delivering, and ValidatePostDeliver treats null as a failure.
        /// </summary>
        public static DeliverResultDTO Deliver(string sandboxPath, OutgoingFileSyncInformation[] outgoingChangesets, IProgressMonitor monitor)
        {
            if (string.IsNullOrEmpty(sandboxPath) || outgoingChangesets == null || outgoingChangesets.Length <= 0)
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.DeliverMessage, 30);

            try
            {
                DeliverDilemmas dilemmas = DeliverDilemmas.GetDefaultDeliverDilemmas();
                return FilesystemClient.DefaultInstance.DeliverFiles(sandboxPath, dilemmas.deliverDilemmaHandler, dilemmas.pendingChangesDilemmaHandler, dilemmas.outOfSyncInstructions, dilemmas.sandboxUpdateDilemmaHandler, dilemmas.deliveryRequiresHistoryReorderingDilemmaHandler, outgoingChangesets, new SubProgressMonitor(monitor, 25));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Links each change set to one work item. The work item comes from workitemId when given,
        /// else from the advOptions keys WI_ID and WI_ItemID, else from GetWorkItemToAssociate on
        /// the UI thread. A numeric id with no item id is resolved through GetWorkItemBasicInfo.
        /// Returns true once AddWorkItem has run for all change sets, and false when the list is
        /// empty or no item id was found.
        /// </summary>
        public static bool AssociateWorkItem(Dispatcher dispatcher, string repoUrl, string[] changesetsIds, string comment, string advOptions, string workitemId, string workitemItemId, SessionDataCache sessionData, IProgressMonitor monitor)
        {
            if (changesetsIds == null || changesetsIds.Length <= 0)
            {
                return false;
            }

            if (dispatcher == null)
            {
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.AssociatingWorkItem, 150);

            // Check If this has to be done, WI passed as advOptions or retrieved from user
            if (string.IsNullOrEmpty(workitemId) )
            {
                if (!string.IsNullOrEmpty(advOptions))
                {
                    // advOptions is parsed as a properties string, and both the numeric id and the
                    // item id are read from it.
                    IDictionary<string, string> options = StringUtil.StringToProperties(advOptions);

                    workitemId = options["WI_ID"];
                    workitemItemId = options["WI_ItemID"];
                }
                else
                {
                    // The lambda writes into the captured parameters workitemItemId and
                    // workitemId. RunInUIThread waits for it, so both are set when the try block
                    // reads them. If the picker throws, the error is swallowed and the method
                    // returns false.
                    RunInUIThread(
                        dispatcher,
                        () =>
                            {
                                GetWorkItemToAssociate(comment, repoUrl, out workitemItemId, out workitemId, sessionData);
                            });
                }
            }

            try
            {
                if (string.IsNullOrEmpty(workitemItemId) && !string.IsNullOrEmpty(workitemId))
                {
                    ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUrl);

                    int iWorkItemId;

                    // Only a numeric id is looked up. Any other id leaves the item id empty, so
                    // the method returns false.
                    if (Int32.TryParse(workitemId, out iWorkItemId))
                    {
                        WorkItemDTO workItem = GetWorkItemBasicInfo(repo, workitemId, new SubProgressMonitor(monitor, 40));

                        if (workItem != null)
                        {
                            workitemItemId = workItem.ItemId;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(workitemItemId))
                {
                    // Each AddWorkItem call gets an equal share of 100 work units, rounded down:
                    // with three change sets each gets 33.
                    int cvs = changesetsIds.Length > 0 ? (100/changesetsIds.Length) : (1);

                    foreach (string changesetId in changesetsIds)
                    {
                        FilesystemWorkItemClient.DefaultInstance.AddWorkItem(repoUrl, null, changesetId, workitemItemId, new SubProgressMonitor(monitor, cvs));
                    }

                    return true;
                }
            }
            finally
            {
                monitor.Done();
            }

            return false;
        }

        /// <summary>
        /// Fetches a work item by its numeric id, giving the lookup 40 of 50 work units.
        /// AssociateWorkItem treats a null result as not found.
        /// </summary>
        public static WorkItemDTO GetWorkItemBasicInfo(ITeamRepository repository, string workitemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.FetchingWorkitemDetails, 50);

            try
            {
                return WorkItemClient.DefaultInstance.GetWorkItemById(workitemId, repository, false, false, false, false, new SubProgressMonitor(monitor, 40));
            }
            finally
            {
                monitor.Done();
            }            
        }

        /// <summary>
        /// Picks the work item in priority order. First comes a number before the first ';' of the
        /// comment, then the item id remembered in the session's project data, then the selection
        /// dialog. Only the comment fills workitemId; the other two sources fill workitemItemId.
        /// </summary>
        public static void GetWorkItemToAssociate(string comment, string repoUrl, out string workitemItemId, out string workitemId, SessionDataCache sdc)
        {
            workitemId = null;
            workitemItemId = null;

            workitemId = GetWorkitemFromComment(comment);

            if (string.IsNullOrEmpty(workitemId))
            {
                workitemItemId = sdc.ProjectData.WorkitemItemId;

                if (string.IsNullOrEmpty(workitemItemId))
                {
                    workitemItemId = ShowWorkItemPicker(repoUrl, sdc);
                }
            }
        }

        /// <summary>
        /// Strips a leading work item number from a comment of the form number;text. Surrounding
        /// quotes and spaces are trimmed, then everything after the first ';' is kept. Example:
        /// "42;update docs" in quotes gives update docs, and 42; gives an empty string. A comment
        /// without a valid number comes back unchanged.
        /// </summary>
        public static string GetCommentFromCommentStr(string comment)
        {
            if (!string.IsNullOrEmpty(comment) && !string.IsNullOrEmpty(GetWorkitemFromComment(comment)))
            {
                comment = comment.Trim(new char[] { '"', ' ' });

                int commentStart = comment.IndexOf(";") + 1;

                if (commentStart >= comment.Length)
                {
                    comment = string.Empty;
                }
                else
                {
                    comment = comment.Substring(commentStart);
                }
            }

            return comment;
        }

        /// <summary>
        /// Returns the trimmed text before the first ';' when it parses as a 32-bit integer, and
        /// null otherwise. Example: 12 ;note gives 12, and abc;note gives null.
        /// </summary>
        private static string GetWorkitemFromComment(string comment)
        {
            string workitemId = null;

            if (!string.IsNullOrEmpty(comment) && comment.Contains(";"))
            {
                comment = comment.Trim(new char[] { '"', ' ' }).ToLower();
                workitemId = comment.Substring(0, comment.IndexOf(";")).Trim();

                int wi;
                if (!Int32.TryParse(workitemId, out wi))
                {
                    workitemId = null;
                }
            }

            return workitemId;
        }

        /// <summary>
        /// Shows the work item selection dialog for repoUrl's repository and returns the chosen
        /// item id, or null if nothing was chosen.
        /// </summary>
        public static string ShowWorkItemPicker(string repoUrl, SessionDataCache sdc)
        {
            string workitemItemId = null;

            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUrl);
            WorkItemSelectionDialog workItemDialog = new WorkItemSelectionDialog(null, repo, false);

            workItemDialog.EnableProjectAreaSelection();
            workItemDialog.EnableRememberSelectionCheck();

            WorkItemSummary summary = workItemDialog.GetSingleWorkItem();

            if (summary != null)
            {
                workitemItemId = summary.ItemId;
            }

            // The id is remembered only when a work item was picked and the remember option is
            // ticked. GetWorkItemToAssociate then finds it in the project data and skips this
            // dialog next time.
            if (!string.IsNullOrEmpty(workitemItemId) && workItemDialog.IsRememberSelectionChecked())
            {
                sdc.ProjectData.WorkitemItemId = workitemItemId;
            }

            return workitemItemId;
        }

        /// <summary>
        /// Copies the current external compare tool preferences into the static
        /// OpenCompareEditor.Options. A later preference change applies only after this runs again.
        /// </summary>
        public static void SetCompareEditor()
        {
            OpenCompareEditor.Options = MsscciCompareOptions.GetCompareEditorOptions(
                MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences.CurrentTool,
                MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences.CompareAction,
                MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences.UseExternalEditor);
        }
    }
}
