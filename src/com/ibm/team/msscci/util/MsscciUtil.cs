/*
 * Static helpers that check preconditions, connect and log in to repositories, move items between
 * the repository and the local sandbox, and interpret the result objects returned by deliver,
 * share and accept operations. Most validators return a bool and, where they have an out int
 * opResult, a BaseOperation code that ConvertBaseOpErrorToMsScciError turns into the numeric
 * result the host expects; failures are traced rather than thrown. Anything that shows a dialog
 * goes through RunInUIThread, which runs synchronously on the given dispatcher, or on the caller's
 * own when none is given. ValidateRepositoryConnections builds on ValidateRepositoryConnection and
 * the repository state predicates. Work-item association resolves an item id from the arguments,
 * the options string, the comment, a session cache or a picker, in that order. The class keeps no
 * instance state; shared state lives in the client singletons the methods call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;

using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.msscci.@internal;
using SessionDataCache = com.ibm.team.msscci.@internal.SessionDataCache;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.msscci.common.util;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.common.clientenv;
using com.ibm.team.msscci.resources;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.ui.uiutil;
using ScmVersionable = com.ibm.team.scm.Versionable;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.repository.client;

namespace com.ibm.team.msscci.util {    
	
	public class MsscciUtil {
        /// <summary>
        /// Declared static readonly rather than const, so callers read the value at run time
        /// instead of compiling it into their own code.
        /// </summary>
        public static readonly char AUXILIARY_PATH_SEPARATOR_CHAR = '/';
        public static readonly int MIN_AUXILIARY_PATH_SEGMENTS = 3;

        /// <summary>
        /// Tool names that IsApplication can be given to compare against the host tool's reported
        /// name; the match is exact and case-sensitive.
        /// </summary>
        public static readonly String MATLAB = "MATLAB";
        public static readonly String RHAPSODY = "Rhapsody";

        /// <summary>
        /// True when the host's tool name equals appName under a culture-aware, case-sensitive
        /// comparison. Two nulls also compare as equal, so a null appName matches a host that
        /// reports no name.
        /// </summary>
        public static bool IsApplication(String appName) {
            String tName = HostToolInfo.DefaultInstance.ToolName;
            if (string.Compare(tName, appName) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Runs proc synchronously on the dispatcher's thread with the mouse override cursor
        /// cleared. It is the single route this class uses for dialogs, so callers on worker
        /// threads can show WPF windows and read back the values the delegate assigns.
        /// </summary>
        public static void RunInUIThread(Dispatcher dispatcher, ThreadStart proc) {
            // A null delegate is ignored rather than dispatched.
            if (proc == null)
                return;
            if (dispatcher == null) {
                // Without a dispatcher the calling thread's own is used, so the delegate then runs
                // on the caller's thread.
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            // Invoke blocks until proc finishes. AssociateWorkItem and
            // ValidateRepositoryConnection rely on this to read the out values and captured
            // variables the delegate sets.
            dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)delegate {
                    Cursor oldCursor = Mouse.OverrideCursor;
                    try {
                        // Any override cursor, such as a busy cursor set by the caller, is cleared
                        // while proc runs so the dialog gets the normal cursor. The finally block
                        // restores the old cursor even when proc throws.
                        Mouse.OverrideCursor = null;
                        proc();
                    } catch (Exception exp) {
                        // Exceptions are traced and swallowed, so a caller cannot tell a failed
                        // proc from one that did nothing.
                        RTCTrace.Exception(exp);
                    } finally {
                        Mouse.OverrideCursor = oldCursor;
                    }
                });
        }

	    /// <summary>
	    /// Reports whether the current thread is a single-threaded apartment, as WPF windows
	    /// require. On any other thread it logs the managed thread id and returns false instead of
	    /// throwing.
	    /// </summary>
	    public static bool ValidateThreadApartmentState() {
            if ((System.Threading.ApartmentState.STA != Thread.CurrentThread.GetApartmentState()))
            {
                TraceLogUtil.TraceError(String.Format("Thread {0} in a non-STA thread. This function needs to be invoked in a STA thread", Thread.CurrentThread.ManagedThreadId));
		        return false;
            }
            return true;
	    }

        /// <summary>
        /// Turns an exception into operation data that can be shown to the user. Only repository
        /// exceptions produce a result.
        /// </summary>
        public static OperationData[] GetAdvises(Exception exception, String operationTitle)
        {
            if (exception is com.ibm.team.repository.TeamRepositoryException) {
		        com.ibm.team.repository.TeamRepositoryException teamRepositoryException =
			        (com.ibm.team.repository.TeamRepositoryException) exception;
		        // Advises already attached to the exception take priority and are returned as they
		        // are.
		        com.ibm.team.foundation.core.data.OperationData[] processAdvises = teamRepositoryException.ProcessAdvise;
		        if (processAdvises != null && processAdvises.Length > 0) {
			        return processAdvises;
		        }
                // shortcut: otherwise if we have a valid message, create a job adapter error
                // with the message
		        if (teamRepositoryException.Message != null && !teamRepositoryException.Message.Equals(string.Empty)) {
			        GenericOperation operationData = 
				        new GenericOperation(String.Empty, 
							        com.ibm.team.foundation.core.data.Severity.ERROR, operationTitle);
			        SubOperationData subOperation = new SubOperationData(String.Empty);			
			        subOperation.Message = teamRepositoryException.Message;
			        subOperation.Problem = string.Empty;			
			        operationData.AddAdvise(subOperation);
			        return new OperationData[] { operationData };
		        }
	        }
	        // Null is returned for other exception types, for a null exception, and for repository
	        // exceptions that have neither advises nor a message.
	        return null;            
        }

        /// <summary>
        /// Checks a deliver result in a fixed order and stops at the first failure: null result,
        /// out-of-sync shares, held locks, then conflicts. opResult carries the matching
        /// BaseOperation code, and the bool is true only when opResult is OPERATION_OK.
        /// </summary>
        public static bool ValidatePostDeliver(DeliverResultDTO deliverResult, Dispatcher dispatcher, out int opResult)
        {
            // opResult is assigned before any check so every return path leaves it defined, as an
            // out parameter requires.
            opResult = BaseOperation.OPERATION_OK;
            if (deliverResult == null)
            {
                TraceLogUtil.TraceError("MsScciUtil.ValidatePostDeliver(): Deliver Failed - Null result");
                opResult = BaseOperation.OPERATION_ERR_FAILED;
                return false;
            }

            if (deliverResult.OutOfSyncShares != null && deliverResult.OutOfSyncShares.Length > 0)
            {
                TraceLogUtil.TraceError("MsScciUtil.ValidatePostDeliver(): Deliver Failed - One or more components are out of sync");
                opResult = BaseOperation.OPERATION_ERR_FAILED;
                return false;
            }

            // Configurations with changes not yet checked in only produce a warning trace; they do
            // not fail the deliver.
            if (deliverResult.ConfigurationsWithUncheckedInChanges != null && deliverResult.ConfigurationsWithUncheckedInChanges.Length > 0)
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "MsScciUtil.ValidatePostDeliver(): Unchecked in configurations");

            if (deliverResult.LocksWereHeld != null && deliverResult.LocksWereHeld.Length > 0)
            {
                // The locks dialog runs synchronously on the UI thread, so the user has seen the
                // list of held locks before OPERATION_ERR_LOCKED is returned.
                RunInUIThread(dispatcher, delegate
                {
	                LocksHeldDialog dialog = new LocksHeldDialog(null, deliverResult.LocksWereHeld, false);
                    dialog.ShowLocksHeldDialog();
                });

                TraceLogUtil.TraceError("MsScciUtil.ValidatePostDeliver(): Deliver Failed - One or more files are locked out by other users");
                opResult = BaseOperation.OPERATION_ERR_LOCKED;
                return false;
            }

            // A conflict is detected either from a report's HasConflicts flag or from any
            // component of a report that lists conflicted item ids.
            if (deliverResult.StructuredResult != null && deliverResult.StructuredResult.Length > 0)
            {
                var hasConficts = false;
                foreach (StructuredUpdateReportDTO result in deliverResult.StructuredResult)
                {
                    if (result.HasConflicts)
                    {
                        hasConficts = true;
                        break;
                    }
                    foreach (var component in result.Components)
                    {
                        if (component.ConflictedItemIds.Length > 0)
                        {
                            hasConficts = true;
                            break;
                        }
                    }
                }

                if (hasConficts)
                {
                    TraceLogUtil.TraceError("MsScciUtil.ValidatePostDeliver(): Deliver Failed - Conflicts found during deliver");
                    // Conflicts map to OPERATION_ERR_CONFLICT, which
                    // ConvertBaseOpErrorToMsScciError turns into -9.
                    opResult = BaseOperation.OPERATION_ERR_CONFLICT;
                    return false;
                }
            }

            opResult = BaseOperation.OPERATION_OK;
            return true;
        }

        /// <summary>
        /// Checks a share result in order: null, cancellation, commit dilemmas, sandbox update
        /// dilemmas, shares across several sandboxes, then overlaps. The first failure sets
        /// opResult and returns false.
        /// </summary>
        public static bool ValidatePostShare(ShareResultDTO shareResult, out int opResult)
        {
            // Assigned up front so that every early return leaves the out parameter set.
            opResult = BaseOperation.OPERATION_OK;
            if (shareResult == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "MsScciUtil.ValidatePostShare(): share result dto is null");
                opResult = BaseOperation.OPERATION_ERR_FAILED;
                return false;
            }

            // Cancellation is reported as OPERATION_CANCELLED, which the host mapping turns into
            // the positive code 2 rather than a negative error.
            if (shareResult.Cancelled)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "MsScciUtil.ValidatePostShare(): Share was Cancelled");
                opResult = BaseOperation.OPERATION_CANCELLED;
                return false;
            }

            // A missing or empty committed change set list is only traced; a share with nothing
            // committed still passes.
            if (shareResult.ChangeSetsCommitted == null || shareResult.ChangeSetsCommitted.Length <= 0)
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "MsScciUtil.ValidatePostShare(): ChangeSetsCommitted is Null or None");

            if (shareResult.CommitDilemma != null)
            {
                // The log gives true or false for each of the five commit dilemma kinds, so a
                // single trace line shows which ones were present.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostShare(): Commit dilemma; broken links = {0}, encoding failures = {1}, line delimiter failures = {2}, non-interoperable links = {3}, predecessor deleted shareables = {4}",
                    shareResult.CommitDilemma.BrokenLinks != null && shareResult.CommitDilemma.BrokenLinks.Length > 0,
                    shareResult.CommitDilemma.EncodingFailures != null && shareResult.CommitDilemma.EncodingFailures.Length > 0,
                    shareResult.CommitDilemma.LineDelimiterFailures != null && shareResult.CommitDilemma.LineDelimiterFailures.Length > 0,
                    shareResult.CommitDilemma.NonInteroperableLinks != null && shareResult.CommitDilemma.NonInteroperableLinks.Length > 0,
                    shareResult.CommitDilemma.PredecessorDeletedShareables != null && shareResult.CommitDilemma.PredecessorDeletedShareables.Length > 0));
                // Encoding failures, line-delimiter failures and deleted-predecessor shareables
                // fail the share with OPERATION_ERR_FAILED.
                if ((shareResult.CommitDilemma.EncodingFailures != null && shareResult.CommitDilemma.EncodingFailures.Length > 0) ||
                    (shareResult.CommitDilemma.LineDelimiterFailures != null && shareResult.CommitDilemma.LineDelimiterFailures.Length > 0) ||
                    (shareResult.CommitDilemma.PredecessorDeletedShareables != null && shareResult.CommitDilemma.PredecessorDeletedShareables.Length > 0))
                {
                    opResult = BaseOperation.OPERATION_ERR_FAILED;
                    return false;
                }
                else if ((shareResult.CommitDilemma.BrokenLinks != null && shareResult.CommitDilemma.BrokenLinks.Length > 0) ||
                    (shareResult.CommitDilemma.NonInteroperableLinks != null && shareResult.CommitDilemma.NonInteroperableLinks.Length > 0))
                {
                    // Broken and non-interoperable links do not fail the share. Each link's
                    // location, type and target is traced as a warning, and the checks below still
                    // run.
                    for (int i = 0; shareResult.CommitDilemma.BrokenLinks != null && i < shareResult.CommitDilemma.BrokenLinks.Length; i++)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Broken Link Location = {0}, Type = {1}, Target = {2}", shareResult.CommitDilemma.BrokenLinks[i].Location,
                            shareResult.CommitDilemma.BrokenLinks[i].Type, shareResult.CommitDilemma.BrokenLinks[i].Target));
                    }
                    for (int i = 0; shareResult.CommitDilemma.NonInteroperableLinks != null && i < shareResult.CommitDilemma.NonInteroperableLinks.Length; i++)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Non-Interoperable Link Location = {0}, Type = {1}, Target = {2}", shareResult.CommitDilemma.NonInteroperableLinks[i].Location,
                            shareResult.CommitDilemma.NonInteroperableLinks[i].Type, shareResult.CommitDilemma.NonInteroperableLinks[i].Target));
                    }
                }
            }

            if (shareResult.SandboxUpdateDilemma != null)
            {
                // Content backed up to the shed, or shareables whose content was deleted, fail the
                // share; both flags are logged before returning.
                if ((shareResult.SandboxUpdateDilemma.BackedUpToShed != null && shareResult.SandboxUpdateDilemma.BackedUpToShed.Length > 0) ||
                    (shareResult.SandboxUpdateDilemma.DeletedContentShareables != null && shareResult.SandboxUpdateDilemma.DeletedContentShareables.Length > 0))
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostShare(): SandboxUpdateDilemma occurred; backed up to shed = {0}, deleted content shareables = {1}", 
                        shareResult.SandboxUpdateDilemma.BackedUpToShed != null && shareResult.SandboxUpdateDilemma.BackedUpToShed.Length > 0,
                        shareResult.SandboxUpdateDilemma.DeletedContentShareables != null && shareResult.SandboxUpdateDilemma.DeletedContentShareables.Length > 0));
                    opResult = BaseOperation.OPERATION_ERR_FAILED;
                    return false;
                }
            }

            // Sharing resources that belong to more than one sandbox is reported as an invalid
            // file path, which the host mapping turns into -24.
            if (shareResult.MultipleSandboxShares != null && shareResult.MultipleSandboxShares.Length > 0)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostShare(): Trying to share resources across multiple sandboxes"));
                opResult = BaseOperation.OPERATION_ERR_INVALID_FILE_PATH;
                return false;
            }

            if (shareResult.ShareOverlaps != null && shareResult.ShareOverlaps.Length > 0)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostShare(): Share overlaps occurred"));
                opResult = BaseOperation.OPERATION_ERR_FAILED;
                return false;
            }

            opResult = BaseOperation.OPERATION_OK;
            return true;
        }

        /// <summary>
        /// Unlike the deliver and share validators, this one runs every check even after one has
        /// failed, so all problems are traced in one pass. The result is false if any check failed
        /// or any input is missing; there is no opResult.
        /// </summary>
        public static bool ValidatePostAccept(String sandboxPath, String[] versionables, WorkspaceUpdateResultDTO dto,
            ParmsPendingChangesDilemmaHandler pendingChangesInstruction, ParmsOutOfSyncInstructions outOfSyncInstruction,
            ParmsSandboxUpdateDilemmaHandler sandboxUpdateInstruction)
        {
            // An empty sandbox path or an empty versionable list fails before the result object is
            // inspected.
            if (string.IsNullOrEmpty(sandboxPath) || versionables == null || versionables.Length <= 0)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): Sandbox is Null or Empty; or versionables is Null or None"));
                return false;
            }

            // All three dilemma handlers must be present, although only the pending-changes
            // handler's value is read below. The log records which of the four inputs were null.
            if (dto == null || pendingChangesInstruction == null || outOfSyncInstruction == null || sandboxUpdateInstruction == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): One or more input is invalid; dto = {0}, pendingChangesInstruction = {1}, outofSyncInstruction = {2}, sandboxUpdateInstruction = {3}",
                    dto == null, pendingChangesInstruction == null, outOfSyncInstruction == null, sandboxUpdateInstruction == null));
                return false;
            }

            bool bValidation = true;

            if (dto.CommitDilemma != null)
            {
                // Here any of the five commit dilemma kinds fails the accept, including broken and
                // non-interoperable links, which ValidatePostShare only logs.
                if ((dto.CommitDilemma.BrokenLinks != null && dto.CommitDilemma.BrokenLinks.Length > 0) ||
                    (dto.CommitDilemma.EncodingFailures != null && dto.CommitDilemma.EncodingFailures.Length > 0) ||
                    (dto.CommitDilemma.LineDelimiterFailures != null && dto.CommitDilemma.LineDelimiterFailures.Length > 0) ||
                    (dto.CommitDilemma.NonInteroperableLinks != null && dto.CommitDilemma.NonInteroperableLinks.Length > 0) ||
                    (dto.CommitDilemma.PredecessorDeletedShareables != null && dto.CommitDilemma.PredecessorDeletedShareables.Length > 0))
                {
                    bValidation = false;
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): Commit dilemma; broken links = {0}, encoding failures = {1}, line delimiter failures = {2}, non-interoperable links = {3}, predecessor deleted shareables = {4}",
                        dto.CommitDilemma.BrokenLinks != null && dto.CommitDilemma.BrokenLinks.Length > 0,
                        dto.CommitDilemma.EncodingFailures != null && dto.CommitDilemma.EncodingFailures.Length > 0,
                        dto.CommitDilemma.LineDelimiterFailures != null && dto.CommitDilemma.LineDelimiterFailures.Length > 0,
                        dto.CommitDilemma.NonInteroperableLinks != null && dto.CommitDilemma.NonInteroperableLinks.Length > 0,
                        dto.CommitDilemma.PredecessorDeletedShareables != null && dto.CommitDilemma.PredecessorDeletedShareables.Length > 0));
                }
            }

            // Unchecked-in changes fail validation only when the pending-changes instruction is
            // something other than the exact lowercase string "no". With "no" they are tolerated.
            if (dto.ConfigurationsWithUncheckedInChanges != null && dto.ConfigurationsWithUncheckedInChanges.Length > 0
                    && pendingChangesInstruction.pendingChangesInstruction != "no")
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): Pending Changes Instruction != NO"));
                bValidation = false;
            }

            if (dto.SandboxUpdateDilemma != null)
            {
                if ((dto.SandboxUpdateDilemma.BackedUpToShed != null && dto.SandboxUpdateDilemma.BackedUpToShed.Length > 0) ||
                    (dto.SandboxUpdateDilemma.DeletedContentShareables != null && dto.SandboxUpdateDilemma.DeletedContentShareables.Length > 0))
                {
                    bValidation = false;
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): SandboxUpdateDilemma occurred; backed up to shed = {0}, deleted content shareables = {1}", 
                        dto.SandboxUpdateDilemma.BackedUpToShed != null && dto.SandboxUpdateDilemma.BackedUpToShed.Length > 0,
                        dto.SandboxUpdateDilemma.DeletedContentShareables != null && dto.SandboxUpdateDilemma.DeletedContentShareables.Length > 0));
                }
            }

            // Items that could not be reached for the update, or sibling shares the update wants
            // to add, fail the accept.
            if(dto.UpdateDilemma != null)
            {
                if ((dto.UpdateDilemma.InaccessibleForUpdate != null && dto.UpdateDilemma.InaccessibleForUpdate.Length > 0) ||
                    (dto.UpdateDilemma.SiblingSharesToAdd != null && dto.UpdateDilemma.SiblingSharesToAdd.Length > 0))
                {
                    bValidation = false;
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): Update Dilemma occurred; Inaccessible for Update = {0}, Sibling Shares to Add= {1}",
                        dto.UpdateDilemma.InaccessibleForUpdate != null && dto.UpdateDilemma.InaccessibleForUpdate.Length > 0,
                        dto.UpdateDilemma.SiblingSharesToAdd != null && dto.UpdateDilemma.SiblingSharesToAdd.Length > 0));
                }
            }

            // Only the number of out-of-sync shares is logged, not which shares they are.
            if (dto.OutOfSyncShares != null && dto.OutOfSyncShares.Length > 0)
            {
                bValidation = false;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("MsScciUtil.ValidatePostAccept(): out of sync shares; count = {0}", dto.OutOfSyncShares.Length));
            }

            // The last check asks FilesystemUtil whether the given versionables in the sandbox are
            // left in conflict on disk. A fresh NullProgressMonitor keeps that check from
            // reporting progress.
            if (FilesystemUtil.CheckFilesInConflict(versionables, sandboxPath, new NullProgressMonitor())) {
                bValidation = false;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "MsScciUtil.ValidatePostAccept(): Checkin conflict occurred; backed up to shed = {0}");
            }

            return bValidation;
        }

        //
        // Resource Handling Utilities
        //

        public static bool GetRemoteItem(ITeamRepository repository, String resourcePath, String sandboxPath, String wsItemId,
            String targetWsItemId, String targetRepositoryUri, String componentId, String remotePath, IProgressMonitor monitor)
        {
            // Resource path, workspace id, remote path and component id are required. The target
            // workspace and target repository may be empty; they are passed through to the item
            // lookup.
            if (String.IsNullOrEmpty(resourcePath) || String.IsNullOrEmpty(wsItemId) || String.IsNullOrEmpty(remotePath) || String.IsNullOrEmpty(componentId))
                return false;
            // Without a sandbox path, the sandbox is derived from the resource's local location
            // through GetSandboxPath.
            if (String.IsNullOrEmpty(sandboxPath))
                sandboxPath = GetSandboxPath(resourcePath);

            // The monitor is sized at 40 units, of which the item lookup gets a 20-unit
            // sub-monitor. The finally block calls Done on every exit from the try.
            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.Getting_Resource, 40);
            try
            {
                com.ibm.team.scm.rich.rest.dto.ScmVersionable itemInfo = FilesystemClient.DefaultInstance.GetRemoteItemInfo(repository,
                    resourcePath, sandboxPath, wsItemId, targetWsItemId, targetRepositoryUri, componentId, remotePath, new SubProgressMonitor(monitor, 20));
                // A missing item, or an item without a versionable, ends the call with false
                // before anything is written locally.
                if (itemInfo == null || itemInfo.Versionable == null)
                    return false;

                // Folders are recognised by their exact type name. Every other type, files
                // included, takes the download branch.
                if ("com.ibm.team.scm.Folder".Equals(itemInfo.Versionable.TypeName))
                {
                    // A missing folder is created locally; no content is fetched for folders.
                    if (!Directory.Exists(resourcePath))
                    {
                        try
                        {
                            Directory.CreateDirectory(resourcePath);
                            return true;
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Failed to create directory {0}", resourcePath));
                            RTCTrace.Exception(e);
                        }
                    }
                }
                else
                {
                    // A file is first fetched into a temporary file named after the local file,
                    // using the context item and the versionable's item and state ids from the
                    // lookup. It is then copied over the target.
                    String fileName = PathUtil.GetFileNameFromPath(resourcePath);
                    String tempPath = FilesystemClient.DefaultInstance.GetRemoteFile(repository, itemInfo.Context.ItemId, componentId,
                    itemInfo.Versionable.ItemId, itemInfo.Versionable.StateId, fileName, null);
                    // An existing target must lose its read-only flag first, or the overwriting
                    // copy could be refused. If clearing the flag fails, the copy is not
                    // attempted.
                    if (ResilientPath.Exists(resourcePath) && !UpdateReadOnlyAttribute(resourcePath, false))
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Failed to unset read-only attribute of {0}", resourcePath));
                        return false;
                    }

                    try
                    {
                        // The third argument lets the copy overwrite an existing local file.
                        File.Copy(tempPath, resourcePath, true);
                        return true;
                    }
                    catch (Exception e)
                    {
                        // Copy failures are traced and fall through to the false at the end of the
                        // method.
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Error during copying the temp file {0} to {1}", tempPath, resourcePath));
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
        /// Returns true when the attribute change succeeded, and false after tracing when it threw.
        /// For a file the read-only flag is set to readOnly; for a directory the attributes are
        /// reset to Normal.
        /// </summary>
        public static bool UpdateReadOnlyAttribute(String path, bool readOnly)
        {
            try
            {
                if (IsDirectory(path))
                {
                    var directoryInfo = new DirectoryInfo(path);
                    directoryInfo.Attributes = FileAttributes.Normal;
                }
                else
                {
                    var fileInfo = new FileInfo(path);
                    fileInfo.IsReadOnly = readOnly;
                }
                return true;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Error updating readonly attribute for {0}", path));
                RTCTrace.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// For a file, returns its read-only flag. For a directory, returns true only when ReadOnly
        /// is its sole attribute, because the whole attribute set is compared for equality. Errors
        /// are traced and reported as false.
        /// </summary>
        public static bool IsResourceReadOnly(String path)
        {
            try
            {
                if (IsDirectory(path))
                {
                    var dirInfo = new DirectoryInfo(path);
                    return dirInfo.Attributes == FileAttributes.ReadOnly;
                }
                else
                {
                    var fileInfo = new FileInfo(path);
                    return fileInfo.IsReadOnly;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Error retrieving readonly attribute for {0}", path));
                RTCTrace.Exception(e);
            }
            return false;
        }

        //
        // FileSyncInformation Utilities
        //

        public static bool IsItemPartOfIncomingChanges(IncomingFileSyncInformation[] inSyncInfos, String itemString, out List<int> indicies)
        {
            // indicies stays null when the input array is empty or itemString is empty, so callers
            // must check the return value before reading the list.
            indicies = null;
            if (inSyncInfos == null || inSyncInfos.Length <= 0 || String.IsNullOrEmpty(itemString))
                return false;

            // itemString may be either a versionable id or a path hint; an entry matches on either
            // list.
            indicies = new List<int>();
            for (int i = 0; i < inSyncInfos.Length; i++)
            {
                if (inSyncInfos[i].versionableIds.Contains(itemString) ||
                    inSyncInfos[i].pathHints.Contains(itemString))
                    indicies.Add(i);
            }
            // Example: if entries 0 and 2 contain the id, indicies is [0, 2] and the result is
            // true. No matches leave an empty list and return false.
            return indicies.Count > 0;
        }

        /// <summary>
        /// Same scheme as the incoming version, but it matches only versionable ids and does not
        /// check itemId for emptiness.
        /// </summary>
        public static bool IsItemPartOfOutgoingChanges(OutgoingFileSyncInformation[] outSyncInfos, String itemId, out List<int> indicies)
        {
            indicies = null;
            if (outSyncInfos == null || outSyncInfos.Length <= 0)
                return false;

            indicies = new List<int>();
            for (int i = 0; i < outSyncInfos.Length; i++)
            {
                if (outSyncInfos[i].versionableIds.Contains(itemId))
                    indicies.Add(i);
            }
            return indicies.Count > 0;
        }

        /// <summary>
        /// True when some entry in paths lies under path. path itself must exist locally; an empty
        /// or missing path returns false without scanning.
        /// </summary>
        public static bool IsChildInList(IEnumerable<String> paths, String path)
        {
            if (paths == null || String.IsNullOrEmpty(path) ||
                !(ResilientPath.Exists(path) || IsDirectory(path)))
                return false;

            foreach (String remPath in paths)
            {
                // ResilientPath.IsChildOf takes the candidate child first, so this asks whether
                // remPath is inside path.
                if (ResilientPath.IsChildOf(remPath, path))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The reverse of IsChildInList: true when path lies under some listed entry, which makes
        /// that entry an ancestor. A missing path returns false.
        /// </summary>
        public static bool IsAncestorInList(IEnumerable<String> paths, String path)
        {
            if (paths == null || String.IsNullOrEmpty(path) ||
                !ResilientPath.Exists(path))
                return false;

            foreach (String remPath in paths)
            {
                // Here path is the candidate child and remPath the candidate parent.
                if (ResilientPath.IsChildOf(path, remPath))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// How far the enumerators below go beneath the starting item.
        /// </summary>
        public enum FolderEnumeration
        {
            /// <summary>
            /// Visit only the starting item.
            /// </summary>
            DoNotDescend,
            /// <summary>
            /// Visit the starting item and its immediate children, without recursing further.
            /// </summary>
            DescendOneLevel,
            /// <summary>
            /// Visit the whole subtree, depth first, with each item reported before its children.
            /// </summary>
            DescendRecursively
        }

        /// <summary>
        /// Receives the full local path and the item's versionable, which is null when the remote
        /// lookup found nothing.
        /// </summary>
        public delegate void EnumerateRemoteItemCallback(String fullPath, ScmVersionable versionable);
        /// <summary>
        /// Walks the repository item that maps to a local path, calling the callback for it and, as
        /// folderEnumeration says, for its children. Local paths are built with
        /// ResilientPath.Combine and remote paths with '/' segments, so the two stay in step.
        /// Missing required arguments return without calling the callback. An exception from any
        /// lookup or callback is traced and ends the walk.
        /// </summary>
        public static void EnumerateRemoteItems(ITeamRepository repository, String wsItemId, String targetWsItemId,
            String targetRepositoryUri, String compItemId, String path, String sandboxPath, String remotePath,
            FolderEnumeration folderEnumeration, EnumerateRemoteItemCallback enumerateRemoteItemCb,
            IProgressMonitor monitor)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(sandboxPath) || string.IsNullOrEmpty(remotePath)
                || enumerateRemoteItemCb == null || repository == null || String.IsNullOrEmpty(wsItemId) ||
                String.IsNullOrEmpty(compItemId))
                return;

            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.Getting_Resource, 100);
            try
            {
                String fullPath = ResilientPath.GetFullPath(path);
                monitor.Subtask = String.Format(JazzScmScciResourcesUtil.Getting_Resource_Subtask, fullPath);
                com.ibm.team.scm.rich.rest.dto.ScmVersionable itemInfo = FilesystemClient.DefaultInstance.GetRemoteItemInfo(repository, fullPath, sandboxPath,
                    wsItemId, targetWsItemId, targetRepositoryUri, compItemId, remotePath, new SubProgressMonitor(monitor, 10));

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, String.Format("MsScciUtil.EnumerateRemoteItems(): Enumerating remote item '{0}'. Item Valid = {1}", remotePath, !(itemInfo == null)));
                // The starting item is reported first, even when its lookup failed, so the
                // callback sees every requested path.
                enumerateRemoteItemCb(fullPath, (itemInfo != null) ? itemInfo.Versionable : null);
                // Children come from the parent's lookup, so a one-level walk needs no further
                // repository calls.
                if (itemInfo != null && itemInfo.Children != null && itemInfo.Children.Length > 0 && folderEnumeration != FolderEnumeration.DoNotDescend)
                {
                    for (int i = 0; i < itemInfo.Children.Length; i++)
                    {
                        ScmVersionable indexedChild = itemInfo.Children[i];
                        // Example: for a folder whose full path ends in src and a child named
                        // a.cs, the child's local path is that folder path plus a.cs, and its
                        // remote path is remotePath + "/a.cs".
                        String remoteIndexedFileName = ResilientPath.Combine(fullPath, indexedChild.Name);
                        if (folderEnumeration == FolderEnumeration.DescendRecursively)
                        {
                            // In recursive mode each child gets a fresh lookup, which reports the
                            // child and descends into it. The same monitor is passed down the
                            // whole tree.
                            EnumerateRemoteItems(repository, wsItemId, targetWsItemId, targetRepositoryUri, compItemId, remoteIndexedFileName,
                                sandboxPath, remotePath + "/" + indexedChild.Name, folderEnumeration, enumerateRemoteItemCb, monitor);
                        }
                        else
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, String.Format("MsScciUtil.EnumerateRemoteItems(): Enumerating child item '{0}'. Item Valid = {1}", remotePath + "/" + indexedChild.Name, !(indexedChild == null)));
                            // In one-level mode, the child's versionable from the parent's listing
                            // goes straight to the callback.
                            enumerateRemoteItemCb(remoteIndexedFileName, indexedChild);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is only traced; items not yet visited are skipped, and the monitor
                // is still closed.
                RTCTrace.Exception(e);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// True only when the repository is logged in and the lock owner equals the connection's
        /// user name, ignoring case. A null LockedBy compared with a non-null user name gives
        /// false.
        /// </summary>
        public static bool IsResourceLockedByMe(ITeamRepository repository, ResourcePropertyData resProp)
        {
            if (repository == null || !IsRepositoryLoggedIn(repository) || resProp == null)
                return false;

            String userId = repository.ConnectionInfo.UserName;
            String lockOwner = resProp.LockedBy;
            return string.Compare(userId, lockOwner, true) == 0;
        }

        /// <summary>
        /// Receives the full local path of each item visited by EnumerateChildren.
        /// </summary>
        public delegate void EnumerateChildrenCallback(String fullPath);
        /// <summary>
        /// Creates a new directory under the system temp folder, named from the current local time
        /// to the second in the form yyyyMMdd_HHmmss. If that name is taken, the loop recomputes
        /// it, so it waits until the clock reaches a free second. Returns the path, or null after
        /// tracing if creation failed.
        /// </summary>
        public static String CreateTemporaryDirectory()
        {
            String tempDirectory = null;
            do
            {
                String suffix = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                // The temp root is passed through ResilientPath.GetResilientPath before the name
                // is appended with the platform separator.
                tempDirectory = ResilientPath.GetResilientPath(System.IO.Path.GetTempPath());
                tempDirectory = tempDirectory + Path.DirectorySeparatorChar + suffix;
            } 
            while (System.IO.Directory.Exists(tempDirectory));

            try
            {
                System.IO.Directory.CreateDirectory(tempDirectory);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Creation of temporary directory {0} failed", tempDirectory));
                RTCTrace.Exception(e);
                tempDirectory = null;
            }
            return tempDirectory;
        }

        /// <summary>
        /// A path that does not exist is not a directory. Otherwise the Directory bit of the full
        /// path's attributes decides.
        /// </summary>
        public static bool IsDirectory(String path)
        {
            if (!ResilientPath.Exists(path))
                return false;

            var attr = File.GetAttributes(ResilientPath.GetFullPath(path));
            return((attr & FileAttributes.Directory) != 0);
        }

        /// <summary>
        /// Maps BaseOperation codes to the numeric results the host expects. Success becomes 0 and
        /// cancellation the positive 2; both connection failure and client-server version mismatch
        /// become -29. Any code not listed is returned unchanged.
        /// </summary>
        public static int ConvertBaseOpErrorToMsScciError(int opError)
        {
            if (opError == BaseOperation.OPERATION_OK)
                return 0;
            if (opError == BaseOperation.OPERATION_ERR_NOT_SUPPORTED)
                return -14;
            if (opError == BaseOperation.OPERATION_ERR_NOT_SOURCE_CONTROLLED)
                return -11;
            if (opError == BaseOperation.OPERATION_ERR_INVALID_FILE_PATH)
                return -24;
            if (opError == BaseOperation.OPERATION_ERR_INVALID_AUTHENTICATION)
                return -21;
            if (opError == BaseOperation.OPERATION_ERR_FAILED)
                return -16;
            if (opError == BaseOperation.OPERATION_ERR_CONNECTION_FAILURE)
                return -29;
            if (opError == BaseOperation.OPERATION_CANCELLED)
                return 2;
            if (opError == BaseOperation.OPERATION_ERR_CLIENT_SERVER_VERSION_MISMATCH)
                return -29;
            if (opError == BaseOperation.OPERATION_ERR_LOCKED)
                return -6;
            if (opError == BaseOperation.OPERATION_ERR_CONFLICT)
                return -9;

            // this is a pass through and should be covered by the callers returning
            // MsScci error codes explicitly
            return opError;
        }

        /// <summary>
        /// True when the repository has recorded a client-server version mismatch as its error
        /// state; a null repository gives false.
        /// </summary>
        public static bool IsClientServerVersionMismatch(ITeamRepository repository)
        {
            if (repository == null)
                return false;
            return repository.ErrorState == TeamRepositoryErrorState.CLIENT_SERVER_VERSION_MISMATCH;
        }

        /// <summary>
        /// A cancelled login counts only when no error state was recorded, which tells a user
        /// cancel apart from a failed attempt.
        /// </summary>
        public static bool IsLoginCancelled(ITeamRepository repository)
        {
            if (repository == null)
                return false;
            return (repository.State == TeamRepositoryState.LOGIN_CANCELED && repository.ErrorState == TeamRepositoryErrorState.UNSET);
        }

        /// <summary>
        /// Logged in means a successful login state and no recorded error; a session with any error
        /// state set is treated as not logged in.
        /// </summary>
        public static bool IsRepositoryLoggedIn(ITeamRepository repository)
        {
            if (repository == null)
                return false;
            return (repository.State == TeamRepositoryState.LOGIN_SUCCESS && repository.ErrorState == TeamRepositoryErrorState.UNSET);
        }

        /// <summary>
        /// Authentication problems are recognised only while the repository is not in the
        /// successful-login state and its error state is one of the four credential, permission or
        /// form-authentication errors listed.
        /// </summary>
        public static bool IsAuthenticationError(ITeamRepository repository)
        {
            if (repository == null)
                return false;
            if (repository.State != TeamRepositoryState.LOGIN_SUCCESS)
            {
                if (repository.ErrorState == TeamRepositoryErrorState.LOGIN_PERMISSION_DENIED ||
                    repository.ErrorState == TeamRepositoryErrorState.INVALID_CREDENTIALS ||
                    repository.ErrorState == TeamRepositoryErrorState.AUTHENTICATING_VIA_FORM ||
                    repository.ErrorState == TeamRepositoryErrorState.AUTHENTICATION_FAILED)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the resource's properties and makes sure the workspace repository, and when asked
        /// the target repository, are connected and logged in. bComputedFully is both input and
        /// output: if it is false on entry, only the workspace repository is checked; if true, the
        /// properties are read again with full computation and the target repository is checked
        /// too. On failure, opResult tells the cases apart: no repository, cancelled login, bad
        /// credentials, version mismatch, or another connection failure.
        /// </summary>
        public static bool ValidateRepositoryConnections(Dispatcher dispatcher, String resourcePath, String sandboxPath,
            bool bCreateConnectionIfNew, out ResourcePropertyData resourceProperties, ref bool bComputedFully,
            out ITeamRepository wsRepository, out ITeamRepository targetRepository,
            out int opResult, IProgressMonitor monitor)
        {
            // Every out parameter is assigned first, as C# requires before any return.
            resourceProperties = null;
            wsRepository = targetRepository = null;
            opResult = BaseOperation.OPERATION_OK;

            // Without a dispatcher, the dialogs raised by the login steps run on the calling
            // thread's dispatcher.
            if (dispatcher == null)
                dispatcher = Dispatcher.CurrentDispatcher;

            if (String.IsNullOrEmpty(sandboxPath))
                sandboxPath = GetSandboxPath(resourcePath);

            // The first read passes false as its third argument, and its RepositoryURI is what the
            // workspace check below uses. This read happens before the resource path itself is
            // checked.
            resourceProperties = ResourcePropertyData.GetResourceProperties(resourcePath, sandboxPath, false, monitor);
            // Check for validity of the resource path
            if (String.IsNullOrEmpty(resourcePath) || !ResilientPath.Exists(resourcePath))
            {
                // An empty or missing resource path reports OPERATION_ERR_INVALID_FILE_PATH and
                // clears bComputedFully.
                bComputedFully = false;
                opResult = BaseOperation.OPERATION_ERR_INVALID_FILE_PATH;
                return false;
            }

            // Validate workspace repository
            if (!ValidateRepositoryConnection(dispatcher, resourceProperties.RepositoryURI, bCreateConnectionIfNew, out wsRepository, monitor))
            {
                // When creation was allowed, a null repository is treated as a cancel, since the
                // new-connection dialog produced none; when it was not allowed, it counts as a
                // connection failure. A repository that exists is classified from its state with
                // the predicates above.
                if (wsRepository == null)
                    opResult = bCreateConnectionIfNew ? BaseOperation.OPERATION_CANCELLED : BaseOperation.OPERATION_ERR_CONNECTION_FAILURE;
                else if (IsLoginCancelled(wsRepository))
                    opResult = BaseOperation.OPERATION_CANCELLED;
                else if (IsAuthenticationError(wsRepository))
                    opResult = BaseOperation.OPERATION_ERR_INVALID_AUTHENTICATION;
                else if (IsClientServerVersionMismatch(wsRepository))
                    opResult = BaseOperation.OPERATION_ERR_CLIENT_SERVER_VERSION_MISMATCH;
                else
                    opResult = BaseOperation.OPERATION_ERR_CONNECTION_FAILURE;

                bComputedFully = false;
                TraceLogUtil.TraceError(String.Format("Validation of repository '{0}' failed. Result = {1}", resourceProperties.RepositoryURI, opResult));
                return false;
            }

            // Callers that passed false stop here, with only the workspace repository checked and
            // targetRepository still null.
            if (!bComputedFully)
            {
                opResult = BaseOperation.OPERATION_OK;
                return true;
            }

            // The second read passes true, which fills in TargetRepositoryURI, and bComputedFully
            // is set to record that.
            resourceProperties = ResourcePropertyData.GetResourceProperties(resourcePath, sandboxPath, true, monitor);
            bComputedFully = true;

            // When the workspace and target URIs match, ignoring case, one connection serves both
            // and no second login is attempted.
            if (String.Compare(resourceProperties.RepositoryURI, resourceProperties.TargetRepositoryURI, true) == 0)
            {
                targetRepository = wsRepository;
                opResult = BaseOperation.OPERATION_OK;
                return true;
            }


            // Validate target repository
            if (!ValidateRepositoryConnection(dispatcher, resourceProperties.TargetRepositoryURI, bCreateConnectionIfNew, out targetRepository, monitor))
            {
                // Same classification as for the workspace repository. bComputedFully stays true
                // here, because the properties were fully read.
                if (targetRepository == null)
                    opResult = bCreateConnectionIfNew ? BaseOperation.OPERATION_CANCELLED : BaseOperation.OPERATION_ERR_CONNECTION_FAILURE;
                else if (IsLoginCancelled(targetRepository))
                    opResult = BaseOperation.OPERATION_CANCELLED;
                else if (IsAuthenticationError(targetRepository))
                    opResult = BaseOperation.OPERATION_ERR_INVALID_AUTHENTICATION;
                else if (IsClientServerVersionMismatch(targetRepository))
                    opResult = BaseOperation.OPERATION_ERR_CLIENT_SERVER_VERSION_MISMATCH;
                else
                    opResult = BaseOperation.OPERATION_ERR_CONNECTION_FAILURE;

                TraceLogUtil.TraceError(String.Format("Validation of target repository connection {0} failed. Result = {1}", resourceProperties.TargetRepositoryURI, opResult));
                return false;
            }

            opResult = BaseOperation.OPERATION_OK;
            return true;
        }

        /// <summary>
        /// Login error handler that reacts only to a client-server version mismatch, showing the
        /// repository's error message in a modal dialog together with the version details. Every
        /// other error state is ignored.
        /// </summary>
        public static void ScmLoginErrorCb(Dispatcher dispatcher, String repositoryURI, FailedRequestEventArgs e)
        {            
            if (e == null || e.repository == null)
                return;
            if (dispatcher == null)
                dispatcher = Dispatcher.CurrentDispatcher;
            if (TeamRepositoryErrorState.CLIENT_SERVER_VERSION_MISMATCH == e.repository.ErrorState)
            {
                TraceLogUtil.TraceError("Authentication Failed: Client-Server Version Mismatch");

                // RunInUIThread blocks, so this handler returns only after the dialog call has
                // returned.
                RunInUIThread( dispatcher, delegate() {
                    try
                    {
                        BasicMessageDialog dialog =
	                        new BasicMessageDialog( null,
				                        JazzScmScciResourcesUtil.GenericErrorTitle,
				                        e.repository.ErrorMessage,
				                        System.Drawing.SystemIcons.Information,
				                        BasicMessageDialog.OK,
				                        MessageBoxResult.OK);
                        String serverVersion = String.Empty;
                        String clientVersion = String.Empty;
                        String DownloadURL = String.Empty;
                        // The version data sits on the exception nested inside the event's inner
                        // exception. If either level is not a TeamRepositoryException, the
                        // versions and download URL stay empty strings.
                        TeamRepositoryException teamRepositoryException = e.innerException as TeamRepositoryException;
                        if (teamRepositoryException != null)
                        {
                            TeamRepositoryException internalTeamRepositoryException = teamRepositoryException.InnerException as TeamRepositoryException;
                            if (internalTeamRepositoryException != null &&
                                internalTeamRepositoryException.VersionMismatchData != null)
                            {
                                clientVersion = internalTeamRepositoryException.VersionMismatchData.ClientVersion ?? String.Empty;
                                serverVersion = internalTeamRepositoryException.VersionMismatchData.ServerVersion ?? String.Empty;
                                DownloadURL = internalTeamRepositoryException.VersionMismatchData.DownloadURL ?? String.Empty;
                            }
                        }
                        dialog.SetDialogContent(new com.ibm.team.process.ui.dialogs.
                            RepositoryLoginErrorControl(e.repository, serverVersion,
                                clientVersion, JazzScmScciResourcesUtil.GenericErrorTitle, DownloadURL));
                        WPFUtil.ShowModalDialog(dialog);
                    }
                    catch (Exception exp)
                    {
                        // Errors while building or showing the dialog are traced here, inside the
                        // UI delegate, so they do not escape into the login flow.
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "MsScciUtil.ScmLoginErrorCb(): Error displaying Client-Server Version mismatch dialog");
                        RTCTrace.Exception(exp);
                    }
                });
            }
        }

        /// <summary>
        /// Returns true once repository holds a logged-in connection for repositoryURI. An existing
        /// connection is reused and logged in if needed; with no usable connection and
        /// bCreateConnectionIfNew set, the new-connection dialog is shown and the new connection
        /// logged in. The out parameter can hold a repository even when false is returned, which
        /// ValidateRepositoryConnections uses to tell why.
        /// </summary>
        public static bool ValidateRepositoryConnection(Dispatcher dispatcher, String repositoryURI,
            bool bCreateConnectionIfNew, out ITeamRepository repository, IProgressMonitor monitor)
        {
            repository = null;
            if (dispatcher == null)
                dispatcher = Dispatcher.CurrentDispatcher;

            // Set by the login-cancelled event handler, so a cancel is noticed even when the
            // repository state does not show one.
            bool loginCancelled = false;
            EventHandler<RepositoryOperationEventArgs> loginCanceledCb = delegate(object o1, RepositoryOperationEventArgs e1) {
                loginCancelled = true;
            };
            // Sends login errors raised during this call to ScmLoginErrorCb, together with this
            // call's dispatcher.
            EventHandler<FailedRequestEventArgs> loginErrorCb = delegate(object o2, FailedRequestEventArgs e2) {
                ScmLoginErrorCb(dispatcher, repositoryURI, e2);
            };

            // Each login attempt gets a 50-unit sub-monitor, and monitor.Worked(50) marks the
            // creation dialog.
            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.ValidatingRepositoryTitle, 100);
            try
            {
                Status status = null;
                repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);
                if (repository != null)
                {
                    if (IsRepositoryLoggedIn(repository))
                    {
                        // An already logged-in connection returns at once, before either event
                        // handler is attached.
                        return true;
                    }
                    // Add an event handler to track if user cancels the login dialog
                    TeamRepositoryEventMediator.DefaultInstance.RepositoryLoginCanceled += loginCanceledCb;
                    // Add an event handler to track scm login error
                    TransportErrorEventMediator.DefaultInstance.ScmLoginError += loginErrorCb;
                    // The login runs with the cancel and error handlers attached, and the finally
                    // block detaches them on every exit. Success needs both an OK status and the
                    // logged-in state.
                    status = RepositoryConnectionDialog.PerformLogin(new RepositoryConnectionDialog.LoginInput(dispatcher, repository, true), new SubProgressMonitor(monitor, 50));
                    if (status == Status.OK && IsRepositoryLoggedIn(repository))
                    {
                        TraceLogUtil.TraceInfo(String.Format("Logged into repository '{0}' as '{1}'", repository.ConnectionInfo.RepositoryURI, repository.ConnectionInfo.UserName));
                        return true;
                    }
                    // A cancel ends the call without falling back to the creation dialog, even
                    // when bCreateConnectionIfNew is set.
                    if (IsLoginCancelled(repository) || loginCancelled)
                    {
                        return false;
                    }
                }

                // Reached when no connection exists for the URI, or when the login failed without
                // a cancel. Without permission to create a connection, the call fails here.
                if (!bCreateConnectionIfNew)
                    return false;

                ITeamRepository _repo = null;
                // The creation dialog runs synchronously on the UI thread and hands the new
                // connection back through _repo. The dialog starts with no repository and the
                // requested URI.
                RunInUIThread(dispatcher, delegate() {
                    try
                    {
                        RepositoryConnectionDialog dialog = new RepositoryConnectionDialog(null, _repo, repositoryURI);
                        WPFUtil.ShowModalDialog(dialog);

                        bool? dialogResult = dialog.DialogResult;
                        // Only an explicit OK from the dialog with a non-blank URI creates a
                        // connection; closing or cancelling leaves _repo null.
                        if (dialogResult.GetValueOrDefault() && dialogResult.HasValue)
                        {
                            TeamRepositoryConnectionInfo connectionInfo = dialog.ConnectionInfo;
                            if (connectionInfo.RepositoryURI.Trim().Length != 0)
                            {
                                _repo = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(connectionInfo);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures while creating the connection are traced and leave _repo null,
                        // so the call returns false below.
                        _repo = null;
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error creating repository (inside delegate)");
                        RTCTrace.Exception(e);
                    }
                });
                repository = _repo;
                monitor.Worked(50);

                if (repository == null)
                    return false;

                // A newly created connection may already be logged in; otherwise a second login
                // runs, with the same handlers still attached.
                if (IsRepositoryLoggedIn(repository))
                    return true;
                status = RepositoryConnectionDialog.PerformLogin(new RepositoryConnectionDialog.LoginInput(dispatcher, repository, true), new SubProgressMonitor(monitor, 50));
                if (status == Status.OK && IsRepositoryLoggedIn(repository))
                {
                    TraceLogUtil.TraceInfo(String.Format("Logged into repository '{0}' as '{1}'", repository.ConnectionInfo.RepositoryURI, repository.ConnectionInfo.UserName));
                    return true;
                }
                return false;
            }
            finally
            {
            	// Remove the event handlers
                if (loginErrorCb != null)
                    TransportErrorEventMediator.DefaultInstance.ScmLoginError -= loginErrorCb;
                if (loginCanceledCb != null)
                    TeamRepositoryEventMediator.DefaultInstance.RepositoryLoginCanceled -= loginCanceledCb;
                // Done runs on every exit, including the early return for a repository that is
                // already logged in.
                monitor.Done();
            }
        }

        /// <summary>
        /// Compares two paths after resolving both to full paths and removing trailing backslashes,
        /// ignoring case. Example: C:\Work\ and c:\work reduce to the same text apart from case and
        /// compare equal. A null argument gives false, even when both are null.
        /// </summary>
        public static bool PathsEqual(String path1, String path2)
        {
            if (path1 == null || path2 == null)
                return false;

            String fPath1 = System.IO.Path.GetFullPath(path1).TrimEnd('\\');
            String fPath2 = System.IO.Path.GetFullPath(path2).TrimEnd('\\');
            return string.Compare(fPath1, fPath2, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// True when every resource path is the project path itself or lies under it. An empty list
        /// or an empty project path gives false.
        /// </summary>
        public static bool ValidateCommonProjectPaths(String[] resourcePaths, String projectPath)
        {
            if (resourcePaths == null || resourcePaths.Length <= 0 || String.IsNullOrEmpty(projectPath))
                return false;
            for (int i = 0; i < resourcePaths.Length; i++)
            {
                if (!ResilientPath.IsSameOrChildOf(resourcePaths[i], projectPath))
                    return false;
            }
            return true;
        }


        /// <summary>
        /// The sandbox must be the client's current sandbox, and each resource's own sandbox, as
        /// the client resolves it, must equal that sandbox. The first mismatch is traced and
        /// returns false; an empty list fails at once.
        /// </summary>
        public static bool ValidateCommonSandboxPath(String[] resourcePaths, String sandboxPath)
        {
            if (resourcePaths == null || resourcePaths.Length <= 0 || String.IsNullOrEmpty(sandboxPath))
                return false;

            if (!PathsEqual(sandboxPath, FilesystemClient.DefaultInstance.CurrentSandbox))
            {
                TraceLogUtil.TraceError(String.Format("MsScciUtil.ValidateCommonSandboxPath(): The sandbox {0} is not same as the current sandbox", sandboxPath));
                return false;
            }

            for (int i = 0; i < resourcePaths.Length; i++)
            {
                String sandbox = FilesystemClient.DefaultInstance.GetCopyFileAreaLocally(resourcePaths[i]);
                if (!PathsEqual(sandboxPath, sandbox))
                {
                    TraceLogUtil.TraceError(String.Format("MsScciUtil.ValidateCommonSandboxPath(): The file {0} is outside the current sandbox", resourcePaths[i]));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when every path, resolved to its full form, exists. The first missing path is
        /// traced and ends the check, and an empty list gives false.
        /// </summary>
        public static bool ValidatePaths(String[] resourcePaths)
        {
            if (resourcePaths == null || resourcePaths.Length <= 0)
                return false;
            for (int i = 0; i < resourcePaths.Length; i++)
            {
                if (!ResilientPath.Exists(ResilientPath.GetFullPath(resourcePaths[i])))
                {
                    TraceLogUtil.TraceError(String.Format("MsScciUtil.ValidatePaths(): The resource path '{0}' does not exist", resourcePaths[i]));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Local counterpart of EnumerateRemoteItems. The callback gets the starting path first and
        /// then the children, as folderEnumeration says; only directories are listed, so a file is
        /// reported alone.
        /// </summary>
        public static void EnumerateChildren(String path, FolderEnumeration folderEnumeration, EnumerateChildrenCallback enumerateChildCallback)
        {
            if (String.IsNullOrEmpty(path) || enumerateChildCallback == null || !ResilientPath.Exists(path))
                return;

            String fullPath = ResilientPath.GetFullPath(path);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, String.Format("MsScciUtil.EnumerateChildren(): Enumerating child '{0}'.", fullPath));
            enumerateChildCallback(fullPath);

            if (IsDirectory(fullPath) && folderEnumeration != FolderEnumeration.DoNotDescend)
            {
                // GetFileSystemEntries returns files and subdirectories together, so both reach
                // the callback. In recursive mode each entry goes back through EnumerateChildren,
                // which reports it and descends when it is a directory.
                var fileEntries = Directory.GetFileSystemEntries(fullPath);
                for (int i = 0; fileEntries != null && i < fileEntries.Length; i++)
                {
                    if (folderEnumeration == FolderEnumeration.DescendRecursively)
                    {
                        EnumerateChildren(fileEntries[i], folderEnumeration, enumerateChildCallback);
                    }
                    else
                    {
                        String childPath = ResilientPath.GetFullPath(fileEntries[i]);
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, String.Format("MsScciUtil.EnumerateChildren(): Enumerating child '{0}'.", childPath));
                        enumerateChildCallback(childPath);
                    }
                }
            }
        }

        /// <summary>
        /// A project path is valid when ResilientPath accepts its form, it exists, a test folder
        /// can be created in it, and it is not a file. A failure is logged as a warning.
        /// </summary>
        public static bool ValidateProjectPath(String projectPath)
        {
            bool bValidateProject = (ResilientPath.ValidateDirectoryPath(projectPath) &&
                ResilientPath.Exists(projectPath) &&
                ValidateWritePermissionToDirectory(projectPath) &&
                !File.Exists(projectPath));
            if (!bValidateProject)
            {
                TraceLogUtil.TraceWarning(String.Format("MsScciUtil.ValidateProjectPath(): Project Path {0} Validation failed", projectPath));
            }
            return bValidateProject;
        }

        /// <summary>
        /// Probes write access by creating and then deleting a '.test' folder inside directory, and
        /// both steps must succeed. If '.test' already exists, creation still succeeds and the
        /// delete then removes it, or fails and gives false when the folder is not empty. Errors
        /// are traced, not thrown.
        /// </summary>
        public static bool ValidateWritePermissionToDirectory(String directory)
        {
            bool bCreatedTestDirectory = false;
            String tempDirectory = null;
            try
            {
                tempDirectory = directory + Path.DirectorySeparatorChar + ".test";
                DirectoryInfo dirInfo = Directory.CreateDirectory(tempDirectory);
                if (dirInfo != null)
                {
                    bCreatedTestDirectory = true;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }

            if (bCreatedTestDirectory)
            {
                try
                {
                    Directory.Delete(tempDirectory);
                }
                catch (Exception e)
                {
                    RTCTrace.Exception(e);
                    bCreatedTestDirectory = false;
                }
            }

            if (!bCreatedTestDirectory)
                TraceLogUtil.TraceWarning(String.Format("No write permission to {0}", directory));

            return bCreatedTestDirectory;
        }
        
        /// <summary>
        /// Asks the filesystem client for the local copy area that holds filePath; empty input
        /// returns null without a call.
        /// </summary>
        public static String GetSandboxPath(String filePath)
        {
            if (String.IsNullOrEmpty(filePath))
                return null;

            return FilesystemClient.DefaultInstance.GetCopyFileAreaLocally(filePath);
        }

        /// <summary>
        /// Returns the direct child of sandboxPath that contains path, walking up one parent at a
        /// time. Example: with sandbox C:\sb and path C:\sb\proj\src\a.cs, the walk steps to
        /// C:\sb\proj\src, then to C:\sb\proj, whose parent equals the sandbox, so C:\sb\proj is
        /// returned. A path outside the sandbox, or a walk that reaches the root first, gives null.
        /// </summary>
        public static String GetShareRootPath(String sandboxPath, String path)
        {
            if (!ResilientPath.IsChildOf(path, sandboxPath))
                return null;

            for (String parent = ResilientPath.GetDirectoryName(path);
                !String.IsNullOrEmpty(parent);
                parent = ResilientPath.GetDirectoryName(path))
            {
                // The comparison uses PathsEqual, so trailing separators and differences in case
                // do not stop the match.
                if (PathsEqual(sandboxPath, parent))
                    return path;
                path = parent;
            }
            return null;
        }

        /// <summary>Deliver outgoing changesets
        /// 
        /// </summary>
        /// <param name="sandboxPath">Absolute path of the sandbox</param>
        /// <param name="outgoingChangesets">outgoing changesets info</param>
        /// <param name="monitor">Monitor object</param>
        /// <returns>DeliverResultDTO</returns>
        public static DeliverResultDTO Deliver(String sandboxPath, OutgoingFileSyncInformation[] outgoingChangesets, IProgressMonitor monitor)
        {
            // With nothing to deliver, the method returns null, which ValidatePostDeliver reports
            // as a failed deliver.
            if (String.IsNullOrEmpty(sandboxPath) || outgoingChangesets == null || outgoingChangesets.Length <= 0)
                return null;

            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.DeliverMessage, 30);
            try
            {
                // The default set of dilemma handlers is passed for each dilemma kind. The
                // returned DTO is what ValidatePostDeliver checks afterwards.
                DeliverDilemmas deliverDilemmas = DeliverDilemmas.GetDefaultDeliverDilemmas();
                return FilesystemClient.DefaultInstance.DeliverFiles(sandboxPath,
                    deliverDilemmas.deliverDilemmaHandler, deliverDilemmas.pendingChangesDilemmaHandler,
                    deliverDilemmas.outOfSyncInstructions, deliverDilemmas.sandboxUpdateDilemmaHandler,
                    deliverDilemmas.deliveryRequiresHistoryReorderingDilemmaHandler,
                    outgoingChangesets, new SubProgressMonitor(monitor, 25));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Associate the changeset with the workitem
        /// </summary>
        /// <param name="repoUrl">Repository URL</param>
        /// <param name="changesetsIds">Changeset Ids</param>
        /// <param name="comment">Comment</param>
        /// <param name="advOptions">Action specific options</param>
        /// <param name="workitemId">workitem Id</param>
        /// <param name="workitemItemId">workitem Item Id</param>
        /// <param name="sessionData">Session Data to retrieve previously picked workitem id from</param>
        /// <param name="monitor">Monitor object</param>
        /// <returns>True or False</returns>
        public static bool AssociateWorkItem(Dispatcher dispatcher, String repoUrl, String[] changesetsIds, String comment, String advOptions,
            String workitemId, String workitemItemId, SessionDataCache sessionData, IProgressMonitor monitor)
        {
            // Returns true once the work item has been linked to every change set. Returns false
            // when there are no change sets or no work item could be resolved.
            if (changesetsIds == null || changesetsIds.Length <= 0)
                return false;

            if (dispatcher == null)
                dispatcher = Dispatcher.CurrentDispatcher;

            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.AssociatingWorkItem, 150);
            // The work item is resolved in this order: the workitemId argument, then advOptions,
            // then the comment, the session cache or the picker, run on the UI thread.
            if (String.IsNullOrEmpty(workitemId))
            {
                if (!String.IsNullOrEmpty(advOptions))
                {
                    // advOptions should contain semi-colon separated values of the form WI_ID;WI_ItemId
                    // Please note that the following code works only for one workitem id.
                    IDictionary<String, String> properties = StringUtil.StringToProperties(advOptions);
                    // advOptions is parsed into key-value properties, and both the WI_ID and
                    // WI_ItemID keys are read from it.
                    workitemId = properties["WI_ID"];
                    workitemItemId = properties["WI_ItemID"];
                }
                else
                {
                    RunInUIThread(dispatcher, delegate() {
                        // Runs synchronously on the UI thread, so both out values are assigned
                        // before the lookup below reads them.
                        GetWorkItemToAssociate(comment, repoUrl, out workitemItemId, out workitemId, sessionData);
                    });
                }
            }
            try
            {
                // A numeric id without an item id, as when it came from the comment, is turned
                // into an item id by looking the work item up. Example: comment "42;fix" gives id
                // 42, and the ItemId of the fetched DTO is used. A non-numeric id stays
                // unresolved.
                if (String.IsNullOrEmpty(workitemItemId) && !String.IsNullOrEmpty(workitemId))
                {
                    ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUrl);

                    int result;
                    if (Int32.TryParse(workitemId, out result))
                    {
                        WorkItemDTO wiBasic = GetWorkItemBasicInfo(repo, workitemId, new SubProgressMonitor(monitor, 40));
                        if (wiBasic != null)
                            workitemItemId = wiBasic.ItemId;
                    }
                }

                if (!String.IsNullOrEmpty(workitemItemId))
                {
                    // Work is split across the change sets from 100 units with integer division,
                    // so three change sets get 33 units each.
                    int workPerChangesetId = changesetsIds.Length > 0 ? 100 / changesetsIds.Length : 1;
                    foreach (String csId in changesetsIds)
                    {
                        // Each change set is linked separately; an exception from one stops the
                        // loop, though monitor.Done still runs.
                        FilesystemWorkItemClient.DefaultInstance.AddWorkItem(repoUrl, null, csId, workitemItemId, new SubProgressMonitor(monitor, workPerChangesetId));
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
        /// Fetches a work item by its numeric id, giving the lookup a 40-unit share of a 50-unit
        /// task. The four false flags are passed as they stand.
        /// </summary>
        public static WorkItemDTO GetWorkItemBasicInfo(ITeamRepository repository, String workitemId, IProgressMonitor monitor)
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
        /// Gets the workitem id to associate the changeset with
        /// </summary>
        /// <param name="comment">commit comment</param>
        /// <param name="workitemItemId">workitem item id value to be used for the API call if workitem either has not been selected by the user in this session or is not parseable from the comments</param>
        /// <param name="workitemId">workitem id value to be used for the API call if workitem either has not been selected by the user in this session or is not parseable from the comments</param>
        /// <param name="sdc">session data cache containing workitem item id value to be use for the API call if workitem either is not specified correctly in the comments</param>
        public static void GetWorkItemToAssociate(String comment, String repoUrl, out String workitemItemId, out String workitemId, SessionDataCache sdc)
        {
            // Both outputs start null, and at most one gets filled: the id when the comment names
            // one, otherwise the item id from the cache or the picker.
            workitemId = null;
            workitemItemId = null;
            // First try to take the workitem from the comment
            workitemId = GetWorkitemFromComment(comment);
            if (String.IsNullOrEmpty(workitemId))
            {
                // Next check for cached value
                workitemItemId = sdc.WorkitemItemId;
                // A cached item id, stored by an earlier picker choice with remember selection
                // ticked, avoids asking again. sdc is read on this branch, so it is needed
                // whenever the comment has no id.
                if (String.IsNullOrEmpty(workitemItemId))
                {
                    // Need to pick a workitem then
                    workitemItemId = ShowWorkItemPicker(repoUrl, sdc);
                }
            }
        }

        /// <summary>
        /// Removes the work item prefix from a comment of the form 'id;text'. Example: "42; fix
        /// build" with its quotes is trimmed to 42; fix build, and the text after the first ';' is
        /// kept, giving ' fix build' with its leading space. A comment without a numeric prefix is
        /// returned unchanged, quotes included, and one ending in ';' becomes empty.
        /// </summary>
        public static String GetCommentFromCommentStr(String comment)
        {
            if (!String.IsNullOrEmpty(comment) && !String.IsNullOrEmpty(GetWorkitemFromComment(comment)))
            {
                // trim outermost double quotes and spaces from the comment for validation
                comment = comment.Trim('\x22', ' ');      
                // get out only the actual comment portion in comment, discard the workitem id
                int commentStart = comment.IndexOf(";") + 1;
                if (commentStart >= comment.Length)
                {
                    comment = String.Empty;
                }
                else
                {
                    comment = comment.Substring(commentStart);
                }
            }
            return comment;
        }

        /// <summary>
        /// Extracts the workitemid from the comment string. NOTE that the comment string is already
        /// in the format '[WI_ID];[COMMENT_TO_GO_WITH]'
        /// </summary>
        private static String GetWorkitemFromComment(String comment)
        {
            // Takes the text before the first ';', after trimming outer quotes and spaces, and
            // returns it only if it parses as a 32-bit integer. Example: '  "123 ; note"' gives
            // '123', while 'abc;note' or a comment with no ';' gives null.
            String wiId = null;
            if (!String.IsNullOrEmpty(comment) && comment.Contains(";"))
            {
                // trim outermost double quotes and spaces from the comment for validation
                comment = comment.Trim('\x22', ' ').ToLower();     
                // pattern for validation should be: '[WI_ID];[COMMENT_TO_GO_WITH]'
                wiId = comment.Substring(0, comment.IndexOf(";")).Trim();
               // check for integral work item id
                int integralWiId;
                if (!Int32.TryParse(wiId, out integralWiId))
                    wiId = null;
            }
            return wiId;
        }

        /// <summary>
        /// Shows the work item picker that allows the user to select a work item from the list of existing
        /// work items
        /// </summary>
        /// <param name="repoUrl">repository for deriving work items list</param>
        /// <param name="sdc">session data cache object for updating the selected workitem item id</param>
        /// <returns>work item item id, if any selected, null otherwise</returns>
        public static string ShowWorkItemPicker(String repoUrl, SessionDataCache sdc)
        {
            String wiItemId = null;
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUrl);
            // The picker is built on the repository connection for repoUrl and offers project area
            // selection and a remember-selection check box.
            WorkItemSelectionDialog selectionDialog = new WorkItemSelectionDialog(null, repository, false);
            selectionDialog.EnableProjectAreaSelection();
            selectionDialog.EnableRememberSelectionCheck();        
            // GetSingleWorkItem gives null when nothing was chosen, and then null is returned and
            // the cache is left alone. A chosen item is stored in sdc only when remember selection
            // was ticked; its item id is returned either way.
            com.ibm.team.workitem.ui.explorer.attributes.WorkItemSummary workItemSummary = selectionDialog.GetSingleWorkItem();
            if (workItemSummary != null)
                wiItemId = workItemSummary.ItemId;

            // update the sdc for the remember selection
            if (!String.IsNullOrEmpty(wiItemId) && selectionDialog.IsRememberSelectionChecked())
                sdc.WorkitemItemId = wiItemId;
            return wiItemId;
        }

        /// <summary>
        /// Sets the static OpenCompareEditor.Options from the current external compare tool
        /// preferences: the tool, the compare action and the use-external-editor flag.
        /// </summary>
        public static void SetCompareEditor()
		{
			OpenCompareEditor.Options = MsscciCompareOptions.GetCompareEditorOptions(MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences.CurrentTool, MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences.CompareAction, MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences.UseExternalEditor);

		}
	}
}
