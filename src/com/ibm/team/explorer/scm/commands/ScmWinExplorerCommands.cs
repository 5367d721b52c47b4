/*
 * Defines shared routed UI commands for source-control tree actions, plus a handler that opens the
 * change-flow-target dialog for a selected workspace or component. The handler reads the tree's
 * selected item once, when it is constructed, and keeps either a workspace or a component from it.
 * On execute it matches that item against the loaded workspaces and components in SyncCache and
 * fills a FlowTargetInputObject. It then resolves the source repository and any previous target
 * repository from the owning workspace's sync data and launches the dialog. Whether the command is
 * enabled depends only on what the constructor found.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.explorer.scm.resources;
using System.Windows;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.explorer.scm.commands
{
    /// <summary>
    /// Holds one static RoutedUICommand per action, so every property returns the same instance and
    /// bindings can match handlers by command reference.
    /// </summary>
    public class ScmWinExplorerCommands
    {
        private static RoutedUICommand newRepositoryWorkspace;
        private static RoutedUICommand createRepositoryWorkspaceRule;
        private static RoutedUICommand copyUrl;
        private static RoutedUICommand newComponent;
        private static RoutedUICommand addComponent;
        private static RoutedUICommand refreshStream;
        private static RoutedUICommand newStream;
        private static RoutedUICommand refreshWorkspace;
        private static RoutedUICommand deleteWorkspace;
        private static RoutedUICommand refreshWorkspaces;
        private static RoutedUICommand refreshWorkspaceGroups;
        private static RoutedUICommand newComponentBaseline;
        private static RoutedUICommand removeComponent;

        /// <summary>
        /// Each command gets its display text from SCMUIConstants, a routing name (some literal,
        /// some from ScmWinExplorerConstants), and this class as owner type.
        /// </summary>
        static ScmWinExplorerCommands()
        {
            newStream = new RoutedUICommand(SCMUIConstants.NEW_STREAM_ACTION, "NewStream", typeof(ScmWinExplorerCommands));
            newRepositoryWorkspace = new RoutedUICommand(SCMUIConstants.MWROOT_NEWREPOSITORY_WORKSPACE_ACTION, "NewRepositoryWorkspaceWinExp", typeof(ScmWinExplorerCommands));
            createRepositoryWorkspaceRule = new RoutedUICommand(SCMUIConstants.MWROOT_CREATE_REPOSITORY_WORKSPACE_RULE_ACTION, "CreateRepositoryWorkspaceRuleWinExp", typeof(ScmWinExplorerCommands));
            copyUrl = new RoutedUICommand(SCMUIConstants.COPY_URL_ACTION, ScmWinExplorerConstants.COPY_URL_ACTION_NAME, typeof(ScmWinExplorerCommands));
            newComponent = new RoutedUICommand(SCMUIConstants.NEW_COMPONENT_ACTION, ScmWinExplorerConstants.NEW_COMPONENT_ACTION_NAME, typeof(ScmWinExplorerCommands));
            addComponent = new RoutedUICommand(SCMUIConstants.ADD_COMPONENT_ACTION, ScmWinExplorerConstants.ADD_COMPONENT_ACTION_NAME, typeof(ScmWinExplorerCommands));
            refreshStream = new RoutedUICommand(SCMUIConstants.REFRESH_STREAM_ACTION, "RefreshStream", typeof(ScmWinExplorerCommands));
            refreshWorkspace = new RoutedUICommand(SCMUIConstants.REFRESH_WORKSPACE_ACTION, "RefreshWorkspaceWinExp", typeof(ScmWinExplorerCommands));
            refreshWorkspaceGroups = new RoutedUICommand(SCMUIConstants.REFRESH_WORKSPACE_GROUPS_ACTION, "RefreshWorkspaceGroupsWinExp", typeof(ScmWinExplorerCommands));
            refreshWorkspaces = new RoutedUICommand(SCMUIConstants.REFRESH_WORKSPACES_ACTION, "RefreshWorkspacesWinExp", typeof(ScmWinExplorerCommands));
            newComponentBaseline = new RoutedUICommand(SCMUIConstants.NEW_BASELINE_ACTION, ScmWinExplorerConstants.NEW_BASELINE_ACTION_NAME, typeof(ScmWinExplorerCommands));
            removeComponent = new RoutedUICommand(SCMUIConstants.DELETE_COMPONENT_ACTION, ScmWinExplorerConstants.REMOVE_COMPONENT_ACTION_NAME, typeof(ScmWinExplorerCommands));
            deleteWorkspace = new RoutedUICommand(SCMUIConstants.DELETE_WORKSPACE_ACTION, "DeleteWorkspaceWinExp", typeof(ScmWinExplorerCommands));
        }

        /// <summary>
        /// The properties are get-only, so callers cannot swap the instances created by the static
        /// constructor.
        /// </summary>
        public static RoutedUICommand NewStream
        {
            get
            {
                return newStream;
            }
        }

        public static RoutedUICommand NewRepositoryWorkspace
        {
            get
            {
                return newRepositoryWorkspace;
            }
        }

        public static RoutedUICommand CreateRepositoryWorkspaceRule
        {
            get
            {
                return createRepositoryWorkspaceRule;
            }
        }

        public static RoutedUICommand CopyUrl
        {
            get
            {
                return copyUrl;
            }
        }

        public static RoutedUICommand NewComponent
        {
            get
            {
                return newComponent;
            }
        }

        public static RoutedUICommand AddComponent
        {
            get
            {
                return addComponent;
            }
        }

        public static RoutedUICommand NewComponentBaseline {
            get {
                return newComponentBaseline;
            }
        }

       	public static RoutedUICommand RemoveComponent {
       		get {
       			return removeComponent;
       		}
       	}
        
        public static RoutedUICommand RefreshStream {
            get {
                return refreshStream;
            }
        }

        public static RoutedUICommand RefreshWorkspace {
            get {
                return refreshWorkspace;
            }
        }

        public static RoutedUICommand DeleteWorkspace {
            get {
                return deleteWorkspace;
            }
        }

        public static RoutedUICommand RefreshWorkspaces {
            get {
                return refreshWorkspaces;
            }
        }

        public static RoutedUICommand RefreshWorkspaceGroups {
            get {
                return refreshWorkspaceGroups;
            }
        }
    }

    /// <summary>
    /// Handles the change-flow-target action for the tree item that was selected when the handler
    /// was built.
    /// </summary>
    class WinExplorerChangeFlowTargetCommandHandler : CommandHandler {
        TreeView parent;
        TreeItem selectedItem;
        private WorkspaceWorkingCopy workspace;
        private ComponentWorkingCopy component;

        /// <summary>
        /// The selection is captured here and not re-read at execute time, so later selection
        /// changes do not affect this handler; the selected item must be a TreeItem.
        /// </summary>
        public WinExplorerChangeFlowTargetCommandHandler(TreeView parentUI, ICommand command) : base(parentUI, command) {
            this.parent = parentUI;
            selectedItem = (TreeItem)this.parent.SelectedItem;
            if (selectedItem.Handle is WorkspaceWorkingCopy)
            {
                workspace = selectedItem.Handle as WorkspaceWorkingCopy;
            }
            else
            {
                // If the handle is neither type, the 'as' cast leaves component null, both fields
                // stay null and EvaluateCanExecute disables the command.
                component = selectedItem.Handle as ComponentWorkingCopy;
            }
        }

        /// <summary>
        /// Returns without launching anything when no matching loaded workspace wrapper with
        /// WorkspaceSyncDTO data is found.
        /// </summary>
        override protected void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs args) {
            FlowTargetInputObject flowTargetInputObject = new FlowTargetInputObject();
            WorkspaceWrapper ws = null;
            if (workspace != null)
            {
                List<WorkspaceWrapper> localWorkspaces = SyncCache.Instance.GetLoadedWorkspaces();
                // The loop does not stop at the first match, so if several wrappers share the
                // ItemId, the last one wins.
                foreach (WorkspaceWrapper wrapper in localWorkspaces)
                {
                    if (workspace.DTO.ItemId.Equals(wrapper.ItemId))
                    {
                        WorkspaceSyncDTO wsDTO = wrapper.DescribingDTO as WorkspaceSyncDTO;
                        // A wrapper whose DescribingDTO is not a WorkspaceSyncDTO leaves ws null,
                        // so the dialog is not launched for it.
                        if (wsDTO != null)
                        {
                            flowTargetInputObject.WorkspaceToChange = wsDTO;
                            flowTargetInputObject.WorkspaceToBeChanged = true;
                            ws = wrapper;
                        }
                    }
                }
            }
            else if (component != null)
            {
                Workspace parent = component.Parent;
                // Marks this as a component-level change; the workspace itself is not the target
                // being edited.
                flowTargetInputObject.WorkspaceToBeChanged = false;
                List<LoadedComponent> loadedComponents = SyncCache.Instance.GetLoadedComponents();
                foreach (LoadedComponent comp in loadedComponents)
                {
                    // Both the component id and the owning workspace id must match, so the same
                    // component loaded in a different workspace is skipped.
                    if (component.ItemId.Equals(comp.componentItemId) && string.Equals(parent.ItemId, comp.workspaceItemId))
                    {
                        // This lookup uses only the component id, while the check above also
                        // needed the workspace id.
                        ComponentWrapper loadedComp = SyncCache.Instance.GetLoadedComponent(component.ItemId);
                        if (loadedComp != null)
                        {
                            flowTargetInputObject.ComponentToChange = new List<ComponentSyncDTO>();
                            flowTargetInputObject.ComponentToChange.Add(loadedComp.DescribingDTO as ComponentSyncDTO);
                            flowTargetInputObject.WorkspaceToBeChanged = false;
                        }
                        // The owning workspace's wrapper is needed because the repository URLs and
                        // workspace id used below come from workspace sync data.
                        List<WorkspaceWrapper> localWorkspaces = SyncCache.Instance.GetLoadedWorkspaces();
                        foreach (WorkspaceWrapper wrapper in localWorkspaces)
                        {
                            if (parent.ItemId.Equals(wrapper.ItemId))
                            {
                                ws = wrapper;
                            }
                        }
                    }
                }
            }
            else {
                // Reached only when neither field was set, which EvaluateCanExecute normally
                // prevents.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Flow target can be changed only for workspace or component. Control should never reach here!");
            }

            // The type check guards the cast below, because DescribingDTO is not guaranteed to be
            // a WorkspaceSyncDTO.
            if (ws != null && ws.DescribingDTO is WorkspaceSyncDTO) {
                WorkspaceSyncDTO wsDTO = ws.DescribingDTO as WorkspaceSyncDTO;
                ITeamRepository source = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wsDTO.RepositoryUrl);
                flowTargetInputObject.ActiveWorkspaceItemId = wsDTO.WorkspaceItemId;
                flowTargetInputObject.SourceRepository = source;
                // The incoming URL is preferred and the outgoing one is used only when the
                // incoming URL is null. An empty, non-null incoming URL is kept, so wasTargetSet
                // becomes false even if an outgoing URL exists.
                string targetRepositoryUrl = wsDTO.TargetIncomingRepositoryUrl ?? wsDTO.TargetOutgoingRepositoryUrl;
                bool wasTargetSet = !string.IsNullOrEmpty(targetRepositoryUrl);
                // If no client repository is returned for the target URL, the source repository is
                // used as the old target. With no target set, the old target stays null.
                ITeamRepository oldTargetRepo = wasTargetSet ? (TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(targetRepositoryUrl) ?? source) : null;
                flowTargetInputObject.OldTargetRepository = wasTargetSet ? oldTargetRepo : null;
                flowTargetInputObject.WasTargetSet = wasTargetSet;
                try
                {
                    SCMUILibraryLauncher.LaunchChangeFlowTarget(flowTargetInputObject);
                }
                catch (Exception e)
                {
                    // Any failure while launching is passed to ExceptionHandler with the menu
                    // title and the item-specific message, so the command itself does not throw.
                    ExceptionHandler.Handle(this.ParentControl, ActionTitle, this.ErrorMessage, e);
                }
            }
        }

        /// <summary>
        /// Enabled exactly when the constructor recognized a workspace or a component. It does not
        /// check whether that item is loaded, so execution can still do nothing.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            if (workspace == null && component == null) {
                return false;
            }
            return true;
        }

        public override String ActionTitle {
            get {
                return ScmTANContributions_WinExplorerResources.CHANGE_FLOW_TARGET_MENU;
            }
        }

        /// <summary>
        /// Uses the workspace name when there is one, else the component name. If neither was
        /// captured, the message is an empty string.
        /// </summary>
        protected override String ErrorMessage {
            get {
                if (workspace != null)
                {
                    return string.Format(ScmTANContributions_WinExplorerResources.CHANGE_FLOW_TARGET_FAILED, workspace.DTO.Name);
                }
                else if (component != null) {
                    return string.Format(ScmTANContributions_WinExplorerResources.CHANGE_FLOW_TARGET_FAILED, component.Name);
                }
                return string.Empty;
            }
        }
    }

}
