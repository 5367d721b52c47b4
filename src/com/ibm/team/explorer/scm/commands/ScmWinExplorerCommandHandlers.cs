/*
 * Builds the WPF CommandBinding objects that connect the SCM explorer's tree-view commands to the
 * code that runs them. Some bindings pair a command with static handlers defined here; others come
 * from handler objects that hold the selected tree view and expose their own binding. Most static
 * Executed handlers read the target tree from the command parameter, not from the sender, and then
 * branch on the kind of Handle carried by the selected TreeItem: workspace, stream, project area,
 * repository or DummyHandle. Creation commands open a wizard or dialog seeded with the selected
 * item's data. Refresh commands raise events on ScmEventMediator.DefaultInstance. Every static
 * CanExecute handler here sets CanExecute to true, so enablement never depends on the selection,
 * and an Executed handler given a parameter of another type does nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.wizards.addcomponent;
using com.ibm.team.scm.ui.wizards.createNewRepositoryWorkspaceRule;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.scm.ui.wizards.newstream;


namespace com.ibm.team.explorer.scm.commands {
    /// <summary>
    /// Stateless factory: each call returns a new binding. A returned binding takes effect only
    /// once it is added to an element's CommandBindings collection, where WPF routes the matching
    /// command to it.
    /// </summary>
    public static class ScmWinExplorerCommandHandlers {

        /// <summary>
        /// The command source must pass the TreeView as CommandParameter, because
        /// CmdExecuted_NewStream ignores the sender and reads the tree only from the parameter.
        /// </summary>
        public static CommandBinding CreateNewStreamCommandBinding()
        {
            return new CommandBinding(ScmWinExplorerCommands.NewStream, CmdExecuted_NewStream, CmdCanExecute_NewStream);
        }

        public static CommandBinding CreateNewWorkspaceCommandBinding()
        {
            return new CommandBinding(ScmWinExplorerCommands.NewRepositoryWorkspace, CmdExecuted_NewRepositoryWorkspace, CmdCanExecute_NewRepositoryWorkspace);
        }

        public static CommandBinding CreateNewComponentCommandBinding()
        {
            return new CommandBinding(ScmWinExplorerCommands.NewComponent, CmdExecuted_NewComponent, CmdCanExecute_NewComponent);
        }

        public static CommandBinding CreateAddComponentCommandBinding()
        {
            return new CommandBinding(ScmWinExplorerCommands.AddComponent, CmdExecuted_AddComponent, CmdCanExecute_AddComponent);
        }

        /// <summary>
        /// Unlike the tree-based factories, the copy-URL handler is given a workspace wrapper and a
        /// parent element directly, and the binding it exposes is returned.
        /// </summary>
        public static CommandBinding CreateCopyUrlCommandBinding(WorkspaceWrapper wrapper, DependencyObject parent)
        {
            CopyUrlCommandHandler copyUrluiHandler = new CopyUrlCommandHandler(wrapper, parent);
            return copyUrluiHandler.Binding;
        }

        /// <summary>
        /// This binding listens for SCMUILibraryCommands.RefreshStream, a command from the shared
        /// SCM UI library, not one of ScmWinExplorerCommands.
        /// </summary>
        public static CommandBinding CreateRefreshStreamCommandBinding()
        {
            return new CommandBinding(SCMUILibraryCommands.RefreshStream, CmdExecuted_RefreshStream, CmdCanExecute_RefreshStream);
        }

        public static CommandBinding CreateRefreshWorkspaceCommandBinding()
        {
            return new CommandBinding(ScmWinExplorerCommands.RefreshWorkspace, CmdExecuted_RefreshWorkspace, CmdCanExecute_RefreshWorkspace);
        }

        public static CommandBinding CreateRefreshWorkspaceGroupCommandBinding()
        {
            return new CommandBinding(ScmWinExplorerCommands.RefreshWorkspaces, CmdExecuted_RefreshWorkspaceGroup, CmdCanExecute_RefreshWorkspaceGroup);
        }

        public static CommandBinding CreateRefreshWorkspaceGroupsCommandBinding()
        {
            return new CommandBinding(ScmWinExplorerCommands.RefreshWorkspaceGroups, CmdExecuted_RefreshWorkspaceGroups, CmdCanExecute_RefreshWorkspaceGroups);
        }

        /// <summary>
        /// The binding is assembled here from the handler's instance methods instead of a Binding
        /// property. The delegates keep the handler, and with it the tree view it was given, alive
        /// for as long as the binding is.
        /// </summary>
        public static CommandBinding CreateNewBaselineCommandBinding(TreeView selectedTreeView)
        {
            NewComponentBaselineCommandHandler handler =
                new NewComponentBaselineCommandHandler(selectedTreeView);
            return new CommandBinding(ScmWinExplorerCommands.NewComponentBaseline,
                handler.CmdExecuted_NewComponentBaseline, handler.CmdCanExecute_NewComponentBaseline);
        }

        public static CommandBinding CreateRenameComponentCommandBinding(TreeView selectedTreeView)
        {
            RenameComponentCommandHandler handler =
                new RenameComponentCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateRenameWorkspaceCommandBinding(TreeView selectedTreeView)
        {
            RenameWorkspaceCommandHandler handler =
                new RenameWorkspaceCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateNewWorkspaceRuleCommandBinding() {
            return new CommandBinding(ScmWinExplorerCommands.CreateRepositoryWorkspaceRule, CmdExecuted_CreateRepositoryWorkspaceRule, CmdCanExecute_CreateRepositoryWorkspaceRule);
        }

        /// <summary>
        /// The delete, lock, unlock and rename factories all construct a handler around the tree
        /// view and return the binding it exposes, so the handler class decides which command each
        /// binding serves.
        /// </summary>
        public static CommandBinding CreateDeleteStreamCommandBinding(TreeView selectedTreeView) {
            DeleteStreamCommandHandler handler = new DeleteStreamCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateLockStreamCommandBinding(TreeView selectedTreeView) {
            LockStreamCommandHandler handler = new LockStreamCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateUnlockStreamCommandBinding(TreeView selectedTreeView) {
            UnlockStreamCommandHandler handler = new UnlockStreamCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateLockStreamOfWorkspaceCommandBinding(TreeView selectedTreeView) {
            LockStreamOfWorkspaceCommandHandler handler = new LockStreamOfWorkspaceCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateUnlockStreamOfWorkspaceCommandBinding(TreeView selectedTreeView) {
            UnlockStreamOfWorkspaceCommandHandler handler = new UnlockStreamOfWorkspaceCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateLockComponentCommandBinding(TreeView selectedTreeView) {
            LockComponentCommandHandler handler = new LockComponentCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateUnlockComponentCommandBinding(TreeView selectedTreeView) {
            UnlockComponentCommandHandler handler = new UnlockComponentCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// The variable is typed as LockComponentCommandHandler but holds the hierarchy subclass,
        /// so the Binding read from it belongs to the hierarchy instance.
        /// </summary>
        public static CommandBinding CreateLockComponentHierarchyCommandBinding(TreeView selectedTreeView)
        {
            LockComponentCommandHandler handler = new LockComponentHierarchyCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Same pattern as the lock-hierarchy factory: the base-typed variable holds the hierarchy
        /// subclass, whose Binding is returned.
        /// </summary>
        public static CommandBinding CreateUnlockComponentHierarchyCommandBinding(TreeView selectedTreeView)
        {
            UnlockComponentCommandHandler handler = new UnlockComponentHierarchyCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Turns a workspace or stream tree item into a WorkspaceWrapper built from the repository
        /// URI, item id, name, DTO and DTO stream, with null as the fifth argument. Workspaces
        /// reach their repository through Parent, streams through Repository. For example, a
        /// project-area item skips both branches, leaves workspace null and yields null.
        /// </summary>
        private static WorkspaceWrapper GetWorkspaceWrapper(TreeItem treeItem)
        {
            object workspaceHandle = treeItem.Handle;
            Workspace workspace = null;
            string repoURI = null;
            WorkspaceWrapper wrapper = null;
            if (workspaceHandle is WorkspaceWorkingCopy)
            {
                WorkspaceWorkingCopy wc = workspaceHandle as WorkspaceWorkingCopy;
                repoURI = wc.Parent.ConnectionInfo.RepositoryURI;
                workspace = wc.DTO;
            }
            else if (workspaceHandle is StreamWorkingCopy)
            {
                StreamWorkingCopy wc = workspaceHandle as StreamWorkingCopy;
                repoURI = wc.Repository.ConnectionInfo.RepositoryURI;
                workspace = wc.DTO;
            }
            // A wrapper needs both the DTO and a non-empty URI. If either is missing, the method
            // returns the initial null.
            if (workspace != null && !string.IsNullOrEmpty(repoURI))
            {
                wrapper = new WorkspaceWrapper(repoURI, workspace.ItemId, workspace.Name, workspace, null, workspace.Stream);
            }
            return wrapper;
        }

        public static CommandBinding CreateRenameStreamCommandBinding(TreeView selectedTreeView) {
           RenameStreamCommandHandler handler = new RenameStreamCommandHandler(selectedTreeView);
           return handler.Binding;
        }

        #region event handlers

        /// <summary>
        /// Opens the new-stream wizard for the single selected item. A selected workspace seeds the
        /// wizard with its DTO and parent plus a true flag. Otherwise the item's parent is checked,
        /// so a node under a project area opens an unseeded wizard built from that project area's
        /// Parent. Any other selection does nothing.
        /// </summary>
        private static void CmdExecuted_NewStream(object sender, ExecutedRoutedEventArgs e) {
            object parameter = e.Parameter;
            if (parameter is TreeView) {
                TreeView tree = (TreeView)parameter;
                // The direct cast and the immediate Handle access mean this handler and its
                // siblings need a TreeItem to be selected. The workspace-rule handler below
                // instead tests the selection with as and returns on null.
                TreeItem ti = (TreeItem)tree.SelectedItem;
                if (ti.Handle is WorkspaceWorkingCopy) {
                    WorkspaceWorkingCopy wc = ti.Handle as WorkspaceWorkingCopy;
                    NewStreamWizardController c = new NewStreamWizardController(tree, wc.DTO,
                                                                                wc.Parent, true);
                    c.Show();
                } else if (ti.Parent.Handle is ProjectAreaWorkingCopy) {
                    // Reached only when the selected item's own handle is not a workspace, so
                    // ti.Parent is read only on this path.
                    ProjectAreaWorkingCopy wc = ti.Parent.Handle as ProjectAreaWorkingCopy;
                    NewStreamWizardController c = new NewStreamWizardController(tree, wc.Parent);
                    c.Show();
                }
            }
        }

        /// <summary>
        /// A selected stream seeds the wizard with that stream's working copy. Any other selection
        /// opens an unseeded workspace wizard whose new components are created with public
        /// visibility.
        /// </summary>
        private static void CmdExecuted_NewRepositoryWorkspace(object sender, ExecutedRoutedEventArgs e) {
            object parameter = e.Parameter;
            if (parameter is TreeView) {
                TreeView tree = (TreeView)parameter;
                TreeItem ti = (TreeItem)tree.SelectedItem;
                if (ti.Handle is StreamWorkingCopy) {
                    StreamWorkingCopy wc = ti.Handle as StreamWorkingCopy;
                    NewRepositoryWorkspaceWizardController c = new NewRepositoryWorkspaceWizardController(tree, wc);
                    c.Show();
                } else {
                    //Show workspace wizard
                    NewRepositoryWorkspaceWizardController workspaceController = new NewRepositoryWorkspaceWizardController(tree);
                    // Called before Show, so the visibility is set by the time the wizard opens.
                    // The stream-seeded branch leaves this setting alone.
                    workspaceController.SetComponentsVisibilityAtCreate(VisibilityData.PUBLIC_SCOPE);
                    workspaceController.Show();
                }
            }
        }

        private static void CmdCanExecute_NewStream(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private static void CmdCanExecute_NewRepositoryWorkspace(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        /// <summary>
        /// Creates a component through a dialog instead of a wizard. The owner decides both the
        /// visibility and the repository source: a workspace gets public scope and its Parent,
        /// while a stream gets process-area-owned project scope and its Repository. The false flag
        /// is passed in both cases, and other selections do nothing.
        /// </summary>
        private static void CmdExecuted_NewComponent(object sender, ExecutedRoutedEventArgs e) {
            object parameter = e.Parameter;
            if (parameter is TreeView) {
                TreeView tree = (TreeView)parameter;
                TreeItem ti = (TreeItem)tree.SelectedItem;
                if (ti.Handle is WorkspaceWorkingCopy) {
                    WorkspaceWorkingCopy wc = ti.Handle as WorkspaceWorkingCopy;
                    if (wc != null) {
                        SourceArtifactVisibility visibility = new SourceArtifactVisibility(VisibilityData.PUBLIC_SCOPE,null);
                        CreateNewComponentDialog dialog = new CreateNewComponentDialog(tree, visibility, false);
                        dialog.CreateNewComponent(wc.Parent, wc.DTO);
                    }
                } else if (ti.Handle is StreamWorkingCopy) {
                    StreamWorkingCopy wc = ti.Handle as StreamWorkingCopy;
                    if (wc != null) {
                        SourceArtifactVisibility visibility = new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, null);
                        CreateNewComponentDialog dialog = new CreateNewComponentDialog(tree, visibility, false);
                        dialog.CreateNewComponent(wc.Repository, wc.DTO);
                    }
                }
            }
        }

        private static void CmdCanExecute_NewComponent(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        /// <summary>
        /// Uses the same workspace/stream split as NewComponent, but opens the add-component wizard
        /// with the owner's repository source and DTO. No visibility is chosen here.
        /// </summary>
        private static void CmdExecuted_AddComponent(object sender, ExecutedRoutedEventArgs e) {
            object parameter = e.Parameter;
            if (parameter is TreeView) {
                TreeView tree = (TreeView)parameter;
                TreeItem ti = (TreeItem)tree.SelectedItem;
                if (ti.Handle is WorkspaceWorkingCopy) {
                    WorkspaceWorkingCopy wc = ti.Handle as WorkspaceWorkingCopy;
                    if (wc != null) {
                        AddComponentWizardController c = new AddComponentWizardController(tree, wc.Parent,wc.DTO);
                        c.Show();
                    }
                } else if (ti.Handle is StreamWorkingCopy) {
                    StreamWorkingCopy wc = ti.Handle as StreamWorkingCopy;
                    if (wc != null) {
                        AddComponentWizardController c = new AddComponentWizardController(tree, wc.Repository,wc.DTO);
                        c.Show();
                    }
                }
            }
        }

        private static void CmdCanExecute_AddComponent(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private static void CmdCanExecute_RefreshStream(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Works on the whole multi-selection through CustomTreeView.GetSelectedItems and raises
        /// one OnStreamRefreshed event per selected stream. For example, selecting two streams and
        /// a workspace raises two events and skips the workspace. A plain TreeView parameter, or
        /// entries that are not TreeItems, are ignored.
        /// </summary>
        private static void CmdExecuted_RefreshStream(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView tree = (CustomTreeView)parameter;
                List<Object> selectedItems = tree.GetSelectedItems();
                foreach (object item in selectedItems)
                {
                    if (item is TreeItem)
                    {
                        TreeItem ti = item as TreeItem;
                        if (ti.Handle is StreamWorkingCopy)
                        {
                            ScmEventMediator.DefaultInstance.OnStreamRefreshed(tree, ti.Handle as StreamWorkingCopy);
                        }
                    }
                }
            }
        }

        private static void CmdCanExecute_RefreshWorkspace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Mirrors the stream refresh for workspaces: it raises one OnWorkspaceRefreshed event per
        /// selected workspace item, with the tree as sender, and skips every other entry.
        /// </summary>
        private static void CmdExecuted_RefreshWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView tree = (CustomTreeView)parameter;
                List<Object> selectedItems = tree.GetSelectedItems();
                foreach (object item in selectedItems)
                {
                    if (item is TreeItem)
                    {
                        TreeItem ti = item as TreeItem;
                        if (ti.Handle is WorkspaceWorkingCopy)
                        {
                            ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(tree, ti.Handle as WorkspaceWorkingCopy);
                        }
                    }
                }
            }
        }

        private static void CmdCanExecute_RefreshWorkspaceGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Works on a single selection only: it refreshes the workspace group of the selected
        /// repository node by raising OnWorkspaceGroupRefreshed with that ITeamRepository.
        /// </summary>
        private static void CmdExecuted_RefreshWorkspaceGroup(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is TreeView)
            {
                TreeView tree = (TreeView)parameter;
                TreeItem ti = (TreeItem)tree.SelectedItem;
                if (ti.Handle is ITeamRepository)
                {
                    ScmEventMediator.DefaultInstance.OnWorkspaceGroupRefreshed(tree, ti.Handle as ITeamRepository);
                }
            }
        }

        private static void CmdCanExecute_RefreshWorkspaceGroups(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The node is recognised only by its handle being a process.ui.internalimpl.DummyHandle.
        /// The raised event carries no item, just the tree.
        /// </summary>
        private static void CmdExecuted_RefreshWorkspaceGroups(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is TreeView)
            {
                TreeView tree = (TreeView)parameter;
                TreeItem ti = (TreeItem)tree.SelectedItem;
                if(ti.Handle is process.ui.internalimpl.DummyHandle)
                {
                    ScmEventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed(tree);
                }
            }
        }

        /// <summary>
        /// Builds the handler around the given CustomTreeView and returns the binding the handler
        /// exposes.
        /// </summary>
        public static CommandBinding TrackStreamCommandBinding(CustomTreeView selectedTreeView)
        {
            TrackStreamCommandHandler handler = new TrackStreamCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// This factory shares its name with the handler type it creates. Inside the method, the
        /// declaration and the new expression are type contexts, so the name resolves to the
        /// TrackWorkspaceCommandHandler class, not to this method.
        /// </summary>
        public static CommandBinding TrackWorkspaceCommandHandler(CustomTreeView selectedTreeView)
        {
            TrackWorkspaceCommandHandler handler = new TrackWorkspaceCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Bound to RemoveComponent but wired to the handler's DeleteComponent methods. The binding
        /// keeps the handler alive through those delegates.
        /// </summary>
        public static CommandBinding CreateRemoveComponentCommandBinding(CustomTreeView selectedTreeView)
        {
            SimpleRemoveComponentCommandHandler handler = new SimpleRemoveComponentCommandHandler(selectedTreeView);
            return new CommandBinding(ScmWinExplorerCommands.RemoveComponent, handler.CmdExecuted_DeleteComponent, handler.CmdCanExecute_DeleteComponent);
        }

        /// <summary>
        /// Same pattern as the remove-component factory: DeleteWorkspace is bound to the handler's
        /// instance methods.
        /// </summary>
        public static CommandBinding CreateDeleteWorkspaceCommandBinding(CustomTreeView selectedTreeView)
        {
            SimpleDeleteWorkspaceCommandHandler handler = new SimpleDeleteWorkspaceCommandHandler(selectedTreeView);
            return new CommandBinding(ScmWinExplorerCommands.DeleteWorkspace, handler.CmdExecuted_DeleteWorkspace, handler.CmdCanExecute_DeleteWorkspace);
        }

        /// <summary>
        /// Uses as and returns early, so an empty or non-TreeItem selection does nothing. Both
        /// branches build CreateRepositoryWorkspaceRuleWizardController, which the assignments show
        /// derives from NewRepositoryWorkspaceWizardController.
        /// </summary>
        private static void CmdExecuted_CreateRepositoryWorkspaceRule(object sender, ExecutedRoutedEventArgs e) {
            object parameter = e.Parameter;
            if (parameter is TreeView) {
                TreeView tree = (TreeView)parameter;
                TreeItem ti = tree.SelectedItem as TreeItem;
                if (ti == null) {
                    return;
                }
                // A selected stream also opens the workspace-rule wizard, where the stream is
                // picked, because the rule wizard takes no seed stream.
                if (ti.Handle is StreamWorkingCopy) {
                    NewRepositoryWorkspaceWizardController c = new CreateRepositoryWorkspaceRuleWizardController(tree);
                    c.Show();
                } else {
                    //Show workspace wizard
                    NewRepositoryWorkspaceWizardController workspaceController = new CreateRepositoryWorkspaceRuleWizardController(tree);
                    // Only the non-stream branch sets public component visibility before Show. The
                    // stream branch opens the same wizard without that setting.
                    workspaceController.SetComponentsVisibilityAtCreate(VisibilityData.PUBLIC_SCOPE);
                    workspaceController.Show();
                }
            }
        }

        private static void CmdCanExecute_CreateRepositoryWorkspaceRule(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        #endregion
    }
}
