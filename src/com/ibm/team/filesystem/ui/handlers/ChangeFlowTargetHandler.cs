/*
 * Opens the flow-target change dialog for the workspace or components selected in the pending
 * changes view. CreateOperation records the selection in the operation context. It then fills a
 * FlowTargetInputObject with the workspace or components to change, plus the source and current
 * target repositories, and launches the SCM UI. It returns null on every path, so the base handler
 * never runs an operation. EvaluateCanExecute enables the command only when flow targets are not
 * being shown and the selection is an acceptable mix of non-stream workspace and component nodes
 * from one workspace.
 */
using System;
using com.ibm.team.filesystem.ui.resources;
using System.Windows.Input;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui.handlers
{
	public class ChangeFlowTargetHandler : OperationCommandHandler, IMenuItemProvider
	{
        private readonly AbstractPendingChangesControl pendingChangesControl;

        public ChangeFlowTargetHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager manager)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ChangeFlowTargetCommand)
        {
            pendingChangesControl = control;
            OperationContext = manager.CreateFilesystemOperationContext(control);
		}

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.ChangeFlowTarget;
            }
        }

        /// <summary>
        /// Used together with ActionTitle when a launch failure is reported to the user.
        /// </summary>
        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.ChangeFlowTarget_Failed;
            }
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            return new ContributedMenuItem()
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ChangeFlowTargetCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ChangeFlowTargetCommand.Text,
                Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_CHANGE_FLOWTARGET),
                CommandBindings = { Binding },
                MenuGroup = MenuGroup.Workspace,
                Relevance = 6
            };
        }

        protected override com.ibm.team.foundation.core.operations.AbstractOperation CreateOperation(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> selectedElements = pendingChangesControl.GetSelectedItems();
            if (selectedElements == null || selectedElements.Count < 1) {
                return null;
            }

            OperationContext.SetContext(selectedElements);
            com.ibm.team.scm.common.FlowTargetInputObject flowTargetInputObject = new com.ibm.team.scm.common.FlowTargetInputObject();
            flowTargetInputObject.ComponentToChange = new List<ComponentSyncDTO>();

            // Each workspace node sets that workspace as the change target, and each component
            // node appends its component. The last node seen decides WorkspaceToBeChanged, and any
            // other node type aborts without launching.
            foreach (PCTreeItem node in selectedElements) {
                WorkspaceSyncDTO workspaceInContext = null;

                if (node.Type == PCTreeItemType.WORKSPACE) {
                    WorkspaceSyncDTO sandbox = node.Handle as WorkspaceSyncDTO;
                    workspaceInContext = sandbox;
                    flowTargetInputObject.WorkspaceToChange = sandbox;
                    flowTargetInputObject.WorkspaceToBeChanged = true;
                } else if (node.Type == PCTreeItemType.COMPONENT) {
                    // A component's workspace is taken from the nearest ancestor handle of that
                    // type.
                    workspaceInContext = (WorkspaceSyncDTO)node.FindHandleOfType<WorkspaceSyncDTO>();
                    ComponentSyncDTO component = node.Handle as ComponentSyncDTO;
                    flowTargetInputObject.ComponentToChange.Add(component);
                    flowTargetInputObject.WorkspaceToBeChanged = false;
                } else {
                    if (workspaceInContext == null) {
                        RTCTrace.Msg(TraceLevel.Error, "Flow target's WorkspaceSyncDTO should never be null!");
                    }
                    RTCTrace.Msg(TraceLevel.Warning, "Flow target can be changed only for workspace or component. Control should never reach here!");
                    return null;
                }

                // Repository data is recomputed for each node until one finds an existing target.
                // After that WasTargetSet is true, and later nodes skip this block.
                if (!flowTargetInputObject.WasTargetSet) {
                    // If the workspace's repository is not logged in, the user is asked to
                    // connect. A null or disconnected repository, or one with a different URL,
                    // cancels the whole command.
                    if (!workspaceInContext.RepositoryLoggedIn) {
                        var repo = RepositoryConnectionUtils.ValidateRepositoryConnection(ParentControl, workspaceInContext.RepositoryUrl);
                        if (repo == null || repo.State != com.ibm.team.repository.common.TeamRepositoryState.Connected || repo.ConnectionInfo.RepositoryURI != workspaceInContext.RepositoryUrl) {
                            return null;
                        }
                    }
                    var sourceRepository = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceInContext.RepositoryUrl);
                    flowTargetInputObject.ActiveWorkspaceItemId = workspaceInContext.WorkspaceItemId;
                    flowTargetInputObject.SourceRepository = sourceRepository;

                    // The incoming target URL wins, and the outgoing one is used only when the
                    // incoming one is null. A null or empty result means no target is set yet.
                    string oldTargetRepoUrl = workspaceInContext.TargetIncomingRepositoryUrl ?? workspaceInContext.TargetOutgoingRepositoryUrl;
                    var wasTargetSet = !string.IsNullOrEmpty(oldTargetRepoUrl);
                    var oldTargetRepository = (!wasTargetSet) ? sourceRepository //no current target => use source repository as starting selection for size of dialog but don't set target in input object
                                                : com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(oldTargetRepoUrl) ?? sourceRepository; 
                                                //current target exists => use it as selection for target repo; but if target is external & unavailable, use source repository for size of selection dialog
                    flowTargetInputObject.OldTargetRepository = (wasTargetSet) ? oldTargetRepository : null;
                    flowTargetInputObject.WasTargetSet = wasTargetSet;
                }
            }

            // Launch errors are reported to the user rather than propagated. The method returns
            // null either way, because the dialog does the work.
            try {
                com.ibm.team.scm.ui.SCMUILibraryLauncher.LaunchChangeFlowTarget(flowTargetInputObject);
            } catch (Exception e) {
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, e);
            }
            return null;
        }

        protected override bool EvaluateCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            // Changing the flow target is disabled while flow targets are shown for the sandbox.
            if (SandboxHistoryManager.DefaultInstance.GetShowFlowTargetsForSandbox(SyncCache.Instance.GetCopyFileArea())) {
                return false;
            }

            List<PCTreeItem> selectedElements = pendingChangesControl.GetSelectedItems();
            if (selectedElements == null || selectedElements.Count < 1) {
                return false;
            }

            string activeWorkspaceItemId = null;
            bool isWorkspaceSelected = false;

            foreach (PCTreeItem node in selectedElements) {
                if (node.Type == PCTreeItemType.COMPONENT) {
                    ComponentSyncDTO componentInContext = node.Handle as ComponentSyncDTO;
                    // Components just added at the target or removed locally cannot have their
                    // flow target changed.
                    if (componentInContext.TargetAddedType || componentInContext.LocalRemovedType) {
                        return false;
                    }

                    WorkspaceSyncDTO workspaceInContext = node.Parent.Handle as WorkspaceSyncDTO;
                    if (workspaceInContext == null) {           //Should not be null. Meant for defensive processing only.
                        continue;
                    }

                    // A stream owner disables the command, whether it is reached through a
                    // component's parent or selected as a workspace node.
                    if (workspaceInContext.IsStream) {
                        return false;
                    }

                    var activeWorkspaceItemIdOfThisNode = workspaceInContext.WorkspaceItemId;

                    //Cannot change flow target of multiple workspaces
                    if (activeWorkspaceItemId == null) { activeWorkspaceItemId = activeWorkspaceItemIdOfThisNode; }
                    // Example: two components under workspace A pass, but adding a third component
                    // under workspace B fails.
                    if (activeWorkspaceItemIdOfThisNode != activeWorkspaceItemId) {
                        return false;
                    }

                    //If not scoped to either flow target (including missing flow targets), we can't change flow targets
                    var unscopedToBoth = (!(workspaceInContext.WorkspaceItemId.Equals(workspaceInContext.TargetIncomingWorkspaceItemId) &&
                                           workspaceInContext.WorkspaceItemId.Equals(workspaceInContext.TargetOutgoingWorkspaceItemId)) &&
                                        (!(componentInContext.IsScopedToCurrentIncomingTarget && componentInContext.IsScopedToCurrentOutgoingTarget)));
                    // Rejects a node only when both conditions hold: the workspace is not its own
                    // incoming and outgoing target, and the component is not scoped to both
                    // current targets. If either is satisfied, the node is acceptable.
                    if (unscopedToBoth) {
                        return false;
                    }

                } else if (node.Type == PCTreeItemType.WORKSPACE) {
                    WorkspaceSyncDTO sandboxInContext = node.Handle as WorkspaceSyncDTO;
                    if (sandboxInContext != null && sandboxInContext.IsStream) {
                        return false;
                    }
                    // At most one workspace node may be selected; a second one disables the
                    // command.
                    if (isWorkspaceSelected == true) {
                        return false;
                    } else {
                        isWorkspaceSelected = true;
                    }
                }
            }
            // Node types other than component and workspace are not checked here.
            return true;
        }
	}
}
