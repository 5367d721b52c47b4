/*
 * Runs an accept of incoming change sets and baselines into a sandbox as a command handler. The
 * constructor copies the incoming sync infos. DoAccept first turns those infos into change set and
 * baseline artifacts under a blocking, cancelable progress dialog. Its completion callback then
 * builds one WorkspaceUpdateByAcceptOperation, sets the operation's pending-changes instruction
 * from the preferences and runs it if PreRun agrees. PostRun queues the optional follow-up action
 * on the given dispatcher when the operation neither failed nor was cancelled.
 */
using System;
using System.Collections.Generic;

using System.Threading;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;

using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.scm.ui.util;

using com.ibm.team.workitem.common;
using IncomingBaselineInformation = com.ibm.team.filesystem.client.BaselineSyncInformation;

namespace com.ibm.team.scm.workitem.handlers {
    public  sealed class AcceptChangeSetsHandler : WorkspaceUpdateByAcceptHandler {
        
        /// <summary>
        /// Dispatcher on which PostRun queues the follow-up action; in the utility flows this is
        /// the progress dialog's dispatcher.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher _dispatcher;
        /// <summary>
        /// Optional action run after a successful accept, skipped when null; the
        /// accept-then-deliver flow passes the deliver-all call here.
        /// </summary>
        private readonly System.Action _postRunMethod;
        /// <summary>
        /// Read in DoAccept to choose the pending-changes instruction.
        /// </summary>
        private readonly AcceptScmPreferences _acceptScmPrefs;
        
        /// <summary>
        /// Null collections are allowed and leave the matching list empty; non-null ones are copied
        /// into the handler's own lists when the handler is constructed.
        /// </summary>
        public AcceptChangeSetsHandler(System.Windows.Threading.Dispatcher d, string sandbox, System.Collections.Generic.IEnumerable<IncomingFileSyncInformation> incomingChangeSetSyncInfos, System.Collections.Generic.IEnumerable<IncomingBaselineInformation> incomingBaslineInfos, System.Action postRunMethod, AcceptScmPreferences acceptScmPrefs) : 
                base(null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand) {
            this._sandox = sandbox;
            this._dispatcher = d;
            this._postRunMethod = postRunMethod;
            this._acceptScmPrefs = acceptScmPrefs;
            if ((incomingChangeSetSyncInfos != null)) {
                this._incomingChangeSetSyncInfos.AddRange(incomingChangeSetSyncInfos);
            }
            if ((incomingBaslineInfos != null)) {
                this._incomingBaslineInfos.AddRange(incomingBaslineInfos);
            }
        }

        private readonly System.Collections.Generic.List<IncomingFileSyncInformation> _incomingChangeSetSyncInfos = new System.Collections.Generic.List<IncomingFileSyncInformation>();

        private readonly System.Collections.Generic.List<IncomingBaselineInformation> _incomingBaslineInfos = new System.Collections.Generic.List<IncomingBaselineInformation>();

        private readonly string _sandox = string.Empty;

        /// <summary>
        /// The operations are made and run in PerformExecute, so this single-operation hook is unused.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea) {
            return null;
        }

        protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea) {
            this.DoAccept();
        }

        private void DoAccept() {
            // The first delegate builds the artifacts under the progress monitor, and the second
            // receives the input, the cancel flag and any exception. Both delegates capture the
            // two artifact lists, so the completion delegate reads what the work delegate
            // assigned.
            ProgressMonitorDialog d = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.ACCEPT_CHANGES);
            OperationRunner<object, object> o = new OperationRunner<object, object>(d);
            o.IsBlocking = (true);
            o.CanCancel = (true);
            List<ChangeSetArtifact> changeSetArtifacts = new List<ChangeSetArtifact>();
            List<BaselineArtifact> baselineArtifacts = new List<BaselineArtifact>();

            o.Run(((inparm, monitor)
                        => {
                            try {
                                changeSetArtifacts = FileSyncInfoUtil.CreateChangeSetArtifacts(_sandox, this._incomingChangeSetSyncInfos);
                                baselineArtifacts = FileSyncInfoUtil.CreateBaselineArtifacts(_sandox, this._incomingBaslineInfos);

                            } finally {
                                // Done runs even when artifact creation throws, so the monitor is
                                // closed before the completion delegate sees the error.
                                monitor.Done();
                            }
                            return inparm;
                        }),
                 new object(),
                 ((inparm, outparm, isCancelled, e) => {
                     // A cancel or an error stops here, before any operation is created.
                     if (isCancelled) {
                         return;
                     }
                     if (e != null) {
                         ExceptionHandler.Handle(ScmWorkItemLibraryResources.ACCEPT_CHANGES, ScmWorkItemLibraryResources.ERROR_ACCEPTING_CHANGES, e);
                         return;
                     }

                     // Only baselines and change sets are accepted; the workspace and component
                     // lists are empty.
                     WorkspaceUpdateByAcceptOperation acceptOperation = new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), baselineArtifacts, changeSetArtifacts);

                     string pendingChangesInstruction = null;

                     // CONTINUE_AFTER_STASH maps to "continue" and FAIL_FOR_UNSAVED_CHANGES maps
                     // to "no"; any other option leaves the value null, so the operation's own
                     // instruction is not overwritten.
                     if ((this._acceptScmPrefs.Option).Equals(AcceptScmPreferences.PendingChangesOption.CONTINUE_AFTER_STASH)) {
                         pendingChangesInstruction = "continue";
                     } else if ((this._acceptScmPrefs.Option).Equals(AcceptScmPreferences.PendingChangesOption.FAIL_FOR_UNSAVED_CHANGES)) {
                         pendingChangesInstruction = "no";
                     }

                     // The instruction is written only when the operation exposes a dilemma with
                     // an instruction object and an option was mapped.
                     if (acceptOperation.PendingChangesDilemma != null && acceptOperation.PendingChangesDilemma.Instruction != null &&
                         pendingChangesInstruction != null) {
                         acceptOperation.PendingChangesDilemma.Instruction.pendingChangesInstruction = pendingChangesInstruction;
                     }

                     // The operation runs only if PreRun returns true.
                     if ((this.PreRun(acceptOperation))) {
                         this.RunOperationWithProgressViewer(acceptOperation);
                     }
                     return;
                 }));
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled) {
            // The base result is returned unchanged; the follow-up only adds work.
            bool b = base.PostRun(operation, exceptionOrCancelled);
            if (!exceptionOrCancelled && this._postRunMethod != null) {
                // BeginInvoke queues the action on the dispatcher's thread and returns without
                // waiting, so PostRun does not block on it. After a failure or cancel, or with a
                // null action, nothing is queued.
                this._dispatcher.BeginInvoke(new System.Threading.ThreadStart(() => {
                    this._postRunMethod.DynamicInvoke();
                }));
            }
            return b;
        }
    }
}
