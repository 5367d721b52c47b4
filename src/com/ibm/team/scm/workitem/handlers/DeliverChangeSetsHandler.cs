/*
 * Delivers a fixed set of outgoing change sets from a sandbox. The constructor copies the outgoing
 * sync infos. DoDeliver converts them into change set artifacts under a cancelable progress
 * dialog. It then passes those artifacts to the base class's RunDeliver unless the conversion was
 * cancelled or failed.
 */
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;

using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.resources;

using com.ibm.team.workitem.common;

namespace com.ibm.team.scm.workitem.handlers {
    using System.Collections;
    sealed class DeliverChangesetsHandler : GenericDeliverHandler {
        
        /// <summary>
        /// Outgoing sync infos copied in the constructor, which DoDeliver turns into change set
        /// artifacts.
        /// </summary>
        private readonly List<OutgoingFileSyncInformation> _outgoingFileSyncInformation = new List<OutgoingFileSyncInformation>();

        /// <summary>
        /// Only the sandbox and the deliver options reach the base class. A null list returns early
        /// and leaves this list empty, so DoDeliver then works with no change sets.
        /// </summary>
        public DeliverChangesetsHandler(string sandbox,
                IEnumerable<OutgoingFileSyncInformation> outgoingSyncInfoList, 
                DeliverScmPreferences deliverOptions) : base(null, sandbox, null, null, null, null, deliverOptions) {
            if (outgoingSyncInfoList == null) {
                return;
            }

            foreach (OutgoingFileSyncInformation change in outgoingSyncInfoList) {
                this._outgoingFileSyncInformation.Add(change);
            }
        }

        protected override void DoDeliver() {
            ProgressMonitorDialog d = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE);
            OperationRunner<object, object> o = new OperationRunner<object, object>(d);
            o.IsBlocking = (true);
            o.CanCancel = (true);
            List<ChangeSetArtifact> changeSetArtifactList = new List<ChangeSetArtifact>();
            o.Run(((nullObj, monitor)
                              => {
                                  try {
                                    // BeginWork starts 100 units of work under the
                                    // delivering-changes message; the artifacts are created
                                    // against the base class's Sandbox.
                                    monitor = ProgressMonitorUtil.BeginWork(monitor,
                                          ScmWorkItemLibraryResources.DELIVERING_CHANGES, 100);
                                    
                                    changeSetArtifactList = com.ibm.team.filesystem.ui.util.FileSyncInfoUtil.CreateChangeSetArtifacts(Sandbox, this._outgoingFileSyncInformation.ToArray());
                                      
                                      return null;
                                  } finally {
                                      // Runs even if artifact creation throws, closing the monitor
                                      // before the completion delegate sees the error.
                                      monitor.Done();
                                  }
                              }),
               null,
               ((inparm, outparm, isCancelled, error) => {
                   // A cancel or an error ends the command without delivering anything.
                   if (isCancelled) {
                       return;
                   }
                   if (error != null) {
                       ExceptionHandler.Handle(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE,
                          ScmWorkItemLibraryResources.DELIVER_CHANGES_ERROR, error);
                       return;
                   }

                   // Only the change sets are delivered, with no workspace, component or baseline.
                   this.RunDeliver(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), new List<BaselineArtifact>(), changeSetArtifactList);

                   return;
               }));
            
        }
    }
}
