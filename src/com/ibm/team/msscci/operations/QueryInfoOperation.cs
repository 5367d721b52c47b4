/*
 * Fills a caller-supplied status array with one source-control status word per path, built by
 * OR-ing the flag constants below. WorkerRun checks its inputs, optionally refreshes the sandbox
 * sync view, and then handles each path. A path missing on disk has its status inferred from the
 * remote workspace. Other paths are validated against the repository, and their properties and
 * sync-cache data are combined into checkout, out-of-date, modified and lock flags. The array is
 * written in place, so the caller reads the results through the array it passed in. The return
 * value is OK or the last per-path error code.
 */
using System;
using System.Collections.Generic;

using System.Windows.Threading;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.client; 
using com.ibm.team.scm.ui;
using ResourcePropertyData = com.ibm.team.scm.ui.itemssources.ResourcePropertyData;


using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;


using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.io;
using System.Windows;

using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.common.@internal;

using com.ibm.team.msscci.resources;

using com.ibm.team.msscci.@internal;
using SessionDataCache = com.ibm.team.msscci.@internal.SessionDataCache;
using com.ibm.team.msscci.util;

using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
namespace com.ibm.team.msscci.operations
{
    public class QueryInfoOperation : BaseOperation
    {
        /// <summary>
        /// Bit flags OR-ed into each status entry. NOTCONTROLLED is zero, so an entry set to it
        /// carries none of the other bits.
        /// </summary>
        private const int SCC_STATUS_NOTCONTROLLED = 0;
        private const int SCC_STATUS_CONTROLLED = 1;
        private const int SCC_STATUS_CHECKEDOUT = 2;
        private const int SCC_STATUS_OUTOTHER = 4;
        private const int SCC_STATUS_LOCKED = 8;
        private const int SCC_STATUS_OUTOFDATE = 32;
        private const int SCC_STATUS_DELETED = 64;
        private const int SCC_STATUS_MODIFIED = 2048;
        private const int SCC_STATUS_OUTBYUSER = 4096;

        /// <summary>
        /// Output array parallel to m_resourcePaths: WorkerRun writes entry i for path i, and both
        /// arrays must have the same length.
        /// </summary>
        private int[]   m_status; 
        private String[] m_resourcePaths;

        /// <summary>
        /// Keeps references to both arrays, so writes made in WorkerRun land in the caller's
        /// pStatus array.
        /// </summary>
        public QueryInfoOperation(Dispatcher dispatcher, string title, String[] resourcePaths, int[] pStatus )
            : base(dispatcher, title)
        {
            this.m_resourcePaths = resourcePaths;
            this.m_status = pStatus;
        }
        public QueryInfoOperation(String title, String[] resourcePaths, int[] pStatus)
            : base(title)
        {
            this.m_resourcePaths = resourcePaths;
            this.m_status = pStatus;
        }

        /// <summary>
        /// For the MATLAB host, progress is shown through the client UI provider's status viewer on
        /// the current dispatcher instead of the base viewer.
        /// </summary>
        protected override IProgressViewer GetProgressViewer(DependencyObject parent, string title)
        {
            if (HostToolInfo.DefaultInstance.IsMatlab)
            {
                return ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, title);
            }
            return base.GetProgressViewer(parent, title);
        }


