/*
 * Builds the workspace context menu's "Replace Workspace With" entry and runs the matching replace
 * operation. GetContributedMenuItem reads the current selection from the pending-changes control
 * and offers two choices, a snapshot or the latest from the flow target, each disabled when the
 * selection cannot support it. The chosen enum value reaches CreateOperation through the command
 * parameter. Snapshot replacement opens a wizard for one workspace, while latest replacement
 * builds one entry per selected workspace. When the operation fails, HandleOperationFailure asks
 * the user about one reported condition, marks it answered on the operation and runs the same
 * operation again.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.ui.resources;
using Resources = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.filesystem.rest.client.sync;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Command handler for replacing workspaces that also supplies its own menu item. All selection
    /// reads go through the control passed to the constructor.
    /// </summary>
    public class ReplaceWorkspaceHandler : OperationCommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// The base handler is bound to the shared replace-workspace command, so the menu item and
        /// both sub-items fire this same handler.
        /// </summary>
        public ReplaceWorkspaceHandler(
         AbstractPendingChangesControl control)
         : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ReplaceWorkspaceWithCommand)
        {
            // Kept so that the menu, CreateOperation and EvaluateCanExecute can each read the live
            // selection when they run, not a copy made at construction.
            this.control = control;
        }

        public override string ActionTitle
        {
            get
            {
                return Resources.ReplaceWorkspace;
            }
        }

        /// <summary>
        /// Rebuilt on each request from the current selection. With nothing selected it returns the
        /// bare parent item without the two sub-items.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ReplaceWorkspaceWithCommand.Text;
            item.MenuGroup = ContributedMenuItem.GROUP_JAZZ;
            item.Relevance = 8;
            // Binds the parent item to this handler's command binding so that clicks on the
            // sub-items are routed here.
            item.CommandBindings.Add(Binding);

            List<PCTreeItem> treeitems = control.GetSelectedItems();
            if (treeitems == null || treeitems.Count == 0)
            {
                return item;
            }

            // Only WorkspaceSyncDTO handles are gathered. The count decides both the flow-target
            // label and whether the snapshot choice is enabled.
            List<WorkspaceSyncDTO> workspaces = PCTreeItem.FindHandleOfType<WorkspaceSyncDTO>(treeitems);

            // Menu item "Snapshot ..."
            MenuItem snapshotitem = new MenuItem();
            snapshotitem.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ReplaceWorkspaceWithCommand;
            snapshotitem.Header = Resources.SnapshotCommand;
            // The enum value set here comes back as ea.Parameter in CreateOperation and picks the
            // branch there.
            snapshotitem.CommandParameter = WorkspaceReplaceWith.SNAPSHOT;
            item.Items.Add(snapshotitem);

            // Menu item "Latest from flow target ..."
            MenuItem targetitem = new MenuItem();
            targetitem.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ReplaceWorkspaceWithCommand;

            // With exactly one workspace, its own flow-target name goes into the label. With zero
            // or two or more, the generic flow-target text is used, because several workspaces may
            // have different targets.
            string flowtargetname = (workspaces.Count == 1) ? workspaces[0].TargetIncomingWorkspaceName : Resources.FlowTarget;
            targetitem.Header = string.Format(Resources.LatestFromFlowTarget_Menu, flowtargetname);
            targetitem.CommandParameter = WorkspaceReplaceWith.LATEST;
            item.Items.Add(targetitem);

            if (workspaces.Count > 1)
            {
                // Replacing with a snapshot is only supported for a single workspace
                snapshotitem.IsEnabled = false;
            }

            // Check if flow target exists. If no flow target exists, disable "Latest fom ..." item.
            // If components have been added or removed, "Latest fom ..." is disabled
            targetitem.IsEnabled = HasIncomingFlowTarget(treeitems) && !TreeItemsUtil.AreComponentsAddedRemoved(treeitems);

            // The returned item may contain disabled sub-items. EvaluateCanExecute only checks
            // that something is selected, so these IsEnabled flags are what actually limit the
            // choices.
            return item;
        }

        /**
         * Check if every selected WS has a flow target.
         * Returns false if any of the selected WS doesn't have FT or no WS is selected.
         */
        public static bool HasIncomingFlowTarget(List<PCTreeItem> treeitems)
        {
            // An empty selection returns false. A null list is not handled here; the menu code
            // checks for null before it calls this method.
            if (treeitems.Count == 0)
            {
                return false;
            }

            foreach (PCTreeItem treeitem in treeitems)
            {
                // One non-workspace item makes the whole selection fail. For example, one
                // workspace plus one component returns false even if the workspace has a flow
                // target.
                if (treeitem.Type != PCTreeItemType.WORKSPACE)
                {
                    // Not a WS
                    return false;
                }

                WorkspaceSyncDTO workspace = treeitem.Handle as WorkspaceSyncDTO;
                // Three cases count as having no flow target: the handle is not a
                // WorkspaceSyncDTO, the target id is null, or the target id equals the workspace's
                // own id.
                if (workspace == null
                    || workspace.TargetIncomingWorkspaceItemId == null
                    || workspace.WorkspaceItemId.Equals(workspace.TargetIncomingWorkspaceItemId))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Passed to the snapshot selection wizard together with PanelSummary and ActionTitle.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return Resources.ReplaceWithSnapshotWindowTitle;
            }
        }

        public string PanelSummary
        {
            get
            {
                return Resources.ReplaceWithSnapshotPanelSummary;
            }
        }

        /// <summary>
        /// Returns null when no operation should run. This happens when the snapshot choice has a
        /// workspace count other than one, or when the wizard is closed without finishing.
        /// </summary>
        protected override AbstractOperation CreateOperation(Object sender,
                                                             ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> treeitems = control.GetSelectedItems();

            // Only workspace items become artifacts. Other selected items are skipped, so the
            // LATEST list can be shorter than the selection.
            List<WorkspaceArtifact> workspaces = new List<WorkspaceArtifact>();
            foreach (PCTreeItem treeitem in treeitems)
            {
                if (treeitem.Type == PCTreeItemType.WORKSPACE)
                {
                    workspaces.Add(treeitem.ToArtifact() as WorkspaceArtifact);
                }
            }

            // The cast assumes the command was fired from one of the two sub-items, whose
            // CommandParameter is always set to a WorkspaceReplaceWith value.
            WorkspaceReplaceWith parameter = (WorkspaceReplaceWith)ea.Parameter;

            // The snapshot branch needs exactly one workspace because the wizard offers snapshots
            // for a single context workspace. A snapshot request with any other count falls
            // through to return null, not to the LATEST branch.
            if (parameter == WorkspaceReplaceWith.SNAPSHOT && workspaces.Count == 1)
            {
                SnapshotSelectionWizardController controller = new SnapshotSelectionWizardController(
                    control, ActionTitle, WindowTitle, PanelSummary, workspaces[0].contextWorkspace);

                // The wizard data is read right after Show, so the finished check relies on Show
                // returning only once the wizard has closed.
                controller.Show();
                SnapshotSelectionWizardData wizardData = controller.WizardData as SnapshotSelectionWizardData;
                if (wizardData != null && wizardData.IsFinished)
                {
                    List<WorkpaceToReplaceArtifact> workspacesToReplace =
                        new List<WorkpaceToReplaceArtifact>(1);
                    // The false flag here pairs with the explicit snapshot BaselineSet. The LATEST
                    // branch passes the opposite pair: a null set and true.
                    WorkpaceToReplaceArtifact workspaceToReplace =
                            new WorkpaceToReplaceArtifact(workspaces[0], wizardData.SelectedSnapshot.BaselineSet, false);
                    workspacesToReplace.Add(workspaceToReplace);
                    return new WorkspaceUpdateByReplaceWorkspaceOperation(workspacesToReplace);
                }
            }
            else if (parameter == WorkspaceReplaceWith.LATEST)
            {
                // Each workspace gets its own entry with no snapshot, so a single operation
                // replaces all of them.
                List<WorkpaceToReplaceArtifact> workspacesToReplace = new List<WorkpaceToReplaceArtifact>();
                foreach (WorkspaceArtifact workspace in workspaces)
                {
                    WorkpaceToReplaceArtifact workspaceToReplace =
                        new WorkpaceToReplaceArtifact(workspace, null, true);
                    workspacesToReplace.Add(workspaceToReplace);
                }
                return new WorkspaceUpdateByReplaceWorkspaceOperation(workspacesToReplace);
            }

            return null;
        }
        /// <summary>
        /// Tests the reported conditions in a fixed order and handles only the first one that
        /// matches. Returning true means the operation was run again, and false means the user
        /// cancelled or nothing more can be done here. The flag on each condition is set before the
        /// rerun. If this method is reached again for the same operation, an answered condition is
        /// then skipped and the next one in order is checked.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            WorkspaceUpdateByReplaceWorkspaceOperation op = operation as WorkspaceUpdateByReplaceWorkspaceOperation;

            // Failures from any other operation type, and failures with no result details, are
            // left to the base handler.
            if (op == null)
                return base.HandleOperationFailure(operation);

            WorkspaceUpdateResultDTO outcomedetails = op.Result;

            if (outcomedetails == null)
                return base.HandleOperationFailure(operation);

            // VerifyComponentAdd records the answer and sets flagComponentFlowAdditions. A "no"
            // answer still reruns the operation; only "cancel" stops it.
            if (!op.flagComponentFlowAdditions && outcomedetails.ComponentFlowAdditions != null)
            {
                VerifyComponentAdd(op);
                if (op.WorkspaceUpdateDilemmaHandler.componentFlowDirection.Equals("cancel"))
                    return false;
                else
                    RunOperationWithProgressViewer(op);
                return true;
            }
            else if (!op.flagComponentFlowDeletions && outcomedetails.ComponentFlowDeletions != null)
            {
                VerifyComponentDelete(op);
                if (op.WorkspaceUpdateDilemmaHandler.componentFlowDirection.Equals("cancel"))
                    return false;
                else
                    RunOperationWithProgressViewer(op);
                return true;
            }
            else if (!op.flagConfigurationsWithUnCheckedInChanges &&
                outcomedetails.ConfigurationsWithUncheckedInChanges != null)
            {
                // The returned bool is true when the user cancels. The flag is set whichever
                // answer is chosen, so this warning is shown at most once for the operation.
                bool cancel = op.PendingChangesDilemma.HandleOkCancel(ParentControl,
                    Resources.ConfirmOverwrite,
                    Resources.ReplaceWarningCheckIn);
                op.flagConfigurationsWithUnCheckedInChanges = true;
                if (cancel)
                    return false;
                else
                    RunOperationWithProgressViewer(op);
                return true;
            }
            else if (outcomedetails.OutOfSyncShares != null)
            {
                // Out-of-sync shares have no flag and no rerun. The dilemma handler is shown the
                // list, and this handler reports that nothing was retried.
                op.OutOfSyncDilemma.Handle(ParentControl, this.ActionTitle, outcomedetails.OutOfSyncShares);
                return false;
            }
            else if (!op.flagNoBackupBaselinesComponents && outcomedetails.NoBackupBaselinesComponents != null)
            {
                string title = Resources.WorkspaceUpdateDilemma_NoBackupBaselineForReplaceDialogTitle;
                string message;
                // With exactly one component, its name goes into the singular message. For two or
                // more, a fixed plural message is shown without names.
                if (outcomedetails.NoBackupBaselinesComponents.Length == 1)
                {
                    ComponentDTO comp = outcomedetails.NoBackupBaselinesComponents[0];
                    message = string.Format(Resources.WorkspaceUpdateDilemma_NoBackupBaselineForReplaceDialogMessageSingular, comp.Name);
                }
                else
                {
                    message = Resources.WorkspaceUpdateDilemma_NoBackupBaselineForReplaceDialogMessagePlural;
                }
                // The default button is Cancel, and any result other than OK is treated as a
                // cancel.
                MessageBoxResult mbResult = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.Cancel);
                op.flagNoBackupBaselinesComponents = true;
                if (mbResult != MessageBoxResult.OK)
                {
                    return false;
                }
                else
                {
                    // The "continue" direction on the operation's dilemma handler is how the rerun
                    // learns that the user accepted this condition.
                    op.WorkspaceUpdateDilemmaHandler.noBackupBaselineDirection = "continue";
                    RunOperationWithProgressViewer(op);
                    return true;
                }
            }
            else if (!op.flagComponentInMultipleHierarchies && outcomedetails.SelectedComponentsInMultipleHierarchies != null
                || !op.flagComponentInMultipleHierarchies && outcomedetails.SubcomponentsInMultipleHierarchies != null)
            {
                string title = Resources.WorkspaceUpdateDilemma_ComponentsInMultipleHierarchiesDialogTitle;
                string message = Resources.WorkspaceUpdateDilemma_ComponentInMultipleHierarchiesForReplaceDialogDefaultMessage;
                MessageBoxResult mbResult = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.Cancel);
                op.flagComponentInMultipleHierarchies = true;
                if (mbResult != MessageBoxResult.OK)
                {
                    return false;
                }
                else
                {
                    op.WorkspaceUpdateDilemmaHandler.componentInMultipleHierarchiesDirection = "continue";
                    RunOperationWithProgressViewer(op);
                    return true;
                }
            }
            else if (!op.flagInaccessibleComponentsNotInSeed && outcomedetails.InaccessibleComponentsNotInSeed != null)
            {
                string title, message;
                // The singular message is formatted with the component's ItemId rather than its
                // name. The plural case uses a fixed title and message.
                if (outcomedetails.InaccessibleComponentsNotInSeed.Length == 1)
                {
                    title = Resources.WorkspaceUpdateDilemma_InaccessibleComponentNotInSeedDialogTitle;
                    ComponentDTO comp = outcomedetails.InaccessibleComponentsNotInSeed[0];
                    message = string.Format(Resources.WorkspaceUpdateDilemma_InaccessibleComponentNotInSeedDialogMessageSingular, comp.ItemId);
                }
                else
                {
                    title = Resources.WorkspaceUpdateDilemma_InaccessibleComponentsNotInSeedDialogTitle;
                    message = Resources.WorkspaceUpdateDilemma_InaccessibleComponentNotInSeedDialogMessagePlural;
                }
                MessageBoxResult mbResult = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.Cancel);
                op.flagInaccessibleComponentsNotInSeed = true;
                if (mbResult != MessageBoxResult.OK)
                {
                    return false;
                }
                else
                {
                    op.WorkspaceUpdateDilemmaHandler.inaccessibleComponentsNotInSeedDirection = "continue";
                    RunOperationWithProgressViewer(op);
                    return true;
                }
            }
            // This is reached when no condition matches or every matching one is already flagged.
            return base.HandleOperationFailure(operation);
        }
        /**
         * Method for confirming ComponentFlowAdditions
         */
        private void VerifyComponentAdd(WorkspaceUpdateOperation operation)
        {
            // Cancel is the default button, so dismissing the dialog without a choice cancels the
            // operation.
            MessageBoxResult result = MessageDialog.YesNoCancel(
                Resources.ComponentAddtionDeletion,
                Resources.AcceptWarningComponentAddition,
                MessageBoxResult.Cancel // set default to cancel. Default results in operation cancellation.
            );
            // Yes maps to "continue", No to "no" and Cancel to "cancel". Any other result leaves
            // componentFlowDirection at its previous value.
            if (result == MessageBoxResult.Yes)
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "continue";
            }
            else if (result == MessageBoxResult.No)
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "no";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "cancel";
            }
            // Set whatever the answer, so HandleOperationFailure does not ask about component
            // additions again for this operation.
            operation.flagComponentFlowAdditions = true;
        }
        /**
         * Method for confirming ComponentFlowDeletions
         */
        private void VerifyComponentDelete(WorkspaceUpdateOperation operation)
        {
            // Same dialog and answer mapping as VerifyComponentAdd, but with the deletion warning,
            // and it sets flagComponentFlowDeletions.
            MessageBoxResult result = MessageDialog.YesNoCancel(
                Resources.ComponentAddtionDeletion,
                Resources.AcceptWarningComponentDeletion,
                MessageBoxResult.Cancel // set default to cancel. Default results in operation cancellation.
            );
            if (result == MessageBoxResult.Yes)
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "continue";
            }
            else if (result == MessageBoxResult.No)
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "no";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "cancel";
            }
            operation.flagComponentFlowDeletions = true;
        }

        /// <summary>
        /// Returns true for any non-empty selection, even one without workspaces. The menu's
        /// IsEnabled flags and CreateOperation's null return handle the unsupported cases.
        /// </summary>
        protected override bool EvaluateCanExecute(Object sender,
                                                   CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> treeitems = control.GetSelectedItems();
            if (treeitems == null || treeitems.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// These values are carried as the CommandParameter of the two sub-items and read back in
        /// CreateOperation.
        /// </summary>
        public enum WorkspaceReplaceWith
        {
            SNAPSHOT,
            LATEST
        }

        protected override string ErrorMessage
        {
            get
            {
                return Resources.ProblemReplacingWorkspace;
            }
        }

        private readonly AbstractPendingChangesControl control;
    }
}
