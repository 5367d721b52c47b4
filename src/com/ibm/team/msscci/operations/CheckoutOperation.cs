using System;
using System.Windows.Threading;
using System.Drawing;
using System.Windows;
using System.Collections.Generic;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.scm.ui.itemssources;

using com.ibm.team.filesystem.client;

using com.ibm.team.repository.common;

using com.ibm.team.filesystem.client.operations;

using com.ibm.team.msscci.common.@internal;
using com.ibm.team.msscci.util;
using com.ibm.team.msscci.@internal;
using SessionDataCache = com.ibm.team.msscci.@internal.SessionDataCache;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.common.@internal.preferences;

namespace com.ibm.team.msscci.operations
{
    /// <summary>
    /// Checkout Operation; contains prompt/callback protocol used when the options are specified back from the UI
    /// </summary>
    public class CheckoutOperation : BaseOperation
    {
        #region Operation Results

        /// <summary>
        /// This is the base result value for checkout failures (e.g. someone has already checked out the file)
        /// </summary>
        protected static readonly int CHECKOUT_ERR_BASE = -20;

        /// <summary>
        /// File is already checked out
        /// </summary> 
        public static readonly int CHECKOUT_ERR_FILE_ALREADY_CHECKEDOUT = CHECKOUT_ERR_BASE;
        
        /// <summary>
        /// File is already locked
        /// </summary>  
        public static readonly int CHECKOUT_ERR_FILE_IS_LOCKED = CHECKOUT_ERR_BASE - 1;

        /// <summary>
        /// File is already checked out exclusively
        /// </summary>
        public static readonly int CHECKOUT_ERR_FILE_OUT_EXCLUSIVE = CHECKOUT_ERR_BASE - 2;      

        #endregion
        /// <summary>
        /// List of file paths to check out
        /// </summary>
        private String[] m_resourcePaths;

        /// <summary>
        /// Session Data associated with the Scc dialog
        /// </summary>
        SessionDataCache m_sessionData;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="resourcePaths">List of files that need to be checked out</param>
        /// <param name="sessionData">Session data store</param>
        public CheckoutOperation(Dispatcher dispatcher, string title, String[] resourcePaths, SessionDataCache sessionData)
            : base(dispatcher, title)
        {
            m_resourcePaths = resourcePaths;
            m_sessionData = sessionData;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="resourcePaths">List of files that need to be checked out</param>
        /// <param name="sessionData">Session data store</param>
        public CheckoutOperation(string title, String[] resourcePaths, SessionDataCache sessionData)
            : base(title)
        {
            m_resourcePaths = resourcePaths;
            m_sessionData = sessionData;
        }

        /// <summary>
        /// Run the operation and show progress
        /// </summary>
        protected override int WorkerRun(Object argument, IProgressMonitor monitor)
        {
            // Do some sanity checks before executing the checkout operation
            if (m_resourcePaths == null              ||
                m_resourcePaths.Length <= 0          ||
                m_sessionData == null                ||
                String.IsNullOrEmpty(SessionDataCache.SandboxPath))
            {
                // No partial work is done when any input is missing; a null session object fails
                // even though only the static sandbox path is used afterwards.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "CheckoutOperation.Run(): Sanity check failed");
                return OPERATION_ERR_INVALID_FILE_PATH;
            }

            // Total work is 200 units: per-item shares of roughly 100, fixed 10-unit sync queries
            // per item and the final 50.
            monitor = ProgressMonitorUtil.BeginWork(monitor, DialogTitle, 200);

            int ret = OPERATION_OK;
            // Integer share of 100, e.g. 3 files give 33 each; with more than 100 files it
            // truncates to 0 and the progress bar does not advance per item.
            int workPerItem = (int) (100.0 / m_resourcePaths.Length);
            bool doCancel = false;
            List<String> targetPaths = new List<String>();
            bool lockResources = false;

            // Read once for the whole batch, so a preference change during the run has no effect.
            lockResources = MsScciPreferenceManager.DefaultInstance.SccPreferences.LockFileOnCheckout;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, string.Format("CheckoutOperation.Run(): Preference Checkout.LockResource = {0}", lockResources));

            for(int index = 0; index < m_resourcePaths.Length; ++index)
            {                
                String resourcePath = m_resourcePaths[index];    

                ResourcePropertyData resourceProperty = null;
                ITeamRepository sharedRepo = null;
                ITeamRepository stream17ConsumerRepo = null;
                
                // Passed by reference and may be changed by the validation; when it comes back
                // false the properties are fetched again below.
                bool doLock = true;
                int validateRet;

                // This is the first step that involves a client/server talk; this sets up the connection to the remote item as well
                if (!MsscciUtil.ValidateRepositoryConnections(TheDispatcher,
                                                                resourcePath,
                                                                SessionDataCache.SandboxPath,
                                                                true,//login
                                                                out resourceProperty,
                                                                ref doLock,
                                                                out sharedRepo,
                                                                out stream17ConsumerRepo,
                                                                out validateRet,
                                                                new SubProgressMonitor(monitor, workPerItem)))
                {
                    // The validation's code is copied into ret, so a skipped file leaves
                    // its own error code.
                    ret = validateRet;
                    continue;
                }

                if ( !doLock )
                {
                    resourceProperty = ResourcePropertyData.GetResourceProperties(resourcePath, SessionDataCache.SandboxPath, true, new SubProgressMonitor(monitor, workPerItem));
                }                

                if (resourceProperty == null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, 
                                 String.Format("Checkout: Getting resource properties for {0} failed; skipping it", resourcePath));
                    // ret keeps only the last failure; a later file that fails differently
                    // overwrites it, and successes do not reset it.
                    ret = OPERATION_ERR_FAILED;
                    continue;
                }

                if (!resourceProperty.IsShared)
                {
                    TraceLogUtil.TraceError(String.Format("CheckoutOperation.Run(): Resource {0} is not shared; skipping it", resourcePath));
                    ret = OPERATION_ERR_NOT_SOURCE_CONTROLLED;
                    continue;
                }

                // A lock held by this user does not block checkout; only someone else's lock skips
                // the file.
                if (resourceProperty.IsLocked && !MsscciUtil.IsResourceLockedByMe(stream17ConsumerRepo, resourceProperty))
                {
                    TraceLogUtil.TraceError(String.Format("CheckoutOperation.Run(): Resource {0} is locked by someone else; skipping it", resourcePath));
                    ret = CHECKOUT_ERR_FILE_OUT_EXCLUSIVE;

                    continue;
                }

                // Not doing checkout here; instead just locking the file so that we can sync versions
                monitor.Subtask = String.Format(JazzScmScciResourcesUtil.GettingSyncStatus_Subtask, resourcePath);

                IncomingFileSyncInformation[] incomingSyncInfo = null;
                SyncCache.Instance.GetChangesetDataForIncomingFiles(
                        new[] { resourceProperty.FullPath },
                        new[] { resourceProperty.ItemId },
                        out incomingSyncInfo,
                        new SubProgressMonitor(monitor, 10)
                        );

                OutgoingFileSyncInformation[] outgoingSyncInfo = null;
                SyncCache.Instance.GetChangesetDataForOutgoingFiles(
                        new[] { resourceProperty.ItemId },
                        out outgoingSyncInfo,
                        new SubProgressMonitor(monitor, 10)
                        );

                List<String> conflictResolutionIds = null;
                List<String> conflictIds = null;
                SyncCache.Instance.GetUnresolvedChangesDataById(new[] { resourceProperty.ItemId }, out conflictResolutionIds, out conflictIds, new SubProgressMonitor(monitor, 10));

                // The dirty flag is only traced; it does not stop the checkout or the lock.
                bool conflictingFileIsDirty = ((conflictResolutionIds != null && conflictResolutionIds.Count > 0) || resourceProperty.IsDirty);

                if (conflictIds != null && conflictIds.Count > 0)
                {
                    TraceLogUtil.TraceError(String.Format("CheckoutOperation.Run(): Resource {0} has conflicts; skipping it", resourcePath));
                    // A conflict only skips this file's checkout steps; the other files still
                    // proceed and the conflict dialog is shown once after the loop.
                    doCancel = true;
                }
                else
                {
                    if (conflictingFileIsDirty)
                    {
                        TraceLogUtil.TraceError(String.Format("CheckoutOperation.Run(): Resource {0} is dirty", resourcePath));
                    }

                    monitor.Subtask = String.Format(JazzScmScciResourcesUtil.Checkout_Subtask, resourcePath);

                    // Remove any Read-only attributes
                    if (!MsscciUtil.UpdateReadOnlyAttribute(resourcePath, false))
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, 
                                     String.Format("CheckoutOperation.Run(): Error while removing the read-only attribute for {0}", resourcePath));
                        // The file is still locked afterwards if the preference asks for it.
                        ret = OPERATION_ERR_FAILED;
                        // continue to try and lock the file
                    }

