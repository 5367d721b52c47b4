using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// In an interactive session with VS 2010, this context will allow specific actions for VS 2010
    /// in the operation life cycle.
    public class OperationInVSContext : FilesystemOperationContext  
    {
        /// <summary>
        /// Holds the tree items passed to SetContext. It is null if the input was not an IList of
        /// PCTreeItem.
        /// </summary>
        private IList<PCTreeItem> treeItemList;

        public ProjectsReloadDilemma ProjectsReloadHandler { get; set; }

        public OperationInVSContext(AbstractPendingChangesControl parentControl) : base(parentControl)
        {
            // Only a PendingChangesControl provides the project filter, unload and reload
            // callbacks used below, so any other control is rejected at construction.
            if (!(parentControl is PendingChangesControl))
            {
                RTCTrace.Msg(TraceLevel.Error, "Expected a PendingChangesControl as operation context, didn't get it");
                string s = FilesystemUIResources.InvalidOperationContext;
                throw new TeamRepositoryException(s);
            }

            ProjectsReloadHandler = new ProjectsReloadDilemma();
        }

        // You receive the input retrieved from the selection in PreRunOperation(...).  We are saving
        // this input here to use in OperationInVSContext#PreRunOperation(...).
        public override void SetContext(object input)
        {
            treeItemList = input as IList<PCTreeItem>;
        }

        // This function is called after you instantiate the operation, but before you run the
        // operation itself.
        public override bool PreRunOperation(AbstractOperation operation, OperationCommandHandler handler)
        {
            RTCTrace.Msg(TraceLevel.Info, "Executing OperationInVSContext.PreRunOperation()...");

            PendingChangesControl control = ParentControl as PendingChangesControl;

            // Without a FilterProjects callback the check is skipped and the operation always
            // proceeds.
            if (control.FilterProjects != null)
            {
                ProjectsReloadHandler.ProjectFiles = control.FilterProjects(TreeItemsUtil.GetIncomingFileList(treeItemList));
                // The prompt and unloading happen only when at least one project file is
                // affected; with no project, UserChoice stays at its default.
                if (ProjectsReloadHandler.ProjectFiles.Count > 0)
                {
                    VerifyProjectsReload(handler);

                    // if the user cancelled, abort the operation
                    if (ProjectsReloadHandler.UserChoice == null)
                    {
                        // Returning false stops the operation before it runs, so no projects have
                        // been unloaded.
                        return false;
                    }

                    // Projects are unloaded only after the user agrees, and only if the control
                    // supplies an unload callback.
                    if (ProjectsReloadHandler.UserChoice == true && control.UnloadProjects != null)
                    {
                        control.UnloadProjects(ProjectsReloadHandler.ProjectFiles);
                    }
                }
            }

            return true;
        }

        // This function is called after you instantiate and run the operation.
        public override bool PostRunOperation(AbstractOperation operation, OperationCommandHandler handler, bool cancelledOrException)
        {
            // Runs whether the operation succeeded, was cancelled or failed, so projects unloaded
            // beforehand are always reloaded.
            PendingChangesControl control = ParentControl as PendingChangesControl;

            // Reloads the same ProjectFiles list that was unloaded in PreRunOperation. Nothing is
            // reloaded when the user said no or cancelled.
            if (ProjectsReloadHandler.UserChoice == true && control.ReloadProjects != null)
            {
                control.ReloadProjects(ProjectsReloadHandler.ProjectFiles);
            }

            return true;
        }

        /// <summary>
        /// Sets UserChoice to true for Yes, false for No and null for Cancel. A null choice means
        /// the operation is aborted.
        /// </summary>
        private void VerifyProjectsReload(OperationCommandHandler handler)
        {
            // On VS 2012 or higher the user is not asked. The choice is set to false, so projects
            // are neither unloaded nor reloaded.
            if (VersionUtil.IsVS2012OrHigher)
            {
                ProjectsReloadHandler.UserChoice = false;
                return;
            }

            // Copied to an array so the names can be joined one per line in the dialog details.
            string[] projectsToBeReloaded = new string[ProjectsReloadHandler.ProjectFiles.Count];
            ProjectsReloadHandler.ProjectFiles.CopyTo(projectsToBeReloaded, 0);

            MessageBoxResult answer = MessageDialog.DetailedYesNoCancel(
                ParentControl,
                handler.ActionTitle,
                FilesystemUIResources.ProjectsReloadQuestion,
                string.Join("\n", projectsToBeReloaded),
                // cancel is the default in case the User presses ESC or the X
                MessageBoxResult.Cancel);

            if (answer == MessageBoxResult.Yes)
            {
                ProjectsReloadHandler.UserChoice = true;
            }
            else if (answer == MessageBoxResult.No)
            {
                ProjectsReloadHandler.UserChoice = false;
            }
            else if (answer == MessageBoxResult.Cancel)
            {
                ProjectsReloadHandler.UserChoice = null;
            }
        }
    }
}
