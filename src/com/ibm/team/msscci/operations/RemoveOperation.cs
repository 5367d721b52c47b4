/*
 * Removes files and folders from source control. Each path is validated and moved into a temporary
 * directory, and its workspace, component and item ids are recorded in two maps. After the loop
 * the removals are checked in once per workspace and component pair. The committed change sets are
 * then optionally associated with a work item and delivered. The finally block, reached even after
 * an error or return inside the try, can restore local copies from the temporary directory and
 * open the pending changes view with a message.
 */
using System;
using System.IO;

using System.Windows;
using System.Windows.Forms;

using System.Windows.Threading;
using System.Collections;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.changeset;


using com.ibm.team.repository.common;

using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.scm.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;

using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.workitem.client; 

using com.ibm.team.msscci.@internal;
using SessionDataCache = com.ibm.team.msscci.@internal.SessionDataCache;
using com.ibm.team.msscci.util;
using com.ibm.team.msscci.resources;

using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.common.@internal;

using System.Collections.Generic;

namespace com.ibm.team.msscci.operations
{
    public class RemoveOperation : BaseOperation
    {
        #region RemoveOperation-specific Error Codes
        /// <summary>
        /// Operation-specific codes count down from -40: checkin failure is -40, delivery -41 and
        /// work item association -42.
        /// </summary>
        protected readonly static int REMOVE_ERR_BASE = -40;
        public static readonly int REMOVE_ERR_CHECKIN_FAILED    = REMOVE_ERR_BASE;
        public static readonly int REMOVE_ERR_DELIVER_FAILED    = REMOVE_ERR_BASE - 1;
        public static readonly int REMOVE_ERR_ASSOCIATE_WI_FAILED = REMOVE_ERR_BASE - 2;

        #endregion

        private String[] m_resourcePaths;
        /// <summary>
        /// Checkin comment. The constructors turn null into an empty string, and every run of
        /// WorkerRun appends the removing-files text to it.
        /// </summary>
        private String m_comment;
        /// <summary>
        /// Session data passed on to work item association after checkin.
        /// </summary>
        private SessionDataCache m_sessionData;

        // Temporary data structures to track objects that need to be "deleted" in the remote repository
        private IDictionary<String, List<String>> m_ws2CompListMap = new Dictionary<String, List<String>>();
        /// <summary>
        /// Together with m_ws2CompListMap, groups item ids per component so that each component is
        /// checked in once. It is keyed by component id alone, so one component id seen under two
        /// workspaces shares a single item list.
        /// </summary>
        private IDictionary<String, List<String>> m_comp2ItemListMap = new Dictionary<String, List<String>>();


        public RemoveOperation(Dispatcher dispatcher, string title, String[] resourcePaths, String comment, SessionDataCache sessionData) : base(dispatcher, title)
        {
            this.m_resourcePaths = resourcePaths;
            this.m_comment = (comment != null ? comment : String.Empty);
            this.m_sessionData = sessionData;
        }

        public RemoveOperation(String title, String[] resourcePaths, String comment, SessionDataCache sessionData)
            : base(title)
        {
            this.m_resourcePaths = resourcePaths;
            this.m_comment = (comment != null ? comment : String.Empty);
            this.m_sessionData = sessionData;

        }

        protected override int WorkerRun(object argument, IProgressMonitor monitor)
        {
            if (m_resourcePaths == null || m_resourcePaths.Length <= 0 
                || String.IsNullOrEmpty(SessionDataCache.SandboxPath) 
                )
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "RemoveOperation.Run(): Sanity check failed");
                return OPERATION_ERR_INVALID_FILE_PATH;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, DialogTitle, 200);
            // Temporary location
            String tmpDir = MsscciUtil.CreateTemporaryDirectory();
            // Without a temporary directory nothing can be moved aside, so the operation stops
            // before touching any file.
            if (String.IsNullOrEmpty(tmpDir))
            {
                // Error that prevents us from proceeding
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Error creating temporary directory {0}", tmpDir));
                return OPERATION_ERR_FAILED;
            }
            m_comment += JazzScmScciResourcesUtil.Removing_Files;
            // Both maps are emptied so each run starts with no recorded removals.
            m_ws2CompListMap.Clear(); m_comp2ItemListMap.Clear();

