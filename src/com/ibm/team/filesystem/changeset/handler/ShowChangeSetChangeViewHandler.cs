/*
 * Binds the show-change-set-changes command to a change set explorer view by switching it to the
 * page with the change set page id. Execution switches only when the view has a current data
 * provider. The command is enabled only if the view permits switching, the change set page is not
 * already active, and a data provider exists.
 */
using System;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.changeset.handler
{
    internal class ShowChangeSetChangeViewHandler
    {
        private readonly ChangeSetExplorerView changeSetExplorerView;
        public ShowChangeSetChangeViewHandler(ChangeSetExplorerView changeSetExplorerView)
        {
            this.changeSetExplorerView = changeSetExplorerView;
        }
        public void CmdExecuted(Object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            try
            {
                Switch();
            }
            catch (System.Exception e)
            {
                ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets,
                        ChangeSetExplorerResources.ProblemDisplayingChangeSets,
                        e);
            }

            args.Handled = true;
        }
        private void Switch()
        {
            // The data provider is only tested for null; its value is not used by the switch.
            var dataProvider = changeSetExplorerView.GetCurrentDataProvider();
            if (dataProvider != null)
            {
                changeSetExplorerView.SwitchView("com.ibm.team.filesystem.ui.changesetexplorer.changeset");
            }
        }

        public void CmdCanExecute(Object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {

            // This page id literal must match the one passed to SwitchView, or the command would
            // stay enabled while already on the change set page. A null active page id would throw
            // NullReferenceException at Equals.
            e.CanExecute = changeSetExplorerView.IsSafeToSwitchOrRefresh() && (!changeSetExplorerView.GetActivePageID().Equals("com.ibm.team.filesystem.ui.changesetexplorer.changeset") && changeSetExplorerView.GetCurrentDataProvider() != null);
        }

        public System.Windows.Input.CommandBinding CreateBinding()
        {
            return new System.Windows.Input.CommandBinding(ChangeSetExplorerCommands.ShowChangeSetChanges, new System.Windows.Input.ExecutedRoutedEventHandler(CmdExecuted), new System.Windows.Input.CanExecuteRoutedEventHandler(CmdCanExecute));
        }
    }
}
