/*
 * Supplies a static command binding that opens the new repository workspace wizard seeded with a
 * snapshot's baselines. The command is enabled when the parameter is a SnapshotWrapper with at
 * least one baseline id; unlike the stream variant, the repository URL is not checked. Execution
 * resolves the repository client from the wrapper's URL, copies the baseline ids into a list and
 * shows the wizard, reporting any exception through ExceptionHandler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using System.Windows;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.ui.handlers
{
    class CreateNewWorkspaceFromSnapshotHandler
    {
        public static CommandBinding GetCommandBinding()
        {
            return new CommandBinding(FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewWorksapceFromSnapshotCommand, CmdExecuted, CmdCanExecute);
        }

        private static void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            SnapshotWrapper wrapper = e.Parameter as SnapshotWrapper;
            e.CanExecute = wrapper != null && wrapper.BaselineIds != null && wrapper.BaselineIds.Length > 0;
        }

        private static void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SnapshotWrapper wrapper = e.Parameter as SnapshotWrapper;
            // Repeats the can-execute check, because the executed handler receives the parameter
            // again.
            if (wrapper == null || wrapper.BaselineIds == null || wrapper.BaselineIds.Length == 0)
            {
                return;
            }
            try
            {
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                List<string> baselineIds = new List<string>(wrapper.BaselineIds.Length);
                baselineIds.AddRange(wrapper.BaselineIds);

                // The controller takes a List, so the array was copied above.
                NewRepositoryWorkspaceWizardController controller = new NewRepositoryWorkspaceWizardController(null, repo, baselineIds);
                controller.Show();
            }
            catch (Exception exceptionRun)
            {
                ExceptionHandler.Handle(FilesystemUIResources.NewRepositoryWorksapceFromSnapshot,
                    FilesystemUIResources.ErrorCreatingWorksapceFromSnapshot, exceptionRun);
            }
            finally
            {
                // Marks the event handled after success or a reported error; the early return
                // above leaves it unhandled.
                e.Handled = true;
            }
        }
    }
}
