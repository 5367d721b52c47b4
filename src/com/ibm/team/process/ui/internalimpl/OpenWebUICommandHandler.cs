/*
 * Opens the web UI for project areas chosen in a tree view. EvaluateCanExecute and PerformExecute
 * both call GetSelectedProjectAreas, which reads the tree's selection afresh on each call, so the
 * enablement check and the run each see the selection as it is at that moment. A tree view passed
 * as the command parameter wins over the one held by the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.process.ui.utils;

namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Opens the web UI page of each selected project area. The command parameter is the tree
    /// view; without one, the tree view the handler was made for is used.
    /// </summary>
    public class OpenWebUICommandHandler : CommandHandler
    {
        public OpenWebUICommandHandler(DependencyObject treeView, ICommand command)
            : base(treeView, command)
        {
        }

        public override String ActionTitle
        {
            get { return ProcessUIResources.OpenWebUIForProject; }
        }

        protected override String ErrorMessage
        {
            get { return ProcessUIResources.OpenWebUIForProject_Error; }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return GetSelectedProjectAreas(args.Parameter).Count > 0;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // args may be null, and then the parameter is taken as null, so the handler's own tree
            // view is used. One web page is opened per project area found.
            foreach (ProjectAreaWorkingCopy projectArea in GetSelectedProjectAreas(args != null ? args.Parameter : null))
            {
                WebUtil.OpenProjectInWebUI(projectArea);
            }
        }

        private List<ProjectAreaWorkingCopy> GetSelectedProjectAreas(object parameter)
        {
            List<ProjectAreaWorkingCopy> projectAreas = new List<ProjectAreaWorkingCopy>();
            CustomTreeView treeView = (parameter as CustomTreeView) ?? (ParentControl as CustomTreeView);
            if (treeView != null)
            {
                foreach (object selectedItem in treeView.GetSelectedItems())
                {
                    TreeItem treeItem = selectedItem as TreeItem;
                    // Items whose Handle is not a project area are skipped. A mixed selection
                    // still enables the command and opens only the project areas in it.
                    if (treeItem != null && treeItem.Handle is ProjectAreaWorkingCopy)
                    {
                        projectAreas.Add((ProjectAreaWorkingCopy)treeItem.Handle);
                    }
                }
            }
            return projectAreas;
        }
    }
}
