/*
 * Loads one state of a file into the copy file area from the history view. LoadFileHandler creates
 * a LoadFileOperation with the parent control's dispatcher. The operation resolves the repository,
 * asks the state provider for the state id, and calls FilesystemClient.LoadFile with a
 * local-change handler preset to cancel. If the run returns false and reports local change
 * locations, RunCompleted asks the user and, on OK, switches the handler to continue and runs the
 * same operation again. TestHandler runs the same path synchronously against a given sandbox with
 * the dialog suppressed.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using System.Windows;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.load;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;

using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.foundation.core.exception;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class LoadFileHandler : OperationCommandHandler
    {
        private readonly FileItemWrapper input;
        private readonly IFileStateProvider fileStateProvider;

        /// <summary>
        /// Set only by TestHandler; it suppresses the local-changes dialog.
        /// </summary>
        private bool isTestContext;

        public LoadFileHandler(DependencyObject parent, FileItemWrapper input, IFileStateProvider fileStateProvider)
            : base(parent, HistoryCommands.LoadFile)
        {
            this.input = input;
            this.fileStateProvider = fileStateProvider;
        }

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.LoadFileBinding_title; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.LoadFileBinding_error; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The operation receives the UI dispatcher so its status dialog is shown through it.
            return new LoadFileOperation(this.ParentControl.Dispatcher, input, this.fileStateProvider);
        }

        /// <summary>
        /// Other operation types go straight to the base. Outside tests, a load that returned false
        /// with at least one local change location prompts OK/Cancel, defaulting to Cancel. OK sets
        /// the direction to continue and reruns the same operation object, keeping its state. The
        /// base completion runs in every case.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            LoadFileOperation loadFileOperation = operation as LoadFileOperation;
            if (loadFileOperation == null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            string[] localChanges = null;
            if (loadFileOperation.Result != null)
            {
                localChanges = loadFileOperation.Result.LocalChangeLocations;
            }

            if (!this.isTestContext && !result && localChanges != null && localChanges.Length > 0)
            {
                MessageBoxResult values = MessageDialog.OkCancel(this.ParentControl, this.ActionTitle, ScmUIHistoryViewResources.LoadAction_LocalChangesDialog_Message, MessageBoxResult.Cancel);
                if (values == MessageBoxResult.OK)
                {
                    loadFileOperation.LocalChangeDH.localChangeDirection = "continue";
                    this.RunOperationWithProgressViewer(loadFileOperation);
                }
            }

            base.RunCompleted(operation, result, cancelled, error);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // A null provider disables the command before the base check runs.
            if (fileStateProvider == null)
            {
                return false;
            }

            return base.EvaluateCanExecute(sender, args);
        }

        /// <summary>
        /// Runs the operation on the current thread with a null monitor and captures any exception
        /// instead of throwing. The outcome then goes through RunCompleted as a non-cancelled run,
        /// and the exception is returned through the out parameter.
        /// </summary>
        public void TestHandler(object sender, String sandbox, out Exception exception)
        {
            this.isTestContext = true;

            LoadFileOperation op = new LoadFileOperation(Dispatcher.CurrentDispatcher, input, fileStateProvider);
            // Overrides the copy file area that Run would otherwise take from SyncCache.
            op.CopyFileArea = sandbox;

            bool result = false;
            Exception error = null;
            try
            {
                result = op.Run(new NullProgressMonitor());
            }
            catch (Exception e)
            {
                error = e;
            }

            RunCompleted(op, result, false, error);
            exception = error;
        }
    }

    class LoadFileOperation : AbstractOperation
    {
        public FileItemWrapper fileItem { get; private set; }
        public String CopyFileArea { get; set; }
        private readonly IFileStateProvider fileStateProvider;
        private readonly Dispatcher dispatcher;
        public ParmsLocalChangeDilemmaHandler LocalChangeDH { get; set; }
        public LoadFileOperationResultDTO Result { get; set; }

        public LoadFileOperation(Dispatcher dispatcher, FileItemWrapper fileItem, IFileStateProvider fileStateProvider)
        {
            this.fileItem = fileItem;
            this.fileStateProvider = fileStateProvider;
            this.dispatcher = dispatcher;
            // Starts at cancel; only RunCompleted changes it to continue, after the user confirms.
            LocalChangeDH = new ParmsLocalChangeDilemmaHandler();
            LocalChangeDH.localChangeDirection = "cancel";
        }

        /// <summary>
        /// Returns false when the load result reports cancellation, and true otherwise. It throws
        /// CoreException when the provider gives no state, when no copy file area is available, or
        /// when LoadFile reports an Error status.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(
                monitor,
                ScmUIHistoryViewResources.LoadFileBinding_operation_description,
                8);
            try
            {
                FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;

                String repositoryAddress = fileItem.RepositoryURL;
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryAddress);
                if (repository == null)
                {
                    throw new UnknownRepositoryException(repositoryAddress, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                monitor.Worked(1);

                // Three of the eight units go to resolving the state.
                String state = fileStateProvider.GetFileState(repository, new SubProgressMonitor(monitor, 3));
                if (state == null)
                {
                    throw new CoreException(new Status(Severity.Error, ScmUIHistoryViewResources.LoadFileBinding_nostate), null);
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                // A copy file area set by TestHandler takes precedence over the one from
                // SyncCache.
                String fileArea = this.CopyFileArea ?? SyncCache.Instance.GetCopyFileArea();

                if (fileArea != null)
                {
                    LoadFileOperationResultDTO loadResult;
                    Status status = filesystemClient.LoadFile(fileArea, repository, fileItem.ComponentId, fileItem.FileItemId, state, LocalChangeDH, out loadResult, new SubProgressMonitor(monitor, 4));
                    // Stored before the status check, so the result stays on the operation even
                    // when an Error status is thrown below.
                    Result = loadResult;

                    if (status.Severity == Severity.Error)
                    {
                        throw new CoreException(status, null);
                    }

                    // Statuses that are neither OK nor Error are shown in an info dialog invoked
                    // through the dispatcher; with no dispatcher, no dialog is shown.
                    if (status.Severity != Severity.OK && dispatcher != null)
                    {
                        dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                        {
                            MessageDialog.Info(ScmUIHistoryViewResources.LoadFileBinding_title, status.Message);
                        }));
                    }

                    ProgressMonitorUtil.CheckCancel(monitor);
                    // A cancelled result gives false, the case RunCompleted checks together with
                    // the local change locations.
                    return !Result.Cancelled;
                }
                else
                {
                    throw new CoreException(new Status(Severity.Error, ScmUIHistoryViewResources.LoadFileBinding_nosolution), null);
                }
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
