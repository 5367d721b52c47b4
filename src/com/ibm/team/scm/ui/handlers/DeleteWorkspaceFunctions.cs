using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.util;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Shared delete logic for workspace handlers. A single delete is an unload followed by a
    /// delete in two chained runs. A batch delete searches for snapshots, prompts for targets, then
    /// makes one background pass over all workspaces.
    /// </summary>
    public class DeleteWorkspaceFunctions
    {
        /// <summary>
        /// Parent element, used as owner of every dialog and as the sender of the deleted events.
        /// </summary>
        protected DependencyObject fo;
        protected int numberOfSelectedWorkspaces = 0;

        protected int numberOfWorkspacesPendingChanges = 0;

        protected int numberOfWorkspacesOutgoingChanges = 0;
        //The state variable decides whether the workspace being deleted can be cancelled or not.
        //Once initiated the delete of workspace can never be cancelled.
        protected bool isCancellable = true;

        public DeleteWorkspaceFunctions(TreeView parentUI)
        {
            this.fo = parentUI;
            DeleteLoadedWorkspaceMessage = SCMUILibraryResources.UNLOAD_DELETE_WORKSPACE_MESSAGE;
        }

        protected string DeleteLoadedWorkspaceMessage { get; set; }

        /// <summary>
        ///Golden Tests - SCMUI - 20131
        ///TC4. Delete repository workspaces (multiple scenarios)
        ///Funtionality common to both delete loaded workspaces and repository workspaces
        ///Deletes a single workspace provided in the Workspace Working Copy. 
        /// </summary>
        /// <param name="cfa">Complete Filesystem Address - the address of the parent repository that houses the workspaces</param>
        /// <param name="workspaceWC">Workspace working copy object that contains the working copy of the Workspace to be deleted. The same working copy is passed around to allow printing the delete workspace statistics once deletion is done.</param>
        protected void UnloadAndDeleteWorkspace(string cfa, WorkspaceWorkingCopy workspaceWC)
        {
            ProgressMonitorDialog monitordialog = new ProgressMonitorDialog(fo as FrameworkElement, SCMUILibraryResources.UNLOAD_WORKSPACE_TITLE);
            OperationRunner<object, WorkspaceWorkingCopy> runner = new OperationRunner<object, WorkspaceWorkingCopy>(monitordialog);
            runner.IsBlocking = true;
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                // Ten units: one before the repository lookup, eight for the unload, one in
                // finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.UNLOAD_COMPONENT_TITLE, 10);
                try
                {
                    monitor.Worked(1);//Indicates progress to the UI
                    ITeamRepository repo = (ITeamRepository)TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWC.Parent.ConnectionInfo.RepositoryURI);
                    if (repo == null)
                    {
                        throw new UnknownRepositoryException(workspaceWC.Parent.ConnectionInfo.RepositoryURI, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                    }
                    FilesystemClient.DefaultInstance.UnloadComponents(cfa, repo, workspaceWC.DTO.ItemId, null, true, new SubProgressMonitor(monitor, 8));
                    // A cancel during unload raises here instead of returning the working copy
                    // that UnloadComplete passes on to the delete.
                    if (monitor.Canceled)
                    {
                        throw new OperationCanceledException();
                    }
                    return workspaceWC;
                }
                finally
                {
                    monitor.Worked(1);//Indicates progress to the UI
                    monitor.Done();
                }
            }, workspaceWC, UnloadComplete);
        }

        /// <summary>
        ///Golden Tests - SCMUI - 20131
        ///TC4. Delete repository workspaces (multiple scenarios)
        ///Callback from Unload is located here. Call back calls DeleteWorkspace which effectively marks taken for the workspace to be deleted.
        /// </summary>
        /// <param name="input">The input to the method.</param>
        /// <param name="workspaceWC">Workspace working copy object that contains the working copy of the Workspace to be deleted. The same working copy is passed around to allow printing the delete workspace statistics once deletion is done.</param>
        /// <param name="isCancelled">If the operation was cancelled.</param>
        /// <param name="error">If the operation threw an error, this will be non-null.</param>
        private void UnloadComplete(object input, WorkspaceWorkingCopy workspaceWC, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }
            // On unload failure the delete step is never started, so a workspace is removed only
            // after its components are unloaded.
            if (error != null)
            {
                ExceptionHandler.Handle(fo, SCMUILibraryResources.UNLOAD_FAILED_TITLE, string.Format(SCMUILibraryResources.UNLOAD_WORKSPACE_FAILED_MESSAGE, ((WorkspaceWorkingCopy)input).DTO.Name), error);
                return;
            }
            DeleteWorkspace(workspaceWC);
        }

        /// <summary>
        ///Golden Tests - SCMUI - 20131
        ///TC4. Delete repository workspaces (multiple scenarios)
        ///This function marks the provided workspace for deletion on the server.
        /// </summary>
        /// <param name="workspaceWC">Workspace working copy object that contains the working copy of the Workspace to be deleted. The same working copy is passed around to allow printing the delete workspace statistics once deletion is done.</param>
        protected void DeleteWorkspace(WorkspaceWorkingCopy workspaceWC)
        {
            ProgressMonitorDialog monitordialog = new ProgressMonitorDialog(fo, SCMUILibraryResources.DELETE_WORKSPACE_TITLE);
            OperationRunner<object, WorkspaceWorkingCopy> runner = new OperationRunner<object, WorkspaceWorkingCopy>(monitordialog);
            runner.IsBlocking = true;
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                // Twelve units: one before the lookup, ten for the server delete, one in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.DELETE_WORKSPACE_TITLE, 12);
                try
                {
                    monitor.Worked(1);
                    ITeamRepository repo = (ITeamRepository)TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWC.Parent.ConnectionInfo.RepositoryURI);
                    if (repo == null) //Presumes here that ITeamRepository is always there and unless there is some deeper issue we would never reach here
                    {
                        throw new UnknownRepositoryException(workspaceWC.Parent.ConnectionInfo.RepositoryURI, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                    }
                    // Last point where a cancel prevents deletion; nothing checks for a cancel
                    // again before the server delete call.
                    if (monitor.Canceled)
                    {
                        throw new OperationCanceledException();
                    }
                    FilesystemClient.DefaultInstance.DeleteWorkspace(repo, workspaceWC.DTO.ItemId, workspaceWC.DTO.Name,
                        false, new SubProgressMonitor(monitor, 10));
                    // Set only once the server delete has returned. From here on, DeleteComplete
                    // no longer treats a cancel as a silent abort. Nothing in this class sets it
                    // back to true.
                    isCancellable = false; //the delete workspace code above can never be cancelled. set the variable to false to ensure this.
                    return workspaceWC;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
            }, workspaceWC, DeleteComplete);
        }

        /// <summary>
        ///Golden Tests - SCMUI - 20131
        ///TC4. Delete repository workspaces (multiple scenarios)
        ///Callback from Delete is located here. It raises events and displays application status.
        /// </summary>
        /// <param name="input">The input to the method.</param>
        /// <param name="workspaceWC">Workspace working copy object that contains the working copy of the Workspace to be deleted. The same working copy is passed around to allow printing the delete workspace statistics once deletion is done.</param>
        /// <param name="isCancelled">If the operation was cancelled.</param>
        /// <param name="error">If the operation threw an error, this will be non-null.</param>
        private void DeleteComplete(object input, WorkspaceWorkingCopy workspaceWC, bool isCancelled, Exception error)
        {
            try
            {
                // Only a cancellation that arrives before the server delete call ends here
                // silently. isCancellable is cleared only after FilesystemClient.DeleteWorkspace
                // returns without throwing, so a cancel reported after that still goes on to the
                // error or deleted-event handling, because the workspace is already gone on the
                // server.
                if (isCancelled && isCancellable)
                {
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(fo, SCMUILibraryResources.DELETE_WORKSPACE_FAILED_TITLE,
                        string.Format(SCMUILibraryResources.DELETE_WORKSPACE_FAILED_MESSAGE, ((WorkspaceWorkingCopy)input).DTO.Name), error);
                }
                else
                {
                    // OnWorkspaceDeleted takes a list, so the single workspace is wrapped in one.
                    List<WorkspaceWorkingCopy> list = new List<WorkspaceWorkingCopy>();
                    list.Add(workspaceWC);
                    //Raise the event that indicates to the application that the workspace was deleted
                    ScmEventMediator.DefaultInstance.OnWorkspaceDeleted(fo, list);
                    //Some changes only pending need to be synced so raise the event anyway
                    PendingChangesSynchronizer.RaiseSyncCacheEvent();
                }
            }
            catch (Exception ex)
            {
                // Any failure in the event handlers is traced and swallowed so it does not escape
                // the runner callback.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "AbstractDeleteWorkspaceCommandHandler::DeleteComplete error " + ex);
            }
        }

        /// <summary>
        /// Golden Tests - SCMUI - 20131
        /// TC4. Delete repository workspaces (multiple scenarios)
        /// This is called most often since it has multiple snapshot flag checks. It is called when a batch operation is requested. It is called from UI Menu and command line.
        /// </summary>
        /// <param name="workspaces">workspaces to be deleted. they are already repository workspaces. The method does not assume that they are  not repo workspace but it assumes that all the workspace objects are repository workspaces provided by user through some form of selection</param>
        /// <param name="sandbox">required for unloading workspaces</param>
        protected void DeleteWorkspaces(List<WorkspaceWorkingCopy> workspaces, string sandbox, List<bool> simpleDeleteFlagForWorkspaces)
        {
            // Each workspace is paired with its simple-delete flag by position.
            List<DeleteWorkspaceData> dataset = InitializeData(workspaces, simpleDeleteFlagForWorkspaces);
            bool success = FetchSnapshots(dataset);
            // Nothing is deleted if the snapshot search did not finish. Per-workspace failures
            // alone do not stop the batch; they only mark those workspaces as cancelled.
            if (!success)
            {
                return;
            }
            // Position in dataset. InitializeData built it in the same order as workspaces, so
            // this also indexes the matching entry of workspaces.
            int currentWorkspaceUnderOperation = 0;
            BasicWorkspaceDetails commonTargetWorkspace = null;
            bool useForAllSelected, isCancelled;
            foreach (DeleteWorkspaceData data in dataset)
            {
                // Null and empty snapshot arrays both mean nothing to move, so no prompt is shown
                // for them.
                if (data.Snapshots != null && data.Snapshots.Length > 0)
                {
                    // After the user ticks the use-for-all option, every later workspace with
                    // snapshots gets the same target without another prompt. Clearing IsCancelled
                    // here is sound because only workspaces whose snapshot fetch succeeded have a
                    // non-null Snapshots array.
                    if (commonTargetWorkspace != null)
                    {
                        data.TargetWorkspace = commonTargetWorkspace;
                        data.IsCancelled = false;
                    }
                    else
                    {
                        MessageDialog.Warn(fo,
                                           SCMUILibraryResources.ORPHANED_SNAPSHOTS_TITLE,
                                           string.Format(
                                               SCMUILibraryResources.ORPHANED_SNAPSHOTS_MESSAGE,
                                               workspaces[currentWorkspaceUnderOperation].DTO.Name));
                        data.TargetWorkspace = GetTargetWorkspace(workspaces[currentWorkspaceUnderOperation], out useForAllSelected, out isCancelled);
                        data.IsCancelled = isCancelled;
                        if (useForAllSelected)
                        {
                            // Remembered for the rest of the loop; workspaces already handled keep
                            // their own choice.
                            commonTargetWorkspace = data.TargetWorkspace;
                        }
                    }
                }
                ++currentWorkspaceUnderOperation;
            }
            DeleteWorkspacesInBackground(dataset, sandbox);
        }


        /// <summary>
        /// Golden Tests - SCMUI - 20131
        /// TC4. Delete repository workspaces (multiple scenarios)
        /// </summary>
        /// <param name="dataset"></param>
        /// <returns></returns>
        private bool FetchSnapshots(List<DeleteWorkspaceData> dataset)
        {
            // Stays false unless the loop over every workspace completes. Only
            // TeamRepositoryException is caught per workspace, so any other exception leaves it
            // false.
            bool success = false;
            ProgressMonitorDialog monitordialog = new ProgressMonitorDialog(fo, SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE);
            Dictionary<WorkspaceWorkingCopy, TeamRepositoryException> errors = new Dictionary<WorkspaceWorkingCopy, TeamRepositoryException>();
            OperationRunner<object, List<WorkspaceWorkingCopy>> runner = new OperationRunner<object, List<WorkspaceWorkingCopy>>(monitordialog);
            runner.IsBlocking = true;
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                monitor.BeginWork(SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE, dataset.Count);

                try
                {
                    WorkspaceWorkingCopy workspace = null;

                    foreach (DeleteWorkspaceData data in dataset)
                    {
                        try
                        {
                            workspace = data.WorkspaceWC;
                            data.Snapshots = GetSnapshots(data.WorkspaceWC, monitor);
                            data.IsCancelled = false;
                        }
                        catch (TeamRepositoryException e)
                        {
                            // Marks the workspace so DeleteWorkspacesInBackground skips it, and
                            // records the failure for the report.
                            data.IsCancelled = true;
                            errors.Add(workspace, e);
                        }
                        finally
                        {
                            monitor.Worked(1);
                        }
                    }
                    success = true;
                }
                finally
                {
                    monitor.Done();
                }
                return null;
            }, new object(), null);

            // success and errors are filled inside the delegate and read here, after the blocking
            // Run has returned.
            ReportErrors(errors);

            return success;
        }

        /// <summary>
        /// Golden Tests - SCMUI - 20131
        /// TC4. Delete repository workspaces (multiple scenarios)
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="sandbox"></param>
        /// <returns></returns>
        private bool DeleteWorkspacesInBackground(List<DeleteWorkspaceData> dataset, string sandbox)
        {
            ProgressMonitorDialog monitordialog = new ProgressMonitorDialog(fo, SCMUILibraryResources.DELETE_WORKSPACES_TITLE);
            Dictionary<WorkspaceWorkingCopy, TeamRepositoryException> errors = new Dictionary<WorkspaceWorkingCopy, TeamRepositoryException>();

            OperationRunner<object, List<WorkspaceWorkingCopy>> runner = new OperationRunner<object, List<WorkspaceWorkingCopy>>(monitordialog);
            runner.IsBlocking = true;
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                List<WorkspaceWorkingCopy> deletedWorkspaces = new List<WorkspaceWorkingCopy>();
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.DELETE_WORKSPACES_TITLE, dataset.Count);
                try
                {
                    int currentWorkspaceUnderOperation = 0;
                    WorkspaceWorkingCopy workspace = null;

                    foreach (DeleteWorkspaceData data in dataset)
                    {
                        // Cancellation is checked before each step. OperationCanceledException is
                        // not caught by the TeamRepositoryException handler below, so it ends the
                        // whole batch, not just this workspace.
                        if (monitor.Canceled)
                        {
                            throw new OperationCanceledException();
                        }
                        SubProgressMonitor submonitor = new SubProgressMonitor(monitor, 1);
                        // Three units per workspace, one for each step: move snapshots, unload,
                        // delete. A skipped step still calls Worked(1) so the bar advances evenly.
                        submonitor.BeginWork(string.Format(SCMUILibraryResources.DELETE_WORKSPACE_MESSAGE, data.WorkspaceWC.DTO.Name), 3);
                        try
                        {
                            // IsCancelled is true when the snapshot lookup failed or the user
                            // closed the target picker without choosing. Such a workspace is
                            // skipped entirely rather than deleted with its snapshots left behind.
                            if (data.IsCancelled)
                            {
                                ++currentWorkspaceUnderOperation;
                                submonitor.Done();
                                continue;
                            }

                            workspace = data.WorkspaceWC;
                            // Snapshots are moved before unload and delete because they would be
                            // orphaned once the workspace is deleted. With no target there is
                            // nothing to move, so only the progress unit is used.
                            if (data.TargetWorkspace != null)
                            {
                                MoveOrphanedSnapshotUtil.MoveToWorkspace(data.Snapshots, data.TargetWorkspace, data.WorkspaceWC.Parent, submonitor);
                            }
                            else
                            {
                                submonitor.Worked(1);
                            }
                            if (monitor.Canceled)
                            {
                                throw new OperationCanceledException();
                            }
                            // Simple deletes skip the sandbox unload. All others unload first,
                            // since the components must be unloaded before the repository
                            // workspace is deleted.
                            if (!data.SimpleDelete)
                            {
                                UnloadWorkspace(data, sandbox, submonitor);
                            }
                            else
                            {
                                submonitor.Worked(1);
                            }
                            if (monitor.Canceled)
                            {
                                throw new OperationCanceledException();
                            }
                            DeleteWorkspace(data.WorkspaceWC, submonitor);
                            deletedWorkspaces.Add(data.WorkspaceWC);
                            submonitor.Done();
                            ++currentWorkspaceUnderOperation;
                        }
                        catch (TeamRepositoryException e)
                        {
                            errors.Add(workspace, e);
                        }
                        finally
                        {
                            submonitor.Done();
                        }
                    }
                    return deletedWorkspaces;
                }
                finally
                {
                    monitor.Done();
                }
            }, new object(), DeleteWorkspacesComplete);

            ReportErrors(errors);
            return true;
        }

        private void ReportErrors(Dictionary<WorkspaceWorkingCopy, TeamRepositoryException> errors)
        {
            // No report is shown when nothing failed.
            if (errors != null && errors.Count > 0)
            {
                Dictionary<string, System.Exception> errorReportMap = new Dictionary<string, System.Exception>();
                foreach (KeyValuePair<WorkspaceWorkingCopy, TeamRepositoryException> pair in errors)
                {
                    // Entries are keyed by workspace name for display in the report.
                    errorReportMap.Add(pair.Key.DTO.Name, pair.Value);
                }
                string failedReportHeader = SCMUILibraryResources.FAILED_TO_DELETE_WORKSPACES;
                ErrorReport report = new ErrorReport(SCMUILibraryResources.DELETE_WORKSPACE_FAILED_TITLE, failedReportHeader, errorReportMap, fo);
                report.ShowReport();
            }
        }
        /// <summary>
        /// Golden Tests - SCMUI - 20131
        /// TC4. Delete repository workspaces (multiple scenarios)
        /// </summary>
        /// <param name="input"></param>
        /// <param name="deletedWorkspaces"></param>
        /// <param name="isCancelled"></param>
        /// <param name="error"></param>
        protected void DeleteWorkspacesComplete(object input, List<WorkspaceWorkingCopy> deletedWorkspaces, bool isCancelled, Exception error)
        {
            if (error != null)
            {
                ExceptionHandler.Handle(fo, SCMUILibraryResources.DELETE_WORKSPACE_FAILED_TITLE, SCMUILibraryResources.DELETING_WORKSPACES_FAILED_MESSAGE, error);
                return;
            }
            // Listeners are told only when at least one workspace was actually deleted. Skipped
            // and failed workspaces are never in this list.
            if (deletedWorkspaces != null && deletedWorkspaces.Count > 0)
            {
                //Raise the event that indicates to the application that the workspace was deleted
                ScmEventMediator.DefaultInstance.OnWorkspaceDeleted(fo, deletedWorkspaces);
                //Some changes only pending need to be synced so raise the event anyway
                PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
        }

        /// <summary>
        ///Golden Tests - SCMUI - 20131
        ///TC4. Delete repository workspaces (multiple scenarios)
        ///Finds all snaphsots created on a workspace.
        /// </summary>
        /// <param name="workspace">Workspace from which to find all snapshots.</param>
        /// <param name="monitor"></param>
        /// <returns>BaselineSetDto array containing the list of found snapshots to the caller.</returns>
        private BaselineSetDTO[] GetSnapshots(WorkspaceWorkingCopy workspace, IProgressMonitor monitor)
        {
            ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
            parmsWorkspace.workspaceItemId = workspace.DTO.ItemId;
            parmsWorkspace.repositoryUrl = workspace.Parent.ConnectionInfo.RepositoryURI;
            GetBaselineSetsDTO result = FilesystemClient.DefaultInstance.GetSnapshots(parmsWorkspace,
                                                    new SubProgressMonitor(monitor, 10));

            if (result == null || result.BaselineSets == null)
            {
                // Returns null rather than an empty array when the server gives no result. Callers
                // treat both the same as no snapshots.
                return null;
            }
            return result.BaselineSets;
        }

        //Posts a dialog to get target workspace from the user.
        private BasicWorkspaceDetails GetTargetWorkspace(WorkspaceWorkingCopy workspace, out bool useForAll, out bool isCancelled)
        {
            // Defaults to cancelled, so closing the dialog any way other than confirming leaves
            // the workspace skipped.
            isCancelled = true;
            WorkspaceStreamPickerDataContext dataCtx = new WorkspaceStreamPickerDataContext(workspace.Parent);
            if (dataCtx.TobeExcludedItemIds == null)
            {
                dataCtx.TobeExcludedItemIds = new List<string>();
            }
            // The workspace being deleted is excluded from the picker so its snapshots cannot be
            // moved onto itself.
            dataCtx.TobeExcludedItemIds.Add(workspace.DTO.ItemId);
            TargetWorkspaceStreamPickerDialog dialog = new TargetWorkspaceStreamPickerDialog(fo, workspace.DTO.Name, dataCtx);
            WPFUtil.ShowModalDialogOverridableByChildren(dialog);
            bool? result = dialog.DialogResult;
            if (result == true && result.HasValue)
            {
                isCancelled = false;
                useForAll = dialog.selectForAll;
                return (dialog.SelectedWorkspace);
            }
            useForAll = false;
            return (null);
        }

        /// <summary>
        ///Golden Tests - SCMUI - 20131
        ///TC4. Delete repository workspaces (multiple scenarios)
        ///This function unloads the workspace's components from the sandbox. 
        ///This is a necessary step before deleting the repository workspace and its snapshots.
        /// </summary>
        /// <param name="data">Workspace working copy object that contains the working copy of the Workspace to be deleted. The same working copy is passed around to allow printing the delete workspace statistics once deletion is done.</param>
        /// <param name="sandbox">Sandbox location</param>
        /// <param name="monitor">Object to track the delete operation in the UI</param>
        private void UnloadWorkspace(DeleteWorkspaceData data, string sandbox, IProgressMonitor monitor)
        {
            // Unloads from the given sandbox path inside the caller's progress monitor. Any
            // exception propagates to the batch loop, which records it per workspace.
            SubProgressMonitor submonitor = new SubProgressMonitor(monitor, 10);
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.WorkspaceWC.Parent.ConnectionInfo.RepositoryURI);

            if (repo == null) //Presumes here that ITeamRepository is always there and unless there is some deeper issue we would never reach here
            {
                throw new UnknownRepositoryException(data.WorkspaceWC.Parent.ConnectionInfo.RepositoryURI, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            }
            FilesystemClient.DefaultInstance.UnloadComponents(sandbox, repo, data.WorkspaceWC.DTO.ItemId, null, true, new SubProgressMonitor(submonitor, 8));
            submonitor.Done();
        }

        /// <summary>
        ///Golden Tests - SCMUI - 20131
        ///TC4. Delete repository workspaces (multiple scenarios)
        ///This function marks the provided workspace for deletion on the server.
        /// </summary>
        /// <param name="workspaceWC">Workspace working copy object that contains the working copy of the Workspace to be deleted. The same working copy is passed around to allow printing the delete workspace statistics once deletion is done.</param>
        /// <param name="monitor"></param>
        private void DeleteWorkspace(WorkspaceWorkingCopy workspaceWC, IProgressMonitor monitor)
        {
            SubProgressMonitor submonitor = new SubProgressMonitor(monitor, 12);

            ITeamRepository repo = (ITeamRepository)TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWC.Parent.ConnectionInfo.RepositoryURI);
            if (repo == null) //Presumes here that ITeamRepository is always there and unless there is some deeper issue we would never reach here
            {
                throw new UnknownRepositoryException(workspaceWC.Parent.ConnectionInfo.RepositoryURI, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            }
            // Last cancel check before the server delete.
            if (monitor.Canceled)
            {
                throw new OperationCanceledException();
            }
            submonitor.Worked(2);
            FilesystemClient.DefaultInstance.DeleteWorkspace(repo, workspaceWC.DTO.ItemId, workspaceWC.DTO.Name,
                                                              false, new SubProgressMonitor(
                                                                                               submonitor, 10));
            submonitor.Done();
        }

        //Indicates whether the workspace is tracked or not. 
        protected bool IsWorkspaceTracked(WorkspaceWorkingCopy workspace)
        {
            // A workspace counts as tracked only if the current sync view lists its item id. With
            // no sync view, no workspace list or a null workspace, the answer is false.
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null)
            {
                return false;
            }
            WorkspaceSyncDTO[] workspacesList = syncView.Workspaces;

            if (workspacesList == null || workspace == null)
            {
                return false;
            }

            return ((Array.Find<WorkspaceSyncDTO>(workspacesList, delegate(WorkspaceSyncDTO dto)
            {
                return dto.WorkspaceItemId == workspace.DTO.ItemId;
            })) != null);
        }

        protected bool ConfirmUnloadAndDeleteWorkspace(DependencyObject parentControl)
        {
            string message = SCMUILibraryResources.CONFIRM_DELETE_WORKSPACE_MESSAGE;

            // The plural message is used only for more than one workspace; zero or one gets the
            // single-workspace text.
            if(numberOfSelectedWorkspaces > 1)
                message = String.Format(SCMUILibraryResources.CONFIRM_DELETE_WORKSPACES_MESSAGE, numberOfSelectedWorkspaces);

            // No is the default result, so only an explicit Yes returns true.
            BasicMessageDialog dialog = new BasicMessageDialog(fo,
                                                               SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                                                               message,
                                                               SystemIcons.Question,
                                                               BasicMessageDialog.Yes_No,
                                                               MessageBoxResult.No);
            DialogContent content = new DialogContent();
            // Extra text below the question. The constructor sets it, and subclasses can replace
            // it through the protected setter.
            dialog.SetDialogContent(content.CreateDialogContent(DeleteLoadedWorkspaceMessage));
            WPFUtil.ShowModalDialog(dialog);
            return dialog.Result == MessageBoxResult.Yes;
        }

        protected bool ConfirmLoseUnresolvedChanges()
        {
            // Cancel is the default; any result other than OK counts as declining.
            MessageBoxResult result = MessageDialog.OkCancel(CommonScmMessages.CONFIRM_UNLOAD_TITLE,
                                   SCMUILibraryResources.CONFIRM_DELETE_REPOSITORY_WORKSPACE_PENDING_CHANGES,
                                   MessageBoxResult.Cancel);

            return result == MessageBoxResult.OK;
        }

        protected bool ConfirmLoseOutgoingChanges()
        {
            MessageBoxResult result = MessageDialog.OkCancel(SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                                   SCMUILibraryResources.CONFIRM_DELETE_WORKSPACE_OUTGOING_CHANGES_MESSAGE,
                                   MessageBoxResult.Cancel);

            return result == MessageBoxResult.OK;
        }

        private List<DeleteWorkspaceData> InitializeData(List<WorkspaceWorkingCopy> workspaces, List<bool> simpleDeleteFlagForWorkspaces)
        {
            List<DeleteWorkspaceData> dataset = new List<DeleteWorkspaceData>();
            int currentWorkspaceUnderOperation = 0;
            foreach(WorkspaceWorkingCopy workspace in workspaces)
            {
                DeleteWorkspaceData data = new DeleteWorkspaceData();
                data.WorkspaceWC = workspace;
                // Starts as cancelled, so a workspace is deleted only if FetchSnapshots reaches it
                // without error and clears the flag.
                data.IsCancelled = true;
                data.TargetWorkspace = null;
                data.Snapshots = null;
                // The flag list is read by position and needs an entry for every workspace. A
                // shorter list throws ArgumentOutOfRangeException.
                data.SimpleDelete = simpleDeleteFlagForWorkspaces[currentWorkspaceUnderOperation];
                ++currentWorkspaceUnderOperation;
                dataset.Add(data);
            }
            return dataset;
        }

        //Data carrier class, abstracts and contains all data regarding workspace delete.
        private class DeleteWorkspaceData
        {
            //Workspace working copy object that contains the working copy of the Workspace to be deleted. The same working copy is passed around to allow printing the delete workspace statistics once deletion is done.
            public WorkspaceWorkingCopy WorkspaceWC { get; set; }
            //If cancellation was requested
            public bool IsCancelled { get; set; }
            //Repository snapshot DTOs
            public BaselineSetDTO[] Snapshots { get; set; }
            /// <summary>
            /// Workspace that receives the snapshots; null when there is nothing to move.
            /// </summary>
            public BasicWorkspaceDetails TargetWorkspace { get; set; }
            /// <summary>
            /// When true, the sandbox unload is skipped and only the repository workspace is
            /// deleted.
            /// </summary>
            public bool SimpleDelete { get; set; }
        }

        private class DialogContent
        {

            public FrameworkElement CreateDialogContent(string text)
            {
                StackPanel content = new StackPanel();

                content.Orientation = Orientation.Vertical;

                TextBlock warningBlock = new TextBlock();
                warningBlock.Text = text;
                // WrapWithOverflow keeps a long message inside the dialog width.
                warningBlock.TextWrapping = TextWrapping.WrapWithOverflow;
                content.Children.Add(warningBlock);

                return content;
            }
        }
    }
}
