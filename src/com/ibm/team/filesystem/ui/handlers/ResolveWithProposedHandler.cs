/*
 * Adds a resolve-with-proposed command to the pending changes control and turns the control's
 * current selection into a resolve operation. GetContributedMenuItem builds the menu entry from
 * the provider's command. EvaluateCanExecute enables the command only when the selection is
 * non-empty, lies under one workspace and holds conflicts or local conflicts. CreateOperation
 * converts the same selection into two artifact lists, asks for confirmation, and returns an
 * operation for one of the two kinds, or null when there is nothing to do or the user declines.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.ui.handlers;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.filesystem.ui.handlers
{
    public sealed class ResolveWithProposedHandler : GenericResolveWithProposedHandler, IMenuItemProvider
    {
        /// <summary>
        /// Source of the selection; it is read again on every CreateOperation and
        /// EvaluateCanExecute call, so both always see the current selection.
        /// </summary>
        private readonly AbstractPendingChangesControl control;

        public ResolveWithProposedHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveWithProposedCommand)
        {
            this.control = control;
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            // The entry carries the inherited Binding next to the command, and is placed in the
            // AddOn1 group with relevance 9.
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveWithProposedCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveWithProposedCommand.Text,
                CommandBindings = { Binding },
                MenuGroup = MenuGroup.AddOn1,
                Relevance = 9
            };
            return item;
        }

        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            // A null or empty selection returns null before any dialog is shown.
            List<PCTreeItem> selectedItems = control.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return null;
            }

            List<ConflictArtifact> conflictArtifacts = TreeItemsToArtifactsUtil.TreeItemToConflictArtifact(selectedItems);
            List<LocalConflictArtifact> localConflictArtifacts = TreeItemsToArtifactsUtil.TreeItemToLocalConflictArtifact(selectedItems);

            // ChooseConflictType is called only for a mixed selection, and its return value is not
            // used.
            if (localConflictArtifacts.Count > 0 && conflictArtifacts.Count > 0)
            {
                AutoResolveHandler.ChooseConflictType(conflictArtifacts, localConflictArtifacts, FilesystemUILibraryResources.ConflictTypeResolveMessage);
            }

            // The checks below run after that call. Whenever conflictArtifacts is non-empty, it
            // wins and localConflictArtifacts is not used in this run.
            if (conflictArtifacts.Count > 0)
            {
                if (!ConfirmResolveOnce())
                {
                    return null;
                }

                return new EvaluateResolveWithProposedOperation(conflictArtifacts);
            }
            else if (localConflictArtifacts.Count > 0)
            {
                // The local-only path uses its own overwrite warning rather than
                // ConfirmResolveOnce.
                if (!ConfirmResolveLocalConflictsOnce()) return null;

                return new ResolveLocalConflictsWithProposedOperation(localConflictArtifacts);
            }
            return null;
            
        }

        /// <summary>
        /// Static, so it can be called without a handler. It returns true only when the dialog
        /// result is OK, and any other result gives false.
        /// </summary>
        public static bool ConfirmResolveLocalConflictsOnce()
        {
            if (MessageDialog.OkCancel(FilesystemUILibraryResources.ResolveWithProposed,
                FilesystemUILibraryResources.ResolveLocalConflictWithProposedWarningOverwrite, MessageBoxResult.Cancel) == MessageBoxResult.OK)
            {
                return true;
            }
            return false;
        }
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> selectedItems = control.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return false;
            }

            // The single-workspace test comes before the conflict tests, so a mixed-workspace
            // selection stays disabled even when it holds conflicts.
            if (!TreeItemsUtil.AreUnderOneWorkspace(selectedItems))
            {
                return false; // multi-workspace in a repository workspace not supported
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
