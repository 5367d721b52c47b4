/*
 * Delivers workspaces, components, baselines and outgoing change sets described by a sandbox's
 * sync information. Executing the command calls DoDeliver rather than creating an operation. A
 * cancelable progress dialog converts the sync information into artifacts in the background. On
 * completion it either reports a missing flow target or passes the artifacts to RunDeliver.
 * RunDeliver builds a DeliverOperation, seeds its pending-changes answer from the preferences,
 * lets PreRun veto it and runs it with a progress viewer. Outstanding-conflict failures get a
 * dedicated message; other failures go to the base handler.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.scm.workitem.handlers {
  /// <summary>
  /// Base deliver handler meant to support deliver from an arbitrary view (Changeset/PC outline) with a base set of 
  /// outgoing data.
  /// </summary>
  public class GenericDeliverHandler : AbstractDeliverHandler{
    /// <summary>
    /// The sandbox passed to each artifact conversion. Options supplies the pending-changes
    /// preference read by RunDeliver.
    /// </summary>
    protected readonly String Sandbox;
    protected readonly DeliverScmPreferences Options;
    /// <summary>
    /// These lists hold copies of the constructor's sequences. A null sequence leaves its list
    /// empty, so subclasses can pass null for data they do not use.
    /// </summary>
    protected readonly List<WorkspaceSyncInformation> WorkspaceSyncInfos = new List<WorkspaceSyncInformation>();
    protected readonly List<ComponentSyncInformation> ComponentSyncInfos = new List<ComponentSyncInformation>();
    protected readonly List<BaselineSyncInformation> BaselineSyncInfos = new List<BaselineSyncInformation>();
    protected readonly List<OutgoingFileSyncInformation> OutgoingFileSyncInfos = new List<OutgoingFileSyncInformation>();

    public GenericDeliverHandler(DependencyObject parent, String sandbox,
        IEnumerable<WorkspaceSyncInformation> workspaceSyncInfos,
        IEnumerable<ComponentSyncInformation> componentSyncInfos,
        IEnumerable<BaselineSyncInformation> baselineSyncInfos,
        IEnumerable<OutgoingFileSyncInformation> outgoingFileSyncInfos,
        DeliverScmPreferences options) : 
      base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand)
    {
      Sandbox = sandbox;
      if(workspaceSyncInfos != null)
        WorkspaceSyncInfos.AddRange(workspaceSyncInfos);

      if (componentSyncInfos != null)
        ComponentSyncInfos.AddRange(componentSyncInfos);
      
      if (baselineSyncInfos != null)
        BaselineSyncInfos.AddRange(baselineSyncInfos);
      
      if (outgoingFileSyncInfos != null)
        OutgoingFileSyncInfos.AddRange(outgoingFileSyncInfos);

      Options = options;
    }

    protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
      // This implementation is not actually used; the user action flow is implemented below
      // in PerformExecute.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Every execution starts DoDeliver, which subclasses override to gather their own data.
    /// </summary>
    protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea) {
      DoDeliver();
    }

    protected virtual void DoDeliver() {

      ProgressMonitorDialog dialog = new ProgressMonitorDialog(ParentControl, ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE);

      OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog);
      runner.IsBlocking = true;
      runner.CanCancel = true;

      // Declared outside the runner so the background delegate can fill them and the completion
      // delegate, which runs afterwards, can read them. If a conversion throws, the completion
      // delegate sees the error and the lists are not used.
      List<WorkspaceArtifact> workspaceArtifactList = new List<WorkspaceArtifact>();
      List<ComponentArtifact> componentArtifactList = new List<ComponentArtifact>();
      List<BaselineArtifact> baselineArtifactList = new List<BaselineArtifact>();
      List<ChangeSetArtifact> changesetArtifactList = new List<ChangeSetArtifact>();

      runner.Run(
        // Run with progress
        delegate (object inparm, IProgressMonitor monitor)
        {
          try
          {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                ScmWorkItemLibraryResources.DELIVERING_CHANGES, 100);

            // Each kind of sync information is converted to its artifact type against the same
            // sandbox.
            workspaceArtifactList = FileSyncInfoUtil.CreateWorkspaceArtifacts(Sandbox, WorkspaceSyncInfos);
            componentArtifactList = FileSyncInfoUtil.CreateComponentArtifacts(Sandbox, ComponentSyncInfos);
            baselineArtifactList = FileSyncInfoUtil.CreateBaselineArtifacts(Sandbox, BaselineSyncInfos);
            changesetArtifactList = FileSyncInfoUtil.CreateChangeSetArtifacts(Sandbox, OutgoingFileSyncInfos);

            // The input object is returned unchanged; the useful results are the captured lists.
            return inparm;
            } finally {
            // Done runs even if a conversion throws.
            monitor.Done();
          }
        },
        new object(),

        // Ran completed
        delegate (object inparm, object outparm, bool isCancelled, Exception error)
        {
          // Check for cancellation or errors
          if (isCancelled) {
            return;
          }

          if (error != null) {
            // Conversion errors are reported with the deliver error message, and nothing is
            // delivered.
            com.ibm.team.foundation.ui.ExceptionHandler.Handle(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE,
                    ScmWorkItemLibraryResources.DELIVER_CHANGES_ERROR, error);
            return;
          }

          // The flow target check uses the workspace sync information, not the artifacts.
          if(!HasFlowTargetsForAllWorkspaces())
            HandleNoFlowTarget();
          // Run the deliver operation
          else { 
            RunDeliver(workspaceArtifactList, componentArtifactList, baselineArtifactList, changesetArtifactList);
          }
        });
    }

    protected void RunDeliver(List<WorkspaceArtifact> workspaceArtifactList, List<ComponentArtifact> componentArtifactList,
        List<BaselineArtifact> baselineArtifactList, List<ChangeSetArtifact> changeSetArtifactList)
    {
      DeliverOperation deliverOperation = new DeliverOperation(workspaceArtifactList,
          componentArtifactList, baselineArtifactList, changeSetArtifactList);

      // Set up the value to use for "Do you want to continue with conflicted files in the workspace", 
      // for use when that question is asked.
      // This will be overridden by any value the user sets the option to in the delivery wizard.
      string defaultValueForPendingChangesUserQuestion = null;
      // Maps the preference to the answer for the pending-changes question. NEVER_CONTINUE gives
      // "no", ALWAYS_CONTINUE gives "continue", and any other value leaves the answer null.
      switch (Options.DeliverPendingChangesOption) {
        case DeliverScmPreferences.PendingChangesOption.NEVER_CONTINUE:
          defaultValueForPendingChangesUserQuestion = "no";
          break;
        case DeliverScmPreferences.PendingChangesOption.ALWAYS_CONTINUE:
          defaultValueForPendingChangesUserQuestion = "continue";
          break;
      }
      // The answer is written only when the operation exposes a dilemma with an instruction and
      // the preference produced a value. Otherwise the instruction is not touched.
      if (deliverOperation.PendingChangesDilemma != null && deliverOperation.PendingChangesDilemma.Instruction != null
          && defaultValueForPendingChangesUserQuestion != null)
        deliverOperation.PendingChangesDilemma.Instruction.pendingChangesInstruction = defaultValueForPendingChangesUserQuestion;

      // Check for decorators that want to prevent this operation
      bool canceled = !PreRun(deliverOperation);
      // PreRun returning false stops the delivery before the operation runs.
      if (canceled) {
        return;
      }

      // Run the deliver operation
      RunOperationWithProgressViewer(deliverOperation);
    }

    /// <summary>
    /// Only TeamRepositoryExceptions whose remote type is the outstanding-conflicts exception get
    /// the dedicated message. Every other error, including other remote types, goes to the base
    /// handler.
    /// </summary>
    protected override void HandleDeliverCancellationOrErrors(AbstractOperation operation,
        bool result, bool cancelled, Exception error) {

      // Handle conflict errors (from an old server)
      if ((error is TeamRepositoryException)) {
        TeamRepositoryException teamError = error as TeamRepositoryException;
        if ("com.ibm.team.scm.common.OutstandingConflictsException".Equals(teamError.RemoteExceptionType)) {
          // PostRun is called with true before the message is shown. This path returns early, so
          // the base handler is not reached.
          PostRun(operation, true);

          // Build message to user
          String action;
          // In basic mode the user gets the basic-mode action text. Otherwise the pending changes
          // view action is used, with navigation help appended when the environment asks for it.
          if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.BASIC)) {
            action = FilesystemClientCommonMessages.CONFLICT_STATE_USE_UserAction_BASIC_MODE;
          } else {
            action = FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserAction;
            if (FilesystemClientEnvironment.NeedHelpToNavigateToPendingChanges) {
              action = FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserAction + " " + FilesystemClientCommonMessages.NAVIGATE_PC_VIEW_INSTRUCTION;
            }
          }
          MessageDetails messageDetails = new MessageDetails(
              FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW,
              FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_MessageId,
              action,
              FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserExplanation,
              teamError);

          MessageDialog.Error(null, FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_Title, messageDetails);
          return;
        }
      }

      // Other errors
      base.HandleDeliverCancellationOrErrors(operation, result, cancelled, error);
    }

    /// <summary>
    /// Only a DeliverOperation can name the failing component; for any other operation type an
    /// empty string is returned.
    /// </summary>
    protected override String GetFailingComponentName(AbstractDeliverOperation abstractOperation, String componentId) {
      DeliverOperation operation = null;
      if (abstractOperation is DeliverOperation) {
        operation = abstractOperation as DeliverOperation;
      }
      if (operation == null) {
        return String.Empty;
      }
      return operation.GetFailingComponentName(componentId);
    }

    /// <summary>
    /// Used when a workspace or change set has no usable flow target. The navigation hint is
    /// appended on the same condition as in the conflict message.
    /// </summary>
    protected void HandleNoFlowTarget() {
      String userMsg = ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_USERACTION;
      if (FilesystemClientEnvironment.NeedHelpToNavigateToPendingChanges) {
         userMsg = ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_USERACTION + " " + FilesystemClientCommonMessages.NAVIGATE_PC_VIEW_INSTRUCTION;
      }
      MessageDetails messageDetails = new MessageDetails(
          ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_USERMSG,
          ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_MessageId,
          userMsg,
          ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_USEREXPLANATION,
          null);

      MessageDialog.Error(null, ScmUILibraryCommonMessages.DELIVER_TITLE, messageDetails);
    }

    /// <summary>
    /// This verifies that all of the provided workspaces have a flow-target set
    /// </summary>
    /// <returns>True if there is a flow target for every workspace.  False otherwise.</returns>
    private bool HasFlowTargetsForAllWorkspaces()
    {
      // A workspace fails the check when it has no outgoing target or targets itself, for example
      // W1 with target W1. An empty list passes.
      foreach (WorkspaceSyncInformation syncInfo in WorkspaceSyncInfos)
      {
        if (string.IsNullOrEmpty(syncInfo.targetOutgoingWorkspaceId) || syncInfo.workspaceItemId.Equals(syncInfo.targetOutgoingWorkspaceId))
        {
          return false;
        }
      }
      return true;
    }
  }
}