            int result = BaseOperation.OPERATION_OK;
            try
            {
                // Per-path progress share; for example, 4 paths give 25 each, and the same value
                // sizes the validation sub-monitor.
                int workItemDone = (int)((double)100 / (double)m_resourcePaths.Length);
                // Declared outside the loop; the checkin after the loop uses the repository
                // recorded for each workspace, and the work item association the last of them.
                ITeamRepository currRepo = null, partnerRepo = null;
                IDictionary<String, ITeamRepository> ws2RepoMap = new Dictionary<String, ITeamRepository>();
                for (int i = 0; i < m_resourcePaths.Length; i++)
                {
                    String vPath = m_resourcePaths[i];
                    ResourcePropertyData resourceProperties = null;
                    // Starts true for every path; if validation turns it false, the properties are
                    // fetched again directly below.
                    bool quickCheckPass = true;

                    monitor.Subtask = String.Format(JazzScmScciResourcesUtil.GettingResourceProperties_Subtask, vPath);

                    int validateResult;
                    // A failed validation skips the path and stores its code as the current
                    // overall result, while later paths still run.
                    if (!MsscciUtil.ValidateRepositoryConnections(TheDispatcher, vPath, SessionDataCache.SandboxPath, true, out resourceProperties, ref quickCheckPass, out currRepo, out partnerRepo, out validateResult, new SubProgressMonitor(monitor, workItemDone)))
                    {
                        // Non-fatal error; just try to summarize it at the end
                        result = validateResult;
                        continue;
                    }
                    if (!quickCheckPass)
                    {
                        // Was not successful, so must have been an unresolved item or something else
                        resourceProperties = ResourcePropertyData.GetResourceProperties(vPath, SessionDataCache.SandboxPath, true,
                                    new SubProgressMonitor(monitor, workItemDone));
                    }

                    if (resourceProperties == null)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error,
                            String.Format("Checkout: Getting resource properties for {0} failed; skipping it", vPath));
                        result = BaseOperation.OPERATION_ERR_FAILED;
                        continue;
                    }

                    if (!resourceProperties.IsShared)
                    {
                        TraceLogUtil.TraceError(String.Format("RemoveOperation.Run(): Resource {0} is not shared; skipping it", vPath));
                        result = BaseOperation.OPERATION_ERR_NOT_SOURCE_CONTROLLED;
                        continue;
                    }

                    try
                    {
                        // Moving rather than deleting keeps the content under tmpDir, named by the
                        // item's own file name, so the finally block can restore it.
                        if (MsscciUtil.IsDirectory(vPath))
                        {
                            monitor.Subtask = String.Format(JazzScmScciResourcesUtil.Removing_Dirs_Subtask, vPath);
                            System.IO.Directory.Move(vPath, ResilientPath.Combine(tmpDir, ResilientPath.GetFileName(vPath)));
                        }
                        else
                        {
                            monitor.Subtask = String.Format(JazzScmScciResourcesUtil.Removing_File_Subtask, vPath);
                            System.IO.File.Move(vPath, ResilientPath.Combine(tmpDir, ResilientPath.GetFileName(vPath)));

                        }
                    }
                    catch (Exception e)
                    {
                        // A failed move skips recording the item, so that item is not checked in.
                        TraceLogUtil.TraceError(String.Format("RemoveOperation.Run(): Removing {0} failed", vPath));
                        RTCTrace.Exception(e);
                        result = BaseOperation.OPERATION_ERR_FAILED;
                        continue;
                    }

                    // As it is getting removed from the file system by the .Net Framework, SCCI framework will 
                    // not notify SCCI about it.  And thus, we have to take the follow-up action ourselves.
                    String parent = ResilientPath.GetDirectoryName(vPath);

                    // The parent folder is refreshed rather than the path itself, which is no
                    // longer in the sandbox after the move.
                    FilesystemClient.DefaultInstance.RefreshResource(SessionDataCache.SandboxPath, parent, new SubProgressMonitor(monitor, 5));

