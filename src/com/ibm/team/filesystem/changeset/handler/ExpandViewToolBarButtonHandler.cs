/*
 * Binds the toolbar expand command to a change set explorer view. CreateBinding builds a
 * CommandBinding whose execute callback asks the view to expand and whose can-execute callback
 * enables it unconditionally. Errors from the expansion are reported through the shared exception
 * handler, and the routed event is marked handled either way.
 */
using System;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.changeset.handler
{
    internal class ExpandViewToolBarButtonHandler
    {
        private readonly ChangeSetExplorerView changeSetExplorerView;
        public ExpandViewToolBarButtonHandler(ChangeSetExplorerView changeSetExplorerView)
        {
            this.changeSetExplorerView = changeSetExplorerView;
        }
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                changeSetExplorerView.ExpandView();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(ChangeSetExplorerResources.Expand, ChangeSetExplorerResources.ProblemRefreshChangeSets, e);
            }

            args.Handled = true;
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled no matter what the selection or view state is.
            e.CanExecute = true;
        }

        public CommandBinding CreateBinding()
        {
            return new CommandBinding(ChangeSetExplorerCommands.ExpandToolBarButton, new ExecutedRoutedEventHandler(CmdExecuted), new CanExecuteRoutedEventHandler(CmdCanExecute));
        }
    }
}