        protected override int WorkerRun(object argument, IProgressMonitor monitor)
        { 
            // Rejects an empty path list, a missing sandbox, or a status array that is null or
            // differs in length from the paths, before any status entry is touched.
            if (m_resourcePaths == null || m_resourcePaths.Length <= 0
                || String.IsNullOrEmpty(SessionDataCache.SandboxPath)
                || m_status == null || m_status.Length != m_resourcePaths.Length
                )
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "QueryInfoOperation.Run(): Sanity check failed");
                return OPERATION_ERR_INVALID_FILE_PATH;
            }
 
            monitor = ProgressMonitorUtil.BeginWork(monitor, DialogTitle, 100);
            int result = OPERATION_OK; 
            // Integer share of the 100-unit budget for each path; for example, 3 paths give 33
            // each, and more than 100 paths truncate to 0.
            int workItemDone = (int)((double)100 / (double)m_resourcePaths.Length);

            bool alwaysFetchFromServer = MsScciPreferenceManager.DefaultInstance.SccPreferences.MiscAlwaysFetchPropertiesFromServer; 
            bool lockFileOnCheckOut = MsScciPreferenceManager.DefaultInstance.SccPreferences.LockFileOnCheckout; 

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, String.Format("QueryInfoOperation.Run(): Preference Miscellaneous.AlwaysFetchFromServer = {0}, Checkout.LockFile = {1}", alwaysFetchFromServer, lockFileOnCheckOut));


            // Check for pending inbound/outbound changes in the sandbox and sync the changes
            bool alwaysFetchEffective = alwaysFetchFromServer || lockFileOnCheckOut;

            // Only the explicit preference triggers the sync-view refresh; lock-on-checkout only
            // feeds into the quickCheckPass value handed to validation.
            if (alwaysFetchFromServer)
            {
                FilesystemClient.DefaultInstance.GetRefreshSyncView(SessionDataCache.SandboxPath, new SubProgressMonitor(monitor, 5));
            }
     
            for (int i = 0; i < m_resourcePaths.Length; i++)
            {
                String vPath = m_resourcePaths[i];
                ResourcePropertyData resourceProperties = null;
                ITeamRepository currRepo = null, partnerRepo = null;
                int pathResult;
                // Every path starts from the effective fetch flag, and validation receives it by
                // reference and may change it.
                bool quickCheckPass = alwaysFetchEffective;

                monitor.Subtask = String.Format(JazzScmScciResourcesUtil.GettingResourceProperties_Subtask, vPath);
                // -1 marks the entry as unknown until a branch below sets it. It stays -1 when
                // validation fails for a reason other than the item being unshared.
                m_status[i] = -1;

                // A path missing on disk is resolved through its share root. It reports
                // NOTCONTROLLED unless the remote workspace still has a versionable at that path,
                // in which case it reports CONTROLLED.
                if (!ResilientPath.Exists(vPath))
                {
                    // Try to infer some stuff
                    String itemSBRoot = SandboxUtil.GetShareRoot2(SessionDataCache.SandboxPath, vPath, new SubProgressMonitor(monitor, 5));
                    m_status[i] = SCC_STATUS_NOTCONTROLLED;
                    if (MsscciUtil.ValidateRepositoryConnections(TheDispatcher, itemSBRoot, SessionDataCache.SandboxPath, false, out resourceProperties, ref quickCheckPass, out currRepo, out partnerRepo, out pathResult, new SubProgressMonitor(monitor, 5)))
                    {
                        com.ibm.team.scm.rich.rest.dto.ScmVersionable remoteInfo = FilesystemClient.DefaultInstance.GetRemoteItemInfo(partnerRepo, vPath, SessionDataCache.SandboxPath,
                    resourceProperties.WorkspaceId, resourceProperties.TargetWorkspaceId, resourceProperties.TargetRepositoryURI,
                    resourceProperties.ComponentId, resourceProperties.RemotePath, new SubProgressMonitor(monitor, 5));

                        if (remoteInfo != null && remoteInfo.Versionable != null)
                        {
                            // The item exists in the repository
                            m_status[i] = SCC_STATUS_CONTROLLED;
                        }
                    }

                    // Any non-OK validation code becomes the overall result, even though the entry
                    // keeps its inferred status.
                    if (pathResult != OPERATION_OK)
                    {
                        result = pathResult;
                    }
                    continue;
                }

                // When validation fails, a property set with no repository URI or no target
                // repository URI means the item is simply unshared; that case counts as OK, and
                // any other failure keeps the error code from validation.
                if (!MsscciUtil.ValidateRepositoryConnections(TheDispatcher, vPath, SessionDataCache.SandboxPath, false, out resourceProperties, ref quickCheckPass, out currRepo, out partnerRepo, out pathResult, new SubProgressMonitor(monitor, 20)))
                {
                    if (resourceProperties != null && (String.IsNullOrEmpty(resourceProperties.RepositoryURI) || String.IsNullOrEmpty(resourceProperties.TargetRepositoryURI)))
                    {
                        // It's not a shared item
                        m_status[i] = SCC_STATUS_NOTCONTROLLED;
                        pathResult = OPERATION_OK;
                    }

                    if (pathResult != OPERATION_OK)
                    {
                        result = pathResult;
                    }
                    continue;
                }
            
                // Validation succeeded but returned no properties, so the entry stays unknown and
                // the operation reports a generic failure.
                if (resourceProperties == null)
                {
                    m_status[i] = -1;
                    result = OPERATION_ERR_FAILED;
                    continue;
                }

                if (!resourceProperties.IsShared)
                {
                    m_status[i] = SCC_STATUS_NOTCONTROLLED;
                    continue;
                }
                // A shared item marked deleted reports only the DELETED flag, with no sync or lock
                // checks.
                if (resourceProperties.IsDeleted )
                {
                    m_status[i] = SCC_STATUS_DELETED;
                    continue;
                }

                monitor.Subtask = String.Format(JazzScmScciResourcesUtil.GettingSyncStatus_Subtask, vPath);

                // Check for inbound and outbound changes
                IncomingFileSyncInformation[] changeSetData = null;

                // Incoming change sets for the item drive the OUTOFDATE flag. Of the unresolved
                // lists, the one by id feeds the checked-out test and the one by name feeds the
                // MODIFIED flag.
                SyncCache.Instance.GetChangesetDataForIncomingFiles(new string[] { resourceProperties.FullPath }, new string[] {resourceProperties.ItemId}, out changeSetData, new SubProgressMonitor(monitor, 10));
                List<String> unresolvedById = null;
                List<String> unresolvedByName = null;
                SyncCache.Instance.GetUnresolvedChangesDataById(new String[] { resourceProperties.ItemId }, out unresolvedById, out unresolvedByName,
                    new SubProgressMonitor(monitor, 10));

                // A writable sandbox copy on its own is treated as checked out by the user.
                bool isSBReadOnly = MsscciUtil.IsResourceReadOnly(vPath);

         
                monitor.Subtask = string.Format(JazzScmScciResourcesUtil.QueryInfo_Subtask, vPath);
 
                m_status[i] = SCC_STATUS_CONTROLLED;

               // Unresolved changes
                bool checkOutNeeded = (unresolvedById != null && unresolvedById.Count > 0) || resourceProperties.IsDirty;
                // Unresolved changes, a dirty item, or a writable file each set CHECKEDOUT and
                // OUTBYUSER. The block near the end can clear both again when there are no
                // changes.
                if (checkOutNeeded || !isSBReadOnly )
                {
                    m_status[i] |= SCC_STATUS_CHECKEDOUT | SCC_STATUS_OUTBYUSER;
                }
 
                // Inbound change set count
                if (changeSetData != null && changeSetData.Length > 0)
                {
                    m_status[i] |= SCC_STATUS_OUTOFDATE;
                }

                // Unresolved change count
                if (unresolvedByName != null && unresolvedByName.Count > 0)
                {
                    // For example, a writable file with unresolved changes by name and no incoming
                    // changes ends as 1|2|4096|2048 = 6147.
                    m_status[i] |= SCC_STATUS_MODIFIED;
                }

                // Locked state
                if (resourceProperties.IsLocked)
                {
                    // The two lock owners exclude each other: a lock held by someone else sets
                    // OUTOTHER and drops OUTBYUSER. For example, a read-only, unchanged file
                    // locked by another user ends as 1|8|4 = 13.
                    m_status[i] |= SCC_STATUS_LOCKED;
                    if (MsscciUtil.IsResourceLockedByMe(partnerRepo, resourceProperties))
                    {
                       m_status[i] |= SCC_STATUS_OUTBYUSER;
                       m_status[i] = m_status[i] & ~SCC_STATUS_OUTOTHER;
                    }
                    else
                    {
                        m_status[i] |= SCC_STATUS_OUTOTHER;
                        m_status[i] = m_status[i] & ~SCC_STATUS_OUTBYUSER; // Mutually exclusive lock states
                    }
                }

                // Check for real checked out unless we already know it is
                if (!checkOutNeeded)
                {
                    // Without local changes, a read-only file, or an unlocked file when locks are
                    // taken on checkout, counts as not checked out, so both checkout bits are
                    // cleared. A writable unlocked file with lock-on-checkout off keeps them.
                    if ((lockFileOnCheckOut  && !resourceProperties.IsLocked) || isSBReadOnly)
                    {
                        m_status[i] = m_status[i] & ~SCC_STATUS_CHECKEDOUT;
                        m_status[i] = m_status[i] & ~SCC_STATUS_OUTBYUSER;
                    } 
                } 


                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, String.Format("Status of {0} = {1}", vPath, m_status[i]));

                // Progress advances only for paths that reach this point; the earlier continue
                // branches do not call Worked.
                monitor.Worked(workItemDone);
            }

            monitor.Done();

            return result;
        }
    }
}