                    if (!m_ws2CompListMap.ContainsKey(resourceProperties.WorkspaceId))
                    {
                        m_ws2CompListMap[resourceProperties.WorkspaceId] = new List<String>();
                    }
                    List<String> l = m_ws2CompListMap[resourceProperties.WorkspaceId];
                    // The last repository seen for a workspace wins, and the checkin below uses it
                    // for every component of that workspace.
                    ws2RepoMap[resourceProperties.WorkspaceId] = currRepo;
                    // Both lists stay free of duplicates, so several paths in one component
                    // produce a single checkin and a repeated item is sent once.
                    if (!l.Contains(resourceProperties.ComponentId))
                    {
                        l.Add(resourceProperties.ComponentId);
                    }

                    if (!m_comp2ItemListMap.ContainsKey(resourceProperties.ComponentId))
                    {
                        m_comp2ItemListMap[resourceProperties.ComponentId] = new List<String>();
                    }
                    List<String> l2 = m_comp2ItemListMap[resourceProperties.ComponentId];
                    if (!l2.Contains(resourceProperties.ItemId))
                    {
                        l2.Add(resourceProperties.ItemId);
                    }

                    monitor.Worked(workItemDone);
                }

                // Every path failed or was skipped, so the operation reports failure. The finally
                // block still runs but shows no dialog because the map is empty.
                if (m_ws2CompListMap.Count <= 0)
                {
                    TraceLogUtil.TraceError("RemoveOperation.Run(): No resource identified to be removed");
                    return OPERATION_ERR_FAILED;
                }
                else
                {
                    // Check in the removals and associate the change sets
                    TraceLogUtil.TraceInfo("RemoveOperation.Run(): Checking in removed files");
                    List<String> changeSetsCommitted = new List<String>();
                    foreach (String workspaceId in m_ws2CompListMap.Keys)
                    {
                        List<String> componentIds = m_ws2CompListMap[workspaceId];
                        // The repository recorded for this workspace. After the loop, currRepo
                        // holds the one for the last workspace enumerated.
                        currRepo = ws2RepoMap[workspaceId];
                        foreach (String componentId in componentIds)
                        {
                            List<String> removedItemIds = m_comp2ItemListMap[componentId];
                            // One checkin per component, carrying all item ids recorded for it and
                            // the shared comment.
                            CheckInResultDTO checkInResult = FilesystemClient.DefaultInstance.CheckInVersionables(SessionDataCache.SandboxPath, currRepo.ConnectionInfo.RepositoryURI, workspaceId,
                                    componentId, null, m_comment, removedItemIds.ToArray(), null, null, new SubProgressMonitor(monitor, 50));

                            // A checkin with no committed change sets counts as failure for that
                            // component, and the other components still run. Only change set ids
                            // from successful checkins go on to association and delivery.
                            if (checkInResult == null || checkInResult.ChangeSetsCommitted == null || checkInResult.ChangeSetsCommitted.Length <= 0)
                            {
                                TraceLogUtil.TraceError(String.Format("RemoveOperation.Run(): Checking in removed files failed", new object[] { }) );
                                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, 
                                    String.Format("RemoveOperation.Run(): Error checking in; WSId = {0}, CompId = {1}", workspaceId, componentId) );
                                result = REMOVE_ERR_CHECKIN_FAILED;
                                continue;
                            }
                            else
                            {
                                // Note the checked in change set ids
                                changeSetsCommitted.AddRange(checkInResult.ChangeSetsCommitted );
                            }
                        }
                    }

                    // Associate work items
                    if (MsScciPreferenceManager.DefaultInstance.SccPreferences.AssociateWorkitemOnCheckIn
                        && !MsscciUtil.AssociateWorkItem(TheDispatcher, currRepo.ConnectionInfo.RepositoryURI, 
                            changeSetsCommitted.ToArray(), m_comment, null, null, null, 
                                m_sessionData,
                                    new SubProgressMonitor(monitor, 20)))
                    {
                        TraceLogUtil.TraceWarning("RemoveOperation.Run(): Error associating workitem");
                        result = REMOVE_ERR_ASSOCIATE_WI_FAILED;
                    }

                    if (MsScciPreferenceManager.DefaultInstance.SccPreferences.DeliverFilesAfterRemove )
                    {
                        OutgoingFileSyncInformation[] outgoingSyncInfo = null;
                        // Delivery works from the outgoing sync data for exactly the change sets
                        // committed above.
                        SyncCache.Instance.CurrentSyncCache.GetChangeSetDataForChangeSetIds(
                                changeSetsCommitted.ToArray(),
                                out outgoingSyncInfo,
                                new SubProgressMonitor(monitor, 10)
                            );

                        DeliverResultDTO deliverResult = MsscciUtil.Deliver(SessionDataCache.SandboxPath, outgoingSyncInfo, new SubProgressMonitor(monitor, 20)
                            );
                        // ValidatePostDeliver sets result only when delivery fails, so an earlier
                        // checkin or associate error code is kept.
                        int deliverCode;
                        if (!MsscciUtil.ValidatePostDeliver(deliverResult, TheDispatcher, out deliverCode)
                            )
                        {
                            result = deliverCode;
                            TraceLogUtil.TraceError("RemoveOperation.Run(): Error during delivery; Result = " + result);
                        }
                        else
                        {
                            TraceLogUtil.TraceInfo("RemoveOperation.Run(): Remove changes delivered");
                        }
                    }
                }
            }
            finally
            {
                // Clean up or no, Remove command does not rollback
                bool keepLocalFile = MsScciPreferenceManager.DefaultInstance.SccPreferences.KeepLocalFileAfterRemove;

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, String.Format("RemoveOperation.Run(): Preference Remove.KeepLocalFile = {0}", keepLocalFile));
                 
                // The loop condition tests keepLocalFile, so with the preference off nothing is
                // put back from tmpDir.
                for (int i = 0; keepLocalFile && i < m_resourcePaths.Length; i++)
                {
                    String fileName = ResilientPath.GetFileName(m_resourcePaths[i]);
                    String src = ResilientPath.Combine(tmpDir, fileName);
                    String dest = ResilientPath.Combine(ResilientPath.GetDirectoryName(m_resourcePaths[i]), fileName);

                    try
                    {
                        // File.Exists is only true for files, so folder paths go on to the
                        // Directory.Exists check.
                        if (File.Exists(dest))
                        {
                            // This is the best thing to do right now. We could skip but can't really re-assign resource id to the server passed in.
                            continue;
                        }

                        // Folders are moved back, while files are copied, so a restored file's
                        // copy also remains in tmpDir.
                        if (Directory.Exists(src))
                        {
                            Directory.Move(src, dest);
                            continue;
                        }

                        File.Copy(src, dest);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Error while copying back file {0}", m_resourcePaths[i]));
                        RTCTrace.Exception(e);
                    }
                }
                monitor.Worked(50);

                 // A message appears only when something was recorded for removal and either an
                 // error code is pending or delivery is disabled.
                 if (m_ws2CompListMap.Count > 0)
                 {
                     if (result != OPERATION_OK 
                         || !MsScciPreferenceManager.DefaultInstance.SccPreferences.DeliverFilesAfterRemove)
                     {
                         // WPF dialogs have to be created on the UI thread, so the pending changes
                         // view and the modal message run through RunInUIThread.
                         RunInUIThread(delegate()
                         {
                             // An error takes precedence over the plain removal message; for
                             // example, delivery on but a failed checkin shows the error text.
                             String whyMessage = (result != OPERATION_OK)
                                    ? JazzScmScciResourcesUtil.ErrorDetected_OpenPendingChanges
                                    : JazzScmScciResourcesUtil.RemoveFiles_OpenPendingChanges_Message;

                             BasicMessageDialog msgDialog = new BasicMessageDialog(null, JazzScmScciResourcesUtil.Remove_Operation, 
                                    whyMessage,  System.Drawing.SystemIcons.Information , BasicMessageDialog.OK, MessageBoxResult.OK );
                             MsScciPcViewer.Instance.ShowPendingChangesView(SessionDataCache.SandboxPath, false);
                             WPFUtil.ShowModalDialog(msgDialog);
                         });
                     }
                 }
                monitor.Done();
            }

            // The result is OK or the most recent error code set by validation, a move, checkin,
            // association or delivery.
            return result;
        }  
    }
}
