/*
 * Accepts incoming changes into a workspace for one sandbox. The constructor copies in the
 * workspace, component, baseline and change-set sync information. Executing the command builds a
 * single accept operation from them in a blocking, cancellable background step, which also applies
 * the caller's pending-changes preference. The completion step then either reports an error or, if
 * PreRun allows, hands the operation to the base class to run with a progress viewer. After a
 * successful run, PostRun queues the caller's follow-up action on the parent control's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.workitem.resources;


namespace com.ibm.team.scm.workitem.handlers
{
    public sealed class GenericAcceptHandler : WorkspaceUpdateByAcceptHandler
    {
        /// <summary>
        /// Sandbox path used to turn each sync info into an artifact.
        /// </summary>
        private readonly string _sandbox;
        /// <summary>
        /// Optional follow-up action. When it is null, nothing extra happens after the run.
        /// </summary>
        private readonly Action _postRunMethod;
        private readonly List<IncomingFileSyncInformation> _incomingChangeSetSyncInfos = new List<IncomingFileSyncInformation>();
        private readonly List<BaselineSyncInformation> _incomingBaslineInfos = new List<BaselineSyncInformation>();
        private readonly List<WorkspaceSyncInformation> _workspaceSyncInfos = new List<WorkspaceSyncInformation>();
        private readonly List<ComponentSyncInformation> _componentSyncInfos = new List<ComponentSyncInformation>();
        private readonly AcceptScmPreferences _acceptScmPrefs;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GenericAcceptHandler(DependencyObject parent, string sandbox, IEnumerable<WorkspaceSyncInformation> workspaceSyncInfos,
            IEnumerable<ComponentSyncInformation> componentSyncInfos, IEnumerable<BaselineSyncInformation> incomingBaslineInfos,
            IEnumerable<IncomingFileSyncInformation> incomingChangeSetSyncInfos, Action postRunMethod, AcceptScmPreferences acceptScmPrefs)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand)
        {
           // Each non-null sequence is copied into its list, so a null argument just means there
           // is none of that kind.
           _postRunMethod = postRunMethod;
            _sandbox = sandbox;
            _acceptScmPrefs = acceptScmPrefs;
            if (incomingChangeSetSyncInfos != null)
            {
                _incomingChangeSetSyncInfos.AddRange(incomingChangeSetSyncInfos);
            }
            if (incomingBaslineInfos != null)
            {
                _incomingBaslineInfos.AddRange(incomingBaslineInfos);
            }
            if (workspaceSyncInfos != null)
            {
                _workspaceSyncInfos.AddRange(workspaceSyncInfos);
            }
            if (componentSyncInfos != null)
            {
                _componentSyncInfos.AddRange(componentSyncInfos);
            }     
        }

        /// <summary>
        /// The operations are made and run in PerformExecute, so this single-operation hook is unused.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return null;
        }

        /// <summary>
        /// Execution skips CreateOperation and builds the operation in DoAccept instead.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            DoAccept();
        }

        private void DoAccept()
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(ParentControl, ScmWorkItemLibraryResources.ACCEPT_CHANGES);
            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(dialog) { IsBlocking = true, CanCancel = true };

            // The background step assigns this and the completion step reads it. It stays null if
            // artifact creation throws before the assignment, which the completion step checks.
            WorkspaceUpdateByAcceptOperation operation = null;
            runner.Run(
                (inparm, monitor) =>
                {
                    try
                    {
                        List<WorkspaceArtifact> wsArts = FileSyncInfoUtil.CreateWorkspaceArtifacts(_sandbox, _workspaceSyncInfos);
                        List<ComponentArtifact> cmpArts = FileSyncInfoUtil.CreateComponentArtifacts(_sandbox, _componentSyncInfos);
                        List<ChangeSetArtifact> csArts = FileSyncInfoUtil.CreateChangeSetArtifacts(_sandbox, _incomingChangeSetSyncInfos);
                        List<BaselineArtifact> blArts = FileSyncInfoUtil.CreateBaselineArtifacts(_sandbox, _incomingBaslineInfos);
                        operation = new WorkspaceUpdateByAcceptOperation(wsArts, cmpArts, blArts, csArts);

                        String pendingChangesInstruction = null;
                        // Continue maps to "continue" and NoThanks maps to "no". Any other option
                        // leaves the instruction null, so the operation's own instruction is left
                        // unchanged.
                        if ((_acceptScmPrefs.Option).Equals(AcceptScmPreferences.PendingChangesOption.Continue))
                        {
                            pendingChangesInstruction = "continue";
                        }
                        else if ((_acceptScmPrefs.Option).Equals(AcceptScmPreferences.PendingChangesOption.NoThanks))
                        {
                            pendingChangesInstruction = "no";
                        }                            

                        // The instruction is written only when the operation exposes both a
                        // dilemma and an instruction object and an option mapping was found.
                        if (operation.PendingChangesDilemma != null && operation.PendingChangesDilemma.Instruction != null && pendingChangesInstruction != null)
                        {
                            operation.PendingChangesDilemma.Instruction.pendingChangesInstruction = pendingChangesInstruction;
                        }
                    }
                    finally
                    {
                        // Done sits in finally so the progress dialog completes even when building
                        // throws.
                        monitor.Done();
                    }
                    return inparm;
                },
                new Object(),
                (inparm, outparm, isCancelled, e) =>
                {
                    // Cancellation and errors both stop before anything runs. Errors are reported
                    // through the exception handler under the accept title.
                    if (isCancelled)
                    {
                        return;
                    }
                    if (e != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.ACCEPT_CHANGES, ScmWorkItemLibraryResources.ERROR_ACCEPTING_CHANGES, e);
                        return;
                    }
                    // PreRun can stop the run here, and then the built operation is discarded.
                    if (operation != null && (PreRun(operation)))
                    {
                        base.RunOperationWithProgressViewer(operation);
                    }                    
                });
        }

        /// <summary>
        /// Returns the base result unchanged. The follow-up runs only when the operation finished
        /// without exception or cancellation and a parent control exists. BeginInvoke queues it on
        /// the parent's dispatcher, so PostRun returns before the follow-up executes.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            bool result = base.PostRun(operation, exceptionOrCancelled);

            if (!exceptionOrCancelled && _postRunMethod != null && ParentControl != null)
            {
                ParentControl.Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    _postRunMethod.DynamicInvoke();
                }));
            }

            return result;
        }
    }
}
