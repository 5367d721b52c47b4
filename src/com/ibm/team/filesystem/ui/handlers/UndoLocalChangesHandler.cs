/*
 * Builds and runs an undo of local changes from the pending-changes selection. EvaluateCanExecute
 * enables the command only for a non-empty, single-workspace selection that holds unresolved
 * items. CreateOperation reads the selection again when the command executes, records it as
 * context, asks for confirmation, then flattens components, unresolved folders and single local
 * changes into one list of LocalChangeArtifact for UndoLocalChangesOperation. After the run,
 * HandleOperationFailure sends out-of-sync shares to the operation's own prompt. PostRun reports
 * deleted content and offers to release locks the server left, saving the chosen lock action in
 * the shared auto-lock options.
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
    /// <summary>
    /// Menu command that undoes local, not yet checked-in changes in the selection, taken from
    /// components, unresolved folders or single local changes, once the user confirms.
    /// </summary>
    public class UndoLocalChangesHandler : OperationCommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// The control is kept instead of a fixed item list, so EvaluateCanExecute and
        /// CreateOperation each read the live selection, unlike the suspend handler.
        /// </summary>
        private readonly AbstractPendingChangesControl pendingChangesControl;

        public UndoLocalChangesHandler(AbstractPendingChangesControl parentControl, FilesystemOperationContextManager contextManager)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UndoLocalChangesCommand)
        {
            this.pendingChangesControl = parentControl;
            // The context comes from the manager and is bound to this control. CreateOperation
            // fills it with the selection on each run.
            this.OperationContext = contextManager.CreateFilesystemOperationContext(parentControl);
        }

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.UndoLocalChanges; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemUndoingChanges; }
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            // Same menu group, relevance and undo icon as the undo-checked-in command.
            return new ContributedMenuItem
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UndoLocalChangesCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UndoLocalChangesCommand.Text,
                CommandBindings = { this.Binding },
                MenuGroup = MenuGroup.ADD_TO,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.UNDO_OVR),
                Relevance = 7
            };
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Taken fresh here, so the operation acts on whatever is selected when the command
            // executes, not when it was enabled.
            List<PCTreeItem> selectedItems = pendingChangesControl.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                // A null operation means nothing runs and the context stays unchanged.
                return null;
            }
            // Context is set before the confirmation, so it is recorded even when the user
            // declines.
            this.OperationContext.SetContext(selectedItems);

            if (!ConfirmUndoOnce())
            {
                return null;
            }

            // Artifacts follow selection order and are not deduplicated, so selecting a folder and
            // one of its changes adds that change twice.
            List<LocalChangeArtifact> artifacts = new List<LocalChangeArtifact>();
            foreach (PCTreeItem treeItem in selectedItems)
            {
                // An unresolved component node expands to every local change in every unresolved
                // folder under it. Folders with null LocalChanges are skipped.
                if (treeItem.Type == PCTreeItemType.UNRESOLVED)
                {

                    ComponentArtifact componentArtifact = treeItem.ToArtifact() as ComponentArtifact;
                    if (null != componentArtifact)
                    {
                        // Every change found here is tied to the component artifact itself, not to
                        // the folder it sits in.
                        foreach (var folder in componentArtifact.component.Unresolved)
                        {
                            if (folder.LocalChanges != null)
                            {
                                foreach (var change in folder.LocalChanges)
                                {
                                    artifacts.Add(new LocalChangeArtifact(componentArtifact, change));
                                }
                            }
                        }
                    }
                }
                else if (treeItem.Type == PCTreeItemType.UNRESOLVED_FOLDER)
                {
                    // A folder's changes are tied to its owning component artifact, the same as
                    // the component-level case. A folder with null localChanges adds nothing.
                    UnresolvedFolderArtifact unresolvedFolderArtifact = treeItem.ToArtifact() as UnresolvedFolderArtifact;

                    // add all the local changes contained in the path
                    if (null != unresolvedFolderArtifact && null != unresolvedFolderArtifact.localChanges)
                    {
                        foreach (var change in unresolvedFolderArtifact.localChanges)
                        {
                            artifacts.Add(new LocalChangeArtifact(unresolvedFolderArtifact.componentArtifact, change));
                        }
                    }
                }
                else if (treeItem.Type == PCTreeItemType.LOCALCHANGE)
                {
                    // Any other item type, such as a change set or a checked-in change, adds
                    // nothing.
                    artifacts.Add(treeItem.ToArtifact() as LocalChangeArtifact);
                }
            }

            // An operation is returned even when the list is empty, for example when only skipped
            // types were selected.
            return new UndoLocalChangesOperation(artifacts);
        }

        /// <summary>
        /// Out-of-sync shares get the operation's own prompt and false. A missing operation of this
        /// type, a missing result or any other failure goes to the base handler.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            UndoLocalChangesOperation undolocalchangesoperation = operation as UndoLocalChangesOperation;
            if (undolocalchangesoperation == null)
            {
                return base.HandleOperationFailure(operation);
            }

            var result = undolocalchangesoperation.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // Only out-of-sync shares have a special prompt here. There is no uncommitted-changes
            // prompt or rerun as in suspend.
            if (result.OutOfSyncShares != null)
            {
                undolocalchangesoperation.OutOfSyncDilemma.Handle(this.ParentControl, this.ActionTitle, result.OutOfSyncShares);
                return false;
            }
            else
            {
                return base.HandleOperationFailure(operation);
            }
        }

        /// <summary>
        /// True only when the dialog returns Yes. Any other result leaves CreateOperation with
        /// nothing to run.
        /// </summary>
        private bool ConfirmUndoOnce()
        {
            // No is the default button, so pressing Enter does not undo anything.
            if (MessageDialog.YesNo(this.ActionTitle, FilesystemUILibraryResources.UndoChangesWarning, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                return true;
            }
            return false;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> selectedItems = pendingChangesControl.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return false;
            }

            // A mixed-workspace selection disables the command before item types are looked at.
            if (!TreeItemsUtil.AreUnderOneWorkspace(selectedItems))
            {
                return false;
            }

            // Enabled only when the selection holds unresolved items, which are the only types
            // CreateOperation collects.
            if (!TreeItemsUtil.AreThereUnresolved(selectedItems))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true on every path. Only an operation of this type with a result gets the
        /// deleted-content and lock prompts.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            UndoLocalChangesOperation undoLocalChangesOperation = operation as UndoLocalChangesOperation;
            if (null != undoLocalChangesOperation)
            {
                // With no result, neither message nor lock prompt is shown.
                UndoLocalChangesResultDTO undoLocalChangesResult = undoLocalChangesOperation.Result;
                if (null != undoLocalChangesResult)
                {

                    // SandboxUpdateDilemma is read without a null check, so it is assumed to be
                    // set whenever a result exists.
                    if (undoLocalChangesResult.SandboxUpdateDilemma.DeletedContentShareables != null &&
                        undoLocalChangesResult.SandboxUpdateDilemma.DeletedContentShareables.Length > 0)
                    {
                        HandleDeletedContentUtil.ShowMessageForDeletedContentShareables(ParentControl,
                            undoLocalChangesResult.SandboxUpdateDilemma.DeletedContentShareables,
                            FilesystemUILibraryResources.UndoLocalChanges,
                            PendingChangesConstants.PC_DeletedContentShareablesMessage);
                    }

                    // The lock prompt runs even after a cancelled or failed run, as in suspend. It
                    // shares the UndoLockedAction setting with undo-checked-in.
                    if (undoLocalChangesOperation.AutoReleaseLocks == null &&
                        undoLocalChangesResult.LocksToRelease != null &&
                        undoLocalChangesResult.LocksToRelease.Length > 0)
                    {
                        IAutoLockOptions lockOptions = ScmClient.DefaultInstance.AutoLockOptions;
                        // The remembered undo choice is offered as the default and may be replaced
                        // by the user's pick.
                        String selectedAction = lockOptions.UndoLockedAction;

                        // The locks come from the server result. A null return means no locks are
                        // released.
                        var toBeReleased = AutoLockUtil.PromptForLocks(this.ParentControl, undoLocalChangesResult.LocksToRelease, true, FilesystemUILibraryResources.Locks_Undo, ref selectedAction);
                        // Written only when the choice changed, so the options are not saved on
                        // every run.
                        if (lockOptions.UndoLockedAction != selectedAction)
                        {
                            lockOptions.UndoLockedAction = selectedAction;
                            lockOptions.Save();
                        }

                        // The unlock runs as a separate operation on the current dispatcher, after
                        // this one has finished.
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
