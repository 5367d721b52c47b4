/*
 * Removes the pending patches selected in a pending-changes control once the user confirms, and
 * contributes the matching menu entry. CreateOperation gathers patches from single patch items and
 * from pending-patch groups into one list and wraps them in a RemovePatchOperation for the
 * OperationCommandHandler base. RunCompleted refreshes the view before passing the outcome to the
 * base class. The command is enabled for any non-empty selection.
 */
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.handlers {

    public class RemovePendingPatchesHandler : OperationCommandHandler, IMenuItemProvider {
        private readonly AbstractPendingChangesControl control;
        public RemovePendingPatchesHandler(AbstractPendingChangesControl parentControl)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RemovePendingPatchesCommand) {
            control = parentControl;
        }
        #region Properties
        public override string ActionTitle {
            get {
                return FilesystemUILibraryResources.RemovePendingPatches_Title;
            }
        }

        protected override string ErrorMessage {
            get {
                return FilesystemUILibraryResources.RemovePendingPatches_Failed;
            }
        }
        #endregion

        public ContributedMenuItem GetContributedMenuItem() {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RemovePendingPatchesCommand;
            item.Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RemovePendingPatchesCommand.Text;
            item.Icon = FilesystemImageCollection.GetImage("images\\clear.gif");
            item.CommandBindings.Add(this.Binding);
            item.MenuGroup = MenuGroup.OPERATIONS;
            item.Relevance = 9;
            return item;
        }


        /// <summary>
        /// Returns null, and so builds no operation, when the selection is empty or the user
        /// declines the confirmation.
        /// </summary>
        protected override com.ibm.team.foundation.core.operations.AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            List<PCTreeItem> selectedPCTreeItems = control.GetSelectedItems();

            if (selectedPCTreeItems == null || selectedPCTreeItems.Count == 0) {
                return null;
            }
            if (!ConfirmRemoveOperation())
            {
                return null;
            }
            List<ChangeSetSyncDTO> patchList = new List<ChangeSetSyncDTO>();
            // Holds the cfa of the last matching artifact in selection order. The whole patchList
            // is passed together with that single value.
            String cfa = null;
            foreach (PCTreeItem item in selectedPCTreeItems)
            {
                if (item.Type == PCTreeItemType.PATCH)
                {
                    PatchArtifact patchArtifact = item.ToArtifact() as PatchArtifact;
                    if (patchArtifact != null)
                    {
                        patchList.Add(patchArtifact.patch);
                        cfa = patchArtifact.cfa;
                    }
                }
                else if (item.Type == PCTreeItemType.PENDING_PATCHES)
                {
                    PendingPatchesArtifact pendingPatchesArtifact = item.ToArtifact() as PendingPatchesArtifact;
                    if (pendingPatchesArtifact != null)
                    {
                        List<ChangeSetSyncDTO> pendingPatches = pendingPatchesArtifact.pendingPatches;
                        // A group whose list is null adds no patches but still sets cfa.
                        if (pendingPatches != null)
                        {
                            patchList.AddRange(pendingPatches);
                        }
                        cfa = pendingPatchesArtifact.cfa;
                    }
                }
            }
            // If no selected item is a patch or a pending-patches group, the list is empty and cfa
            // is still null when the operation is built.
            return new RemovePatchOperation(cfa, patchList);
        }

        /// <summary>
        /// Refreshes the view before calling the base, whether the run succeeded, failed or was
        /// cancelled.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error) {
            control.RefreshView();
            base.RunCompleted(operation, result, cancelled, error);
        }

        /// <summary>
        /// Asks the user to confirm removing the pending patches; returns true if the user selects OK
        /// </summary>
        private static bool ConfirmRemoveOperation() {
            // Cancel is passed as the dialog's default result. Only an explicit OK confirms; any
            // other result counts as declining.
            MessageBoxResult result = MessageDialog.OkCancel(FilesystemUILibraryResources.PendingPatchedWarningDialogTitle, FilesystemUILibraryResources.PendingPatchedWarningDialogMessage, MessageBoxResult.Cancel);
            return result == MessageBoxResult.OK;
        }

        /// <summary>
        /// Only checks that something is selected; the item types are sorted out later in
        /// CreateOperation.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            List<PCTreeItem> selectedItems = control.GetSelectedItems();
            return selectedItems != null && selectedItems.Count != 0;

        }
    }
}
