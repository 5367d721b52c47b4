/*
 * Finds the snapshots tied to a workspace or stream and, after warning the user, moves them to a
 * workspace the user picks. MoveOrphanedSnapshots runs CheckSnapshots, which fills
 * orphanedSnapshots through a blocking runner; when any are found, MoveSnapshots shows the picker
 * and MoveSnapshotsToWorkspace posts one baseline-set update per snapshot through MoveToWorkspace.
 * Both runners report to MoveCompleted, which records the outcome in moveSuccessful, the value
 * finally returned. The steps share orphanedSnapshots, moveToWorkspace and moveSuccessful, so they
 * run in this order on one instance.
 */
using System;
using System.Windows;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.foundation.ui.wpf;


namespace com.ibm.team.scm.ui.util
{
    public class MoveOrphanedSnapshotUtil
    {
        private DependencyObject parent;
        private ITeamRepository repository;
        private Workspace workspace;

        private BaselineSetDTO[] orphanedSnapshots;
        BasicWorkspaceDetails moveToWorkspace;
        /// <summary>
        /// Starts true, so a workspace with no snapshots reports success without any runner setting
        /// it.
        /// </summary>
        private bool moveSuccessful = true;

        public MoveOrphanedSnapshotUtil(DependencyObject parent, ITeamRepository repository, Workspace workspace)
        {
            this.parent = parent;
            this.repository = repository;
            this.workspace = workspace;
        }

        /// <summary>
        /// Moves the orphaned snapshots.
        /// </summary>
        /// <returns>False if it failed.</returns>
        public bool MoveOrphanedSnapshots()
        {
            // CheckSnapshots runs its runner with IsBlocking set, and orphanedSnapshots is read
            // right after it returns; a failed lookup leaves it null, skips the move and makes
            // MoveCompleted return false.
            CheckSnapshots();
            if (orphanedSnapshots != null && orphanedSnapshots.Length > 0)
            {
                // prompt user that there are snapshots they may want to save and recover their move to location
                MessageDialog.Warn(parent, SCMUILibraryResources.ORPHANED_SNAPSHOTS_TITLE, String.Format(SCMUILibraryResources.ORPHANED_SNAPSHOTS_MESSAGE, workspace.Name));

                // The move proceeds after the warning whichever way it is closed.
                MoveSnapshots();
            }
            return moveSuccessful;
        }

        private void CheckSnapshots()
        {
            // The title is empty; the task name is supplied by BeginWork inside the runner.
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(parent, String.Empty);
            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(monitorDialog);
            runner.IsBlocking = true;
            runner.Run(delegate(Object input, IProgressMonitor monitor)
            {
                // 12 units in total: 1 before the request, 10 for the snapshot query and 1 in
                // finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE, 12);

                try
                {
                    monitor.Worked(1);
                    ParmsWorkspace workspaceParms = new ParmsWorkspace();
                    workspaceParms.workspaceItemId = workspace.ItemId;
                    workspaceParms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                    GetBaselineSetsDTO baselineSetsDTO = FilesystemClient.DefaultInstance.GetSnapshots(workspaceParms, new SubProgressMonitor(monitor, 10));
                    // A null DTO leaves orphanedSnapshots unchanged, which is null on a fresh
                    // instance, so no move is attempted.
                    if (baselineSetsDTO != null)
                    {
                        orphanedSnapshots = baselineSetsDTO.BaselineSets;
                    }
                    // The result is unused; the snapshots travel through the orphanedSnapshots
                    // field instead.
                    return null;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
            }, new Object(), MoveCompleted);
        }

        private void MoveSnapshots()
        {
            WorkspaceStreamPickerDataContext context = new WorkspaceStreamPickerDataContext(repository);
            WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(parent, context);
            WPFUtil.ShowModalDialogOverridableByChildren(dialog);

            // dialog is dismissed, check for the stream that was picked
            bool? dialogResult = dialog.DialogResult;
                // True only when DialogResult is true; false or null marks the move as failed
                // without calling the server.
                if (dialogResult.GetValueOrDefault() && (dialogResult.HasValue == true))
            {
                moveToWorkspace = dialog.SelectedWorkspace;
                MoveSnapshotsToWorkspace();
            }
            else
            {
                moveSuccessful = false;
            }
        }

        private void MoveSnapshotsToWorkspace()
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(parent, SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE);
            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(monitorDialog);
            runner.IsBlocking = true;
            runner.Run(delegate(Object input, IProgressMonitor monitor)
            {
                // MoveToWorkspace uses 1, 2 and 8 of these units and adds 1 more per snapshot;
                // finally adds another 1.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE, 14);

                try
                {
                    MoveToWorkspace(orphanedSnapshots, moveToWorkspace, repository, monitor);
                    return null;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
            }, new Object(), MoveCompleted);
        }

        /// <summary>
        /// Public and static so it can run on any monitor; repository and moveToWorkspace must be
        /// non-null whenever snapshots is non-empty, and the REST client is fetched even when there
        /// is nothing to move.
        /// </summary>
        public static void MoveToWorkspace(BaselineSetDTO[] snapshots, BasicWorkspaceDetails moveToWorkspace, ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor.Worked(1);
            var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
            if (snapshots != null && snapshots.Length > 0)
            {
                SubProgressMonitor monitor2 = new SubProgressMonitor(monitor, 8);
                // monitor3 splits monitor2's 8 units into one tick per snapshot, and each request
                // gets a sub monitor of 2 of those ticks.
                SubProgressMonitor monitor3 = new SubProgressMonitor(monitor2, snapshots.Length);
                for (int i = 0; i < snapshots.Length; i++)
                {
                    ParmsUpdateBaselineSet parm = new ParmsUpdateBaselineSet();
                    parm.baselineSet = new ParmsBaselineSet();
                    parm.baselineSet.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    // Each update names one snapshot and the picked workspace as its promotion
                    // workspace, both under the same repository URL.
                    parm.baselineSet.baselineSetItemId = snapshots[i].ItemId;

                    parm.promotionWorkspace = new ParmsWorkspace();
                    parm.promotionWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    parm.promotionWorkspace.workspaceItemId = moveToWorkspace.ItemId;

                    monitor.Worked(1);
                    // Cancellation is checked before each request, so cancelling stops between
                    // snapshots, and earlier requests are not undone here.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    client.postUpdateBaselineSet(parm, new SubProgressMonitor(monitor3, 2));
                }
            }
        }

        /// <summary>
        /// Completion callback for both runners, so a failed snapshot lookup and a failed move both
        /// show the delete-workspace or delete-stream failure message, chosen by workspace.Stream.
        /// </summary>
        private void MoveCompleted(object input, object result, bool isCanceled, Exception error)
        {
            if (isCanceled || error != null)
            {
                // A cancel without an error also marks failure but shows no dialog.
                moveSuccessful = false;
                if ( error != null )
                {
                    string title = SCMUILibraryResources.DELETE_WORKSPACE_FAILED_TITLE;
                    string message = SCMUILibraryResources.DELETE_WORKSPACE_FAILED_MESSAGE;
                    if (workspace.Stream)
                    {
                        title = SCMUILibraryResources.DELETE_STREAM_FAILED_TITLE;
                        message = SCMUILibraryResources.DELETE_STREAM_FAILED_MESSAGE;
                    }
                    ExceptionHandler.Handle(parent, title, String.Format(message, workspace.Name), error);
                }
            }
            else
            {
                // Each completion overwrites the flag; since a failed lookup skips the move, the
                // last runner to finish decides the returned value.
                moveSuccessful = true;
            }
        }
    }
}
