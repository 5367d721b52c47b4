/*
 * Binds the refresh-view command to a change set explorer view. A refresh shows the view's current
 * input configuration again, and a view with no configuration is left alone. The command is
 * enabled only when the view allows switching or refreshing and also has a current configuration.
 * Errors are passed to the shared exception handler.
 */
using System;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.changeset.handler
{
    internal class RefreshViewHandler
    {
        private readonly ChangeSetExplorerView changeSetExplorerView;
        public RefreshViewHandler(ChangeSetExplorerView changeSetExplorerView)
        {
            this.changeSetExplorerView = changeSetExplorerView;
        }
        public void CmdExecuted(Object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            try
            {
                Refresh();
            }
            catch (System.Exception e)
            {
                ExceptionHandler.Handle(ChangeSetExplorerResources.Refresh, ChangeSetExplorerResources.ProblemRefreshChangeSets, e);
            }

            args.Handled = true;
        }
        private void Refresh()
        {
            // The null check repeats the CanExecute condition, because execution does not itself
            // depend on a prior CanExecute result.
            var configInput = changeSetExplorerView.GetCurrentInputConfig();
            if (configInput != null)
            {
                changeSetExplorerView.ShowChangeSets(configInput);
            }
        }

        public void CmdCanExecute(Object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Short-circuit evaluation means GetCurrentInputConfig is not called when
            // IsSafeToSwitchOrRefresh returns false.
            e.CanExecute = changeSetExplorerView.IsSafeToSwitchOrRefresh() && changeSetExplorerView.GetCurrentInputConfig() != null;
        }

        public System.Windows.Input.CommandBinding CreateBinding()
        {
            return new System.Windows.Input.CommandBinding(ChangeSetExplorerCommands.RefreshView, new System.Windows.Input.ExecutedRoutedEventHandler(CmdExecuted), new System.Windows.Input.CanExecuteRoutedEventHandler(CmdCanExecute));
        }
    }
}
