/*
 * Builds the WPF command bindings for project-area nodes of the team artifacts tree: opening in
 * the web UI, logging on or off, disconnecting and refreshing. Each executed handler expects the
 * command parameter to be the CustomTreeView. It reads the tree's selection and acts only on tree
 * items whose Handle is a ProjectAreaWorkingCopy; any other parameter or item is silently ignored.
 * Log on and log off act on the repository that owns the project area. Refresh runs through an
 * OperationRunner and then reselects the refreshed node in a completion callback, with
 * ProjectAreaItem carrying state between the two.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    /// <summary>
    /// Holds only static factories; callers register the bindings these return. Every can-execute
    /// handler here reports true, so the selection filtering inside the executed handlers is the
    /// only gate.
    /// </summary>
    class ProjectAreaCommandHandlers
    {

        /**
         * Handler to open a ProjectArea editor on the web
         */
        public static CommandBinding CreateOpenWebUICommandBinding(DependencyObject treeView)
        {
            // The binding is built by OpenWebUICommandHandler from the given tree view and the
            // project open-web command; no handler in this class takes part.
            OpenWebUICommandHandler commandHandler = new OpenWebUICommandHandler(treeView, TeamArtifactCommands.OpenWebUIForProject);
            return commandHandler.Binding;
        }
        /**
         * Handler to log in a project area
         */
        public static CommandBinding CreateProjectAreaLogonCommandBinding()
        {
            RoutedUICommand projectAreaLogOn = TeamArtifactCommands.ProjectAreaLogOn;
            return new CommandBinding(projectAreaLogOn, CmdExecuted_ProjectAreaLogOn, CmdCanExecute_ProjectAreaLogOn);
        }

        /// <summary>
        /// Logs on to the repository that owns each selected project area. With several project
        /// areas of one repository selected, Login is called once per project area, not once per
        /// repository.
        /// </summary>
        private static void CmdExecuted_ProjectAreaLogOn(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                List<object> selectedItems = treeView.GetSelectedItems();
                foreach(object selectedItem in selectedItems)
                {
                    if(selectedItem is TreeItem)
                    {
                        TreeItem parentTreeItem = selectedItem as TreeItem;
                        ProjectAreaWorkingCopy projectArea = parentTreeItem.Handle as ProjectAreaWorkingCopy;
                        if(projectArea != null)
                        {
                            ITeamRepository repository = projectArea.Parent;
                            CommonLoginUtils.Login(treeView, repository, LoginOptions.NON_BLOCKING_LOGIN_OPTIONS);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always enabled; an unsuitable parameter or selection makes the executed handler do
        /// nothing instead of disabling the command.
        /// </summary>
        private static void CmdCanExecute_ProjectAreaLogOn(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /**
         * Handler to log off a project area
         */
        public static CommandBinding CreateProjectAreaLogOffCommandBinding()
        {
            RoutedUICommand projectAreaLogOff = TeamArtifactCommands.ProjectAreaLogOff;
            return new CommandBinding(projectAreaLogOff, CmdExecuted_ProjectAreaLogOff, CmdCanExecute_ProjectAreaLogOff);
        }

        /// <summary>
        /// Mirrors the log-on handler but calls Logout on the owning repository, so logging off one
        /// project area logs out its whole repository connection.
        /// </summary>
        private static void CmdExecuted_ProjectAreaLogOff(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                List<object> selectedItems = treeView.GetSelectedItems();
                foreach (object selectedItem in selectedItems)
                {
                    if (selectedItem is TreeItem)
                    {
                        TreeItem parentTreeItem = selectedItem as TreeItem;
                        ProjectAreaWorkingCopy projectArea = parentTreeItem.Handle as ProjectAreaWorkingCopy;
                        if (projectArea != null)
                        {
                            ITeamRepository repository = projectArea.Parent;
                            // A project area with no parent repository is skipped.
                            if (repository != null)
                            {
                                repository.Logout();
                            }
                        }
                    }
                }
            }
        }

        private static void CmdCanExecute_ProjectAreaLogOff(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /**
         * Handler to remove a project area from the team artifact view
         */
        public static CommandBinding CreateProjectAreaDisconnectCommandBinding()
        {
            RoutedUICommand projectAreaDisconnect = TeamArtifactCommands.ProjectAreaDisconnect;
            return new CommandBinding(projectAreaDisconnect, CmdExecuted_ProjectAreaDisconnect, CmdCanExecute_ProjectAreaDisconnect);
        }

        /// <summary>
        /// Removes the selected project areas from the view after a single confirmation that covers
        /// the whole selection.
        /// </summary>
        private static void CmdExecuted_ProjectAreaDisconnect(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                List<object> selectedItems = treeView.GetSelectedItems();
                List<ProjectAreaWorkingCopy> projAreaCopies = new List<ProjectAreaWorkingCopy>();

                // The question is shown before the selection is filtered, so it appears even when
                // no selected item is a project area. Cancel is passed as the default result, and
                // anything but OK changes nothing.
                MessageBoxResult result = MessageDialog.OkCancel(treeView, TeamArtifactsResources.DISCONNECT_PROJECT_AREA_TITLE, TeamArtifactsResources.DISCONNECT_PROJECT_AREA_QUESTION, MessageBoxResult.Cancel);
                if (result == MessageBoxResult.OK)
                {
                    foreach (object selectedItem in selectedItems)
                    {
                        TreeItem parentTreeItem = selectedItem as TreeItem;
                        if (parentTreeItem != null)
                        {
                            ProjectAreaWorkingCopy projAreaCopy = parentTreeItem.Handle as ProjectAreaWorkingCopy;
                            if (projAreaCopy != null)
                            {
                                projAreaCopies.Add(projAreaCopy);
                            }
                        }
                    }

                    // All selected project areas go to the client in one call. The list can be
                    // empty, for example when only repository nodes were selected.
                    ProcessClient.DefaultInstance.DisconnectProjectAreas(projAreaCopies);
                }
            }
        }

        private static void CmdCanExecute_ProjectAreaDisconnect(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /**
         * Handler to refresh a project area in the team artifact view
         */
        public static CommandBinding CreateProjectAreaRefreshCommandBinding()
        {
            RoutedUICommand projectAreaRefresh = TeamArtifactCommands.ProjectAreaRefresh;
            return new CommandBinding(projectAreaRefresh, CmdExecuted_ProjectAreaRefresh, CmdCanExecute_ProjectAreaRefresh);
        }

        /// <summary>
        /// Starts a separate refresh for each selected project area, each with its own status bar
        /// progress viewer and runner. Two selected areas therefore give two runs.
        /// </summary>
        private static void CmdExecuted_ProjectAreaRefresh(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                List<object> selectedItems = treeView.GetSelectedItems();
                
                foreach (object selectedItem in selectedItems)
                {
                    // The selection is tested for TATreeItem here, which is the same type
                    // SetSelectedProjectArea later looks for among tree.Items.
                    TATreeItem parentTreeItem = selectedItem as TATreeItem;
                    if (parentTreeItem != null)
                    {
                        // ContainerFromItem on the TreeView's own generator finds only top-level
                        // containers and returns null for nested or not-yet-generated items. In
                        // that case isExpanded stays false and the node is not re-expanded
                        // afterwards.
                        TreeViewItem treeItem = treeView.ItemContainerGenerator.ContainerFromItem(parentTreeItem) as TreeViewItem;
                        bool isExpanded = false;
                        if ((treeItem != null) && treeItem.IsExpanded)
                        {
                            isExpanded = true;
                        }
                        
                        // A selected item whose handle is not a ProjectAreaWorkingCopy is
                        // skipped.
                        ProjectAreaWorkingCopy projAreaCopy = parentTreeItem.Handle as ProjectAreaWorkingCopy;
                        if (projAreaCopy != null)
                        {
                            // The expansion state is captured before the refresh and travels with
                            // the handle to the completion callback, which uses it to expand the
                            // node again.
                            ProjectAreaItem projItem = new ProjectAreaItem();
                            projItem.Handle = projAreaCopy;
                            projItem.IsThisItemExpanded = isExpanded;
                            VsStatusbarProgressViewer progressViewer = new VsStatusbarProgressViewer(treeView, TeamArtifactsResources.REFRESH_PROJECT_AREAS);
                            OperationRunner<CustomTreeView, ProjectAreaItem> runner = new OperationRunner<CustomTreeView, ProjectAreaItem>(progressViewer);

                            // The worker refreshes just this one project area through the runner's
                            // monitor and returns the ProjectAreaItem it closed over.
                            // SetSelectedProjectArea is the completion callback that receives it
                            // together with the tree.
                            runner.Run(delegate(CustomTreeView thisTree, IProgressMonitor monitor)
                            {
                                List<ProjectAreaWorkingCopy> pasList = new List<ProjectAreaWorkingCopy>();
                                pasList.Add(projItem.Handle);

                                ProcessClient.DefaultInstance.RefreshProjectAreas(pasList, monitor);

                                return projItem;
                            },
                            treeView, SetSelectedProjectArea);
                        }
                    }
                }
            }
        }

        private static void CmdCanExecute_ProjectAreaRefresh(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Runs after a refresh. On error it returns and leaves the tree untouched. Otherwise it
        /// scans the top-level items for the one whose handle ProjectAreaComparer treats as equal
        /// to the refreshed copy, selects it, and expands it if it was expanded before. Matching
        /// goes through the comparer, not reference equality.
        /// </summary>
        private static void SetSelectedProjectArea(CustomTreeView tree, ProjectAreaItem projItem, bool isCancelled, System.Exception error)
        {
            if(error !=  null)
            {
                return;
            }

            foreach (object item in tree.Items)
            {
                TATreeItem taTreeItem = item as TATreeItem;
                if (taTreeItem != null)
                {
                    ProjectAreaWorkingCopy p = taTreeItem.Handle as ProjectAreaWorkingCopy;
                    // Only tree.Items is walked, so a project area nested below another node is
                    // never found or selected.
                    if (p != null && new ProjectAreaComparer().Equals(p, projItem.Handle))
                    {
                        TreeViewItem treeItem = tree.ItemContainerGenerator.ContainerFromItem(taTreeItem) as TreeViewItem;
                        if (treeItem != null)
                        {
                            treeItem.IsSelected = true;
                            // Expansion is only restored, never removed: a node that was collapsed
                            // before stays as the refresh left it.
                            if(projItem.IsThisItemExpanded)
                            {
                                treeItem.IsExpanded = true;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Carries the refreshed project area and its earlier expansion state from the refresh
        /// worker to SetSelectedProjectArea.
        /// </summary>
        class ProjectAreaItem
        {   
            internal ProjectAreaWorkingCopy Handle
            { get; set; }

            internal bool IsThisItemExpanded
            { get; set; }
        }
    }
}
