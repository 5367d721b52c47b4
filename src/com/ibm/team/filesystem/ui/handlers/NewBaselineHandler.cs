/*
 * Turns a selection in a pending-changes tree into a baseline-creation operation and handles the
 * ways that operation can come back failed. CreateOperation keeps only component items, stops when
 * any of them has unresolved conflicts, asks for confirmation when any has incoming change sets,
 * and then prompts for a name and description. When the operation fails, HandleOperationFailure
 * checks its result in a fixed order. Blocking cases show a message and stop. Confirmable cases
 * ask once, record the answer on the operation, and rerun that same operation object. Flags stored
 * on the operation stop any confirmable case from being asked twice across reruns.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;

using MessageDialog = com.ibm.team.foundation.ui.MessageDialog;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class NewBaselineHandler : OperationCommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// Binds the handler to the pending-changes NewBaselineCommand and keeps the control so
        /// that CreateOperation and EvaluateCanExecute can read its current selection.
        /// </summary>
        public NewBaselineHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewBaselineCommand)
        {
            this.control = control;
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.NewBaselineTitle; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemCreatingBaseline; }
        }

        /// <summary>
        /// The menu item uses the same command and the base class's binding, so choosing it runs
        /// this handler; the change-set handler uses Relevance 9 where this one uses 8.
        /// </summary>
        public com.ibm.team.foundation.ui.registry.ContributedMenuItem GetContributedMenuItem()
        {
            return new com.ibm.team.foundation.ui.registry.ContributedMenuItem()
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewBaselineCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewBaselineCommand.Text,
                Icon = FilesystemImageCollection.GetImage("images\\create_baseline.gif"),
                CommandBindings = { base.Binding },
                MenuGroup = com.ibm.team.foundation.ui.registry.MenuGroup.NORMAL,
                Relevance = 8,
            };
        }

        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> selectedItems = control.GetSelectedItems();
            // A null return produces no operation, so an empty or missing selection does nothing.
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return null;
            }

            List<ComponentArtifact> componentArtifactList = new List<ComponentArtifact>();
            // Only component rows are kept, so a selection of two components and one other item
            // builds a list of two.
            foreach (PCTreeItem item in selectedItems)
            {
                if (item.Type == PCTreeItemType.COMPONENT)
                {
                    componentArtifactList.Add(item.ToArtifact() as ComponentArtifact);
                }
            }

            // The selection held no components, so there is nothing to baseline.
            if (componentArtifactList.Count == 0)
            {
                return null;
            }

            // Conflicts only show a message and cannot be overridden; they are checked before
            // incomings, so a component with both never reaches the OK/Cancel prompt.
            if (ConfirmConflicts(componentArtifactList))
            {
                MessageDialog.Info(ActionTitle, FilesystemUILibraryResources.NewBaselineWarningConflict);
                return null;
            }

            if (ConfirmIncomings(componentArtifactList))
            {
                // Cancel is the default button; only an explicit OK continues past the
                // incoming-changes warning.
                if (MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.NewBaselineWarningIncoming, System.Windows.MessageBoxResult.Cancel) == MessageBoxResult.Cancel)
                {
                    return null;
                }
            }

            var dialog = new com.ibm.team.foundation.ui.dialogs.NameAndDescriptionDialog(
                base.ParentControl,
                FilesystemUILibraryResources.NewBaseline,
                FilesystemUILibraryResources.EnterNewBaselineName,
                FilesystemUILibraryResources.NewBaselineName);
            // Blocks until the dialog closes; Result then holds the entered name and Description
            // holds the entered description.
            WPFUtil.ShowModalDialog(dialog);

            // A null or empty name, for example from a blank entry, yields no operation, so the
            // whole command is abandoned at this last step.
            return (string.IsNullOrEmpty(dialog.Result) ? null
                : new CreateBaselineOperation(componentArtifactList, dialog.Result, dialog.Description));
        }

        /// <summary>
        /// Acts on the first non-null result field in the order below and ignores the rest. It
        /// returns false after a message or a declined prompt and true after rerunning the
        /// operation. Other operation types, a missing result, or a result matching no case go to
        /// the base handler.
        /// </summary>
        protected override Boolean HandleOperationFailure(AbstractOperation operation)
        {
            CreateBaselineOperation createOperation = operation as CreateBaselineOperation;
            if (createOperation == null)
            {
                return base.HandleOperationFailure(operation);
            }

            var result = createOperation.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }

            if (result.OutOfSyncShares != null)
            {
                // Out-of-sync shares are passed to the operation's own dilemma object together
                // with this handler's title and parent control.
                createOperation.OutOfSyncDilemma.Handle(
                    base.ParentControl,
                    this.ActionTitle,
                    result.OutOfSyncShares);
                return false;
            }

            if (result.ConfigurationsWithConflicts != null)
            {
                String title = FilesystemUILibraryResources.CreateBaselineDilemma_CannotCreateBaseline;
                // Picks the singular text when exactly one configuration is listed and the plural
                // text for any other length, including zero.
                String message = (result.ConfigurationsWithConflicts.Length == 1) ?
                    FilesystemUILibraryResources.CreateBaselineDilemma_ConflictedConfiguration
                    : FilesystemUILibraryResources.CreateBaselineDilemma_ConflictedConfigurations;
                MessageDialog.Info(title, message);
                return false;
            }

            if (result.ConfigurationsWithConflictsInSubcomponents != null)
            {
                String title = FilesystemUILibraryResources.CreateBaselineDilemma_CannotCreateBaseline;
                String message = (result.ConfigurationsWithConflictsInSubcomponents.Length == 1) ?
                    FilesystemUILibraryResources.CreateBaselineDilemma_ConflictedConfigurationsInSubcomponent
                    : FilesystemUILibraryResources.CreateBaselineDilemma_ConflictedConfigurationsInSubcomponents;
                MessageDialog.Info(title, message);
                return false;
            }

            if (result.InaccessibleConfigurationsInSubcomponents != null)
            {
                String title = FilesystemUILibraryResources.CreateBaselineDilemma_CannotCreateBaseline;
                String message;
                int length = result.InaccessibleConfigurationsInSubcomponents.Length;
                // One inaccessible subcomponent gets a message naming its ComponentItemId;
                // otherwise the count is formatted into the text, so 3 entries put 3 into the
                // message.
                if (length == 1)
                {
                    var strings = result.InaccessibleConfigurationsInSubcomponents[0];
                    message = string.Format(FilesystemUILibraryResources.CreateBaselineDilemma_InaccessibleComponentSpecific, strings.ComponentItemId);
                }
                else
                {
                    message = String.Format(FilesystemUILibraryResources.CreateBaselineDilemma_InaccessibleComponents, length);
                }
                MessageDialog.Info(title, message);
                return false;
            }

            // Each confirmable case applies only while its flag is false. The flag is set right
            // after the prompt, whatever the answer, so when a rerun reports the same case it is
            // skipped and a later check is reached.
            if ((result.ConfigurationsWithUncheckedInChanges != null)
                && !createOperation.flagConfigurationsWithUnCheckedInChanges)
            {
                var response = MessageDialog.OkCancel(
                    base.ParentControl,
                    FilesystemUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation,
                    FilesystemUILibraryResources.NewBaselineWarningCheckIn,
                    System.Windows.MessageBoxResult.Cancel);
                createOperation.flagConfigurationsWithUnCheckedInChanges = true;
                if (response != MessageBoxResult.OK)
                {
                    return false;
                }

                // Records the answer on the operation before rerunning it; the operation itself
                // reads this string.
                createOperation.PendingChangesDilemma.Instruction.pendingChangesInstruction = "no";
                base.RunOperationWithProgressViewer(createOperation);
                // True tells the caller the failure was handled by starting the operation again.
                return true;
            }

            if ((result.ConfigurationsWithUncheckedInChangesInSubcomponents != null)
                && !createOperation.flagConfigurationsWithUncheckedInChangesInSubcomponents)
            {
                String title = FilesystemUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;
                String message = (result.ConfigurationsWithUncheckedInChangesInSubcomponents.Length == 1) ?
                    FilesystemUILibraryResources.CreateBaselineDilemma_UncheckedInChangesInSubcomponent
                    : FilesystemUILibraryResources.CreateBaselineDilemma_UncheckedInChangesInSubcomponents;
                var response = MessageDialog.OkCancel(
                    base.ParentControl,
                    title,
                    message,
                    System.Windows.MessageBoxResult.Cancel);
                createOperation.flagConfigurationsWithUncheckedInChangesInSubcomponents = true;
                if (response != MessageBoxResult.OK)
                {
                    return false;
                }

                // Uses a separate instruction field from the top-level unchecked-in case, so
                // answering one does not answer the other.
                createOperation.PendingChangesDilemma.Instruction.pendingChangesInSubcomponentsInstruction = "no";
                base.RunOperationWithProgressViewer(createOperation);
                return true;
            }

            if ((result.ActiveChangeSetsInSubcomponents != null) && !createOperation.flagActiveChangeSetsInSubcomponents)
            {
                String title = FilesystemUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;
                String message = (result.ActiveChangeSetsInSubcomponents.Length == 1) ?
                    FilesystemUILibraryResources.CreateBaselineDilemma_ActiveChangeSetsInSubcomponent
                    : FilesystemUILibraryResources.CreateBaselineDilemma_ActiveChangeSetsInSubcomponents;
                var response = MessageDialog.OkCancel(
                    base.ParentControl,
                    title,
                    message,
                    System.Windows.MessageBoxResult.Cancel);
                createOperation.flagActiveChangeSetsInSubcomponents = true;
                if (response != MessageBoxResult.OK)
                {
                    return false;
                }

                // The two remaining confirmable cases record their answer as a "continue"
                // direction on the operation's CreateBaselineDilemmaHandler, not on the
                // pending-changes instruction.
                createOperation.CreateBaselineDilemmaHandler.activeChangeSetsInSubcomponentsDirection = "continue";
                base.RunOperationWithProgressViewer(createOperation);
                return true;
            }

            if ((result.NotFoundConfigurationsInSubcomponents != null) && !createOperation.flagNotFoundConfigurationsInSubcomponents)
            {
                String title = FilesystemUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;
                String message = (result.NotFoundConfigurationsInSubcomponents.Length == 1) ?
                    FilesystemUILibraryResources.CreateBaselineDilemma_SubcomponentNotInWorkspace
                    : FilesystemUILibraryResources.CreateBaselineDilemma_SubcomponentsNotInWorkspace;
                var response = MessageDialog.OkCancel(
                    base.ParentControl,
                    title,
                    message,
                    System.Windows.MessageBoxResult.Cancel);
                createOperation.flagNotFoundConfigurationsInSubcomponents = true;
                if (response != MessageBoxResult.OK)
                {
                    return false;
                }

                createOperation.CreateBaselineDilemmaHandler.notFoundConfigurationsInSubcomponentsDirection = "continue";
                base.RunOperationWithProgressViewer(createOperation);
                return true;
            }

            // Reached when no case matched, or when every matching confirmable case has already
            // been asked.
            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        /// Returns true at the first unresolved folder, in any selected component, that has at
        /// least one conflict; null lists and empty conflict arrays count as none.
        /// </summary>
        private Boolean ConfirmConflicts(List<ComponentArtifact> componentArtifactList)
        {
            foreach (ComponentArtifact artifact in componentArtifactList)
            {
                if (artifact.component.Unresolved != null)
                {
                    foreach (var folder in artifact.component.Unresolved)
                    {
                        if (folder.Conflicts != null && folder.Conflicts.Length > 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if any selected component has at least one incoming change set after its
        /// basis; a null array counts as none.
        /// </summary>
        private Boolean ConfirmIncomings(List<ComponentArtifact> componentArtifactList)
        {
            foreach (ComponentArtifact artifact in componentArtifactList)
            {
                if (artifact.component.IncomingChangeSetsAfterBasis != null
                    && (artifact.component.IncomingChangeSetsAfterBasis.Length > 0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Enables the command for any non-empty selection whose components TreeItemsUtil does not
        /// report as non-local. A selection with no components can still be enabled, and
        /// CreateOperation then returns null.
        /// </summary>
        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0)
            {
                return false;
            }
            if (TreeItemsUtil.AreComponentsNotLocal(items))
            {
                return false;
            }

            return true;
        }

        private readonly AbstractPendingChangesControl control;
    }
}
