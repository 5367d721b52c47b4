/*
 * Promotes a snapshot to a workspace or stream the user picks, then shows the snapshots of that
 * target. CreateOperation opens a search wizard set to the snapshot's repository with the
 * snapshot's workspace given as active. It creates a PromoteSnapshotOperation only when the wizard
 * is accepted with a selection. After a run that was neither cancelled nor failed, RunCompleted
 * wraps the operation's resulting workspace and reruns the snapshot search for it. It then passes
 * the outcome to the base handler.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;



namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// A command handler that promotes a snapshot
    /// </summary>
    public class PromoteSnapshotHandler : OperationCommandHandler
    {
        private readonly SnapshotWrapper wrapper;
        private readonly ISearchViewProvider searchViewProvider;

        public PromoteSnapshotHandler(DependencyObject parent, string cfa, SnapshotWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.PromoteSnapshotCommand)
        {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.SnapshotPromoteTitle; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUIResources.GeneralFailedMessage; }
        }

        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            FlowTargetInputObject targetInput = new FlowTargetInputObject();
            // Set up the search parameters
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);

            targetInput.SourceRepository = repository;
            targetInput.TargetRepository = repository;
            // The snapshot's own workspace is passed as the active workspace for the search.
            targetInput.ActiveWorkspaceItemId = wrapper.WorkspaceWrapper.ItemId;
            // Make the search Dialog
            SearchWorkspaceStreamWizardData searchData = new SearchWorkspaceStreamWizardData(targetInput);
            // Make the wizard main dialog
            WizardMainDialogBox wizard = new WizardMainDialogBox(this.ParentControl, searchData);
            // Run the dialog
            Workspace workspace;
            // A cancelled wizard or a missing selection returns null, so nothing runs.
            if (WPFUtil.ShowModalDialog(wizard) == true && searchData.GetSelectedData() != null)
            {
                workspace = searchData.GetSelectedData().Workspace;
                return new PromoteSnapshotOperation(wrapper, workspace);
            }

            return null;
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // The refresh happens only after a run that was neither cancelled nor failed.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            try
            {
                // The result is read only from a PromoteSnapshotOperation, and a null result skips
                // the refresh.
                if (operation != null && operation is PromoteSnapshotOperation)
                {
                    PromoteSnapshotOperation newOp = operation as PromoteSnapshotOperation;
                    Workspace promotedWorkspace = newOp.Result;
                    if (promotedWorkspace != null)
                    {
                        // The wrapper is built under the snapshot's repository URL from the
                        // promoted workspace's id, name, object and Stream value. This makes the
                        // refreshed listing target the promotion target rather than the snapshot's
                        // original workspace.
                        WorkspaceWrapper ws = new WorkspaceWrapper(wrapper.RepositoryURL, promotedWorkspace.ItemId, promotedWorkspace.Name, promotedWorkspace,
                         null, promotedWorkspace.Stream);

                        ShowSnapshotsHandler handler = new ShowSnapshotsHandler(ws, this.searchViewProvider);
                        handler.SearchSnapShots();
                    }
                }
            }
            catch (Exception e)
            {
                // Refresh errors are reported but do not stop the base completion call below.
                ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, e);
            }
            base.RunCompleted(operation, result, cancelled, error);
        }

        /// <summary>
        /// Enabled exactly when a snapshot wrapper was supplied; CreateOperation dereferences it
        /// without a check.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (wrapper == null)
            {
                return false;
            }
            return true;
        }

    }

}
