using System;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.repository.common;

using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;

using com.ibm.team.msscci.util;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.msscci.@internal;
using SessionDataCache = com.ibm.team.msscci.@internal.SessionDataCache;
using com.ibm.team.RTC.NET.diagnostic;

using MsScciTypes = com.ibm.team.msscci.common.@internal.MsScciTypes;

namespace com.ibm.team.msscci.operations
{
    /// <summary>
    /// Populate List operation; returns information to the popList callback
    /// </summary>
    public class PopulateListOperation : BaseOperation
    {
        /// <summary>
        /// Status of the resources according to ListStatus; the list status values 
        /// indicate whether the resource is checked out/*ed; exists remotely and 
        /// corresponding depot path and revision in the depot.
        /// </summary>
        private int[] m_status;
        /// <summary>
        /// Parallel to m_status; each index pairs a path with its status flags.
        /// </summary>
        private String[] m_resourcePaths;

        private MsScciTypes.PopListFunc m_popListCb;
        /// <summary>
        /// SCCCOMMAND for which the callback is used
        /// </summary>
        private MsScciTypes.SCCCOMMAND? m_command = null;

        /// <summary>
        /// Callback data given to SccPopList
        /// </summary>
        private IntPtr m_pvCallerData = IntPtr.Zero;

        private List<string> m_givenPaths;
        /// <summary>
        /// Only bit 1 is read: when set, GET enumerates remote folders recursively.
        /// </summary>
        private int m_flags;

        public PopulateListOperation(Dispatcher dispatcher, string title,
                                     String[] resourcePaths,
                                     int[] pStatus,
                                     MsScciTypes.PopListFunc popListCb,
                                     MsScciTypes.SCCCOMMAND command, List<string> givenPaths,
                                     IntPtr pvCallerData, int flags)
            : base(dispatcher, title)
        {
            m_resourcePaths = resourcePaths;
            m_status = pStatus;
            m_popListCb = popListCb;
            m_command = command;
            m_givenPaths = givenPaths;
            m_pvCallerData = pvCallerData;
            m_flags = flags;
        }

        public PopulateListOperation(string title,
                                     String[] resourcePaths,
                                     int[] pStatus,
                                     MsScciTypes.PopListFunc popListCb,
                                     MsScciTypes.SCCCOMMAND command, List<string> givenPaths,
                                     IntPtr pvCallerData, int flags)
            : base(title)
        {
            m_resourcePaths = resourcePaths;
            m_status = pStatus;
            m_popListCb = popListCb;
            m_command = command;
            m_givenPaths = givenPaths;
            m_pvCallerData = pvCallerData;
            m_flags = flags;
        }

        /// <summary>
        /// Method call to perform user defined standard operation.
        /// </summary>
        protected override int WorkerRun(Object argument, IProgressMonitor monitor)
        {
            // Do some sanity checks before executing the operation
            if (m_resourcePaths == null ||
                m_resourcePaths.Length <= 0 ||
                m_givenPaths == null ||
                m_givenPaths.Count <= 0 ||
                m_popListCb == null ||
                !m_command.HasValue ||
                String.IsNullOrEmpty(SessionDataCache.SandboxPath) ||
                m_status == null || m_status.Length != m_resourcePaths.Length)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "PopulateListOperation.Run(): Sanity check failed");

                return BaseOperation.OPERATION_ERR_INVALID_FILE_PATH;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, DialogTitle, 100);

            int ret = OPERATION_OK;

            // Same truncating share as in checkout: more than 100 paths give 0 per item.
            int workPerItem = (int)(100.0 / m_resourcePaths.Length);

            MsscciUtil.FolderEnumeration folderEnumeration = MsscciUtil.FolderEnumeration.DoNotDescend;
            if ((m_flags & 1) != 0)
            {
                folderEnumeration = MsscciUtil.FolderEnumeration.DescendRecursively;
            }

            for (int resourceIndex = 0; resourceIndex < m_resourcePaths.Length; ++resourceIndex)
            {
                String resourcePath = m_resourcePaths[resourceIndex];
                int resourceType = m_status[resourceIndex];

                ResourcePropertyData resourcePropertyData = null;
                ITeamRepository sharedRepo = null;
                ITeamRepository stream17ConsumerRepo = null;

                // We don't want to allow login in popupList callback
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "PopulateListOperation.Run(): Checking to see if login is to be allowed");
                // Login is disabled in the call below; the flag passed by reference is not used
                // afterwards.
                bool doLogin = true;

                // This is the first step that involves a client/server talk; this sets up the connection to the remote item as well
                if (!MsscciUtil.ValidateRepositoryConnections(TheDispatcher,
                                                                resourcePath,
                                                                SessionDataCache.SandboxPath,
                                                                false,
                                                                out resourcePropertyData,
                                                                ref doLogin,//don't use, not valid to lock this though
                                                                out sharedRepo,
                                                                out stream17ConsumerRepo,
                                                                out ret,
                                                                new SubProgressMonitor(monitor, 20)))
                {
                    /// don't mind the intermediate errors, just continue
                    continue;
                }

                // Reuse the flags parameter as a Bool that tells you whether or not to add this file to the keep list
                //
                // Q: What if the list already handled the resource. Would the app zenvonor based on the return value
                // A: Multiple keeps don't hurt

