/*
 * Builds the WPF command bindings for repository-connection nodes of the team artifacts tree: log
 * on, log off, connect to project areas, remove the connection, edit its properties and open the
 * current user in the web UI. Handlers expect the command parameter to be the CustomTreeView and
 * act on nodes whose Handle is an ITeamRepository. Log on, log off and remove walk the whole
 * multi-selection, while connect, properties and open-user use only the tree's SelectedItem.
 * Opening the user runs a contributor lookup through an OperationRunner and finishes in a
 * completion callback. GetRepository serves both that command's can-execute check and its executed
 * handler.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    internal class RepositoryCommandHandlers
    {
        public static CommandBinding CreateRepositoryLogonCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.RepositoryLogOn, CmdExecuted_RepositoryLogOn, CmdCanExecute_RepositoryLogOn);
        }

        /// <summary>
        /// Logs on each selected repository node. TreeItem entries with other handles, such as
        /// project areas, are skipped.
        /// </summary>
        private static void CmdExecuted_RepositoryLogOn(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                System.Collections.Generic.List<object> selectedItems = treeView.GetSelectedItems();
                foreach (object selectedItem in selectedItems)
                {
                    if (selectedItem is TreeItem)
                    {
                        TreeItem parentTreeItem = selectedItem as TreeItem;
                        ITeamRepository repository = parentTreeItem.Handle as ITeamRepository;
                        if (repository != null)
                        {
                            CommonLoginUtils.Login(treeView, repository, LoginOptions.NON_BLOCKING_LOGIN_OPTIONS);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always enabled, like every command here except open-user; the executed handlers ignore
        /// unsuitable selections.
        /// </summary>
        private static void CmdCanExecute_RepositoryLogOn(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateRepositoryLogOffCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.RepositoryLogOff, CmdExecuted_RepositoryLogOff, CmdCanExecute_RepositoryLogOff);
        }

        /// <summary>
        /// Logs out each selected repository without asking for confirmation. Nothing is removed
        /// from the tree here.
        /// </summary>
        private static void CmdExecuted_RepositoryLogOff(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                System.Collections.Generic.List<object> selectedItems = treeView.GetSelectedItems();
                foreach (object selectedItem in selectedItems)
                {
                    if (selectedItem is TreeItem)
                    {
                        TreeItem parentTreeItem = selectedItem as TreeItem;
                        ITeamRepository repository = parentTreeItem.Handle as ITeamRepository;
                        if (repository != null)
                        {
                            repository.Logout();
                        }
                    }
                }
            }
        }

        private static void CmdCanExecute_RepositoryLogOff(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateConnectToProjectAreasCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.ConnectToPAs, CmdExecuted_ConnectToProjectAreas, CmdCanExecute_ConnectToProjectAreas);
        }

        /// <summary>
        /// Only the single SelectedItem is used, so with several nodes selected the wizard opens
        /// for that one repository alone.
        /// </summary>
        private static void CmdExecuted_ConnectToProjectAreas(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                object obj = treeView.SelectedItem;
                TATreeItem treeItem = obj as TATreeItem;

                if (treeItem != null)
                {
                    ITeamRepository remoteRepo = treeItem.Handle as ITeamRepository;
                    if (remoteRepo != null)
                    {
                        ProcessWizardLauncher.ConnectToProjectAreas(treeView, remoteRepo);
                    }
                }
            }
        }

        private static void CmdCanExecute_ConnectToProjectAreas(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateRepositoryDeleteCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.RepositoryDelete, CmdExecuted_RepositoryDelete, CmdCanExecute_RepositoryDelete);
        }

        /// <summary>
        /// Removes the selected repository connections after one confirmation for the whole
        /// selection.
        /// </summary>
        private static void CmdExecuted_RepositoryDelete(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                System.Collections.Generic.List<object> selectedItems = treeView.GetSelectedItems();
                // An empty selection returns before the question is shown.
                if (selectedItems.Count == 0)
                {
                    return;
                }

                // Cancel is passed as the default result; any answer other than OK leaves every
                // connection in place.
                MessageBoxResult result = MessageDialog.OkCancel(
                    TeamArtifactsResources.CONFIRM_REMOVE_TITLE, TeamArtifactsResources.REMOVE_REPOSITORY_CONNECTION_QUESTION, MessageBoxResult.Cancel);
                if (result == MessageBoxResult.OK)
                {
                    foreach (object selectedItem in selectedItems)
                    {
                        if (selectedItem is TreeItem)
                        {
                            TreeItem parentTreeItem = selectedItem as TreeItem;
                            ITeamRepository repository = parentTreeItem.Handle as ITeamRepository;
                            if (repository != null)
                            {
                                RepositoryCommandHandlers.DeleteRepository(repository);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs the repository out if needed, then removes it from the client only if its state is
        /// LOGGED_OUT. Example: if Logout throws, the exception is swallowed and the state check
        /// fails, so the connection is kept rather than removed.
        /// </summary>
        private static void DeleteRepository(ITeamRepository repository)
        {
            ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
            try
            {
                if (repository.State != TeamRepositoryState.LOGGED_OUT)
                {
                    repository.Logout();
                }
            }
            catch (Exception)
            {
                // do nothing
            }

            // State is read again after the logout attempt. This check therefore also covers a
            // repository that was already logged out before the call.
            if (repository.State == TeamRepositoryState.LOGGED_OUT)
            {
                repositoryClient.RemoveTeamRepository(repository);
            }
        }

        private static void CmdCanExecute_RepositoryDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateRepositoryPropertiesCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.RepositoryProperties, CmdExecuted_RepositoryProperties, CmdCanExecute_RepositoryProperties);
        }

        /// <summary>
        /// Opens the connection-properties dialog for the single selected repository. The dialog's
        /// owner is the command sender, not the tree view, and a failure is written to the trace
        /// instead of being shown.
        /// </summary>
        private static void CmdExecuted_RepositoryProperties(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                object obj = treeView.SelectedItem;
                TATreeItem treeItem = obj as TATreeItem;
                if (treeItem != null)
                {
                    ITeamRepository repository = treeItem.Handle as ITeamRepository;
                    try
                    {
                        if (repository != null)
                        {
                            RepositoryConnectionInformationDilaog.ChangeConnectionProperties(sender as DependencyObject, repository);
                        }
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Could not open the properties window for the repository connection " + repository.ConnectionInfo.RepositoryURI + " " + ex);
                    }
                }
            }
        }

        private static void CmdCanExecute_RepositoryProperties(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateMyUserEditorCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.OpenMyUserEditorInWebUI, CmdExecuted_OpenUser, CmdCanExecute_OpenUser);
        }

        /// <summary>
        /// Open-user is the one command here with a real check. It is enabled only when the
        /// selected node is a repository in the LOGGED_IN state; no tree, no selection or a
        /// non-repository node disables it.
        /// </summary>
        private static void CmdCanExecute_OpenUser(object sender, CanExecuteRoutedEventArgs e)
        {
            ITeamRepository remRepo = GetRepository(e.Parameter as CustomTreeView);
            e.CanExecute = (remRepo != null) && remRepo.State.Equals(TeamRepositoryState.LOGGED_IN);
        }

        /// <summary>
        /// The worker's argument is the repository resolved again from the current selection by
        /// GetRepository.
        /// </summary>
        private static void CmdExecuted_OpenUser(object sender, ExecutedRoutedEventArgs e)
        {
            CustomTreeView treeView = e.Parameter as CustomTreeView;

            IProgressViewer progressViewer = new VsStatusbarProgressViewer(treeView, CommonMessages.OPERATION_PROGRESS_MESSAGE);

            OperationRunner<ITeamRepository, ContributorWrapper> runner = new OperationRunner<ITeamRepository, ContributorWrapper>(progressViewer);

            // Open a user in an editor window. 
            runner.Run(WorkerRunOpenUserEditor, GetRepository(treeView), WorkerCompletedOpenUserEditor);
        }

        /// <summary>
        /// Fetches the repository's current contributor and wraps it together with the repository
        /// URI. The monitor is started with 50 units and all 50 go to the sub-monitor of the
        /// contributor lookup, so that call drives the whole progress. Done runs in finally,
        /// closing the monitor on success and on failure.
        /// </summary>
        private static ContributorWrapper WorkerRunOpenUserEditor(ITeamRepository argument, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 50);

                Contributor currentContributor = ContributorClient.GetCurrentContributor(argument, new SubProgressMonitor(monitor, 50));

                return new ContributorWrapper(argument.ConnectionInfo.RepositoryURI, currentContributor.Name, currentContributor.UserId, currentContributor.ItemId, currentContributor.EmailAddress);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion callback: a cancelled run does nothing, and a failure is reported through
        /// ExceptionHandler. A result is opened only when it has a non-empty ItemId.
        /// </summary>
        private static void WorkerCompletedOpenUserEditor(ITeamRepository argument, ContributorWrapper result, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                return;
            }

            if (exception != null)
            {
                ExceptionHandler.Handle(CommonMessages.ERROR_TITLE, CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE, exception);
            }
            else
            {
                if (result != null && !string.IsNullOrEmpty(result.ItemId))
                {
                    WebUtil.OpenUserEditor(result);
                }
            }
        }

        /// <summary>
        /// Returns the Handle of the tree's selected TATreeItem when it is an ITeamRepository. It
        /// returns null for a null tree, a selection of another type or a non-repository handle.
        /// </summary>
        private static ITeamRepository GetRepository(CustomTreeView treeViewItem)
        {
            if (treeViewItem != null)
            {
                TATreeItem selectedItem = treeViewItem.SelectedItem as TATreeItem;
                if (selectedItem != null)
                {
                    return selectedItem.Handle as ITeamRepository;
                }
            }

            return null;
        }
    }
}
