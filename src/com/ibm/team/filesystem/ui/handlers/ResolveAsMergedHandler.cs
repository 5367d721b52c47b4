/*
 * Resolves the conflicts selected in a pending-changes control and contributes the matching menu
 * entry to the status group. CreateOperation splits the selection into conflict and local-conflict
 * artifacts and prompts through AutoResolveHandler.ChooseConflictType when both kinds are present.
 * It then returns a ResolveAsMergedOperation for conflicts after ConfirmResolveOnce, or otherwise
 * a ResolveLocalConflictsWithMineOperation for local conflicts, to the
 * GenericResolveAsMergedHandler base. The command is enabled when the selection holds at least one
 * conflict or local conflict.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client;


namespace com.ibm.team.filesystem.ui.handlers {
    public sealed class ResolveAsMergedHandler : GenericResolveAsMergedHandler, IMenuItemProvider {

        private readonly AbstractPendingChangesControl control;

        public ResolveAsMergedHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveAsMergedCommand)
        {
            this.control = control;
        }

        #region Public Methods
        /// <summary>
        /// Returns the ContributedMenuItem object which the flyover will be showing.
        /// </summary>
        /// <returns>the ContributedMenuItem object which the flyover will be showing</returns>
        public ContributedMenuItem GetContributedMenuItem() {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveAsMergedCommand;
            item.Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveAsMergedCommand.Text;
            item.CommandBindings.Add(this.Binding);
            item.MenuGroup = MenuGroup.STATUS;
            item.Relevance = 7;
            return item;
        }
        #endregion

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            List<PCTreeItem> selectedPCTreeItems = control.GetSelectedItems();

            if (selectedPCTreeItems == null || selectedPCTreeItems.Count == 0) {
                return null;
            }

            List<ConflictArtifact> conflicts = TreeItemsToArtifactsUtil.TreeItemToConflictArtifact(selectedPCTreeItems);
            List<LocalConflictArtifact> localConflicts = TreeItemsToArtifactsUtil.TreeItemToLocalConflictArtifact(selectedPCTreeItems);

            // Only a selection that mixes both kinds triggers the ChooseConflictType prompt.
            if (localConflicts.Count > 0 && conflicts.Count > 0) {
                AutoResolveHandler.ChooseConflictType(conflicts, localConflicts, FilesystemUILibraryResources.ConflictTypeResolveMessage);
            }
            // Conflicts take precedence. If this list is non-empty here, only the merged operation
            // is built and local conflicts are not acted on in this run. For example, one conflict
            // plus two local conflicts yields the merged operation as long as the conflict list
            // still holds its item.
            if (conflicts.Count > 0) {
                // Declining the confirmation returns null without falling through to the local
                // conflicts.
                if (!ConfirmResolveOnce())
                {
                    return null;
                }
                return new ResolveAsMergedOperation(conflicts);
            }
            if (localConflicts.Count > 0) {
                return new ResolveLocalConflictsWithMineOperation(localConflicts);
            }

            // Reached when both lists are empty, for example when the selection holds only
            // ordinary changes.
            return null;
        }
        /// <summary>
        /// Unlike ResolveWithMineHandler, this check does not require the selection to lie under
        /// one workspace.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            List<PCTreeItem> selectedItems = control.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return false;
            }
            if (TreeItemsUtil.AreThereConflictsInSelection(selectedItems))
            {
                return true;
            }
            if (TreeItemsUtil.AreThereLocalConflictsInSelection(selectedItems))
            {
                return true;
            }
            return false;
        }
    }
}
