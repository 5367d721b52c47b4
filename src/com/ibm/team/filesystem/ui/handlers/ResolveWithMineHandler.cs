/*
 * Contributes a menu entry in the status group and turns the selected pending-changes items into a
 * resolve operation for the GenericResolveWithMineHandler base. CreateOperation follows the same
 * steps as ResolveAsMergedHandler. It splits the selection into conflict and local-conflict
 * artifacts, prompts through AutoResolveHandler.ChooseConflictType when both are present, confirms
 * with ConfirmResolveOnce before acting on conflicts, and otherwise builds a
 * ResolveLocalConflictsWithMineOperation. EvaluateCanExecute differs by also requiring all
 * selected items to lie under one workspace.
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
using com.ibm.team.repository.client;

namespace com.ibm.team.filesystem.ui.handlers {
    public sealed class ResolveWithMineHandler : GenericResolveWithMineHandler, IMenuItemProvider {

        private readonly AbstractPendingChangesControl control;
        public ResolveWithMineHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveWithMineCommand)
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
            item.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveWithMineCommand;
            item.Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveWithMineCommand.Text;
            item.CommandBindings.Add(this.Binding);
            item.MenuGroup = MenuGroup.STATUS;
            item.Relevance = 8;
            return item;
        }
        #endregion


        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            List<PCTreeItem> selectedPCTreeItems = control.GetSelectedItems();

            if (selectedPCTreeItems == null || selectedPCTreeItems.Count == 0) {
                return null;
            }

            List<ConflictArtifact> ConflictArtifacts = TreeItemsToArtifactsUtil.TreeItemToConflictArtifact(selectedPCTreeItems);
            List<LocalConflictArtifact> localConflicts =
                TreeItemsToArtifactsUtil.TreeItemToLocalConflictArtifact(selectedPCTreeItems);
            
            // The prompt appears only when the selection mixes conflicts and local conflicts.
            if (localConflicts.Count > 0 && ConflictArtifacts.Count > 0) {
                AutoResolveHandler.ChooseConflictType(ConflictArtifacts, localConflicts, FilesystemUILibraryResources.ConflictTypeResolveMessage);
            }
            // Conflicts are handled first. If this list is non-empty, local conflicts in the same
            // selection are not acted on in this run.
            if (ConflictArtifacts.Count > 0) {
                // Declining the confirmation returns null; it does not fall through to the
                // local-conflict branch.
                if (!ConfirmResolveOnce())
                {
                    return null;
                }
                return new ResolveAsMergedOperation(ConflictArtifacts);
            }
            if (localConflicts.Count > 0) {
                return new ResolveLocalConflictsWithMineOperation(localConflicts);
            }
            // Reached when neither list has entries, for example when the selection holds only
            // ordinary changes.
            return null;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            List<PCTreeItem> selectedItems = control.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return false;
            }
            // This check runs before the conflict checks, so a selection that spans workspaces
            // disables the command even when it holds conflicts. For example, two conflicts from
            // different workspaces give false.
            if (!TreeItemsUtil.AreUnderOneWorkspace(selectedItems))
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
