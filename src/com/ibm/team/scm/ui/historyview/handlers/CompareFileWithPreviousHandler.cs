/*
 * Opens a compare editor for a file's change inside a given change set. The handler creates a
 * CompareFileWithPreviousOperation when its command runs. The operation acquires a copy file area
 * and resolves the repository from the file's URL. It then fetches the change set with its changes
 * and picks the change that touches the file. If no such change exists, the operation throws
 * ChangeNotFoundException. RunCompleted turns that one exception into an informational "no
 * difference" dialog; all other outcomes go to the base handler.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;

using com.ibm.team.scm.ui.historyview.commands;

using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class CompareFileWithPreviousHandler : OperationCommandHandler
    {
        private readonly FileItemWrapper input;
        private readonly String changeSetItemId;

        public CompareFileWithPreviousHandler(DependencyObject parent, FileItemWrapper input, String changeSetItemId)
            : base(parent, HistoryCommands.CompareWithPrevious)
        {
            this.input = input;
            this.changeSetItemId = changeSetItemId;
        }

        public override string ActionTitle
        {
            get { return ScmUILibraryCommonMessages.CompareWithPrevious; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.CompareFileWithPreviousBinding_error; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new CompareFileWithPreviousOperation(input, changeSetItemId);
        }

        /// <summary>
        /// A missing change means the file has nothing to compare in this change set, so the user
        /// sees an information dialog instead of the generic error. The early return stops the base
        /// handler from reporting it a second time.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            if (error is ChangeNotFoundException)
            {
                BasicMessageDialog missingChangeDialog = new BasicMessageDialog(ParentControl, ScmUIHistoryViewResources.CompareDialogTitle,
                    ScmUIHistoryViewResources.NoDifferenceBetweenSelectedInputs, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                WPFUtil.ShowModalDialog(missingChangeDialog);
                return;
            }
            base.RunCompleted(operation, result, cancelled, error);
        }
    }

    /// <summary>
    /// Runs the lookup and opens the editor. The handler creates it with the file wrapper and the
    /// change set id.
    /// </summary>
    class CompareFileWithPreviousOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly String changeSetItemId;

        public CompareFileWithPreviousOperation(FileItemWrapper fileItem, String changeSetItemId)
        {
            this.fileItem = fileItem;
            this.changeSetItemId = changeSetItemId;
        }

        /// <summary>
        /// Any exception thrown here reaches the handler's RunCompleted. That includes a missing
        /// copy area, an unknown repository and ChangeNotFoundException.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(
                monitor,
                ScmUIHistoryViewResources.CompareFileWithPreviousBinding_operation_desciption,
                100);
            try
            {
                FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;

                String repositoryAddress = fileItem.RepositoryURL;
                // A copy file area is needed to open the compare editor, so the operation fails
                // before any server query when none can be acquired.
                String copyFileArea = CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(new SubProgressMonitor(monitor, 10));
                if (copyFileArea == null)
                {
                    throw new Exception(ScmUIHistoryViewResources.CompareFileWithPreviousBinding_nosolution);
                }

                // The repository must already be known to the client by its URL. Otherwise the
                // exception lists the repositories that are known.
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryAddress);
                if (repository == null)
                {
                    throw new UnknownRepositoryException(repositoryAddress, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                monitor.Worked(1);
                // Only one change set id is requested, so the first element of the result is
                // treated as that change set.
                ParmsGetChangeSets query = CreateGetChangeSetParms(repository, changeSetItemId);
                ChangeSetSyncDTO[] changeSets = filesystemClient.GetChangeSetDTOs(
                    query, new SubProgressMonitor(monitor, 3));

                // Matches by the file's item id, not by its path, so a renamed or moved file is
                // still found.
                ChangeSyncDTO change = FindChangeForFile(changeSets[0], fileItem.FileItemId);
                if (change == null)
                {
                    throw new ChangeNotFoundException();
                }

                // Opens the editor on the single change found, using the repository URL and the
                // copy area acquired above.
                OpenCompareEditor.OpenOnChangeSet(
                    repositoryAddress, copyFileArea, change,
                    new SubProgressMonitor(monitor, 5));
                return true;
            }
            finally
            {
                // Runs on success and on every thrown exception, so the monitor is always closed.
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns the first change in any folder group whose VersionableItemId equals fileItemId.
        /// Null change lists at either level are skipped, and null is returned when nothing
        /// matches.
        /// </summary>
        protected static ChangeSyncDTO FindChangeForFile(ChangeSetSyncDTO changeSet, String fileItemId)
        {

            if (changeSet.Changes == null)
            {
                return null;
            }

            foreach (ChangeFolderSyncDTO folderChange in changeSet.Changes)
            {
                if (folderChange.Changes != null)
                {
                    foreach (ChangeSyncDTO change in folderChange.Changes)
                    {
                        if (change.VersionableItemId == fileItemId)
                        {
                            return change;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the change set query. The context item and its type come from the file wrapper,
        /// so the change set is resolved against that workspace or other context.
        /// </summary>
        private ParmsGetChangeSets CreateGetChangeSetParms(ITeamRepository repository, String changeSetId)
        {
            ParmsContext context = new ParmsContext();
            context.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            context.itemId = fileItem.ContextId;
            context.type = fileItem.ContextTypeId;

            ParmsResolveChangeSet settings = new ParmsResolveChangeSet();
            settings.context = context;
            // Asks for the change lists, which FindChangeForFile needs, and also for unchanged
            // files.
            settings.includeChanges = true;
            settings.includeUnchangedFiles = true;

            ParmsGetChangeSets parms = new ParmsGetChangeSets();
            parms.changeSetItemIds = new String[] { changeSetId };
            parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            parms.settings = settings;
            return parms;
        }

    }
}
