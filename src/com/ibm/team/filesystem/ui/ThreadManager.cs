/*
 * Runs the background pass that marks the pending-changes tree with flow-target and out-of-sync
 * decorations. GetThread hands out one shared worker thread: it returns null while that thread is
 * alive, and replaces the thread with a fresh unstarted one once it has stopped. The thread body
 * expects a ThreadManagerParams as its start argument. For each logged-in workspace in the sync
 * view, it fetches the workspace details and the out-of-sync shares through blocking operation
 * runners. It then updates tree decorations, records out-of-sync workspaces in the control's
 * WkspRepoSet, and shows or hides the control's information message on its dispatcher. Finally it
 * raises an out-of-sync event without waiting.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.repository;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.ui
{
    internal class ThreadManager
    {
        /// <summary>
        /// The singleton instance, created once under syncRoot; it supplies the method bound into
        /// each new worker thread.
        /// </summary>
        private static ThreadManager sThread = null;
        /// <summary>
        /// The current worker thread, shared by all callers; it is replaced after each finished
        /// run.
        /// </summary>
        static Thread t = null;
        private static object syncRoot = new object();

        /// <summary>
        /// A concrete delegate type so the anonymous error handler can be passed to
        /// Dispatcher.Invoke, which takes a Delegate.
        /// </summary>
        private delegate void HandleErrors(Exception e);

        private ThreadManager()
        {
            t = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(GetSyncAndFlowTargetInfo));
        }

        public static Thread GetThread()
        {
            if (sThread == null)
            {
                // Double-checked locking keeps two first callers from building two singletons.
                lock (syncRoot)
                {
                    if (sThread == null)
                        sThread = new ThreadManager();
                }
            }
            lock (t)
            {


                if (t.IsAlive)
                {
                    // Null tells the caller a refresh is already running, so an overlapping
                    // request is dropped rather than queued.
                    return null;
                }
                else
                {
                    // A stopped Thread cannot be started again, so a new one is built. An
                    // unstarted thread, such as the first one or one handed out but never started,
                    // is returned as it is.
                    if (t.ThreadState == System.Threading.ThreadState.Stopped)
                    {
                        t = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(sThread.GetSyncAndFlowTargetInfo));
                    }
                    return t;
                }
            }
        }

        private void GetSyncAndFlowTargetInfo(object data)
        {
            ThreadManagerParams tmpData = data as ThreadManagerParams;
            PCTreeItem root = tmpData.root;
            string cfa = tmpData.cfa;
            PendingPatchesDTO patches = tmpData.patches;
            SyncViewDTO syncViewDto = tmpData.syncViewDto;
            AbstractPendingChangesControl control = tmpData.control;
            ComputeChanges refreshType = tmpData.refreshType;

            // Invoked on the UI thread through control.Dispatcher; it traces the error and reports
            // it against the control under the pending-changes title.
            HandleErrors HandleRequestError = delegate(Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error in PendingChangesRefresh:GetSyncAndFlowTargetInfo " + e);
                ExceptionHandler.HandleException(control, FilesystemUILibraryResources.PendingChangesViewTitle,
                    FilesystemUILibraryResources.ProblemComputingPendingChanges, e);
            };

            // Set when any workspace reports out-of-sync shares; it decides whether the event is
            // raised at the end.
            bool somethingsOutOfSync = false;
            //Check sync info
            if (syncViewDto != null && syncViewDto.Workspaces != null)
            {
                if (control.WkspRepoSet != null && control.WkspRepoSet.Count > 0)
                {
                    // Cleared before the loop refills it, so the set reflects only this pass.
                    lock (control.WkspRepoSet)
                    {
                        control.WkspRepoSet.Clear();
                    }
                }
                foreach (WorkspaceSyncDTO workspace in syncViewDto.Workspaces)
                {
                    // Workspaces whose repository is not logged in are skipped and keep their
                    // current decorations.
                    if (workspace.RepositoryLoggedIn)
                    {
                        WorkspaceDetailsDTO wsDetails = null;
                        try
                        {
                            IProgressViewer statusProgressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(control.Dispatcher, FilesystemUILibraryResources.ComputingPendingChanges);
                            new OperationRunner<object, object>(statusProgressViewer)
                            {
                                IsBlocking = true
                            }.Run((obj, monitor) =>
                            {
                                // The next lines rely on IsBlocking making Run finish before
                                // wsDetails is read.
                                wsDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(workspace.RepositoryUrl,
                                    workspace.WorkspaceItemId, false, true, statusProgressViewer as IProgressMonitor);
                                return null;
                            });
                            statusProgressViewer.Finish(false);
                        }
                        catch (TeamRepositoryException e)
                        {
                            // Automatic refreshes fail silently, and any other refresh type shows
                            // the error. Either way the whole pass ends here: later workspaces go
                            // unchecked, the information message is not updated, no event is
                            // raised, and WkspRepoSet may stay cleared.
                            if (refreshType != ComputeChanges.AUTOMATIC)
                                control.Dispatcher.Invoke(DispatcherPriority.Normal, HandleRequestError, e);
                            return;
                        }
                        if (wsDetails == null)
                        {
                            if (refreshType != ComputeChanges.AUTOMATIC)
                                control.Dispatcher.Invoke(DispatcherPriority.Normal, HandleRequestError, new TeamRepositoryException(FilesystemUILibraryResources.NOT_FOUND_STREAM_WORKSPACE));
                            return;
                        }
                        // A workspace missing from the tree gets no flow decoration and no
                        // out-of-sync check.
                        PCTreeItem wsti = TreeItemsUtil.GetWorkspaceTreeItemFromId(root, workspace.Id);
                        if (wsti != null)
                        {
                            if (wsDetails != null && wsDetails.FlowEntries != null)
                            {
                                String defaultIncomingFlow = workspace.TargetIncomingWorkspaceItemId;
                                String defaultOutgoingFlow = workspace.TargetOutgoingWorkspaceItemId;
                                // The predicate also remembers the last entry flagged as the
                                // default incoming flow seen while scanning. Find stops at the
                                // first entry that is both default and current. With entries A
                                // (default, not current) and B (current, not default), nothing
                                // matches, temp is null, and defaultIncomingFlow becomes A's id.
                                // With no default entry at all, the workspace's own target id
                                // remains.
                                var temp = Array.Find<WorkspaceFlowEntryDTO>(wsDetails.FlowEntries, dto => { defaultIncomingFlow = dto.DefaultIncomingFlow ? dto.WorkspaceItemId : defaultIncomingFlow; return dto.DefaultIncomingFlow && dto.CurrentIncomingFlow; });
                                var temp2 = Array.Find<WorkspaceFlowEntryDTO>(wsDetails.FlowEntries, dto => { defaultOutgoingFlow = dto.DefaultOutgoingFlow ? dto.WorkspaceItemId : defaultOutgoingFlow; return dto.DefaultOutgoingFlow && dto.CurrentOutgoingFlow; });
                                if (temp == null || temp2 == null)
                                {
                                    // Only a direction whose default flow is not current gets an
                                    // id; the other direction gets null.
                                    TreeItemsUtil.ModifyFlowDecorations(wsti, temp == null ? defaultIncomingFlow : null, temp2 == null ? defaultOutgoingFlow : null);
                                }
                            }
                            IProgressViewer stProgressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(control.Dispatcher, FilesystemUILibraryResources.ComputingPendingChanges);
                            OperationRunner<object, object> or = new OperationRunner<object, object>(stProgressViewer);
                            VerifyInSyncResultDTO inSyncResultDTO = null;
                            or.IsBlocking = true;
                            or.Run((obj, monitor) =>
                            {
                                inSyncResultDTO = FilesystemClient.DefaultInstance.GetOutOfSyncItems(workspace.RepositoryUrl, workspace.WorkspaceItemId, null, false, stProgressViewer as IProgressMonitor  );
                                return null;
                            });
                            stProgressViewer.Finish(false);
                            // A non-null share list is enough to mark the workspace as out of
                            // sync.
                            if (inSyncResultDTO != null && inSyncResultDTO.OutOfSyncShares != null)
                            {
                                somethingsOutOfSync = true;
                                foreach (ShareDTO shareDto in inSyncResultDTO.OutOfSyncShares)
                                {
                                    PCTreeItem fsti = TreeItemsUtil.GetComponentTreeItemFromId(wsti, shareDto.ComponentItemId);
                                    if (fsti != null)
                                    {
                                        TreeItemsUtil.ModifyOutOfSyncDecorations(fsti);
                                    }
                                }
                                // The workspace node is marked as well as each matching component
                                // node.
                                TreeItemsUtil.ModifyOutOfSyncDecorations(wsti);
                                lock (control.WkspRepoSet)
                                {
                                    // Keyed by workspace item id, with the repository URL as the
                                    // value; other threads may read this set, hence the lock.
                                    control.WkspRepoSet.Add(workspace.WorkspaceItemId, workspace.RepositoryUrl);
                                }
                            }
                        }
                    }
                }
                // Dispatcher.Invoke waits for the UI thread, so the message state is settled
                // before the event below is raised.
                if (control.WkspRepoSet != null && control.WkspRepoSet.Count > 0)
                {
                    control.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(control.ShowInformationMessage));
                }
                else
                {
                    control.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(control.HideInformationMessage));
                }
            }
            if (somethingsOutOfSync)
            {
                // A hidden viewer with IsBlocking false lets the worker thread finish without
                // waiting for event listeners.
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer())
                {
                    IsBlocking = false,
                    CanCancel = false
                };
                runner.Run((inparm, monitor) =>
                {
                    try
                    {
                        ScmEventMediator.DefaultInstance.OnResourcesOutOfSync(cfa, new List<string>());
                    }
                    finally
                    {
                        // Done is called in finally so the monitor completes even when a listener
                        // throws.
                        monitor.Done();
                    }
                    return inparm;
                });
            }
        }
    }
}
