using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.explorer.sandbox.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.scm.ui.handlers;
using OpenInWindowsExplorerCommandHandler = com.ibm.team.explorer.sandbox.handlers.OpenInWindowsExplorerCommandHandler;


namespace com.ibm.team.explorer.scm.commands
{
    /// <summary>
    /// Factory method used for creating command handlers for FileSystem menu commands.
    /// </summary>
    public static class FilesystemWinExplorerCommandHandlers
    {
        /// <summary>
        /// Creates the Command Binding for Remove Sandbox Command.
        /// </summary>
        /// <param name="selectedTreeView">The selected tree view</param>
        /// <returns>Returns the Command Binding</returns>
        public static CommandBinding CreateRemoveSandboxCommandBinding(TreeView selectedTreeView)
        {
            // Each factory method builds a new handler that reads the tree's current selection in
            // its constructor, so call it after the selection is set, not once up front.
            RemoveSandboxCommandHandler removeSandboxHandlerWinExp = new RemoveSandboxCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.RemoveSandbox);
            return removeSandboxHandlerWinExp.Binding;
        }

        /// <summary>
        /// Creates the Command Binding for Open in Windows Explorer Command.
        /// </summary>
        /// <param name="selectedTreeView">The selected tree view</param>
        /// <returns>Returns the Command Binding</returns>
        public static CommandBinding CreateOpenInWindowsExplorerCommandBinding(TreeView selectedTreeView)
        {
            // The open handler casts SelectedItem to TreeItem while it is being built; a null
            // selection or another item type makes this call throw instead of returning a binding.
            OpenInWindowsExplorerCommandHandler openInWindowsExplorerHandlerWinExp = new OpenInWindowsExplorerCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.OpenInWindowsExplorer);
            return openInWindowsExplorerHandlerWinExp.Binding;
        }

        /// <summary>
        /// Creates the Command Binding for Explore in Windows Explorer Command.
        /// </summary>
        /// <param name="selectedTreeView">The selected tree view</param>
        /// <returns>Returns the Command Binding</returns>
        public static CommandBinding CreateExploreInWindowsExplorerCommandBinding(TreeView selectedTreeView)
        {
            // The explore handler inherits the open handler's constructor, so the same selection
            // rules apply here.
            ExploreInWindowsExplorerCommandHandler exploreInWindowsExplorerHandlerWinExp = new ExploreInWindowsExplorerCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.ExploreInWindowsExplorer);
            return exploreInWindowsExplorerHandlerWinExp.Binding;
        }

        /// <summary>
        /// Creates the Command Binding for Copy Sandbox Location Command.
        /// </summary>
        /// <param name="selectedTreeView">The selected tree view</param>
        /// <returns>Returns the Command Binding</returns>
        public static CommandBinding CreateCopySandboxLocationCommandBinding(TreeView selectedTreeView)
        {
            CopySandboxLocationCommandHandler copySandboxLocationHandlerWinExp = new CopySandboxLocationCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.CopySandboxLocation);
            return copySandboxLocationHandlerWinExp.Binding;
        }

        /// <summary>
        /// Creates the Command Binding for Set Current Sandbox Command.
        /// </summary>
        /// <param name="selectedTreeView">The selected tree view</param>
        /// <returns>Returns the Command Binding</returns>
        public static CommandBinding CreateSetSandboxCommandBinding(TreeView selectedTreeView)
        {
            SetSandboxCommandHandler setSandboxHandlerWinExp = new SetSandboxCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.SetCurrentSandbox);
            return setSandboxHandlerWinExp.Binding;
        }

        /// <summary>
        /// Creates the Command Binding for New Sandbox Command.
        /// </summary>
        /// <param name="selectedTreeView">The selected tree view</param>
        /// <returns>Returns the Command Binding</returns>
        public static CommandBinding CreateNewSandboxCommandBinding(TreeView selectedTreeView)
        {
            NewSandboxCommandHandler newSandboxHandlerWinExp = new NewSandboxCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.NewSandbox);
            return newSandboxHandlerWinExp.Binding;
        }

        /// <summary>
        /// Creates the Command Binding for Refresh Command.
        /// </summary>
        /// <param name="selectedTreeView">The selected tree view</param>
        /// <returns>Returns the Command Binding</returns>
        public static CommandBinding CreateRefreshSandboxCommandBinding(TreeView selectedTreeView)
        {
            // The refresh handler saves the selected working copy now; its CanExecute stays false
            // when the selection was not a working copy.
            RefreshSandboxCommandHandler refreshSandboxHandler = new RefreshSandboxCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.RefreshSandbox);
            return refreshSandboxHandler.Binding;
        }

        /// <summary>
        /// Creates the Command Binding for CreateLoadRuleCommandHandler Command.
        /// </summary>
        /// <param name="selectedTreeView">The selected tree view</param>
        /// <returns>Returns the Command Binding</returns>
        public static CommandBinding CreateGenerateLoadRulesCommandBinding(TreeView selectedTreeView)
        {
            CreateLoadRuleCommandHandler commandHandler = new CreateLoadRuleCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.CreateLoadRule);
            return commandHandler.Binding;
        }

        /// <summary>
        /// Internal, unlike the public methods, so only this assembly can bind the
        /// change-flow-target command.
        /// </summary>
        internal static CommandBinding CreateChangeFlowTargetCommandBinding(TreeView selectedTreeView)
        {
            WinExplorerChangeFlowTargetCommandHandler commandHandler = new WinExplorerChangeFlowTargetCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.ChangeFlowTarget);
            return commandHandler.Binding;
        }

        internal static CommandBinding CreateAddSubcomponentCommandBinding(TreeView selectedTreeView)
        {
            // The subcomponent handlers take no command argument, so which command they bind is
            // fixed inside the handler.
            return new AddSubcomponentHandler(selectedTreeView).Binding;
        }

        internal static CommandBinding CreateRemoveAsSubcomponentCommandBinding(TreeView selectedTreeView)
        {                                                                            
            return new RemoveAsSubcomponentHandler(selectedTreeView).Binding;
        }

        /// <summary>
        /// Create command binding for showing pending changes editor.
        /// </summary>
        /// <param name="selectedTreeView">tree view</param>
        /// <returns>command binding</returns>
        public static CommandBinding CreateShowPendingChangesCommandBinding(TreeView selectedTreeView)
        {
            // The pending-changes handler ignores the selection, so this binding works with any
            // item selected or none.
            ShowPendingChangesCommandHandler commandHandler = new ShowPendingChangesCommandHandler(selectedTreeView, FilesystemWinExplorerCommands.ShowPendingChanges);
            return commandHandler.Binding;
        }
    }
}
