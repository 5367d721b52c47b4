using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.commands
{
    /// <summary>
    /// Class containing all the command handlers for the commands of the sandbox history
    /// </summary>
    public static class SandboxHistoryCommandHandlers
    {
        #region Command handlers

        /// <summary>
        /// This method creates the command binding for the delete command.
        /// </summary>
        /// <param name="selectedTreeView">The tree view.</param>
        /// <returns>CommandBinding for the delete command.</returns>
        public static CommandBinding CreateRemoveSandboxCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            // Each handler gets the routed command it binds; most come from
            // SandboxHistoryCommonCommands, while open project and create load rule use
            // SandboxHistoryCommands.
            var handler = new RemoveSandboxCommandHandler(selectedTreeView, SandboxHistoryCommonCommands.RemoveSandbox);
            return handler.Binding;
        }

        /// <summary>
        /// This method creates the command binding for the open in windows command.
        /// </summary>
        /// <param name="selectedTreeView">The tree view.</param>
        /// <returns>CommandBinding for the open in windows command.</returns>

        public static CommandBinding CreateOpenInWindowsExplorerCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            var handler = new OpenInWindowsExplorerCommandHandler(selectedTreeView, SandboxHistoryCommonCommands.OpenInWindowsExplorer);
            return handler.Binding;
        }

        /// <summary>
        /// This method creates the command binding for the copy location command.
        /// </summary>
        /// <param name="selectedTreeView">The tree view.</param>
        /// <returns>CommandBinding for the copy location command.</returns>
        public static CommandBinding CreateCopySandboxLocationCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            var handler = new CopySandboxLocationCommandHandler(selectedTreeView, SandboxHistoryCommonCommands.CopySandboxLocation);
            return handler.Binding;
        }

        /// <summary>
        /// This method creates the command binding for the set current sandbox command.
        /// </summary>
        /// <param name="selectedTreeView">The tree view.</param>
        /// <returns>CommandBinding for the set current sandbox command.</returns>
        public static CommandBinding CreateSetSandboxCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            var handler = new SetSandboxCommandHandler(selectedTreeView, SandboxHistoryCommonCommands.SetCurrentSandbox);
            return handler.Binding;
        }

        /// <summary>
        /// This method creates the command binding for the explore current sandbox command.
        /// </summary>
        /// <param name="selectedTreeView">The tree view.</param>
        /// <returns>CommandBinding for the explore current sandbox command.</returns>
        public static CommandBinding CreateExploreSandboxCommandBinding(CustomTreeView selectedTreeView)
        {
            // Unlike the other factories here, no command is passed, so the handler picks its own;
            // it also needs a CustomTreeView rather than a plain TreeView.
            var handler = new ExploreSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// This method creates the command binding for the open project or solution command.
        /// </summary>
        /// <param name="selectedTreeView">The tree view for selection.</param>
        /// <returns>CommandBinding for the open project or solution command.</returns>
        public static CommandBinding CreateOpenSolutionOrProjectCommandBinding(CustomTreeView selectedTreeView)
        {
            var handler = new OpenProjectOrSolutionCommandHandler(selectedTreeView, SandboxHistoryCommands.OpenSolutionOrProjectInSandbox);
            return handler.Binding;
        }

        /// <summary>
        /// This method creates the command binding for the new sandbox command.
        /// </summary>
        /// <param name="selectedTreeView">The tree view.</param>
        /// <returns>CommandBinding for the new sandbox command.</returns>
        public static CommandBinding CreateNewSandboxCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            var handler = new NewSandboxCommandHandler(selectedTreeView, SandboxHistoryCommonCommands.NewSandbox);
            return handler.Binding;
        }

        /// <summary>
        /// This method creates the command binding for the create load rule command.
        /// </summary>
        /// <param name="selectedTreeView">The tree view.</param>
        /// <returns>CommandBinding for the create load rule command.</returns>
        public static CommandBinding CreateLoadRuleCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            // The same handler type as the explorer's GenerateLoadRules binding, but bound to the
            // history view's CreateLoadRule command.
            var handler = new CreateLoadRuleCommandHandler(selectedTreeView, SandboxHistoryCommands.CreateLoadRule);
            return handler.Binding;
        }
        #endregion
    }
}
