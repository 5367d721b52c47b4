/*
 * Offers a pending-changes command that delivers the handler's change sets and resolves the work
 * items linked to them in one operation. EvaluateCanExecute enables it only when those change sets
 * share one workspace and one flow target. CreateOperation then runs the conflict check and
 * confirms a logged-in repository. It gathers the change set and work item ids and lets a wizard
 * add work items and options before it builds a DeliverAndResolveWorkItemOperation. If that
 * operation fails because some work items could not be reached, HandleOperationFailure asks the
 * user once how to proceed and runs the same operation again with the answer.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.workitems.rest;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.scm.workitem.handlers {
  /// <summary>
  /// The change set wrappers given at construction decide which change sets are delivered. The
  /// control's live selection is used only for the conflict check and for enablement.
  /// </summary>
  public class DeliverAndResolveWorkItemHandler : GenericPCDeliverHandler{
    private readonly AbstractPendingChangesControl control;
    private readonly List<ChangeSetWrapper> changeSetWrappers;

    public DeliverAndResolveWorkItemHandler(AbstractPendingChangesControl control, List<ChangeSetWrapper> changeSetWrappers) : 
                    base(control, ScmWorkItemCommands.DeliverAndResolveWorkItem) { this.control = control; this.changeSetWrappers = changeSetWrappers; }

    /// <summary>
    /// Action title
    /// </summary>
    public override string ActionTitle {
      get { return FilesystemUIResourceUtil.DeliverAndResolveWorkItemTitleStr; }
    }

    /// <summary>
    /// Error message
    /// </summary>
    protected override string ErrorMessage {
      get { return FilesystemUIResourceUtil.DeliverAndResolveWorkItemFailed ; }
    }

    /// <summary>
    /// Create deliver operation
    /// </summary>
    /// <returns>AbstractOperation</returns>
    protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
      // NOTE: selectedItems contains both changeset and non-changeset (folder, file) items
      List<PCTreeItem> selectedItems = control.GetSelectedItems();

      // Find any conflicts
      if (!RunPreDeliverCheck(sender, ea, selectedItems)) {
        // Returning null creates no operation, so nothing is delivered.
        return null;
      }

      //the repoURL is equivalent for all wrappers
      String repoURL = changeSetWrappers[0].RepositoryURL;
      // Index 0 is safe because EvaluateCanExecute refuses an empty wrapper list. Enablement also
      // requires every wrapper to share a workspace, so the first wrapper's workspace id stands
      // for all of them.
      String wsId = changeSetWrappers[0].WorkspaceId;
      ComponentSyncDTO describingDTO = changeSetWrappers[0].ComponentWrapper.DescribingDTO as ComponentSyncDTO;
      // If the first wrapper's component data is not a ComponentSyncDTO, both the flow target
      // workspace id and its repository URL stay null and are passed on as null.
      String flowTargetId = describingDTO == null ? null : describingDTO.TargetOutgoingWorkspaceItemId;
      String flowTargetRepositoryURL = describingDTO == null ? null : describingDTO.TargetOutgoingRepositoryUrl;

      String[] changeSetIds = new String[changeSetWrappers.Count];
      // A set, so a work item linked to several change sets is resolved once. Entries with null or
      // empty ids are skipped below.
      HashSet<String> workItemIds = new HashSet<String>();
      Boolean areAllChangeSetsEmpty = false;
      int listIndex = 0;
      foreach (ChangeSetWrapper changeSetWrapper in changeSetWrappers) {
        // Change set ids keep the order of the wrapper list.
        changeSetIds[listIndex++] = changeSetWrapper.ChangeSetId;
        if ((changeSetWrapper.WorkItems != null) && (changeSetWrapper.WorkItems.Count != 0)) {
          foreach (WorkItemDataInChangeset workItem in changeSetWrapper.WorkItems) {
            if (!String.IsNullOrEmpty(workItem.WorkItemItemId)) {
              workItemIds.Add(workItem.WorkItemItemId);
            }
          }
        }
        if (workItemIds.Count == 0) {
          areAllChangeSetsEmpty = true;
        }
      }

      IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(control, string.Empty);
      // The repository is validated before the wizard is shown. A null result, or any state other
      // than LoggedIn, ends the command here with no operation.
      ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(control, repoURL, viewer);
      if (repo == null || (repo.State != TeamRepositoryState.LoggedIn)) {
        return null;
      }
      //Show wizard
      DeliverResolveOrSubmitReviewWizardController wizardController = new DeliverResolveOrSubmitReviewWizardController(true, control, this.ActionTitle, repoURL, flowTargetId, changeSetIds, areAllChangeSetsEmpty);
      wizardController.Show();
      // The wizard's data is read right after Show. Data of another type, or a wizard that did not
      // finish, ends the command without an operation.
      DeliverResolveOrSubmitReviewWizardData wizardData = wizardController.WizardData as DeliverResolveOrSubmitReviewWizardData;
      if (wizardData != null && wizardData.IsFinished) {
        if (wizardData.WorkItems != null)
        {
          if (wizardData.WorkItems.Count > 0)
          {
            foreach (WorkItemSummary workItem in wizardData.WorkItems)
            {
              // Work items picked in the wizard are merged with those already linked to the change
              // sets, and duplicates collapse in the set. For example, linked {A, B} plus picked
              // {B, C} give {A, B, C}.
              workItemIds.Add(workItem.ItemId);
            }
          }
        }
        if (workItemIds.Count == 0)
        {
          // With no linked and no picked work items there is nothing to resolve, so no operation
          // is created.
          return null;
        }

        // The operation receives the source repository and workspace and the flow target ones. It
        // also gets the wizard's comment, the resolve-or-suspend choice and the review settings:
        // reviewers, approval subject and optional due date.
        return new DeliverAndResolveWorkItemOperation(repoURL, flowTargetRepositoryURL, wsId, flowTargetId, changeSetIds, workItemIds, wizardData.WorkItemComment, wizardData.ShouldResolveDeliveredOrSuspendReviewed,
            wizardData.ReviewerItemIds, wizardData.ApprovalSubject, wizardData.IsDueDateSet, wizardData.DueDate);
      }
      else {
        return null;
      }
    }

    /// <summary>
    /// Gives one retry for a deliver whose result reports unreachable work items. Any other
    /// failure, or a failure after the user has already answered, goes to the base handling.
    /// </summary>
    protected override Boolean HandleOperationFailure(AbstractOperation operation) {
      DeliverAndResolveWorkItemOperation deliverOperation = operation as DeliverAndResolveWorkItemOperation;
      // The result is null when the operation is of another type or its result is not a
      // DeliverAndResolveResultDTO. In that case the base handling is used.
      DeliverAndResolveResultDTO result = deliverOperation == null ? null : deliverOperation.Result as DeliverAndResolveResultDTO;

      //Retry attempt
      if (deliverOperation != null && !deliverOperation.flagDeliverMissingWorkItems && result != null && result.WorkItemResult != null && (result.WorkItemResult.NumberOfUnreachableWorkItems != 0))
      {
        //this is a retry attempt
        this.VerifyDeliverAndResolve(deliverOperation, (int)(result.WorkItemResult.NumberOfUnreachableWorkItems), (int)(result.WorkItemResult.TotalWorkItems));

        //user has chosen to cancel deliver
        if (deliverOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction.Equals("cancel"))
        {
          // Cancel means no retry: false is returned and the operation is not run again.
          return false;
        }
        // The same operation object is run again, now carrying the user's instruction and with
        // flagDeliverMissingWorkItems set, so a further failure skips the prompt.
        RunOperationWithProgressViewer(deliverOperation);
        return true;
      }

      return base.HandleOperationFailure(operation);
    }

    /// <summary>
    /// Asks the user how to handle unreachable work items and passes the answer to the deliver operation
    /// </summary>
    /// <param name="deliverOperation">operation to deliver and resolve</param>
    /// <param name="unreachable">number of unreachable work items</param>
    /// <param name="total">total number of work items</param>
    private void VerifyDeliverAndResolve(DeliverAndResolveWorkItemOperation deliverOperation, int unreachable, int total)
    {
      // The resource string is filled with the unreachable and total counts, for example 2 and 5
      // when two of five work items could not be reached.
      String message = String.Format(FilesystemUIResourceUtil.MissingWorkItemForDeliver, unreachable, total);
      MessageBoxResult sr = MessageDialog.YesNoCancel(this.ActionTitle, message, MessageBoxResult.Yes);

      // Yes maps to "continue", No to "fail" and Cancel to "cancel". Yes is the default button.
      if (sr == MessageBoxResult.Yes)
      {
        deliverOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "continue";
      }
      else if (sr == MessageBoxResult.No)
      {
        deliverOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "fail";
      }
      else if (sr == MessageBoxResult.Cancel)
      {
        deliverOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "cancel";
      }
      // The flag is set whatever the answer, so HandleOperationFailure prompts at most once per
      // operation.
      deliverOperation.flagDeliverMissingWorkItems = true;
    }

    #region protected functions

    /// <summary>
    /// Controls whether handler is enabled based on selection. Flow target only available if the change sets 
    /// are from the same workspace
    /// </summary>
    /// <returns>Boolean</returns>
    protected override Boolean EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args) {
      // Enablement depends on the fixed wrapper list as well as on the current selection. A null
      // or empty list disables the command.
      if ((changeSetWrappers == null) || (changeSetWrappers.Count == 0)) {
        return false;
      }

      // NOTE: selectedItems contains both changeset and non-changeset (folder, file) items
      List<PCTreeItem> selectedItems = control.GetSelectedItems();
      if ((selectedItems == null) || selectedItems.Count == 0) {
        return false;
      }
      // ShouldEnable applies the base handler's own selection rules.
      if (!ShouldEnable(selectedItems)) {
        return false;
      }
      //we don't care about flow target or owner if there is only one changeset
      if (changeSetWrappers.Count > 1) {
        // With several change sets, all must come from the same workspace, and those with
        // component sync data must point at the same flow target. The first wrapper's values are
        // the reference. For example, workspaces W1, W1, W2 disable the command at the third
        // wrapper.
        String firstWsId = null;
        String firstFlowTargetId = null;
        foreach (ChangeSetWrapper wrapper in changeSetWrappers) {
          String wsId = wrapper.WorkspaceId;
          if (firstWsId == null) {
            firstWsId = wsId;
          } else if (!(firstWsId.Equals(wsId))) {
            return false;
          }
          // Wrappers whose component data is not a ComponentSyncDTO are left out of the flow
          // target comparison.
          ComponentSyncDTO describingDTO = wrapper.ComponentWrapper.DescribingDTO as ComponentSyncDTO;
          if (describingDTO != null) {
            String flowTargetId = describingDTO.TargetOutgoingWorkspaceItemId;
            if (firstFlowTargetId == null) {
              firstFlowTargetId = flowTargetId;
            } else if (!(firstFlowTargetId.Equals(flowTargetId))) {
              return false;
            }
          }
        }
      }
      return true;
    }
    #endregion
  }
}