                switch (m_command.Value)
                {
                    case MsScciTypes.SCCCOMMAND.ADD://add command
                        // Each branch calls back exactly once for the path, true to keep it and
                        // false to drop it.
                        if ((resourceType & MsScciTypes.SCC_STATUS_CONTROLLED) == 0 || (resourceType & MsScciTypes.SCC_STATUS_DELETED) != 0)
                        {
                            // A file can be added only if it is not controlled or was deleted
                            InvokeCallback(true, resourceType, resourcePath);
                        }
                        else
                        {
                            InvokeCallback(false, resourceType, resourcePath);
                        }
                        break;
                    case MsScciTypes.SCCCOMMAND.CHECKIN://checkin command
                    case MsScciTypes.SCCCOMMAND.UNCHECKOUT://undo checkout command
                        if ((resourceType & MsScciTypes.SCC_STATUS_CONTROLLED) != 0 && (resourceType & MsScciTypes.SCC_STATUS_CHECKEDOUT) != 0)
                        {
                            // This command should be enabled only for files that are controlled and checked out
                            InvokeCallback(true, resourceType, resourcePath);
                        }
                        else
                        {
                            InvokeCallback(false, resourceType, resourcePath);
                        }
                        break;
                    case MsScciTypes.SCCCOMMAND.CHECKOUT://checkout command
                        if ((resourceType & MsScciTypes.SCC_STATUS_CONTROLLED) != 0 && (resourceType & MsScciTypes.SCC_STATUS_CHECKEDOUT) == 0)
                        {
                            // A file can be checked out only if it is controlled and not checked out yet
                            InvokeCallback(true, resourceType, resourcePath);
                        }
                        else
                        {
                            InvokeCallback(false, resourceType, resourcePath);
                        }
                        break;
                    case MsScciTypes.SCCCOMMAND.REMOVE:
                    case MsScciTypes.SCCCOMMAND.DIFF:
                    case MsScciTypes.SCCCOMMAND.HISTORY:
                    case MsScciTypes.SCCCOMMAND.RENAME:
                    case MsScciTypes.SCCCOMMAND.PROPERTIES:
                    case MsScciTypes.SCCCOMMAND.OPTIONS:
                        if ((resourceType & MsScciTypes.SCC_STATUS_CONTROLLED) != 0 && (resourceType & MsScciTypes.SCC_STATUS_DELETED) == 0)
                        {
                            // These commands apply only to controlled files that were not deleted
                            InvokeCallback(true, resourceType, resourcePath);
                        }
                        else
                        {
                            InvokeCallback(false, resourceType, resourcePath);
                        }
                        break;
                    //------------------------------------------------------------
                    // The get case should add all controlled files
                    // (using the given as well as the discovered paths) based on the
                    // given paths
                    //------------------------------------------------------------
                    case MsScciTypes.SCCCOMMAND.GET:
                        {
                            // Add the provided paths
                            List<String> givenList = new List<String>();
                            // Rebuilt for every resource although it holds the same paths each
                            // time.
                            givenList.AddRange(m_resourcePaths);

                            // Get Remote Items
                            List<String> remoteItems = new List<String>();
                            // The list is new and empty here, so enumeration always runs.
                            if (!remoteItems.Contains(resourcePath))
                            {
                                MsscciUtil.EnumerateRemoteItems(
                                   sharedRepo,
                                   resourcePropertyData.WorkspaceId,
                                   resourcePropertyData.TargetWorkspaceId,
                                   resourcePropertyData.TargetRepositoryURI,
                                   resourcePropertyData.ComponentId,
                                   resourcePath,
                                   SessionDataCache.SandboxPath,
                                   resourcePropertyData.RemotePath,
                                   folderEnumeration,
                                   (itemPath, itemVersionable) =>
                                   {
                                       // Items without a versionable are skipped; duplicates are
                                       // dropped, which costs a linear scan per item.
                                       if (!remoteItems.Contains(itemPath) && itemVersionable != null)
                                       {
                                           //only add the item if the list doesnt contain it yet
                                           RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, string.Format("Adding Remote Item: {0}", itemPath));
                                           remoteItems.Add(itemPath);
                                       }
                                   },
                                   new SubProgressMonitor(monitor, 10)
                                );
                            }

                            //Add rest of the remote item
                            for (int remoteItemIndex = 0; remoteItemIndex < remoteItems.Count; remoteItemIndex++)
                            {
                                String remoteItemPath = remoteItems[remoteItemIndex];
                                // Remote items already in the given list are not reported here;
                                // that path gets its own callback when its loop turn comes. The
                                // same remote item can be reported once for each given path that
                                // enumerates it.
                                if (!givenList.Contains(remoteItemPath))
                                {
                                    // This item did not exit in the given path list, add it to the keep 
                                    InvokeCallback(true, MsScciTypes.SCC_STATUS_CONTROLLED, remoteItemPath);
                                }
                            }

                            // Keep the local item if it is controlled and not deleted
                            if ((resourceType & MsScciTypes.SCC_STATUS_CONTROLLED) != 0 && (resourceType & MsScciTypes.SCC_STATUS_DELETED) == 0)
                            {
                                InvokeCallback(true, resourceType, resourcePath);
                            }
                            else
                            {
                                InvokeCallback(false, resourceType, resourcePath);
                            }
                        }
                        break;
                    default:
                        TraceLogUtil.TraceError("PopulateListOperation.Run(): Unknown command");
                        // The unknown-command code is not one of the named OPERATION constants;
                        // the loop still goes on to the remaining paths.
                        ret = -17;
                        break;
                }
                monitor.Worked(workPerItem);
            }
            monitor.Done();
            return ret;
        }

        // Utility function that takes care of invoking the callback method
        private bool InvokeCallback(bool fAddKeep, int status, String path)
        {
            try
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, 
                             String.Format("PopulateListOperation.InvokeCallback(): Retention status for resource {0} = {1}", path, fAddKeep));
                  
                return m_popListCb(m_pvCallerData, fAddKeep, status, path);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "PopulateListOperation.InvokeCallback(): Error while invoking the callback");
                RTCTrace.Exception(ex);
            }
            return false;
        }
    }
}
