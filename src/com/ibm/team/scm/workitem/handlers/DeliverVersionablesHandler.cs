/*
 * Delivers a set of versionables from a sandbox without any prepared sync data. DoDeliver asks
 * DeliverFilesUtility, on a blocking background runner, which outgoing change sets those
 * versionables need. It then lets the user confirm or narrow that list and checks that every
 * chosen change set flows to a workspace other than its own. Finally it hands change set artifacts
 * to the inherited RunDeliver.
 */
using System;
using System.Windows;
using System.Collections.Generic;

using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.process.common;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.client;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.scm.workitem.handlers {
  /// <summary>
  /// Perform delivery using path or uuid values
  /// </summary>
  public sealed class DeliverVersionablesHandler : GenericDeliverHandler {
    /// <summary>
    /// Copy of the caller's versionables; a null sequence leaves it empty.
    /// </summary>
    private readonly List<String> _versionables = new List<String>();

    /// <summary>
    /// Passing null for all four sync sequences leaves the base lists empty, so only the change
    /// sets found in DoDeliver are delivered.
    /// </summary>
    public DeliverVersionablesHandler(DependencyObject parent, String sandbox, IEnumerable<String> versionables, DeliverScmPreferences options) : 
        base(parent, sandbox, null, null, null, null, options) {
      _versionables = new List<String>();
      if (versionables == null) {
        return;
      }
      foreach (String versionable in versionables) {
        _versionables.Add(versionable);
      }
    }

    protected override void DoDeliver() {
      ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmUILibraryCommonMessages.DELIVER_TITLE);
      // Blocking and cancelable. The first delegate runs with progress and returns the
      // DeliverData; the second receives that data, a cancel flag and any exception.
      OperationRunner<object, DeliverData> runner = new OperationRunner<object, DeliverData>(dialog);
      runner.IsBlocking = true;
      runner.CanCancel = true;

      runner.Run(
        // Run with progress
        delegate (object nullObj, IProgressMonitor monitor) {
          DeliverData deliverData = null;

          try {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                ScmUILibraryCommonMessages.DELIVER_FILES, 100);

            // The pre-deliver call gets 80 of the 100 work units through a sub-monitor, and the
            // remaining 20 are marked afterwards. Done runs in finally even if the call throws.
            deliverData = DeliverFilesUtility.PreDeliverChanges(Sandbox, _versionables.ToArray(), Options, new SubProgressMonitor(monitor, 80));
            monitor.Worked(20);

            } finally {
            monitor.Done();
          }
          return deliverData;
        },
        null,

        // Ran completed
        delegate (object nullObj1, DeliverData deliverData, bool isCancelled, Exception error) {
          // Check for cancellation or errors
          if (isCancelled) {
            return;
          }

          // A null result without an error is also reported as a failure to get change set
          // information.
          if (error != null || deliverData == null) {
            ExceptionHandler.Handle(ScmUILibraryCommonMessages.DELIVER_TITLE, ScmUILibraryCommonMessages.ERROR_GETTING_CHANGESETINFO, error);
            return;
          }

          // Handle more than input files.
          if ((ClientEnvironment.ClientContext == ClientContext.MINGLE_PLUGIN) && 
                (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.BASIC)))
          {

            // Handle extra files from input
            if (deliverData.AffectsMoreThanInput && Options.WarnForExtraFiles) {
              // In the Mingle plugin in basic mode no change set picker is shown. Instead, if more
              // than the input is affected and the preference asks for a warning, the user must
              // confirm; No is the default and ends the delivery.
              MessageBoxResult sr = MessageDialog.YesNo(ScmUILibraryCommonMessages.DELIVER_TITLE, 
                  ScmUILibraryCommonMessages.Deliver_More_Than_Selected_Warning, MessageBoxResult.No);
              if (sr == MessageBoxResult.No) {
                // Stop operation
                return;
              }
            }

          } else {
            // More child changesets than desired, change list and allow user to choose
            DeliverChangeSetDialog dialog1 = new DeliverChangeSetDialog(deliverData);
            // In every other context the user picks which change sets to deliver. The picked list
            // is used only for an explicit true result; any other dialog result ends the delivery.
            bool? result = WPFUtil.ShowModalDialogOverridableByChildren(dialog1);
            OutgoingFileSyncInformation[] updatedInfo = (result.GetValueOrDefault() && result.HasValue) ? dialog1.PickedChangeSets : null;
            if(updatedInfo == null)
              return;
            // The picked change sets replace the computed list, so the flow target check and the
            // artifacts below use only them.
            deliverData.outgoingChangeSetInformation = updatedInfo;
          }

          // Checked after picking, so only the change sets actually being delivered need a flow
          // target.
          if(!HasFlowTargetsForAllChangesets(deliverData.outgoingChangeSetInformation)) {
            HandleNoFlowTarget();
            return;
          }

          // Workspace, component and baseline lists are passed empty, so only change sets are
          // delivered.
          List<ChangeSetArtifact> changesetArtifactList = FileSyncInfoUtil.CreateChangeSetArtifacts(Sandbox, deliverData.outgoingChangeSetInformation);

          // Run the deliver operation
          RunDeliver(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), new List<BaselineArtifact>(), changesetArtifactList);
        });
      }

    //Note: This does not know whether the deliver options allow for ignoring files which are selected, whose only pending changesets will not be delivered to flow
    private bool HasFlowTargetsForAllChangesets(OutgoingFileSyncInformation[] outgoingFileSyncInfos)
    {
      // Fails if any change set has no target workspace or targets its own source workspace. For
      // example, source W1 with target W1 fails, while W1 to W2 passes. An empty array passes.
      foreach (OutgoingFileSyncInformation changesetSyncInfo in outgoingFileSyncInfos)
      {
        if (string.IsNullOrEmpty(changesetSyncInfo.targetWorkspaceId) || (!(string.IsNullOrEmpty(changesetSyncInfo.sourceWorkspaceId)) && changesetSyncInfo.sourceWorkspaceId.Equals(changesetSyncInfo.targetWorkspaceId)))
        {
          return false;
        }
      }
      return true;
    }
  }
}
