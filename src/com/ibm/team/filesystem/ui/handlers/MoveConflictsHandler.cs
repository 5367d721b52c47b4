/*
 * Moves the structural conflicts selected in a pending changes tree into a component the user
 * picks, then opens a port editor for it. CreateOperation turns the selection into conflict
 * artifacts and takes the workspace from the first selected item. It collects the component ids of
 * the conflicts and asks for a target component in a modal dialog. EvaluateCanExecute decides when
 * the command is offered. PostRun runs after a MoveConflictsOperation that did not fail or get
 * cancelled. It builds a PortEditorInput from the operation's workspace, its chosen component and
 * the current sandbox name, and runs an OpenPortEditorHandler with it.
 */
namespace com.ibm.team.filesystem.ui.handlers {
    using System;
    using System.Collections.Generic;

    using com.ibm.team.filesystem.client.operations;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.filesystem.ui.resources;
    using com.ibm.team.filesystem.ui.uiutil;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.foundation.ui.wpf;

    using System.Windows;
    using System.Windows.Input;

    public sealed class MoveConflictsHandler : OperationCommandHandler, IMenuItemProvider {
        private readonly AbstractPendingChangesControl control;

        public MoveConflictsHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.MoveConflictsCommand) {
            this.control = control;
        }

        public ContributedMenuItem GetContributedMenuItem() {
            var menuItem = new ContributedMenuItem {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.MoveConflictsCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.MoveConflictsCommand.Text,
                CommandBindings = {
                    Binding
                },
                MenuGroup = MenuGroup.CONTEXT_MANAGEMENT,
                Relevance = 8
            };

            return menuItem;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            List<PCTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0) {
                return null;
            }

            List<ConflictArtifact> conflictArtifactList = TreeItemsToArtifactsUtil.TreeItemToStructuralConflictArtifact(items);
            // The workspace of the first item stands for the whole selection, since
            // EvaluateCanExecute requires all items to be under one workspace.
            WorkspaceSyncDTO workspace = items[0].FindHandleOfType<WorkspaceSyncDTO>();
            ComponentSyncDTO chosenComponent = ChooseComponent(workspace, conflictArtifactList);
            // A cancelled component dialog yields null, and then no operation is created.
            if (chosenComponent == null) {
                return null;
            }

            return new MoveConflictsOperation(conflictArtifactList, workspace, chosenComponent);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            List<PCTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0) {
                return false;
            }

            WorkspaceSyncDTO workspace = items[0].FindHandleOfType<WorkspaceSyncDTO>();
            if (workspace == null) {
                return false;
            }

            // The workspace needs at least two components; with zero or one the command is
            // disabled.
            if (workspace.Components == null || workspace.Components.Length < 2) {
                return false;
            }

            if (!TreeItemsUtil.AreUnderOneWorkspace(items)) {
                return false;
            }

            // The command is enabled only when every selected item is a structural conflict.
            if (!TreeItemsUtil.AreAllStructuralConflictsInSelection(items)) {
                return false;
            }

            return true;
        }

        private ComponentSyncDTO ChooseComponent(WorkspaceSyncDTO workspace, List<ConflictArtifact> conflictArtifactList) {
            HashSet<String> componentIdSet = GetComponentIds(conflictArtifactList);
            // No current component is preselected; null is always passed to the dialog.
            string currentComponent = null;

            // The dialog receives the workspace and the set of component ids that own the selected
            // conflicts.
            SelectComponentDialog selectComponentDialog = new SelectComponentDialog(ParentControl, currentComponent, workspace, componentIdSet);
            WPFUtil.ShowModalDialog(selectComponentDialog);
            if(selectComponentDialog.DialogResult.HasValue && selectComponentDialog.DialogResult.Value) {
                return selectComponentDialog.SelectedComponent;
            }

            return null;
        }

        private HashSet<String> GetComponentIds(List<ConflictArtifact> conflictArtifactList) {
            HashSet<String> componentIdSet = new HashSet<string>();
            foreach(ConflictArtifact conflictArtifact in conflictArtifactList) {
                // Artifacts lacking a component or component id are skipped. The set removes
                // duplicates, so three conflicts in one component give one id.
                if (conflictArtifact.componentArtifact != null && conflictArtifact.componentArtifact.component != null && conflictArtifact.componentArtifact.component.ComponentItemId != null) {
                    componentIdSet.Add(conflictArtifact.componentArtifact.component.ComponentItemId);
                }
            }

            return componentIdSet;
        }

        public override String ActionTitle { get { return FilesystemUILibraryResources.MoveConflictsCommand; } }

        protected override String ErrorMessage { get { return FilesystemUILibraryResources.ProblemMovingConflicts; } }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled) {
            // Other operation types skip the port editor and go straight to the base handling.
            if (operation is MoveConflictsOperation) {
                MoveConflictsOperation op = operation as MoveConflictsOperation;
                RoutedUICommand openPortEditor = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor;
                
                // The port editor opens only after a run that had no exception and was not
                // cancelled.
                if(!exceptionOrCancelled) {
                    String repositoryUrl = op.Workspace.RepositoryUrl;
                    String workspaceItemId = op.Workspace.WorkspaceItemId;
                    String workspaceName = op.Workspace.WorkspaceName;
                    String componentItemId = op.Component.ComponentItemId;
                    String componentName = op.Component.ComponentName;
                    // The input names the target component chosen in the dialog, not the
                    // components the conflicts came from, plus the display name of the current
                    // sandbox in SyncCache.
                    PortEditorInput portEditorInput = new PortEditorInput(repositoryUrl, workspaceItemId, workspaceName, componentItemId, componentName, com.ibm.team.filesystem.client.SyncCache.Instance.CurrentSandbox.DisplayName);

                    // The parent control is cast to AbstractPendingChangesControl with "as", so
                    // the handler gets null if the parent is some other type.
                    var handler = new port.OpenPortEditorHandler(this.ParentControl as AbstractPendingChangesControl, openPortEditor, portEditorInput);
                    handler.ExecuteCommandExplicitly(this);
                }
            }

            return base.PostRun(operation, exceptionOrCancelled);
        }
    }
}
