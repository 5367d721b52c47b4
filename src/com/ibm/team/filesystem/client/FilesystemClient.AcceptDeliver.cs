/*
 * Sends sandbox and change-set requests to a filesystem REST client: merging and removing patches,
 * recomputing local changes, creating change sets and setting their comments or the current one,
 * accepting incoming change sets and baselines, and delivering outgoing change sets. Most methods
 * share one shape. They start a progress task of 10 or 12 units, get a client from
 * FSServiceInterfaceManager.DefaultInstance on a sub-monitor, build a Parms object, post it on
 * another sub-monitor, and call Done in a finally block. Convenience overloads fill in default
 * dilemma handlers and forward to a fuller overload or a private helper. Refresh requests can also
 * be queued on the thread pool.
 */
namespace com.ibm.team.filesystem.client
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.rest.client.changeset;

    using com.ibm.team.filesystem.service.rest;
    using com.ibm.team.foundation.core.io;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.repository;
    using sync = com.ibm.team.filesystem.rest.client.sync;

    public partial class FilesystemClient
    {
        /// <summary>
        /// Posts the caller's merge-patch parameters through the client for cfa and returns the
        /// server's MergePatchDTO. Of the 10 progress units, 2 go to getting the client and 8 to
        /// the post.
        /// </summary>
        public sync.MergePatchDTO MergePatches(string cfa, ParmsMergePatch parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_merging_into_workspace, 10);
            try
            {
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
                return client.postMergePatch(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                // Runs even when the lookup or the post throws, so the task started by BeginWork
                // is closed before the exception leaves.
                monitor.Done();
            }
        }

        /// <summary>
        /// Same 2 + 8 progress split as MergePatches, but the remove request returns nothing to the
        /// caller.
        /// </summary>
        public void RemovePatches(string cfa, ParmsRemovePatch parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_removing_from_workspace, 10);
            try
            {
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
                client.postRemovePatch(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Will Refresh resource in background.
        /// This method just startS the job and will NOT wait for it to finish.
        /// </summary>
        /// <param name="copyFileArea"></param>
        /// <param name="path"></param>
        public void RefreshResourceInBackground(String copyFileArea, String path)
        {
            // Wraps the single path in a one-element array so it goes through the same path-list
            // handling as the plural form.
            RefreshResourcesInBackground(copyFileArea, new string[] { path });
        }

        /// <summary>
        /// Will Refresh resource in background.
        /// This method just startS the job and will NOT wait for it to finish.
        /// </summary>
        /// <param name="copyFileArea"></param>
        /// <param name="paths"></param>
        public void RefreshResourcesInBackground(String copyFileArea, string[] paths)
        {
            // The work item runs later on a pool thread, so this method returns before the refresh
            // starts and gives the caller no result and no error.
            System.Threading.ThreadPool.QueueUserWorkItem(obj =>
            {
                try
                {
                    // Passes null as the monitor. Any exception, including a
                    // TeamRepositoryException that RefreshResources traces and rethrows, is caught
                    // and dropped by the empty catch below, so a failed background refresh is not
                    // reported to the caller.
                    RefreshResources(copyFileArea, paths, null);
                }
                catch
                {
                    //eat the exception
                }
            });
        }

        public void RefreshResource(String copyFileArea, String path, IProgressMonitor monitor)
        {
            // Forwards with openNamedEclipseProjects set to false.
            RefreshResource(copyFileArea, path, false, monitor);
        }

        public void RefreshResource(String copyFileArea, String path, Boolean openNamedEclipseProjects, IProgressMonitor monitor)
        {
            // A null path leaves the array null, so RefreshResources sets no paths on the request.
            // A non-null path such as C:\sb\src\a.txt becomes a one-element array.
            string[] paths = null;
            if (path != null)
            {
                paths = new string[] { path };
            }
            RefreshResources(copyFileArea, paths, openNamedEclipseProjects, monitor);
        }

        public void RefreshResources(String copyFileArea, string[] paths, IProgressMonitor monitor)
        {
            // Forwards with openNamedEclipseProjects set to false.
            RefreshResources(copyFileArea, paths, false, monitor);
        }


        /// <summary>
        /// Asks the server to recompute local changes for the sandbox at copyFileArea, optionally
        /// narrowed to the given paths. The 10 units are split as 2 for the client, 2 after the
        /// parameters are built, and 6 for the request.
        /// </summary>
        public void RefreshResources(String copyFileArea, string[] paths, Boolean openNamedEclipseProjects, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_refresh_resources, 10);
            try
            {
                // With a null copyFileArea no client is fetched and no request is sent. The outer
                // finally still calls Done.
                if (copyFileArea == null)
                    return;
                try
                {
                    var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 2));
                    ParmsRecomputeLocalChanges parms = new ParmsRecomputeLocalChanges();
                    parms.sandboxPath = copyFileArea;
                    // With paths null, parms.paths keeps whatever the new
                    // ParmsRecomputeLocalChanges object holds.
                    if (paths != null)
                    {
                        string[] relativePaths = new string[paths.Length];
                        for (int i = 0; i < paths.Length; i++)
                        {
                            // Rooted entries are converted by GetRelativePath against
                            // copyFileArea. Entries that are already relative, such as proj\x.cs,
                            // are sent unchanged. Because of the == true comparison, only a true
                            // result from IsPathRooted counts as rooted. Order and count match the
                            // input, so 3 paths give 3 entries.
                            relativePaths[i] = ResilientPath.IsPathRooted(paths[i]) == true ? GetRelativePath(paths[i], copyFileArea) : paths[i];
                        }
                        parms.paths = relativePaths;
                    }
                    monitor.Worked(2);
                    // The result of the recompute request is not kept. The call is made only for
                    // its effect on the sandbox state.
                    client.getRecomputeLocalChanges(parms, new SubProgressMonitor(monitor, 6));
                }
                catch (TeamRepositoryException rE)
                {
                    // Only TeamRepositoryException is traced, as two warning messages. The bare
                    // throw keeps the original stack trace. Other exception types pass through
                    // untraced.
                    RTCTrace.Msg(TraceLevel.Warning, "Exception occured while refreshing sandbox: \n");
                    RTCTrace.Msg(TraceLevel.Warning, rE.ToString());
                    throw;
                }

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds ParmsCreateChangeSet for one component in the workspace named by repository URL
        /// and item id, asks for the new change set to be current, attaches the comment, and
        /// returns the server's CreateResultDTO.
        /// </summary>
        public CreateResultDTO CreateNewChangeSet(String copyFileArea, String repositoryURL, String workspaceItemId,
            String componentItemId, String changeSetComment, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_create_change_set, 10);

            try
            {
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 2));
                ParmsCreateChangeSet parms = new ParmsCreateChangeSet();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = repositoryURL;
                parms.workspace.workspaceItemId = workspaceItemId;
                parms.componentItemId = componentItemId;
                // Requests that the new change set become the current one for the component.
                parms.current = true;
                parms.comment = changeSetComment;

                var resultDTO = client.postCreateChangeSet(parms, new SubProgressMonitor(monitor, 8));
                return resultDTO;
            }
            finally
            {
                monitor.Done();
            }
        }

        public CreateResultDTO CreateNewChangeSet(String copyFileArea, String repositoryURL, String workspaceItemId,
            String componentItemId, IProgressMonitor monitor)
        {
            // Forwards a null comment to the fuller overload.
            return this.CreateNewChangeSet(copyFileArea, repositoryURL, workspaceItemId, componentItemId, null, monitor);
        }

        /**
         * Create an outgoing changeset with arbitrary list of components
         * 
         */ 
        public CreateResultDTO CreateChangeSet(string cfa, ParmsCreateChangeSet parms, IProgressMonitor monitor)
        {
            // Posts the caller's parameters unchanged, so the caller decides the workspace, the
            // components, whether the change set is current, and the comment.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_create_change_set, 10);
            try
            {
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
                var resultDTO = client.postCreateChangeSet(parms, new SubProgressMonitor(monitor, 8));
                return resultDTO;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Identifies the change set by repository URL and item id only. It uses the client
        /// overload that takes no copy file area.
        /// </summary>
        public void SetChangeSetComment(string repositoryURL, string changeSetItemId, string comment, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_changeset_comment, 10);

            try
            {
                // Gets the client without a sandbox path, because a comment update needs only the
                // repository and change set ids.
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                ParmsSetChangeSetComment parms = new ParmsSetChangeSetComment();
                ParmsChangeSet changeset = new ParmsChangeSet();
                changeset.repositoryUrl = repositoryURL;
                changeset.changeSetItemId = changeSetItemId;
                parms.changeSet = changeset;
                parms.comment = comment;
                client.postSetChangeSetComment(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /**
        * set multiple changeset comments for multiple changeset parms
        */
        public void SetChangeSetComment(ParmsSetChangeSetComment[] parms, IProgressMonitor monitor)
        {
            // Total work is parms.Length * 10. For example, 3 comments give 30 units, and each one
            // uses 2 for its client and 8 for its post. An empty array posts nothing.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_changeset_comment, parms.Length * 10);
            try
            {
                foreach (ParmsSetChangeSetComment parm in parms)
                {
                    // BeginWork runs once for all comments, and each comment takes 10 units of
                    // that task.
                    var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                    client.postSetChangeSetComment(parm, new SubProgressMonitor(monitor, 8));
                    // Checks for cancellation after each post, so the loop can stop between
                    // comments. Comments already sent are not undone here.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /**
         * set single changeset comment with parm.
         */ 
        public void SetChangeSetComment(ParmsSetChangeSetComment parms, IProgressMonitor monitor)
        {
            // Single-comment form of the loop above, with the usual 2 + 8 split over 10 units.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_changeset_comment, 10);

            try
            {
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                client.postSetChangeSetComment(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Posts the caller's ParmsSetCurrentChangeSet through the client for cfa and returns
        /// nothing.
        /// </summary>
        public void SetCurrentChangeSet(string cfa, ParmsSetCurrentChangeSet parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_set_current_change_set, 10);

            try
            {
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
                client.postSetCurrentChangeSet(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// Delivers workspaces, components and change sets or baselines in one request. It uses no
        /// progress monitor and passes null both to the client lookup and to postDeliver.
        /// </summary>
        public DeliverResultDTO Deliver(String copyFileArea, ParmsDeliverWorkspace[] deliverWorkspaces, ParmsDeliverComponents[] deliverComponents,
            ParmsDeliverChangeSetsOrBaselines[] deliverChangeSetsOrBaselines, ParmsPendingChangesDilemmaHandler changeDilemmaHandler,
            ParmsDeliveryRequiresHistoryReorderingDilemmaHandler historyDilemmaHandler, ParmsOutOfSyncInstructions outOfSyncDilemmaHandler,
            ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler)
        {
            IFilesystemRestClient client = null;
            try
            {

                client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, null);
                ParmsDeliver parms = new ParmsDeliver();
                parms.deliverWorkspaces = deliverWorkspaces;
                parms.deliverComponents = deliverComponents;
                parms.deliverChangeSetsOrBaselines = deliverChangeSetsOrBaselines;
                // Each optional handler is copied only when non-null. Otherwise the field keeps
                // whatever the new ParmsDeliver holds.
                if (changeDilemmaHandler != null)
                {
                    parms.pendingChangesDilemmaHandler = changeDilemmaHandler;
                }
                if (outOfSyncDilemmaHandler != null)
                {
                    parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
                }
                if (historyDilemmaHandler != null)
                {
                    parms.deliveryRequiresHistoryReorderingDilemmaHandler = historyDilemmaHandler;

                }
                // A null sandboxUpdateDilemmaHandler is replaced by the Instruction of a new
                // UpdateSandboxDilemma, so this field is always set before posting.
                parms.sandboxUpdateDilemmaHandler = sandboxUpdateDilemmaHandler ?? new UpdateSandboxDilemma().Instruction;

                var deliverDTO = client.postDeliver(parms, null);
                return deliverDTO;
            }
            catch (TeamRepositoryException rE)
            {
                // Traces repository failures as two warning messages, then rethrows with the
                // original stack trace. Other exception types are not caught here.
                RTCTrace.Msg(TraceLevel.Warning, "Exception occured while trying to deliver: \n");
                RTCTrace.Msg(TraceLevel.Warning, rE.ToString());
                throw;
            }
        }

        /// <summary>
        /// Packs the four caller-supplied handlers into ParmsWorkspaceUpdate as given, nulls
        /// included, and forwards to the private AcceptFiles.
        /// </summary>
        public WorkspaceUpdateResultDTO AcceptFiles(string sandbox, IncomingFileSyncInformation[] syncInfos, BaselineSyncInformation[] baselineInfos, 
            ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemmaHandler, ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler,
            ParmsOutOfSyncInstructions outOfSyncInstructionsDilemmaHandler, ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler,
            IProgressMonitor monitor)
        {
            ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
            parms.workspaceUpdateDilemmaHandler = workspaceUpdateDilemmaHandler;
            parms.pendingChangesDilemmaHandler = pendingChangesDilemmaHandler;
            parms.outOfSyncInstructions = outOfSyncInstructionsDilemmaHandler;
            parms.sandboxUpdateDilemmaHandler = sandboxUpdateDilemmaHandler;
            return AcceptFiles(sandbox, syncInfos, baselineInfos, parms, monitor);
        }

        /// <summary>
        /// Fills every handler with a default: an empty ParmsWorkspaceUpdateDilemmaHandler, plus
        /// the Instruction of new PendingChangesDilemma, OutOfSyncDilemma and UpdateSandboxDilemma
        /// instances.
        /// </summary>
        public WorkspaceUpdateResultDTO AcceptFiles(string sandbox, IncomingFileSyncInformation[] syncInfos, BaselineSyncInformation[] baselineInfos,
            IProgressMonitor monitor)
        {
            ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
            parms.workspaceUpdateDilemmaHandler = new ParmsWorkspaceUpdateDilemmaHandler();
            parms.pendingChangesDilemmaHandler = new PendingChangesDilemma().Instruction;
            parms.outOfSyncInstructions = new OutOfSyncDilemma().Instruction;
            parms.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
            return AcceptFiles(sandbox, syncInfos, baselineInfos, parms, monitor);
        }

        /// <summary>
        /// Converts each incoming change set and each baseline into its own
        /// ParmsWorkspaceAcceptDetailed entry, puts them in one array on parms, and runs
        /// WorkspaceUpdate with evaluateRequestOnly set to false. Progress reports 2 + 2 + 5 of the
        /// 12 units before Done.
        /// </summary>
        private WorkspaceUpdateResultDTO AcceptFiles(string sandbox, IncomingFileSyncInformation[] syncInfos, BaselineSyncInformation[] baselineInfos,
            ParmsWorkspaceUpdate parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_accept, 12);
            try
            {
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 2));

                List<ParmsWorkspaceAcceptDetailed> acceptList = new List<ParmsWorkspaceAcceptDetailed>();
                // syncInfos is iterated with no null check, while baselineInfos below may be null.
                foreach(IncomingFileSyncInformation info in syncInfos){
                    ParmsWorkspaceAcceptDetailed detailedParms = new ParmsWorkspaceAcceptDetailed();
                    detailedParms.workspace = new ParmsWorkspace();
                    // The entry's workspace takes the info's source fields, and its
                    // sourceWorkspace takes the info's target fields. Keep this crosswise mapping
                    // when editing, because swapping it would reverse which workspace is named as
                    // the source.
                    detailedParms.workspace.repositoryUrl = info.sourceRepositoryURI;
                    detailedParms.workspace.workspaceItemId = info.sourceWorkspaceId;
                    detailedParms.sourceWorkspace = new ParmsWorkspace();
                    detailedParms.sourceWorkspace.repositoryUrl = info.targetRepositoryURI;
                    detailedParms.sourceWorkspace.workspaceItemId = info.targetWorkspaceId;
                    detailedParms.changeSetItemIds = new string[] { info.sourceChangesetId };
                    acceptList.Add(detailedParms);
                }

                // The same crosswise mapping as the change-set loop is used here, but each entry
                // carries one baselineItemId instead of change set ids.
                List<ParmsWorkspaceAcceptDetailed> baselineAcceptList = new List<ParmsWorkspaceAcceptDetailed>();
                if (baselineInfos != null)
                {
                    foreach (BaselineSyncInformation baselineInfo in baselineInfos)
                    {
                        ParmsWorkspaceAcceptDetailed detailedParms = new ParmsWorkspaceAcceptDetailed();
                        detailedParms.workspace = new ParmsWorkspace();
                        detailedParms.workspace.repositoryUrl = baselineInfo.sourceRepositoryURI;
                        detailedParms.workspace.workspaceItemId = baselineInfo.sourceWorkspaceId;
                        detailedParms.sourceWorkspace = new ParmsWorkspace();
                        detailedParms.sourceWorkspace.repositoryUrl = baselineInfo.targetRepositoryURI;
                        detailedParms.sourceWorkspace.workspaceItemId = baselineInfo.targetWorkspaceId;
                        detailedParms.baselineItemIds = new string[] { baselineInfo.baselineItemId };
                        baselineAcceptList.Add(detailedParms);
                    }
                }
                
                //we have already set accept detailed parameters. Reset workspaceAcceptParams to null.
                parms.workspaceAccept = null;
                // Change sets come first, then baselines. For example, 2 sync infos and 1 baseline
                // give 3 entries: indices 0 and 1 are change sets, and index 2 is the baseline.
                List<ParmsWorkspaceAcceptDetailed> detailedAcceptParms = new List<ParmsWorkspaceAcceptDetailed>();
                detailedAcceptParms.AddRange(acceptList);
                detailedAcceptParms.AddRange(baselineAcceptList);

                parms.workspaceAcceptDetailed = detailedAcceptParms.ToArray();
                // False makes WorkspaceUpdate carry out the accept rather than only evaluate the
                // request.
                parms.evaluateRequestOnly = false;
                monitor.Worked(2);
                var uptResDTO = WorkspaceUpdate(parms, new SubProgressMonitor(monitor, 5));
                return uptResDTO;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Delivers each outgoing change set with built-in handlers:
        /// DeliverDilemma.DefaultInstance, the Instruction of new pending-changes, out-of-sync and
        /// sandbox-update dilemma objects, and a history-reordering handler. Progress uses 2 + 8
        /// units plus 1 in the finally.
        /// </summary>
        public DeliverResultDTO DeliverFiles(string cfa, OutgoingFileSyncInformation[] syncInfos, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_deliver, 12);
            try
            {

                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
                ParmsDeliver parms = new ParmsDeliver();
                parms.deliverDilemmaHandler = DeliverDilemma.DefaultInstance;
                parms.pendingChangesDilemmaHandler = new PendingChangesDilemma().Instruction;
                parms.outOfSyncInstructions = new OutOfSyncDilemma().Instruction;
                parms.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                parms.deliveryRequiresHistoryReorderingDilemmaHandler = new ParmsDeliveryRequiresHistoryReorderingDilemmaHandler();
                // Unlike the other handlers, which come from dilemma helper objects, this one is
                // built here and given the literal value "cancel".
                parms.deliveryRequiresHistoryReorderingDilemmaHandler.deliveryRequiresHistoryReordering = "cancel";
                // Sized to syncInfos.Length and filled in input order through i. Each entry holds
                // exactly one change set id, so 4 infos give 4 entries.
                ParmsDeliverChangeSetsOrBaselines[] dcb = new ParmsDeliverChangeSetsOrBaselines[syncInfos.Length];

                int i= 0;
                foreach (OutgoingFileSyncInformation info in syncInfos)
                {
                    ParmsDeliverChangeSetsOrBaselines parm = new ParmsDeliverChangeSetsOrBaselines();
                    parm.sourceWorkspace = new ParmsWorkspace();
                    parm.sourceWorkspace.repositoryUrl = info.sourceRepositoryURI;
                    parm.sourceWorkspace.workspaceItemId = info.sourceWorkspaceId;
                    parm.targetWorkspace = new ParmsWorkspace();
                    parm.targetWorkspace.repositoryUrl = info.targetRepositoryURI;
                    parm.targetWorkspace.workspaceItemId = info.targetWorkspaceId;
                    parm.changeSetItemIds = new string[] { info.changesetId };
                    dcb[i++] = parm;
                }
                parms.deliverChangeSetsOrBaselines = dcb;

                var delvRes = client.postDeliver(parms, new SubProgressMonitor(monitor, 8));
                return delvRes;
            }
            finally
            {
                // Adds one unit even when the post throws, before Done closes the task.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Copies the caller's five handlers into ParmsDeliver as given, nulls included, then lets
        /// the private Deliver add the change sets and post.
        /// </summary>
        public DeliverResultDTO DeliverFiles(string cfa, ParmsDeliverDilemmaHandler deliverDilemmaHandler, ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler,
            ParmsOutOfSyncInstructions outOfSyncInstructions, ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler, ParmsDeliveryRequiresHistoryReorderingDilemmaHandler
            deliveryRequiresHistoryReorderingDilemmaHandler, OutgoingFileSyncInformation[] syncInfos, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_deliver, 12);
            try
            {
                ParmsDeliver parms = new ParmsDeliver();
                parms.deliverDilemmaHandler = deliverDilemmaHandler;
                parms.pendingChangesDilemmaHandler = pendingChangesDilemmaHandler;
                parms.outOfSyncInstructions = outOfSyncInstructions;
                parms.sandboxUpdateDilemmaHandler = sandboxUpdateDilemmaHandler;
                parms.deliveryRequiresHistoryReorderingDilemmaHandler = deliveryRequiresHistoryReorderingDilemmaHandler;
                // The private Deliver starts its own 12-unit task inside this 10-unit sub-monitor,
                // with 2 units for the client and 8 for the post.
                return Deliver(parms, cfa, syncInfos, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                // Reports one more unit, even on failure, before closing the task.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Uses the same per-change-set conversion as the first DeliverFiles overload, but leaves
        /// every handler on the passed parms untouched. It overwrites
        /// parms.deliverChangeSetsOrBaselines, so the caller's object is changed.
        /// </summary>
        private DeliverResultDTO Deliver(ParmsDeliver parms, string cfa, OutgoingFileSyncInformation[] syncInfos, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_deliver, 12);
            try
            {

                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
                
                // One entry per sync info in input order. For example, two infos give dcb[0] from
                // the first and dcb[1] from the second, each naming a single change set.
                ParmsDeliverChangeSetsOrBaselines[] dcb = new ParmsDeliverChangeSetsOrBaselines[syncInfos.Length];

                int i = 0;
                foreach (OutgoingFileSyncInformation info in syncInfos)
                {
                    ParmsDeliverChangeSetsOrBaselines parm = new ParmsDeliverChangeSetsOrBaselines();
                    parm.sourceWorkspace = new ParmsWorkspace();
                    parm.sourceWorkspace.repositoryUrl = info.sourceRepositoryURI;
                    parm.sourceWorkspace.workspaceItemId = info.sourceWorkspaceId;
                    parm.targetWorkspace = new ParmsWorkspace();
                    parm.targetWorkspace.repositoryUrl = info.targetRepositoryURI;
                    parm.targetWorkspace.workspaceItemId = info.targetWorkspaceId;
                    parm.changeSetItemIds = new string[] { info.changesetId };
                    dcb[i++] = parm;
                }
                parms.deliverChangeSetsOrBaselines = dcb;

                // Returns the server's DeliverResultDTO, with the post reported on 8 of this
                // task's 12 units.
                var delvRes = client.postDeliver(parms, new SubProgressMonitor(monitor, 8));
                return delvRes;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
