/*
 * Supplies a static command binding that opens the new stream wizard seeded with a snapshot's
 * baselines. The can-execute check enables the command only when the parameter is a
 * SnapshotWrapper with a repository URL and at least one baseline id. The executed handler repeats
 * the baseline check, resolves the repository client from the URL and shows the wizard, reporting
 * any exception through ExceptionHandler.
 */
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.wizards.newstream;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Command to create new stream from snapshot
    /// </summary>
    class CreateNewStreamFromSnapshotHandler
    {
        /// <summary>
        /// Registering this binding routes the command to the two static handlers below.
        /// </summary>
        public static CommandBinding GetCommandBinding()
        {
            return new CommandBinding(FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewStreamFromSnapshotCommand, CmdExecuted_NewStream, CmdCanExecute_NewStream);
        }

        private static void CmdCanExecute_NewStream(object sender, CanExecuteRoutedEventArgs e)
        {
            SnapshotWrapper wrapper = e.Parameter as SnapshotWrapper;
            e.CanExecute = wrapper != null && wrapper.RepositoryURL != null 
                    && wrapper.BaselineIds != null && wrapper.BaselineIds.Length > 0 ;
        }

        private static void CmdExecuted_NewStream(object sender, ExecutedRoutedEventArgs e)
        {
            SnapshotWrapper wrapper = e.Parameter as SnapshotWrapper;
            // Only the baselines are checked again here; the repository URL is checked only in the
            // can-execute handler.
            if (wrapper == null || wrapper.BaselineIds == null || wrapper.BaselineIds.Length == 0 )
            {
                return;
            }
            try
            {
                // The wrapper's array is copied into a new list, the form the wizard controller
                // takes.
                List<string> baselineIds = new List<string>(wrapper.BaselineIds.Length);
                baselineIds.AddRange(wrapper.BaselineIds);

                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                NewStreamWizardController controller = new NewStreamWizardController(null, baselineIds, repo);
                controller.Show();
            }
            catch (Exception exceptionRun)
            {
                ExceptionHandler.Handle(FilesystemUIResources.NewStreamFromSnapshot, FilesystemUIResources.ErrorCreatingStreamFromSnapshot, exceptionRun);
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
