/*
 * Merges the selected patch items of a pending-changes control into the workspace and supplies the
 * matching context-menu entry. Running the command reads the selection, asks the user to confirm,
 * keeps only the PATCH items and passes them to a MergePatchOperation. When the run ends, the
 * merge result decides whether an info dialog about failed automatic resolution is shown, and then
 * the sync view is refreshed. The command is enabled whenever anything is selected, even if the
 * selection holds no patch.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui.handlers 
{
    public class MergePatchHandler : OperationCommandHandler, IMenuItemProvider 
    {
        private readonly AbstractPendingChangesControl control;
        
        public MergePatchHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.MergeIntoWorkspaceCommand)
        {
            this.control = control;
        }

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.MergeIntoWorkspace_Title; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.MergeIntoWorkspace_Failed; }
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            // The menu item carries this handler's own command binding, so clicking it runs the
            // same CreateOperation path as the command.
            ContributedMenuItem cmi = new ContributedMenuItem
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.MergeIntoWorkspaceCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.MergeIntoWorkspaceCommand.Text,
                Icon = FilesystemImageCollection.GetImage("images\\accept_action.gif"),
                CommandBindings = { this.Binding },
                MenuGroup = MenuGroup.Actions,
                Relevance = 9
            };
            return cmi;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> selectedNodes = control.GetSelectedItems ();
            // An empty selection, or a declined confirmation, gives back null instead of an
            // operation.
            if (selectedNodes == null || selectedNodes.Count == 0) {
                return null;
            }
            if (!ConfirmMergeOnce())
            {
                return null;
            }
            List<client.operations.PatchArtifact> patches = new List<client.operations.PatchArtifact>();
			foreach (PCTreeItem selectedItem in selectedNodes) {
				if (selectedItem.Type == PCTreeItemType.PATCH) {
                    // Nodes that are not patches are skipped, so a selection with no patches still
                    // builds an operation, with an empty list.
                    patches.Add(selectedItem.ToArtifact() as client.operations.PatchArtifact);
				}
			}
			return new client.operations.MergePatchOperation(patches);
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            if (operation != null && operation is client.operations.MergePatchOperation)
            {
                MergePatchDTO mergePatchResult = (operation as client.operations.MergePatchOperation).Result;
                // A cancelled run, a run with an error, or a missing result skips both the dialog
                // and the sync refresh.
                if (!cancelled && error == null && mergePatchResult != null ) 
                {                    
                    // The dialog shows when any hunk failed or when no hunk matched at all; for
                    // example, a patch whose context matches nothing leaves SomeHunksMatched
                    // false.
                    if (mergePatchResult.SomeHunksFailed || !mergePatchResult.SomeHunksMatched)
                    {
                        MessageDialog.Info(FilesystemUILibraryResources.MergeIntoWorkspaceAutoResolve, FilesystemUILibraryResources.MergeIntoWorkspaceFailedAutoResolve);
                    } 
                    client.SyncCache.Instance.RaiseSyncViewEvent();
                }
            }
            // The base completion runs for every outcome, after the patch-specific handling.
            base.RunCompleted(operation, result, cancelled, error);
        }

        private Boolean ConfirmMergeOnce()
        {            
            // Cancel is the default button, so only an explicit OK returns true.
            if (MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.MergeWarning, MessageBoxResult.Cancel) == MessageBoxResult.OK)
            {
                return true;
            }
            else
            {
                return false;
            }            
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> selections = control.GetSelectedItems();
            if (selections == null || selections.Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
