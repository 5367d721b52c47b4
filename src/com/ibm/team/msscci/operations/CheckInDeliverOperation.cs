/*
 * Checks in a set of sandbox files and can then deliver the resulting change sets. WorkerRun
 * validates each path's repository connection and fetches incoming, outgoing and unresolved change
 * data from SyncCache. It then checks each eligible file into a change set, one per component,
 * reusing a change set already chosen for that component. The new change sets join any
 * caller-supplied ones in the delivery list. Failures along the way set m_bOpenPendingChangesView,
 * which WorkerCompleted reads afterwards to warn the user and open the Pending Changes view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.msscci.@internal;
using SessionDataCache = com.ibm.team.msscci.@internal.SessionDataCache;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.ui.dialogs;
using com.ibm.team.msscci.util;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.itemssources;

namespace com.ibm.team.msscci.operations
{
    /// <summary>
    /// Operation for Check-in & Deliver
    /// </summary>
    public class CheckInDeliverOperation : BaseOperation
    {
        /// <summary>
        /// Codes for this operation are counted down from -60, so they fall in their own negative
        /// range.
        /// </summary>
        protected static readonly int CHECKINDELIVER_ERR_BASE = -60;

        /// <summary>
        /// The four values are -60 for a failed check-in, -61 for a failed work item association,
        /// -62 for a failed delivery and -65 for an unchanged file.
        /// </summary>
        public static readonly int CHECKINDELIVER_ERR_CHECKIN_FAILED       = CHECKINDELIVER_ERR_BASE;
        public static readonly int CHECKINDELIVER_ERR_ASSOCIATEWI_FAILED   = CHECKINDELIVER_ERR_BASE - 1;
        public static readonly int CHECKINDELIVER_ERR_DELIVER_FAILED       = CHECKINDELIVER_ERR_BASE - 2;        
        public static readonly int CHECKINDELIVER_ERR_UNCHANGED            = CHECKINDELIVER_ERR_BASE - 5;
        
        // ----------------------------------------------------------------------
        // Member variables
        // ----------------------------------------------------------------------
        private readonly SessionDataCache m_sessionData;
        /// <summary>
        /// Sandbox paths to check in; WorkerRun rejects a null or empty array.
        /// </summary>
        private readonly string[] m_filePaths;
        /// <summary>
        /// Comment text for new change sets; the constructor turns null into an empty string.
        /// </summary>
        private readonly string m_csComment = string.Empty;
        /// <summary>
        /// Passed to MsscciUtil.AssociateWorkItem together with the comment.
        /// </summary>
        private readonly string m_advOptions;
        /// <summary>
        /// When false, WorkerRun stops after check-in and delivers nothing.
        /// </summary>
        private readonly bool m_deliver = true;
        /// <summary>
        /// Change set ids the caller wants delivered; a file that belongs to one of these active
        /// change sets is checked into it rather than into a new one.
        /// </summary>
        private readonly string[] m_changeSetIdsToDeliver;

        /// <summary>
        /// Set on conflicts, skipped incoming files and any check-in, association or delivery
        /// failure; WorkerCompleted reads it to decide whether to open the Pending Changes view.
        /// </summary>
        private bool m_bOpenPendingChangesView;

        // ----------------------------------------------------------------------
        /// Constructs the operation
        // ----------------------------------------------------------------------
        public CheckInDeliverOperation(Dispatcher dispatcher, SessionDataCache sessionData, string[] filePaths, String comment, String title, bool bDeliver, String advOptions, String[] changeSetIdsToDeliver)
            : base(dispatcher, title)
        {
            m_sessionData = sessionData;
            m_filePaths = filePaths;
            // Storing an empty string instead of null lets later code pass the comment on without
            // a null check.
            m_csComment = (comment == null) ? string.Empty : comment;
            m_deliver = bDeliver;
            m_advOptions = advOptions;
            m_changeSetIdsToDeliver = changeSetIdsToDeliver;
        }

        // ----------------------------------------------------------------------
        /// Check in all the given changes.
        /// This method can either ask for confirmation when a set of items that are a part of an incoming change set,
        /// or quietly skip the values without asking.
        // ----------------------------------------------------------------------
        protected override int WorkerRun(object argument, IProgressMonitor monitor)
        {
            // All three inputs are required; returning before BeginWork means no progress work is
            // started.
            if ((m_sessionData == null) || (m_filePaths == null) || (m_filePaths.Length <= 0))
            {
                RTCTrace.Msg(TraceLevel.Error, "CheckInDeliverOperation.Run(): Sanity check failed");
                return OPERATION_ERR_INVALID_FILE_PATH;
            }

            int operationResult = OPERATION_OK;
            // Each validated path consumes 100 units, and later steps take 5, 25, 50 or 20 units
            // each.
            monitor = ProgressMonitorUtil.BeginWork(monitor, DialogTitle, 300);

            // Verify the connection state for each of the shareables supplied and retrieve their location information
            List<ResourcePropertyData> shareables = new List<ResourcePropertyData>();
            List<string> localPathList = new List<string>();
            List<string> itemIdList = new List<string>();
            List<string> fullPathList = new List<string>();
            List<string> lockedPathList = new List<string>();
            Dictionary<string, string> componentCSidHashMap = new Dictionary<string, string>();
            bool validateForAllResources = true;
            // A path that fails validation is skipped and does not stop the others. Only a
            // cancellation ends the loop early, and its result is then kept in operationResult.
            foreach (string filePath in m_filePaths)
            {
                ResourcePropertyData itemLocationReference;
                ITeamRepository repository, targetRepository;
                // On success this gives the item's location data. validateForAllResources is
                // passed by ref, so what is decided for one path carries over to the paths after
                // it.
                if (!MsscciUtil.ValidateRepositoryConnections(TheDispatcher, filePath, SessionDataCache.SandboxPath, true, out itemLocationReference, ref validateForAllResources, out repository, out targetRepository, out operationResult,
                    new SubProgressMonitor(monitor, 100)))
                {
                    if (operationResult == OPERATION_CANCELLED)
                    {
                        break;
                    }
                    continue;
                }

                shareables.Add(itemLocationReference);
                localPathList.Add(itemLocationReference.LocalFullPath);
                itemIdList.Add(itemLocationReference.ItemId);
                fullPathList.Add(itemLocationReference.FullPath);
            }
            // If no path validated, the result from the last validation (for example a cancel) is
            // returned as it stands.
            if (shareables.Count <= 0)
            {
                TraceLogUtil.TraceWarning("CheckinDeliverOperation: Nothing to check-in; Reason: " + operationResult);
                return operationResult;
            }
            
            // Get change-set data for both incoming and outgoing      
            IncomingFileSyncInformation[]    incomingChangeInformation   = null;
            OutgoingFileSyncInformation[]    outgoingChangeInformation   = null;
            // Both lookups are keyed by the item ids gathered above, so their results line up with
            // the shareables list.
            SyncCache.Instance.GetChangesetDataForIncomingFiles(fullPathList.ToArray(), itemIdList.ToArray(), out   incomingChangeInformation, new SubProgressMonitor(monitor, 5));
            SyncCache.Instance.GetChangesetDataForOutgoingFiles(itemIdList.ToArray(), out   outgoingChangeInformation, new SubProgressMonitor(monitor, 5));          

            // Get a list of unresolved files
            List<string> unchangedResources = null;
            List<string> conflictedResources = null;
            // The first out list works as the set of items that have changes to check in, and the
            // second as the set of items in conflict.
            SyncCache.Instance.GetUnresolvedChangesDataById(itemIdList, out unchangedResources, out conflictedResources, new SubProgressMonitor(monitor, 5));
            List<string>  outgoingChangeSetsToDeliver  = new List<string>();
            // Null means the user has not been asked yet. The first file that is part of an
            // incoming change set triggers the question, and the answer is then used for every
            // later file.
            Nullable<bool>  proceedWithIncomingChanges = null;      // this is changed to either true or false after first user input response
            if (m_changeSetIdsToDeliver != null)            
                outgoingChangeSetsToDeliver.AddRange(m_changeSetIdsToDeliver);

            // The list is reused to collect only the local paths that are actually checked in.
            localPathList.Clear();
            for (int index = 0; index < shareables.Count; index++)
            {
                ResourcePropertyData shareableData = shareables[index];
                // An item missing from the first list is treated as having nothing to check in. It
                // is skipped with CHECKINDELIVER_ERR_UNCHANGED (-65), which can later be
                // overwritten by another file's result.
                if (!unchangedResources.Contains(shareableData.ItemId))
                {
                    operationResult = CHECKINDELIVER_ERR_UNCHANGED;
                    TraceLogUtil.TraceWarning(String.Format("CheckInDeliverOperation.Run(): Resource {0} has no changes; skipping", shareableData.FullPath));
                    continue;
                }

                // A conflicted item is never checked in. The conflict code also makes
                // WorkerCompleted use the conflict title and message.
                if (conflictedResources.Contains(shareableData.ItemId))
                {
                    operationResult = OPERATION_ERR_CONFLICT;
                    m_bOpenPendingChangesView = true;

                    TraceLogUtil.TraceWarning(String.Format("CheckInDeliverOperation.Run(): Resource {0} has conflicts; skipping", shareableData.FullPath));
                    continue;
                }

                // late ask for confirmation, only when an unchanged file passes all criterion, not when nothing is changed on the file
                List<int> incomingChangeMap = null;
                // The question is asked only here, after the unchanged and conflict checks. A file
                // that is skipped for those reasons never prompts.
                if (MsscciUtil.IsItemPartOfIncomingChanges(incomingChangeInformation, shareableData.ItemId, out incomingChangeMap))
                {                
                    if (!proceedWithIncomingChanges.HasValue)
                    {                        
                        // The dialog is shown through RunInUIThread, and the answer is stored in
                        // the captured local proceedWithIncomingChanges.
                        RunInUIThread(delegate
                        {                            
                           BasicMessageDialog dialog = new BasicMessageDialog(null,
                            		JazzScmScciResourcesUtil.Checkin, JazzScmScciResourcesUtil.Checkout_IncomingChangesQuestion,
                                    SystemIcons.Question, BasicMessageDialog.Yes_No,
                                    MessageBoxResult.Yes);
                            WPFUtil.ShowModalDialog(dialog);
                            proceedWithIncomingChanges = (dialog.Result == MessageBoxResult.Yes);
                            return;
                        });
                    }

                    // Both parts are needed: the file is skipped only when an answer exists and it
                    // is No. If no answer was recorded, the file is checked in.
                    if (!proceedWithIncomingChanges.GetValueOrDefault() &&  proceedWithIncomingChanges.HasValue)
                    {
                        // quietly skip this file
                        RTCTrace.Msg(TraceLevel.Info, String.Format("CheckInDeliverOperation.Run(): User has chosen to skip {0} - part of incoming change", shareableData.FullPath));
                        m_bOpenPendingChangesView = true;
                        continue;
                    }
                }

                List<int> changeMap = null;
                // changeMap holds indexes into outgoingChangeInformation. The first entry that is
                // both requested for delivery and active is taken as this component's target
                // change set.
                if (MsscciUtil.IsItemPartOfOutgoingChanges(outgoingChangeInformation, shareableData.ItemId, out changeMap))
                {
                    foreach (int mapIndex in changeMap)
                    {
                        if (outgoingChangeSetsToDeliver.Contains(outgoingChangeInformation[mapIndex].changesetId) &&
                            outgoingChangeInformation[mapIndex].isActive)
                        {
                            RTCTrace.Msg(TraceLevel.Info, String.Format("CheckInDeliverOperation.Run(): {0} is part of a given change-set", shareableData.FullPath));
                            // Recording the change set per component makes the check-in below add
                            // the file to it instead of creating a new one.
                            componentCSidHashMap[shareableData.ComponentId] = outgoingChangeInformation[mapIndex].changesetId;
                            
                            localPathList.Add(shareableData.LocalFullPath);

                            break;
                        }
                    }
                }

                monitor.Subtask = String.Format(JazzScmScciResourcesUtil.Checkin_Subtask, shareableData.FullPath);
                
                CheckInResultDTO checkInResults = null;
                try
                {
                    // if we already have a change-set created for this component, we simply add to that change-set
                    string componentChangeSetId = null;
                    // A component already in the map gets the file added to its change set with a
                    // null comment, so the change set keeps its existing comment.
                    if (componentCSidHashMap.TryGetValue(shareableData.ComponentId, out componentChangeSetId))
                    {
                        checkInResults = FilesystemClient.DefaultInstance.CheckInShareables(SessionDataCache.SandboxPath,
                            shareableData.RepositoryURI,
                            componentChangeSetId,
                            null,                                                // we don't want to override the existing comments
                            new string[] { shareableData.LocalFullPath },
                            null, null, null,
                            new SubProgressMonitor(monitor, 25));    
                        // A null result or no committed change set counts as a failed check-in,
                        // and the loop moves on to the next file.
                        if ((checkInResults == null) || (checkInResults.ChangeSetsCommitted == null) || (checkInResults.ChangeSetsCommitted.Length <= 0))
                        {
                            TraceLogUtil.TraceError(String.Format("CheckInDeliverOperation.Run(): Error checking in {0}", shareableData.FullPath));
                            m_bOpenPendingChangesView = true;
                            operationResult = CHECKINDELIVER_ERR_CHECKIN_FAILED;
                            continue;
                        }

                        // Files locked by the current user are collected so they can be unlocked
                        // after a successful delivery.
                        if (MsscciUtil.IsResourceLockedByMe(TeamRepositoryClient.DefaultInstance.GetTeamRepository(shareableData.TargetRepositoryURI), shareableData))
                        {
                            lockedPathList.Add(shareableData.FullPath);
                        }

                        localPathList.Add(shareableData.LocalFullPath);
                        componentCSidHashMap[shareableData.ComponentId] = checkInResults.ChangeSetsCommitted[0];
                    }
                    else
                    {
                        // associate a work-item when the preference to associate a work item upon check-in is set
                        checkInResults = FilesystemClient.DefaultInstance.CheckInShareables(SessionDataCache.SandboxPath,
                            shareableData.RepositoryURI,
                            null,
                            MsscciUtil.GetCommentFromCommentStr(m_csComment),
                            new string[] {shareableData.LocalFullPath},
                            null, null, null,
                            new SubProgressMonitor(monitor, 25));
                        if ((checkInResults == null) || (checkInResults.ChangeSetsCommitted == null) || (checkInResults.ChangeSetsCommitted.Length <= 0))
                        {
                            TraceLogUtil.TraceError(String.Format("CheckInDeliverOperation.Run(): Error checking in file {0}", shareableData.FullPath));
                            m_bOpenPendingChangesView = true;
                            operationResult = CHECKINDELIVER_ERR_CHECKIN_FAILED;
                            continue;
                        }
                        // A failed association only records -61 and opens the Pending Changes
                        // view. The file still counts as checked in and its change set is still
                        // delivered.
                        if (MsScciPreferenceManager.DefaultInstance.SccPreferences.AssociateWorkitemOnCheckIn)
                        {
                            if (!MsscciUtil.AssociateWorkItem(TheDispatcher, shareableData.RepositoryURI, checkInResults.ChangeSetsCommitted, m_csComment, m_advOptions, null, null, m_sessionData, new SubProgressMonitor(monitor, 50)))
                            {
                                TraceLogUtil.TraceWarning("CheckInDeliverOperation.Run(): Error associating workitem");
                                operationResult = CHECKINDELIVER_ERR_ASSOCIATEWI_FAILED;
                                m_bOpenPendingChangesView = true;
                            }
                        }

                        if (MsscciUtil.IsResourceLockedByMe(TeamRepositoryClient.DefaultInstance.GetTeamRepository(shareableData.TargetRepositoryURI), shareableData))
                        {
                            lockedPathList.Add(shareableData.FullPath);
                        }

                        localPathList.Add(shareableData.LocalFullPath);

                        componentCSidHashMap[shareableData.ComponentId] = checkInResults.ChangeSetsCommitted[0];
                        // Only change sets created here are added to the delivery list. Files
                        // added to existing change sets rely on those ids already being in the
                        // list.
                        outgoingChangeSetsToDeliver.AddRange(checkInResults.ChangeSetsCommitted);
                    }
                }
                catch(Exception ex)
                {
                    // An exception affects only this file, and the loop continues with the next
                    // one.
                    m_bOpenPendingChangesView = true;
                    operationResult = CHECKINDELIVER_ERR_CHECKIN_FAILED;

                    TraceLogUtil.TraceError(String.Format("CheckInDeliverOperation.Run(): Exception during check-in of {0}", shareableData.FullPath));
                    RTCTrace.Exception(ex);                
                }
            }

            // if nothing is to be delivered or we are not asked to deliver - return
            if ((outgoingChangeSetsToDeliver.Count <= 0) || !m_deliver)
            {
                return operationResult;
            }

            TraceLogUtil.TraceVerbose("CheckInDeliverOperation.Run(): Changes are checked-in");

            // The sync view is refreshed before the change set data is read, so the lookup below
            // includes the check-ins just made.
            FilesystemClient.DefaultInstance.GetRefreshSyncView(SessionDataCache.SandboxPath, new SubProgressMonitor(monitor, 20));
            
            // Get change-set information for all updated change-sets
            OutgoingFileSyncInformation[] changeSetInformation = null;
            SyncCache.Instance.GetChangeSetDataForChangeSetIds(outgoingChangeSetsToDeliver.ToArray(), out changeSetInformation, new SubProgressMonitor(monitor, 5));
            // Without change set data nothing can be delivered, so the operation reports -60
            // rather than a delivery error.
            if (changeSetInformation == null)
            {
                TraceLogUtil.TraceError("CheckInDeliverOperation.Run(): Error querying outgoing change-set information");
                m_bOpenPendingChangesView = true;
                operationResult = CHECKINDELIVER_ERR_CHECKIN_FAILED;
                return operationResult;
            }

            // deliver 
            monitor.Subtask = String.Format(JazzScmScciResourcesUtil.Deliver_Subtask, "");
            DeliverResultDTO deliverResult = null;
            try
            {
                deliverResult = MsscciUtil.Deliver(SessionDataCache.SandboxPath, changeSetInformation, new SubProgressMonitor(monitor, 25));
                // ValidatePostDeliver supplies the final operationResult, replacing any code left
                // over from the check-in loop.
                if (!MsscciUtil.ValidatePostDeliver(deliverResult, TheDispatcher, out operationResult))
                {
                    TraceLogUtil.TraceError("CheckInDeliverOperation.Run(): Error during delivery; Result = " + operationResult);
                }
            }
            catch (Exception ex)
            {
                // After recording -62 and the view flag, the exception is thrown again. The
                // finally block still runs, but it skips unlocking because the result is no longer
                // OPERATION_OK.
                operationResult = CHECKINDELIVER_ERR_DELIVER_FAILED;
                m_bOpenPendingChangesView = true;

                TraceLogUtil.TraceError("CheckInDeliverOperation.Run(): Exception during deliver");
                RTCTrace.Exception(ex);
                throw ex;
            }
            finally
            {
                // Unlocking happens only after a delivery that returned OPERATION_OK.
                if (operationResult == OPERATION_OK)
                {
                    TraceLogUtil.TraceVerbose("CheckInDeliverOperation.Run(): Changesets delivered successfully");

                    // unlock the checked-in resource, if the preference is set
                    if (deliverResult.LocksToRelease != null && deliverResult.LocksToRelease.Length > 0 && MsScciPreferenceManager.DefaultInstance.SccPreferences.UnlockFileOnDeliver)
                    {
                        RTCTrace.Msg(TraceLevel.Verbose, "CheckInDeliverOperation.Run(): Preference Checkin.UnlockResource = True");
                        RTCTrace.Msg(TraceLevel.Verbose, "CheckInDeliverOperation.Run(): Starting Unlock operation");
                        UnlockResourcesOperation unlockOperation = new UnlockResourcesOperation(TheDispatcher, null);
                        unlockOperation.Run(lockedPathList, new SubProgressMonitor(monitor, 25));                        
                    }
                }
            }
            return operationResult;
        }

        // ----------------------------------------------------------------------
        /// Returns the title of the operation
        // ----------------------------------------------------------------------
        protected override String OperationTitle
        {
            get
            {
                return JazzScmScciResourcesUtil.CheckinAndDeliverTitle;
            }
        }

        // ----------------------------------------------------------------------
        /// Called when the operation has completed - checks for and display any advises generated
        /// and then shows the pending changes view if required
        // ----------------------------------------------------------------------
        protected override void WorkerCompleted(object argument, int result, bool wasCancelled, Exception exception)
        {
            // Advises take priority. When there are any, they are shown in place of the base
            // completion handling and the pending-changes prompt.
            OperationData[] advises = MsscciUtil.GetAdvises(exception, OperationTitle);            
            if (advises != null)
            {
                // We display the advises instead of the parent window - however there will be cases when the check-in has generated some advises, the item has been checked-in
                // and then we will have to open the Pending Changes view.             
                MsScciDialogForAdvises dlg = new MsScciDialogForAdvises(null, JazzScmScciResourcesUtil.CheckinAndDeliverTitle);
                dlg.ShowAdvises(SessionDataCache.SandboxPath, advises);
            }
            else
            {
                if (m_bOpenPendingChangesView)
                {
                    // A conflict result selects the conflict title and message; any other failure
                    // uses the generic error text.
                    string titleStr = (result == OPERATION_ERR_CONFLICT) ? JazzScmScciResourcesUtil.ConflictDetected_Title :
                        JazzScmScciResourcesUtil.GenericErrorTitle;
                    string messageStr = (result == OPERATION_ERR_CONFLICT) ? JazzScmScciResourcesUtil.ConflictDetected_OpenPendingChanges :
                        JazzScmScciResourcesUtil.ErrorDetected_OpenPendingChanges;

                    // display a pop-up to be sure the user is notified and then display the Pending Changes View
                    BasicMessageDialog errorDialog = new BasicMessageDialog(null, titleStr, messageStr,
                        SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK);
                    // The modal warning is shown before the Pending Changes view opens, so the
                    // user is told why it appears.
                    WPFUtil.ShowModalDialog(errorDialog);

                    MsScciPcViewer.Instance.ShowPendingChangesView(SessionDataCache.SandboxPath, false);
                }
                 
                base.WorkerCompleted(argument, result, wasCancelled, exception);
            }
        }
    }
}
