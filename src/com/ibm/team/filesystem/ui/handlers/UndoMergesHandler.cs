/*
 * Undoes merges for outgoing changes selected in a pending-changes tree. EvaluateCanExecute allows
 * this only for a non-empty selection under one workspace that contains no complete change sets.
 * CreateOperation stores the selection on the operation context, asks once for confirmation, and
 * turns folder and change nodes into ChangeArtifact entries for an UndoMergesOperation.
 * Out-of-sync shares in a failed result go to the operation's dilemma handler, and PostRun reports
 * files that could not be updated.
 */
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class UndoMergesHandler : OperationCommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// Kept with its concrete type so the selection can be read. The base class receives the
        /// same control as a plain parent.
        /// </summary>
        private readonly AbstractPendingChangesControl pendingChangesControl;

        public UndoMergesHandler(AbstractPendingChangesControl parentControl, FilesystemOperationContextManager contextManager)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UndoMergesCommand)
        {
            this.pendingChangesControl = parentControl;
            // Each handler creates its own operation context from the given control.
            OperationContext = contextManager.CreateFilesystemOperationContext(parentControl);
        }

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.UndoMerges; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemUndoingMerges; }
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            // The item is bound to the same command, and CommandBindings carries this handler's
            // Binding so choosing the item runs this handler.
            return new ContributedMenuItem
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UndoMergesCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UndoMergesCommand.Text,
                CommandBindings = { Binding },
                MenuGroup = MenuGroup.ACCEPT_FROM_STREAM_ITEM,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.UNDO_OVR),
                Relevance = 6
            };
        }

        /// <summary>
        /// Handles the invocation of the undo merges operation.
        /// </summary>     
        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> selected = pendingChangesControl.GetSelectedItems();
            if (selected == null || selected.Count == 0)
            {
                return null;
            }
            // The context is set before confirmation, so it holds the selection even when the user
            // declines.
            OperationContext.SetContext(selected);

            // No is the default button; any answer other than Yes returns no operation.
            if (!ConfirmUndoOnce())
            {
                return null;
            }

            List<ChangeArtifact> changeArtifacts = new List<ChangeArtifact>();
            // A folder node expands into one artifact per zenvonor holds, all tied to the
            // folder's change set. Single outgoing changes are added as they are. Any other node
            // type is skipped, so a selection can produce an empty list.
            foreach (PCTreeItem item in selected)
            {
                if (item.Type == PCTreeItemType.OUTGOING_FOLDER)
                {
                    ChangeFolderArtifact changeFolder = item.ToArtifact() as ChangeFolderArtifact;
                    if (changeFolder != null)
                    {
                        foreach (ChangeSyncDTO change in changeFolder.changes)
                        {
                            changeArtifacts.Add(new ChangeArtifact(changeFolder.changeSetArtifact, change));
                        }
                    }
                }
                else if (item.Type == PCTreeItemType.CHANGE_OUTGOING)
                {
                    ChangeArtifact changeArtifact = item.ToArtifact() as ChangeArtifact;
                    changeArtifacts.Add(changeArtifact);
                }
            }

            return new UndoMergesOperation(changeArtifacts);
        }

        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            UndoMergesOperation op = operation as UndoMergesOperation;
            if (op == null)
            {
                return base.HandleOperationFailure(operation);
            }

            UndoMergesResultDTO result = op.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // Out-of-sync shares stop without a retry. Any other failure gets the base handling.
            if (result.OutOfSyncShares != null)
            {
                op.OutOfSyncDilemma.Handle(ParentControl, ActionTitle, result.OutOfSyncShares);
                return false;
            }

            return base.HandleOperationFailure(operation);
        }

        private bool ConfirmUndoOnce()
        {
            MessageBoxResult userConfirmation = MessageDialog.YesNo(ActionTitle,
                FilesystemUILibraryResources.UndoMergesWarning,
                MessageBoxResult.No);

            if (userConfirmation == MessageBoxResult.Yes)
            {
                return true;
            }
            return false;
        }

        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> selected = pendingChangesControl.GetSelectedItems();
            if (selected == null || selected.Count == 0)
            {
                return false;
            }

            // A selection that spans several workspaces disables the command.
            if (!TreeItemsUtil.AreUnderOneWorkspace(selected))
            {
                return false;
            }

            // Any complete change set in the selection also disables the command.
            if (TreeItemsUtil.AreThereCompleteChangeSets(selected))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns true. The inaccessible-files notice appears only for a run that ended
        /// without exception or cancellation and whose result lists files inaccessible for update;
        /// its detail text is empty.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            if (operation is UndoMergesOperation)
            {
                UndoMergesResultDTO result = (operation as UndoMergesOperation).Result;
                if (!exceptionOrCancelled && result != null && result.UpdateDilemma != null
                    && result.UpdateDilemma.InaccessibleForUpdate != null)
                {
                    MessageDialog.DetailedInfo(null, ActionTitle,
                        FilesystemUILibraryResources.ProblemInaccessibleFiles, "");
                }
            }
            return true;
        }
    }
}
