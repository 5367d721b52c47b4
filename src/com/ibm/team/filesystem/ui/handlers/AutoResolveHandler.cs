/*
 * Runs one round of automatic conflict resolution on the selected pending-changes items.
 * CreateOperation splits the selection into workspace conflicts and local conflicts. If both kinds
 * are present, a modal dialog makes the user keep one kind, and the surviving list becomes a
 * single operation whose size is stored in numberOfConflictsToResolve. RunCompleted later compares
 * that count with the result of a local-conflict run and reports when none or only some were
 * resolved.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui;
using System.Drawing;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.handlers
{
	/// <summary>
	/// This handler is responsible for performing a single iteration of AutoResolve.
	/// </summary>
	public sealed class AutoResolveHandler : GenericAutoResolveHandler, IMenuItemProvider
	{
        private readonly AbstractPendingChangesControl control;

        public AutoResolveHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AutoResolveCommand)
        {
            this.control = control;
        }

        /// <summary>
        /// Prepares the context menu and button contribution for the auto resolve command.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            return new ContributedMenuItem()
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AutoResolveCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AutoResolveCommand.Text,
                CommandBindings = { Binding },
                MenuGroup = MenuGroup.Workspace,
                Relevance = 9
            };
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> treeNode = control.GetSelectedItems();
            if (treeNode == null || treeNode.Count == 0)
                return null; 

            List<ConflictArtifact> conflictArtifactList = TreeItemsToArtifactsUtil.TreeItemToConflictArtifact(treeNode);
            List<LocalConflictArtifact> localConflictArtifactList = TreeItemsToArtifactsUtil.TreeItemToLocalConflictArtifact(treeNode);
           
            // Only one operation is built, so a mixed selection has to be narrowed first; the
            // dialog empties whichever list the user did not pick.
            if (localConflictArtifactList.Count > 0 && conflictArtifactList.Count > 0)
            {
                ChooseConflictType(conflictArtifactList, localConflictArtifactList, FilesystemUILibraryResources.ConflictTypeAutoResolveMessage);
            }

            // After ChooseConflictType at most one list is non-empty. Cancelling empties both
            // lists, so the method returns null and nothing runs.
            if (conflictArtifactList.Count > 0)
            {
                numberOfConflictsToResolve = conflictArtifactList.Count;
                return new AutoResolveOperation(conflictArtifactList);
            }
            else if (localConflictArtifactList.Count > 0)
            {
                numberOfConflictsToResolve = localConflictArtifactList.Count;
                return new AutoResolveLocalConflictsOperation(localConflictArtifactList);
            }
            else
                return null;
        }

		/// <summary>
		/// Mutates both lists in place. Yes (first button, local label) keeps local conflicts by
		/// clearing the workspace ones; No (workspace label, the default) keeps workspace
		/// conflicts; Cancel or any other result clears both.
		/// </summary>
		public static void ChooseConflictType(List<ConflictArtifact> conflictArtifactList, List<LocalConflictArtifact> localConflictArtifactList, string message)
		{
            System.Windows.DependencyObject parent = null;

            string[] buttonNames = new string[] {
                FilesystemUILibraryResources.LocalConflictButtonLabel,
                FilesystemUILibraryResources.WorkspaceConflictButtonLabel,
                FilesystemUILibraryResources.CancelButtonLabel
            };

            BasicMessageDialog dialog = new BasicMessageDialog(parent,
            FilesystemUILibraryResources.ConflictTypeDialogTitle,
            message, SystemIcons.Question, 
            BasicMessageDialog.Yes_No_Cancel, MessageBoxResult.No, buttonNames);

            WPFUtil.ShowModalDialog(dialog);

            MessageBoxResult result = dialog.Result;

            if (result == MessageBoxResult.Yes)
            {
                conflictArtifactList.Clear();
                return;
            }
            else if (result == MessageBoxResult.No)
            {
                localConflictArtifactList.Clear();
                return;
            }
            else {
                conflictArtifactList.Clear();
                localConflictArtifactList.Clear();
                return;
            }
        }


        /// <summary>
        /// Enabled only when the selection lies under one workspace and contains at least one
        /// workspace or local conflict.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> treeNode = control.GetSelectedItems();
            
            if (treeNode == null || treeNode.Count == 0)
                return false;
           
            if (!TreeItemsUtil.AreUnderOneWorkspace(treeNode)) 
                return false;
            
            if (TreeItemsUtil.AreThereConflictsInSelection(treeNode) == true) {
                return true;                
            }
            if (TreeItemsUtil.AreThereLocalConflictsInSelection(treeNode) == true) {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Base handling runs first. The extra messages apply only to successful local-conflict
        /// runs that produced a result.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, System.Exception error) {
            base.RunCompleted(operation, result, cancelled, error);

            if (result && operation is AutoResolveLocalConflictsOperation) {
                var localOp = operation as AutoResolveLocalConflictsOperation;
                var dto = localOp.Result;
                
                if (dto != null  && dto.NumberConflictsResolved == 0) {
                    MessageDialog.Info(ActionTitle, FilesystemUILibraryResources.AutoResolvedNone);
                    return;
                }
                // Example: 5 requested and 3 resolved reports 2 failed out of 5. A resolved count
                // of zero was already handled by the branch above.
                if (dto != null  && dto.NumberConflictsResolved != numberOfConflictsToResolve) {
                    int numFailed = numberOfConflictsToResolve - dto.NumberConflictsResolved;
                    MessageDialog.Info(ActionTitle, string.Format(FilesystemUILibraryResources.AutoResolveSomeFailed, numFailed, numberOfConflictsToResolve));
                    return;
                }
            }
        }
	}
}
