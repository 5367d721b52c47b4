using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.explorer.sandbox.handlers 
{
    /// <summary>
    /// Command handler to explore the selected folder in Windows Explorer.
    /// </summary>
    public class ExploreInWindowsExplorerCommandHandler : OpenInWindowsExplorerCommandHandler
    {

        /// <summary>
        /// Create a command handler for explore in Windows Explorer.
        /// </summary>
        /// <param name="parentUI"></param>
        /// <param name="command"></param>
        public ExploreInWindowsExplorerCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {

        }
  
        /// <summary>
        /// Performs the execute logic defined by this command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">Parameter details for the command.</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Only the shell action differs from the base class; the folder and the refresh step
            // come from it.
            Shell32.ExploreFolder(folder);
            // Shares the base refresh, which uses the folder captured when the handler was built.
            RefreshItem(folder);
        }  
    }
}
