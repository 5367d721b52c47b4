/*
 * Supplies the binding for the command that creates a new repository connection, passing the
 * CustomTreeView from the command parameter to RepositoryConnectionUtils.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    class RepositoryRootCommandHandler
    {
        public static CommandBinding CreateNewRepositoryCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.NewRepository, CmdExecuted_NewRepository, CmdCanExecute_NewRepository);
        }

        private static void CmdExecuted_NewRepository(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                RepositoryConnectionUtils.CreateNewRepositoryConnection(treeView);
            }
        }

        private static void CmdCanExecute_NewRepository(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; a parameter that is not a CustomTreeView makes the executed handler
            // do nothing.
            e.CanExecute = true;
        }
    }
}
