/*
 * Undoes selected checked-in changes in a pending changes view after a yes/no confirmation.
 * CreateOperation reads the control's selection at execution time. It turns each outgoing folder
 * into one change artifact per contained change, turns each outgoing change into a single
 * artifact, and skips every other item type. A failure that reports out-of-sync shares goes to the
 * operation's dilemma handler, and any other failure goes to the base handler. PostRun, only after
 * a run that neither threw nor was cancelled, reports inaccessible files and may prompt to release
 * locks before starting an unlock operation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.common;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class UndoCheckedInChangesHandler : OperationCommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// Source of the selection for both CreateOperation and EvaluateCanExecute.
        /// </summary>
        private readonly AbstractPendingChangesControl pendingChangesControl;

        public UndoCheckedInChangesHandler(AbstractPendingChangesControl parentControl, FilesystemOperationContextManager contextManager)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UndoCheckedInChangesCommand)
        {
            this.pendingChangesControl = parentControl;
            // Each handler gets its own operation context for the control, and CreateOperation
            // fills it with the selection.
            this.OperationContext = contextManager.CreateFilesystemOperationContext(parentControl);
        }

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.UndoCheckedInChanges; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemUndoingChanges; }
        }

        /// <summary>
        /// Menu entry in the ADD_TO group with relevance 7, using the undo overlay image and this
        /// handler's command binding.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            return new ContributedMenuItem
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UndoCheckedInChangesCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UndoCheckedInChangesCommand.Text,
                CommandBindings = { this.Binding },
                MenuGroup = MenuGroup.ADD_TO,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.UNDO_OVR),
                Relevance = 7
            };
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> selectedItems = pendingChangesControl.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return null;
            }
            // The context is set before the confirmation, so it holds the selection even when the
            // user declines.
            this.OperationContext.SetContext(selectedItems);

            // Declining yields no operation.
            if (!ConfirmUndoOnce())
            {
                return null;
            }

            List<ChangeArtifact> artifacts = new List<ChangeArtifact>();
            foreach (PCTreeItem treeItem in selectedItems)
            {
                // A folder is expanded into its changes. For example, a folder holding three
                // changes yields three ChangeArtifacts, each paired with the folder's change set
                // artifact.
                if (treeItem.Type == PCTreeItemType.OUTGOING_FOLDER)
                {

                    ChangeFolderArtifact folderArtifact = treeItem.ToArtifact() as ChangeFolderArtifact;

                    // add all the changes contained in the path
                    if (null != folderArtifact)
                    {
                        foreach (var change in folderArtifact.changes)
                        {
                            artifacts.Add(new ChangeArtifact(folderArtifact.changeSetArtifact, change));
                        }
                    }
                }
                else if (treeItem.Type == PCTreeItemType.CHANGE_OUTGOING)
                {
                    // Single outgoing changes map to one artifact each, and other item types add
                    // nothing.
                    artifacts.Add(treeItem.ToArtifact() as ChangeArtifact);
                }
            }


            return new UndoCheckedInChangesOperation(artifacts);
        }

        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            UndoCheckedInChangesOperation undocheckedinchangesoperation = operation as UndoCheckedInChangesOperation;
            if (undocheckedinchangesoperation == null)
            {
                return base.HandleOperationFailure(operation);
            }

            var result = undocheckedinchangesoperation.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // Only out-of-sync shares get special handling here. They are shown and false is
            // returned without a rerun.
            if (result.OutOfSyncShares != null)
            {
                undocheckedinchangesoperation.OutOfSyncDilemma.Handle(this.ParentControl, this.ActionTitle, result.OutOfSyncShares);
                return false;
            }
            else
            {
                return base.HandleOperationFailure(operation);
            }
        }

        /// <summary>
        /// No is the default button, so only an explicit Yes lets the undo proceed.
        /// </summary>
        private bool ConfirmUndoOnce()
        {
            if (MessageDialog.YesNo(this.ActionTitle, FilesystemUILibraryResources.UndoChangesWarning, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enabled only for a non-empty selection under one workspace that TreeItemsUtil finds to
        /// contain no complete change set.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> selectedItems = pendingChangesControl.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return false;
            }


            if (!TreeItemsUtil.AreUnderOneWorkspace(selectedItems))
            {
                return false;
            }

            if (TreeItemsUtil.AreThereCompleteChangeSets(selectedItems))
            {
                return false;
            }

            return true;
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            if (operation is UndoCheckedInChangesOperation)
            {
                UndoCheckedInChangesOperation undoCheckedInOperation = operation as UndoCheckedInChangesOperation;
                UndoCheckedInChangesResultDTO undoCheckedInResult = undoCheckedInOperation.Result;

                // Nothing in this block runs after an exception or a cancel, or when there is no
                // result.
                if (!exceptionOrCancelled && undoCheckedInResult != null)
                {
                    // The inaccessible-files notice appears whenever the dilemma lists them, even
                    // if the list is empty.
                    if (undoCheckedInResult.UpdateDilemma != null &&
                        undoCheckedInResult.UpdateDilemma.InaccessibleForUpdate != null)
                    {
                        MessageDialog.DetailedInfo(null, this.ActionTitle, "These files could not be updated because they are inaccessible", "");
                    }

                    // Prompts only when the operation carries no preset AutoReleaseLocks choice
                    // and the result lists at least one lock.
                    if (undoCheckedInOperation.AutoReleaseLocks == null &&
                        undoCheckedInResult.LocksToRelease != null &&
                        undoCheckedInResult.LocksToRelease.Length > 0)
                    {
                        IAutoLockOptions lockOptions = ScmClient.DefaultInstance.AutoLockOptions;
                        String selectedAction = lockOptions.UndoLockedAction;

                        // selectedAction is passed by ref so the dialog can change the remembered
                        // undo choice, which is saved only when it differs.
                        var toBeReleased = AutoLockUtil.PromptForLocks(this.ParentControl, undoCheckedInResult.LocksToRelease, true, FilesystemUILibraryResources.Locks_Undo, ref selectedAction);
                        if (lockOptions.UndoLockedAction != selectedAction)
                        {
                            lockOptions.UndoLockedAction = selectedAction;
                            lockOptions.Save();
                        }

                        if (toBeReleased != null)
                        {
                            // releasing locks will run a similar job to this operation, so ony release locks in postRun, to prevent race conditions
                            this.RunOperationWithProgressViewer(new UnlockLocksOperation(System.Windows.Threading.Dispatcher.CurrentDispatcher, toBeReleased));
                        }
                    }
                }

            }

            return true;
        }
    }
}