                    if (lockResources)
                    {
                        if (resourceProperty.IsLocked)
                        {
                            TraceLogUtil.TraceWarning(String.Format("CheckoutOperation.Run(): Resource '{0}' is already locked; skipping it", resourcePath));
                        }
                        else
                        {
                            // A file with incoming changes is not locked.
                            if (incomingSyncInfo == null || incomingSyncInfo.Length <= 0)
                            {
                                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "CheckoutOperation.Run(): Starting Locking file operation");
                                // Runs on the worker thread with the whole monitor rather than a
                                // sub-monitor.
                                if (!LockResourcesOperation.Run(new List<string> { resourcePath }, monitor))
                                {
                                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Checkout: Locking file {0} failed", resourcePath));
                                    // Do not report this as an error since the user might have decided to not checkout the file
                                }
                            }
                        }
                    }
                    monitor.Worked(workPerItem);
                }
            }

            // Additional handling if there were conflicting files
            monitor.Worked(50);
            // The dialog and pending-changes view need the UI thread; the worker's return value is
            // not changed by the conflict.
            if (doCancel)
            {
                RunInUIThread(HandleConflict);                
            }

            monitor.Done();

            return ret;
        }

        /// <summary>
        /// Shows a modal warning and then opens the pending-changes view for the current sandbox.
        /// </summary>
        protected void HandleConflict()
        {
            //just show the message and refresh the view
            BasicMessageDialog d = new BasicMessageDialog(null,
                                                         JazzScmScciResourcesUtil.ConflictDetected_Title,
                                                         JazzScmScciResourcesUtil.ConflictDetected_OpenPendingChanges,
                                                         SystemIcons.Warning,
                                                         BasicMessageDialog.OK,
                                                         System.Windows.MessageBoxResult.OK);
            WPFUtil.ShowModalDialog(d);
            MsScciPcViewer.Instance.ShowPendingChangesView(SessionDataCache.SandboxPath, false);            
        }
    }
}
