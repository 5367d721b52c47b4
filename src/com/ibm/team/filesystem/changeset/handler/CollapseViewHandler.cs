/*
 * Connects the Collapse command to a change set explorer view. CreateBinding pairs the command
 * with CmdExecuted, which asks the view to collapse. It also pairs it with CmdCanExecute, which
 * enables the command only when the view reports it is safe to switch or refresh and has a current
 * input configuration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changeset.handler
{
    class CollapseViewHandler
    {
        private readonly ChangeSetExplorerView changeSetExplorerView;

        public CollapseViewHandler(ChangeSetExplorerView changeSetExplorerView)
        {
            this.changeSetExplorerView = changeSetExplorerView;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
            	changeSetExplorerView.CollapseView();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(ChangeSetExplorerResources.Collapse, ChangeSetExplorerResources.ProblemDisplayingChangeSets, e);
            }
            // Marked handled on both the success and failure paths, so routing of the event stops
            // here.
            args.Handled = true;
        }
        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = changeSetExplorerView.IsSafeToSwitchOrRefresh() && changeSetExplorerView.GetCurrentInputConfig() != null;
        }
        public CommandBinding CreateBinding()
        {
            return new CommandBinding(ChangeSetExplorerCommands.Collapse, CmdExecuted, CmdCanExecute);
        }
    }
}
