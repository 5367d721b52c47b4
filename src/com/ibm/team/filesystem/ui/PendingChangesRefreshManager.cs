/*
 * Refreshes a pending-changes view in two phases. Update picks a progress viewer and hands Run and
 * RunCompleted to an OperationRunner. Run resolves the copy file area path, optionally logs into
 * repositories and refreshes local files, then obtains a sync view and optional pending patches,
 * depending on the refresh type. RunCompleted either handles cancellation and errors or fills the
 * input's tree roots from that Result, updates the control and starts a dependency thread with
 * ThreadManagerParams. An AuthenticationRequiredException leads to a login prompt, and a
 * successful login restarts the whole refresh through Update.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.events;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.preferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;

namespace com.ibm.team.filesystem.ui
{

    /// <summary>
    /// Carries one refresh request: the tree roots that RunCompleted fills, the refresh type that
    /// decides which steps Run takes, and where progress is shown.
    /// </summary>
    public class PendingChangesRefreshInput
    {
        /// <summary>
        /// Not readonly because the same root object is populated in RunCompleted and then handed
        /// on to the dependency thread.
        /// </summary>
        internal PCTreeItem treeItemRoots;
        internal readonly bool runInStatusBar;
        internal readonly ComputeChanges refreshType;

        public PendingChangesRefreshInput(PCTreeItem treeItemRoots, ComputeChanges refreshType, bool runInStatusBar)
        {
            this.treeItemRoots = treeItemRoots;
            this.refreshType = refreshType;
            this.runInStatusBar = runInStatusBar;
        }

        /// <summary>
        /// Read only when the refresh type is not AUTOMATIC, LOCAL_REMOTE or LOCAL; its SyncViewDTO
        /// is then used in place of the cached sync view.
        /// </summary>
        public SyncEventsMediator.SyncViewEventArgs SyncViewEvent { get; set; }

        public SyncEventsMediator.ScheduledUpdatesEventArgs ScheduledUpdatesEvent { get; set; }
    }

    public class PendingChangesRefreshManager
    {
        private readonly AbstractPendingChangesControl control;

        public PendingChangesRefreshManager(AbstractPendingChangesControl parentControl)
        {
            this.control = parentControl;
        }

        /// <summary>
        /// Starts an asynchronous refresh; the runner calls Run with a progress monitor and later
        /// passes its Result, cancel flag and any exception to RunCompleted.
        /// </summary>
        public void Update(PendingChangesRefreshInput input)
        {
            RTCTrace.Msg(TraceLevel.Info, "Executing SyncViewRefresh.Update()...");

            IProgressViewer progressViewer;
            // A status-bar viewer shows progress without blocking, while the ProgressMonitorDialog
            // is a dialog parented to the control.
            if (input.runInStatusBar)
            {
                progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(
                    this.control.Dispatcher,
                       FilesystemUILibraryResources.PendingChangesViewTitle);
            }
            else
            {
                progressViewer = new ProgressMonitorDialog(this.control, FilesystemUILibraryResources.PendingChangesViewTitle);
            }

            OperationRunner<PendingChangesRefreshInput, Result> runner = new OperationRunner<PendingChangesRefreshInput, Result>(
                progressViewer);

            runner.Run(this.Run, input, this.RunCompleted);
        }

        /// <summary>
        /// Splits work into 105 ticks: 5 up front, then 20 for login, 30 for the local refresh, 30
        /// for the sync view and 10 for patches, with 5 more in finally. Each step either passes
        /// its share to a SubProgressMonitor or calls Worked with the same amount, so the bar
        /// advances the same way whichever branch runs.
        /// </summary>
        private Result Run(PendingChangesRefreshInput input, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.ComputingPendingChanges, 105);
            monitor.Worked(5);
            try
            {
                SyncViewDTO syncViewDTO = null;
                PendingPatchesDTO pendingPatchesDTO = null;
                string cfa = SyncCache.Instance.GetCopyFileArea();
                // With no copy file area, or one whose directory is gone, both DTOs stay null and
                // that Result still reaches RunCompleted; the finally block still runs.
                if (string.IsNullOrEmpty(cfa) || System.IO.Directory.Exists(cfa) == false)
                {
                    return new Result(cfa, syncViewDTO, pendingPatchesDTO);
                }

                // These three types fetch a fresh sync view from the client; any other type reuses
                // the event's or the cache's sync view.
                bool useProgressMonitor = (input.refreshType == ComputeChanges.AUTOMATIC ||
                                           input.refreshType == ComputeChanges.LOCAL_REMOTE ||
                                           input.refreshType == ComputeChanges.LOCAL);
                // The cached sync view serves only to find which workspaces' repositories are not
                // logged in before the fresh view is requested.
                SyncViewDTO localSyncView = SyncCache.Instance.GetSyncView();
                if (useProgressMonitor && localSyncView != null && localSyncView.Workspaces != null)
                {
                    LoginIntoRepositories(localSyncView, 
                                          new SubProgressMonitor(monitor, 20));
                }
                else
                {
                    monitor.Worked(20);
                }
                // Cancellation is checked after each step, so a cancelled refresh stops before the
                // next client call.
                ProgressMonitorUtil.CheckCancel(monitor);

                // Only LOCAL_REMOTE and LOCAL rescan files under the copy file area; AUTOMATIC
                // skips the rescan but still fetches a new sync view.
                if (input.refreshType == ComputeChanges.LOCAL_REMOTE ||
                    input.refreshType == ComputeChanges.LOCAL)
                {
                    FilesystemClient.DefaultInstance.RefreshResource(cfa, null, 
                                                                     new SubProgressMonitor(monitor, 30));
                }
                else
                {
                    monitor.Worked(30);
                }
                ProgressMonitorUtil.CheckCancel(monitor);

                if (useProgressMonitor)
                {
                    syncViewDTO = FilesystemClient.DefaultInstance.GetRefreshSyncView(cfa,
                                                                                      new SubProgressMonitor(monitor, 30));
                }
                else
                {
                    // Prefers the sync view that came with the triggering event and falls back to
                    // the cache when the event is absent.
                    if (input.SyncViewEvent != null)
                    {
                        syncViewDTO = input.SyncViewEvent.SyncViewDTO;
                    }
                    else
                    {
                        syncViewDTO = SyncCache.Instance.GetSyncView();
                    }                 
                    monitor.Worked(30);
                }

                // A null sync view is only traced; the later null checks then skip the patch
                // lookup and port refresh, and the Result is returned with nulls.
                if (syncViewDTO == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "\n\nSyncViewDTO is null \n\n");
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                // Check for pending patches
                if (ScmPreferences.Instance.ShowPendingPatchedInPC &&
                    syncViewDTO != null &&
                    syncViewDTO.Workspaces != null)
                {
                    // Patches are fetched only when the preference is on and workspaces exist;
                    // otherwise their 10 ticks are marked done directly.
                    pendingPatchesDTO = TreeItemsUtil.GetPendingPatches(cfa, syncViewDTO.Workspaces, 
                                                                        new SubProgressMonitor(monitor, 10));
                }
                else
                {
                    monitor.Worked(10);
                }

                // The port data cache is cleared only for AUTOMATIC and LOCAL_REMOTE, the types
                // that fetched a fresh sync view and can bring in remote changes.
                if (input.refreshType == ComputeChanges.AUTOMATIC ||
                    input.refreshType == ComputeChanges.LOCAL_REMOTE)
                {
                    if (syncViewDTO != null && syncViewDTO.Workspaces != null)
                    {
                        PortsUtil.ForceRefreshPortDataCache(syncViewDTO); // Clear out the port data cache
                    }
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                return new Result(cfa, syncViewDTO, pendingPatchesDTO);
            }
            finally
            {
                // Runs on every exit, including the early return and any exception, so the monitor
                // is always finished.
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Cancel and error paths return before the try block, so ValidateCommandBindings runs only
        /// on the populate path.
        /// </summary>
        private void RunCompleted(PendingChangesRefreshInput input, Result result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error refreshing Pending Changes" + error);

                if (error is AuthenticationRequiredException)
                {
                    // Marking the repository offline with a wrong-password error state comes
                    // before the login prompt; if the prompt ends logged in, Update restarts the
                    // refresh with the same input, otherwise nothing more is shown.
                    ITeamRepository teamRepository = ((AuthenticationRequiredException)error).Repository;
                    teamRepository.State = TeamRepositoryState.OFFLINE;
                    teamRepository.ErrorState = TeamRepositoryErrorState.WRONG_PASSWORD;

                    CommonLoginUtils.Login(control, teamRepository);

                    if (teamRepository.State == TeamRepositoryState.LOGGED_IN)
                    {
                        Update(input);
                        return;
                    }
                }
                else if (error is TeamRepositoryException)
                {
                    // Repository errors go to HandleException and all other errors to Handle, both
                    // with the same title and message.
                    ExceptionHandler.HandleException(control, FilesystemUILibraryResources.PendingChangesViewTitle,
                        FilesystemUILibraryResources.ProblemComputingPendingChanges, error);
                    return;
                }
                else
                {
                    ExceptionHandler.Handle(control, FilesystemUILibraryResources.PendingChangesViewTitle,
                        FilesystemUILibraryResources.ProblemComputingPendingChanges, error);
                }

                return;
            }

            try
            {
                // Listeners are told before the tree is repopulated, so they see the view in its
                // old state.
                PendingChangesRefreshEventMediator.DefaultInstance.OnPendingChangesAboutToRefresh(this.control);
               
                this.control.RefreshCommentOnTreeviewPainted();

                TreeItemsUtil.PopulatePendingChanges(input.treeItemRoots, result.cfa, result.syncViewDTO,
                    result.pendingPatchesDTO);

                this.control.RefreshFilterDataContext();

                // Zero roots after population means the copy file area has nothing to show, e.g. a
                // missing sandbox whose Result held null DTOs.
                if (input.treeItemRoots.Count == 0)
                {
                    this.control.InformUserNoItemsToShowForSandbox(result.cfa);
                }
                else
                {
                    this.control.ShowPendingChanges();
                }

                if (input.refreshType == ComputeChanges.AUTOMATIC)
                {
                    // The caption is only refreshed for AUTOMATIC refreshes.
                    this.control.UpdateCaption();
                }

                // Update the active change set dependency info here for the changesets we got back
                if (input.treeItemRoots != null && input.treeItemRoots.Count > 0)
                {
                    // GetThread may return null, in which case dependency flags are simply not
                    // computed for this refresh.
                    Thread thread = ThreadManager.GetThread();
                    if (thread != null)
                    {
                        ThreadManagerParams tmp = new ThreadManagerParams();
                        tmp.root = input.treeItemRoots;
                        tmp.cfa = result.cfa;
                        tmp.patches = result.pendingPatchesDTO;
                        tmp.syncViewDto = result.syncViewDTO;
                        tmp.control = this.control;
                        tmp.refreshType = input.refreshType;
                        // The thread receives the populated roots and the same Result data as its
                        // start parameter.
                        thread.Start(tmp);
                    }              
                }
            }
            catch (Exception e)
            {
                // Failures while populating are traced and shown to the user rather than
                // propagated to the runner.
                RTCTrace.Msg(TraceLevel.Error, "Error in PendingChangesRefresh:RunCompleted" + e);
                ExceptionHandler.HandleException(control, FilesystemUILibraryResources.PendingChangesViewTitle,
                    FilesystemUILibraryResources.ProblemComputingPendingChanges, e);
            }
            finally
            {
                // Runs whether populating succeeded or failed, so command states match whatever
                // the tree now holds.
                this.control.ValidateCommandBindings();
            }
        }

        /// <summary>
        /// Allots 10 ticks per workspace but validates each distinct repository URL once; e.g.
        /// three workspaces on two logged-out repositories give 30 ticks, two validations and 20
        /// ticks worked. Returns false when none need login, otherwise true if at least one
        /// validation ends logged in.
        /// </summary>
        private bool LoginIntoRepositories(SyncViewDTO syncViewDTO, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                FilesystemUILibraryResources.LoggingIntoRepositories, syncViewDTO.Workspaces.Length * 10);
            try
            {
                HashSet<string> repositoriesToLoginInto = new HashSet<string>();
                foreach (WorkspaceSyncDTO workspace in syncViewDTO.Workspaces)
                {
                    if (!workspace.RepositoryLoggedIn)
                    {
                        repositoriesToLoginInto.Add(workspace.RepositoryUrl);
                    }
                }

                if (repositoriesToLoginInto.Count == 0)
                {
                    return false;
                }

                bool onlineInAtLeastOnce = false;
                foreach (string repoUrl in repositoriesToLoginInto)
                {
                    monitor.Subtask = string.Format(FilesystemUILibraryResources.LoggingIntoRepository, repoUrl);
                    // Each repository gets its own status viewer for the connection check; a null
                    // repository counts as not online.
                    var statusViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(control.Dispatcher,
                       FilesystemUILibraryResources.LoggingIntoRepositories);
                    var teamRepository = RepositoryConnectionUtils.ValidateRepositoryConnection(control, repoUrl,
                      statusViewer);
                    if (!onlineInAtLeastOnce && teamRepository != null &&
                        teamRepository.State == TeamRepositoryState.LOGGED_IN)
                    {
                        onlineInAtLeastOnce = true;
                    }

                    monitor.Worked(10);
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                return onlineInAtLeastOnce;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Carries Run's output to RunCompleted; the copy file area may be empty and either DTO may
        /// be null.
        /// </summary>
        private class Result
        {
            internal string cfa;
            internal SyncViewDTO syncViewDTO;
            internal PendingPatchesDTO pendingPatchesDTO;

            public Result(string cfa, SyncViewDTO syncViewDTO, PendingPatchesDTO pendingPatchesDTO)
            {
                this.cfa = cfa;
                this.syncViewDTO = syncViewDTO;
                this.pendingPatchesDTO = pendingPatchesDTO;
            }
        }
    }

    /// <summary>
    /// Parameters used by the Thread that compute dependency flags
    /// </summary>
    internal class ThreadManagerParams
    {
        /// <summary>
        /// The same tree roots that RunCompleted populated, so the thread annotates the items now
        /// shown.
        /// </summary>
        public PCTreeItem root { get; set; }
        public string cfa { get; set; }
        public PendingPatchesDTO patches { get; set; }
        public SyncViewDTO syncViewDto { get; set; }
        public AbstractPendingChangesControl control { get; set; }
        public ComputeChanges refreshType { get; set; }
    }

}
