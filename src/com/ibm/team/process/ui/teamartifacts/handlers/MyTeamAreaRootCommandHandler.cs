/*
 * Supplies the command bindings for the team-area tree root: accepting a team invitation opens a
 * modal dialog, and refreshing reloads the user's team areas. The refresh runs in two stages
 * through OperationRunner. WorkerRunTARefresh collects team areas from each started project area
 * returned by GetConnectedProjectAreas while a status-bar progress viewer shows the fetch.
 * WorkerCompletedTARefresh then clears the root tree item and adds the results under it. The root
 * is the tree view's selected TATreeItem, passed from the execute handler to both stages.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.client;
using com.ibm.team.process.common;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    class MyTeamAreaRootCommandHandler
    {
        public static CommandBinding CreateAcceptTeamInviteCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.AcceptTeamInvite,
                                    new ExecutedRoutedEventHandler(CmdExecuted_AcceptTeam),
                                    new CanExecuteRoutedEventHandler(CmdCanExecute_AcceptTeam));
        }

        private static void CmdExecuted_AcceptTeam(Object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is the tree view from the root menu and serves as the dialog's owner;
            // a parameter that is not a DependencyObject becomes null.
            DependencyObject owner = e.Parameter as DependencyObject;
            AcceptTeamInviteDialog acceptTeamInviteDialog = new AcceptTeamInviteDialog(owner);
            WPFUtil.ShowModalDialog(acceptTeamInviteDialog);
        }

        private static void CmdCanExecute_AcceptTeam(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateRefreshTeamAreasCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.RefreshTeamAreas,
                                    new ExecutedRoutedEventHandler(CmdExecuted_RefreshTeamAreas),
                                    new CanExecuteRoutedEventHandler(CmdCanExecute_RefreshTeamAreas));
        }

        private static void CmdExecuted_RefreshTeamAreas(Object sender, ExecutedRoutedEventArgs e)
        {
            CustomTreeView treeView = e.Parameter as CustomTreeView;

            // With no tree view or no TATreeItem selected, root stays null; the worker then
            // returns null and the completion step does nothing.
            TATreeItem root = null;
            if (treeView != null)
            {
                root = treeView.SelectedItem as TATreeItem;
            }

            IProgressViewer viewer = new VsStatusbarProgressViewer(e.Parameter as DependencyObject, 
                                                                   TeamArtifactsResources.FetchingMyTeamAreas);
            OperationRunner<TATreeItem, List<TeamAreaWrapper>> runner = new OperationRunner<TATreeItem, List<TeamAreaWrapper>>(viewer);
            runner.Run(WorkerRunTARefresh, root, WorkerCompletedTARefresh);
        }

        private static List<TeamAreaWrapper> WorkerRunTARefresh(TATreeItem argument, IProgressMonitor monitor)
        {
            try
            {
                // The monitor returned by BeginWork replaces the parameter, and the finally block
                // calls Done on it on every path, including the null-argument return and
                // exceptions.
                monitor = ProgressMonitorUtil.BeginWork(monitor, TeamArtifactsResources.FetchingMyTeamAreas, 100);
                if (argument == null) return null;
                List<TeamAreaWrapper> myTeamAreas = new List<TeamAreaWrapper>();
                List<ProjectAreaWorkingCopy> projectAreaWorkingCopies = ProcessClient.DefaultInstance.GetConnectedProjectAreas();
                if (projectAreaWorkingCopies != null)
                {
                    foreach (ProjectAreaWorkingCopy projectArea in projectAreaWorkingCopies)
                    {
                        // Only started project areas count: with three connected areas of which
                        // two are started, team areas from just those two are gathered.
                        if (projectArea.State.Equals(ProjectAreaState.STARTED))
                        {
                            myTeamAreas.AddRange(MyTeamAreasManager.Instance.GetMyTeamAreasForProjectArea(projectArea.Parent, projectArea.DTO.ItemId));
                        }
                    }
                }

                return myTeamAreas;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static void WorkerCompletedTARefresh(TATreeItem argument, List<TeamAreaWrapper> myTeamAreas, bool isCanceled, Exception exception)
        {
            // A canceled run leaves the root's current children untouched.
            if (isCanceled || argument == null)
            {
                return;
            }

            
            // The root is cleared before the exception check, so a failed fetch leaves it empty
            // with the error reported.
            lock (argument)
            {
                // A null argument, from a refresh with no selected root, returns early above because
                // lock needs an object.
                argument.Clear();
            }

            if (exception != null)
            {
                ExceptionHandler.Handle(TeamArtifactsResources.FetchingMyTeamAreas, TeamArtifactsResources.ErrorFetchingMyTeamAreas, exception);
                return;
            }
            
            try
            {
                // A null or empty result leaves the root cleared with no children.
                if (myTeamAreas != null && myTeamAreas.Count > 0)
                {
                    MyTeamAreasManager.Instance.AddMyTeamAreas(argument, myTeamAreas);
                }                
            }
            catch (Exception e)
            {
                // Errors while adding the items are reported with the same title and message as
                // fetch errors.
                ExceptionHandler.Handle(TeamArtifactsResources.FetchingMyTeamAreas, TeamArtifactsResources.ErrorFetchingMyTeamAreas, e);
            }
        }


        private static void CmdCanExecute_RefreshTeamAreas(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
