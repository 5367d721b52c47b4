/*
 * Lets the current user hand a set of locks over to another contributor. EvaluateCanExecute
 * enables the command only when the user is logged in to the first lock's repository and holds
 * every lock in the list. CreateOperation then asks for a target contributor in a modal dialog and
 * builds a TransferLocksOperation for the chosen person. It returns null when the dialog is not
 * confirmed.
 */
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class TransferLocksHandler : OperationCommandHandler
    {
        /// <summary>
        /// Both the enablement check and the operation use only the first entry's repository URL
        /// for the whole list.
        /// </summary>
        private readonly List<LockWrapper> lockWrappers;

        /// <summary>
        /// Create a command that transfers the given locks to another user
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="lockWrappers"></param>
        public TransferLocksHandler(DependencyObject parent, List<LockWrapper> lockWrappers)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.TransferLocksCommand)
        {
            this.lockWrappers = lockWrappers;
        }

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.LockedResources_UpdateOperationProgress; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.LockResourcesFailed; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Select a user to which to transfer locks
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(lockWrappers[0].RepositoryURL);
            // lockWrappers[0] needs a non-empty list; EvaluateCanExecute returns false for a null
            // or empty one.
            ContributorSelectionDialog selectionDialog = new ContributorSelectionDialog(null, repository, false,
                FilesystemUILibraryResources.SelectUser_Title,
                FilesystemUILibraryResources.SpecifyUserName_Title,
                FilesystemUILibraryResources.TransferLock_PANEL_SUMMARY);
            WPFUtil.ShowModalDialog(selectionDialog);
            // DialogResult is nullable, so only an explicit true continues; null or false returns
            // no operation.
            if (selectionDialog.DialogResult == true)
            {
                ContributorWorkingCopy selectedContributor = selectionDialog.GetSingleSelectedContributor();
                return new TransferLocksOperation(Dispatcher.CurrentDispatcher, lockWrappers, selectedContributor);
            }
            return null;
        }

        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            return base.HandleOperationFailure(operation);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // A null or empty list disables the command.
            if (lockWrappers != null && lockWrappers.Count > 0)
            {
                string repoURL = lockWrappers[0].RepositoryURL;
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURL);
                Contributor currentLoggedInContributor = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repo);
                //If not logged in, context sensitive commands won't be executable
                if (currentLoggedInContributor == null)
                {
                    return false;
                }
                foreach (LockWrapper lockWrapper in lockWrappers)
                {
                    // If any single lock belongs to a different contributor, the command is
                    // disabled for the whole selection.
                    if (!lockWrapper.ContributorItemId.Equals(currentLoggedInContributor.ItemId))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
