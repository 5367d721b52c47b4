/*
 * Completes the change sets selected in a pending changes tree, and separately completes selected
 * port output change sets. CreateOperation sorts the selection into two lists. Ordinary change
 * sets, including every suspended change set under a suspended component node, go into the
 * CompleteOperation. Change sets that PortsUtil reports as port output go to a modal dialog. The
 * ports picked in that dialog are kept in two fields that PostRun reads after the operation. So
 * each PostRun acts on whatever the latest CreateOperation call stored.
 */
namespace com.ibm.team.filesystem.ui.handlers {
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    using com.ibm.team.filesystem.client.operations;
    using com.ibm.team.filesystem.ui.handlers.port;
    using com.ibm.team.filesystem.ui.resources;
    using com.ibm.team.filesystem.ui.usercontrols;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.foundation.ui.wpf;

    using System.Windows;

    public class CompleteChangeSetHandler : OperationCommandHandler, IMenuItemProvider {
        private readonly AbstractPendingChangesControl control;
        /// <summary>
        /// Set only when the port dialog was confirmed; together with portsToComplete it carries
        /// state from CreateOperation to PostRun.
        /// </summary>
        private bool includesPortsToComplete = false;
        private List<ChangeSetArtifact> portsToComplete;

        public CompleteChangeSetHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CompleteChangeSetsCommand) {
            this.control = control;
        }

        public override string ActionTitle {
            get {
                return FilesystemUILibraryResources.CompleteChangeSets;
            }
        }

        protected override string ErrorMessage {
            get {
                return FilesystemUILibraryResources.ProblemCompletingChangeSets;
            }
        }

        public ContributedMenuItem GetContributedMenuItem() {
            var menuItem = new ContributedMenuItem {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CompleteChangeSetsCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CompleteChangeSetsCommand.Text,
                Icon = FilesystemImageCollection.GetImage("images\\compchange.gif"),
                CommandBindings = {
                    Binding
                },
                MenuGroup = MenuGroup.NEW_CONTENT,
                Relevance = 9
            };

            return menuItem;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            List<PCTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0) {
                return null;
            }

            // Reset on every invocation so ports chosen in an earlier run are not completed again
            // by this run's PostRun.
            this.includesPortsToComplete = false;
            this.portsToComplete = null;

            List<ChangeSetArtifact> artifactList = new List<ChangeSetArtifact>();
            List<ChangeSetArtifact> outgoingOrSuspendedArtifactList = new List<ChangeSetArtifact>();
            foreach (PCTreeItem item in items) {
                // A suspended component node expands to all of its component's suspended change
                // sets, each wrapped with SUSPENDED status; a node that does not convert to a
                // ComponentArtifact adds nothing.
                if (item.Type == PCTreeItemType.SUSPENDED) {
                    ComponentArtifact componentArtifact = item.ToArtifact() as ComponentArtifact;

                    if (componentArtifact != null) {
                        foreach (rest.client.sync.ChangeSetSyncDTO changeSet in componentArtifact.component.Suspended) {
                            artifactList.Add(new ChangeSetArtifact(componentArtifact, changeSet, ArtifactStatus.SUSPENDED));
                        }
                    }
                } else if (item.Type == PCTreeItemType.OUTGOING_CHANGESET || item.Type == PCTreeItemType.SUSPENDED_CHANGESET) {
                    ChangeSetArtifact changeSetArtifact = item.ToArtifact() as ChangeSetArtifact;

                    if (changeSetArtifact != null) {
                        rest.client.sync.ComponentSyncDTO componentSyncDTO = changeSetArtifact.componentArtifact.component;
                        rest.client.sync.WorkspaceSyncDTO workspaceSyncDTO = changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace;

                        // The port output test needs the change set plus the repository URL,
                        // workspace id and component id of the workspace and component that own
                        // it.
                        if (PortsUtil.IsPortOutputChangeSet(changeSetArtifact.changeSet, workspaceSyncDTO.RepositoryUrl, workspaceSyncDTO.WorkspaceItemId, componentSyncDTO.ComponentItemId)) {
                            outgoingOrSuspendedArtifactList.Add(changeSetArtifact);
                        } else {
                            artifactList.Add(changeSetArtifact);
                        }
                    }
                }
            }

            // The dialog appears only when at least one port output change set was selected;
            // otherwise the fields stay reset and PostRun does nothing extra.
            if (outgoingOrSuspendedArtifactList.Count > 0) {
                List<ChangeSetArtifact> outportsToComplete;
                if (ShowCompletePortDialog(outgoingOrSuspendedArtifactList, out outportsToComplete)) {
                    this.includesPortsToComplete = true;
                    this.portsToComplete = outportsToComplete;
                } else {
                    // Cancelling the port dialog returns null, so no CompleteOperation is built
                    // for the ordinary change sets either.
                    return null;
                }
            }

            // artifactList may be empty here, for example when only port output change sets were
            // selected and confirmed; the operation is still created.
            return new CompleteOperation(artifactList);
        }

        private bool ShowCompletePortDialog(List<ChangeSetArtifact> portArtifactList, out List<ChangeSetArtifact> portsToComplete) {
            // The out parameter must be assigned on every path; it stays null when the dialog is
            // not confirmed.
            portsToComplete = null;
            SelectPortsToCompleteDialog portsDialog = new SelectPortsToCompleteDialog(portArtifactList);
            WPFUtil.ShowModalDialog(portsDialog);
            // DialogResult is nullable, so only an explicit true counts as confirmation; closing
            // the dialog leaves it null or false.
            if (portsDialog.DialogResult.HasValue && portsDialog.DialogResult.Value) {
                portsToComplete = portsDialog.PortsToComplete;
                return true;
            }

            return false;
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled) {
            // Ports are completed through PortActionHandlerUtil only when the dialog was confirmed
            // and returned at least one port; an empty selection in the dialog skips this call.
            if (includesPortsToComplete && portsToComplete != null && portsToComplete.Count > 0) {
                PortActionHandlerUtil.Instance.CompleteMultipleCurrentPorts(control, portsToComplete);
            }
            
            return base.PostRun(operation, exceptionOrCancelled);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            List<PCTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0) {
                return false;
            }

            // Mixed selections across workspaces disable the command.
            if (!TreeItemsUtil.AreUnderOneWorkspace(items)) {
                return false;
            }

            // The command is disabled as soon as any selected change set is already complete.
            if (TreeItemsUtil.AreThereCompleteChangeSets(items)) {
                return false;
            }

            return true;
        }
    }
}
