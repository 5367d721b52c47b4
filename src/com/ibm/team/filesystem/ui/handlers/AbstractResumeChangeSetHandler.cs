/*
 * Recovers from failed resume-change-set operations by turning each problem the server reports
 * into a user prompt, recording the answer on the ResumeOperation and running the same operation
 * again. HandleOperationFailure checks the ResumeResultDTO in a fixed order: gaps, port in
 * progress, overlapping active change sets, unchecked-in changes, then out-of-sync shares. Each
 * handled case sets a flag on the operation, so if the rerun fails again it moves on to later
 * cases. Gap handling may fetch a gap-filling report from the server and may choose components for
 * editors. ResumePostRun opens those editors after a successful run, along with deleted-content
 * and lock prompts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using System.Drawing;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.handlers.port;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    public abstract class AbstractResumeChangeSetHandler : OperationCommandHandler, IMenuItemProvider
    {
        #region Handle Operation Failure

        /// <summary>
        /// Concrete resume handlers supply the operation, the enablement test and the post-run
        /// step; ResumePostRun below is available to them for the shared post-run work.
        /// </summary>
        protected abstract override AbstractOperation CreateOperation(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea);
        protected abstract override bool EvaluateCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args);
        public abstract override bool PostRun(com.ibm.team.foundation.core.operations.AbstractOperation operation, bool exceptionOrCancelled);
        #endregion


        /// <summary>
        /// The base handler is bound to the environment's ResumeChangeSetsCommand, the same command
        /// GetContributedMenuItem puts on the menu item.
        /// </summary>
        public AbstractResumeChangeSetHandler(AbstractPendingChangesControl control, RoutedUICommand command)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResumeChangeSetsCommand)
        {

        }

        #region OperationCommandHandler

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.ResumeSuspendedChangeSets;
            }
        }

        /// <summary>
        /// A general message for presentation when this command fails.
        /// </summary>

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.ProblemResumingSuspendedChangeSets;
            }
        }
        #endregion



        #region IMenuItemProvider

        /// <summary>
        /// Builds the menu entry for the resume command in the top menu group with relevance 9, and
        /// adds this handler's Binding to the item's command bindings.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem resumeChangeSetsMenuItem = new ContributedMenuItem();
            resumeChangeSetsMenuItem.Command = (ICommand)FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResumeChangeSetsCommand;
            resumeChangeSetsMenuItem.Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResumeChangeSetsCommand.Text;
            resumeChangeSetsMenuItem.Icon = FilesystemImageCollection.GetImage("images\\stepreturn_co.gif");
            resumeChangeSetsMenuItem.CommandBindings.Add(Binding);
            resumeChangeSetsMenuItem.MenuGroup = MenuGroup.TOP;
            resumeChangeSetsMenuItem.Relevance = 9;
            return resumeChangeSetsMenuItem;
        }
        #endregion


        #region OperationCommandHandler

        /// <summary>
        /// Returns true once it has started the operation again with the user's choice recorded,
        /// and false when the user cancels or only a message is shown. It defers to the base
        /// handler when the operation is not a ResumeOperation, has no result, or hits none of the
        /// cases below. The cases are checked in order and the first that applies decides; the flag
        /// set in each case stops a further failure of the rerun from asking the same question
        /// twice.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {

            ResumeOperation resumeOp = operation as ResumeOperation;
            if (resumeOp == null)
            {
                return base.HandleOperationFailure(operation);
            }
            ResumeResultDTO result = resumeOp.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // GAP RESOLUTION VIA CHANGE EXPLORER
            if (!resumeOp.flagMergeInGapEditor && !resumeOp.flagResumeGapFillers)
            {
                // Gaps are offered only while neither gap choice has been made; once either flag
                // is set, a further failure skips this block and goes on to the later cases.
                if (result.Gap != null && result.Gap.Length != 0)
                {
                    // Build the Gap-Resolution Dialog-Box
                    bool gapFillersRequired = false;
                    bool mergeInGapEditor = false;
                    bool openChangeExplorerView = false;
                    // A null report gets the plain OK/Cancel question, where OK means merging in
                    // the gap editor. It is null when nothing is selected, the fetch is cancelled
                    // or fails, or the server gives no list. An empty report gets the same
                    // question.
                    GapFillingReport gapFillingReport = getGapFillingReport(resumeOp);
                    if (gapFillingReport == null || gapFillingReport.GapFillingReportList.Reports.Length == 0)
                    {
                        string dialogTitle = FilesystemUILibraryResources.MergeGapsOnResumeDialogTitle;
                        string dialogMessage = FilesystemUILibraryResources.MergeGapsOnResumeDialogMessageSingle;

                        // The plural message is used when more than one change set was selected; a
                        // null selection keeps the singular text.
                        if (resumeOp.SelectedChangeSetArtifacts != null && resumeOp.SelectedChangeSetArtifacts.Count > 1)
                        {
                            dialogMessage = FilesystemUILibraryResources.MergeGapsOnResumeDialogMessagePlural;
                        }

                        // Cancel is the default button, so only an explicit OK leads to merging.
                        MessageBoxResult userResponse = MessageDialog.OkCancel(this.ParentControl, dialogTitle, dialogMessage, MessageBoxResult.Cancel);
                        if (userResponse == MessageBoxResult.OK)
                        {
                            mergeInGapEditor = true;
                        }
                    }
                    else
                    {
                        // With a report, the dialog lets the user accept all gap-filling change
                        // sets or merge only the initial ones, and separately ask to see the
                        // report in the Change Explorer; a null DialogResult leaves all three
                        // choices false.
                        GapHandlerDialog gapHandlerDialog = new GapHandlerDialog(this.ParentControl, gapFillingReport, true);
                        WPFUtil.ShowModalDialog(gapHandlerDialog);
                        if (gapHandlerDialog.DialogResult != null)
                        {
                            // Accepting all takes precedence if both options are reported as
                            // chosen.
                            if (gapHandlerDialog.AcceptAllChangeSets)
                            {
                                gapFillersRequired = true;
                            }
                            else if (gapHandlerDialog.MergeInitialChangeSets)
                            {
                                mergeInGapEditor = true;
                            }

                            if (gapHandlerDialog.OpenChangeExplorerView)
                            {
                                openChangeExplorerView = true;
                            }
                        }
                    }


                    if (openChangeExplorerView)
                    {
                        // The report view opens whatever the gap choice, including when the resume
                        // is then abandoned.
                        PortsUtil.OpenGapFillingReportInChangeExplorer(this, gapFillingReport);
                    }


                    // Process Dialog-Box input
                    if (gapFillersRequired)
                    {
                        // Setting flagResumeGapFillers marks the gap as answered, so a further
                        // failure of this rerun goes past the gap case; the instruction "no" is
                        // sent and no editor is opened afterwards.
                        resumeOp.flagResumeGapFillers = true;
                        resumeOp.flagMergeInGapEditor = false;
                        resumeOp.autoOpenPortEditor = false;
                        resumeOp.ResumeChangesDilemma.Instruction.gapDirection = "no";
                        RunOperationWithProgressViewer(operation);
                    }
                    else if (mergeInGapEditor)
                    {
                        // Merging: the instruction becomes "continue", autoOpenPortEditor makes
                        // ResumePostRun open editors after a successful run, and
                        // PrepareDataToAutoOpenGapEditor works out which components those editors
                        // are for before the rerun.
                        resumeOp.flagResumeGapFillers = false;
                        resumeOp.flagMergeInGapEditor = true;
                        resumeOp.autoOpenPortEditor = true;
                        resumeOp.ResumeChangesDilemma.Instruction.gapDirection = "continue";
                        PrepareDataToAutoOpenGapEditor(resumeOp, result.Gap);
                        RunOperationWithProgressViewer(operation);
                    }
                    else
                    {
                        // Neither choice: the instruction is set to "cancel" and the operation is
                        // not rerun, so the resume ends here.
                        resumeOp.flagResumeGapFillers = false;
                        resumeOp.flagMergeInGapEditor = false;
                        resumeOp.autoOpenPortEditor = false;
                        resumeOp.ResumeChangesDilemma.Instruction.gapDirection = "cancel";

                        return false;
                    }

                    return true;
                }
            }

            // PORT IN PROGRESS USE-CASE
            if (!resumeOp.flagPortInProgress)
            {
                // Asked once per operation: VerifyPortInProgress sets flagPortInProgress whatever
                // the answer, and the rerun carries the recorded direction to the server.
                if (result.ChangeSetsBlockedByPortInProgress != null && result.ChangeSetsBlockedByPortInProgress.Length != 0)
                {
                    VerifyPortInProgress(resumeOp);
                    if (resumeOp.ResumeChangesDilemma.Instruction.portInProgressDirection.Equals("cancel"))
                    {
                        return false;
                    }

                    RunOperationWithProgressViewer(operation);
                    return true;
                }
            }

            // ACTIVE CHANGE SETS OVERLAP USE-CASE
            if (!resumeOp.flagActiveChangeSetsOverlap)
            {
                // The prompt comes once per operation, since VerifyActiveChangeSetsOverlap sets
                // the flag before this check can be reached again.
                if (result.ActiveChangeSetsOverlap != null)
                {
                    VerifyActiveChangeSetsOverlap(resumeOp);
                    if (resumeOp.ResumeChangesDilemma.Instruction.activeChangeSetsOverlapDirection.Equals("cancel"))
                    {
                        return false;
                    }

                    RunOperationWithProgressViewer(operation);
                    return true;
                }
            }

            // UNCHECKED-IN CHANGES USE-CASE
            if (!resumeOp.flagConfigurationsWithUnCheckedInChanges)
            {
                if (result.ConfigurationsWithUncheckedInChanges != null)
                {
                    // Three buttons: check in and resume, resume without checking in, or cancel; a
                    // true result from Handle is treated as a cancellation.
                    String[] customButtons = { FilesystemUILibraryResources.CheckInAndResumeButtonText,
                       FilesystemUILibraryResources.ResumeCommand,FilesystemUILibraryResources.CancelButtonText};
                    bool wasCancelled = resumeOp.PendingChangesDilemma.Handle(
                        this.ParentControl,
                        FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE, FilesystemUILibraryResources.ResumeWarningCheckIn, customButtons);
                    // The flag is set before the answer is tested, so even a cancelled prompt is
                    // not repeated if this operation is run again.
                    resumeOp.flagConfigurationsWithUnCheckedInChanges = true;

                    if (wasCancelled)
                    {
                        return false;
                    }

                    RunOperationWithProgressViewer(operation);
                    return true;
                }
            }


            // OUT-OF-SYNC SHARES USE-CASE
            if (result.OutOfSyncShares != null)
            {
                // Out-of-sync shares have no flag and no rerun: the dilemma shows the shares and
                // the failure ends with false.
                resumeOp.OutOfSyncDilemma.Handle(ParentControl, ActionTitle, result.OutOfSyncShares);
                return false;
            }

            // Nothing handled above, for example a gap whose choice was already made while none of
            // the later cases hold, so the base failure handling applies.
            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        /// Fetches, behind a cancellable progress dialog, the server's report of change sets that
        /// would fill the gaps for the selected change sets. Returns null when nothing is selected,
        /// the fetch is cancelled or throws, or the server returns no list.
        /// </summary>
        private GapFillingReport getGapFillingReport(ResumeOperation resumeOp)
        {
            GapFillingReport gapFillingReport = null;
            if (resumeOp.SelectedChangeSetArtifacts != null && resumeOp.SelectedChangeSetArtifacts.Count > 0)
            {
                // The work runs through an OperationRunner set to block; its result reaches the
                // local gapFillingReport only through the completion callback below, so the value
                // returned is whatever that callback stored.
                new OperationRunner

                    <List<ChangeSetArtifact>, GapFillingReport>
                 (
               new com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog(this.ParentControl, FilesystemUILibraryResources.FetchingMissingChangeSets))
                {
                    IsBlocking = true,
                    CanCancel = true
                }.Run(new OperationRunner<List<ChangeSetArtifact>, GapFillingReport>.RunWithProgress(
                delegate(List<ChangeSetArtifact> selectedChangeSets, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
                {
                    try
                    {
                        // The monitor gets 100 units, all handed to the server call through the
                        // SubProgressMonitor; Done in finally closes it whether the call returns
                        // or throws.
                        monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil
                               .BeginWork(monitor, FilesystemUILibraryResources.FetchingMissingChangeSets, 100);
                        GapFillingReport report = null;

                        String repositoryURL = null;
                        com.ibm.team.repository.common.ITeamRepository teamRepo = null;
                        String workspaceItemId = null;
                        List<String> selectedChangeSetIds = null;

                        // If we have resume change sets dtos to render in change explorer UI
                        ResumeResultDTO result = resumeOp.Result;
                        if (result != null && result.Gap != null && result.Gap.Length != 0)
                        {
                            // Only the first gap entry supplies the repository and workspace for
                            // the query, so all selected change sets are looked up in that one
                            // workspace.
                            GapChangeSetsDTO gapDTO = result.Gap[0];
                            repositoryURL = gapDTO.RepositoryURL;
                            teamRepo = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                            workspaceItemId = gapDTO.WorkspaceItemId;
                        }

                        // have selected change sets to render in Change Explorer UI
                        if (selectedChangeSets != null && selectedChangeSets.Count > 0)
                        {
                            selectedChangeSetIds = new List<String>(selectedChangeSets.Count);
                            foreach (ChangeSetArtifact item in selectedChangeSets)
                            {
                                selectedChangeSetIds.Add(item.changeSet.ChangeSetItemId);
                            }
                        }

                        // The server is queried only when every input is present; for example, a
                        // repository URL that yields no team repository leaves the report null.
                        if (repositoryURL != null && teamRepo != null &&
                            workspaceItemId != null &&
                            selectedChangeSetIds != null && selectedChangeSetIds.Count > 0)
                        {
                            com.ibm.team.scm.rich.rest.dto.ScmGapFillingChangeSetsReportList gapReportList =
                            com.ibm.team.scm.client.ScmClient.DefaultInstance.GetChangeSetsFillingGap(
                                teamRepo, workspaceItemId, selectedChangeSetIds.ToArray(),
                                new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 100)
                            );
                            if (gapReportList != null)
                            {
                                // The report bundles the query inputs with the server's list.
                                report = new GapFillingReport(
                                     repositoryURL, workspaceItemId, selectedChangeSetIds, gapReportList);
                            }
                        }
                        return report;
                    }
                    finally
                    {
                        monitor.Done();
                    }

                }
                ),
                   resumeOp.SelectedChangeSetArtifacts,
                new OperationRunner<List<ChangeSetArtifact>, GapFillingReport>.RunCompleted(
                    delegate(List<ChangeSetArtifact> selectedChangeSets, GapFillingReport gapFillingResult, bool isCancelled, Exception gapFillingError)
                    {
                        // return if the user cancelled the operation
                        if (isCancelled)
                        {
                            // Cancellation and errors both leave gapFillingReport null, and the
                            // caller answers that with the simple OK/Cancel question; the error
                            // itself is not shown here.
                            return;
                        }

                        // handle any errors or exceptions
                        if (gapFillingError != null)
                        {
                            return;
                        }

                        // set the result for the calling thread
                        gapFillingReport = gapFillingResult;

                        return;
                    }
                ));
            }


            return gapFillingReport;
        }

        /// <summary>
        /// Asks whether to complete the overlapping active change sets and resume: OK records
        /// "continue", Cancel records "cancel", and the flag is set either way. The dialog is
        /// parented to the current Pending Changes view, shows the error icon and defaults to
        /// Cancel.
        /// </summary>
        private void VerifyActiveChangeSetsOverlap(ResumeOperation operation)
        {
            string[] buttonLabels = {
                       FilesystemUILibraryResources.ButtonLabel_CompleteAndResume,
                       FilesystemUILibraryResources.CancelButtonLabel};
            MessageBoxResult result = MessageDialog.OkCancel(FilesystemClientUIEnvironment.CurrentPendingChangesView, FilesystemUILibraryResources.SuspendOverlap, FilesystemUILibraryResources.ResumeWarningCompleteOverlap,
                SystemIcons.Error,
                MessageBoxResult.Cancel,
                buttonLabels
                );
            if (result == MessageBoxResult.OK)
            {
                operation.ResumeChangesDilemma.Instruction.activeChangeSetsOverlapDirection = "continue";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.ResumeChangesDilemma.Instruction.activeChangeSetsOverlapDirection = "cancel";
            }
            operation.flagActiveChangeSetsOverlap = true;
        }

        /// <summary>
        /// Same pattern for a port in progress, except that the dialog is parented to this
        /// handler's control and defaults to OK.
        /// </summary>
        private void VerifyPortInProgress(ResumeOperation operation)
        {
            MessageBoxResult result = MessageDialog.OkCancel(this.ParentControl, FilesystemUILibraryResources.ConfirmAddToPendingList_Title, FilesystemUILibraryResources.ConfirmAddToPendingList_Message, MessageBoxResult.OK);
            if (result == MessageBoxResult.OK)
            {
                operation.ResumeChangesDilemma.Instruction.portInProgressDirection = "continue";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.ResumeChangesDilemma.Instruction.portInProgressDirection = "cancel";
            }
            operation.flagPortInProgress = true;
        }

        #endregion

        #region ResumeSuspendPostRun

        /// <summary>
        /// Shared post-run step for subclasses: reports shareables whose content was deleted, opens
        /// the gap editors scheduled by a merge choice, then shows held locks or offers to acquire
        /// locks; it returns true in every case.
        /// </summary>
        protected Boolean ResumePostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            ResumeOperation resumeOperation = operation as ResumeOperation;
            if (resumeOperation != null)
            {
                ResumeResultDTO resumeResult = resumeOperation.Result;
                if (resumeResult != null)
                {
                    if (resumeResult.SandboxUpdateDilemma.DeletedContentShareables != null
                        && resumeResult.SandboxUpdateDilemma.DeletedContentShareables.Length != 0)
                    {
                        HandleDeletedContentUtil.ShowMessageForDeletedContentShareables(
                                ParentControl,
                                resumeResult.SandboxUpdateDilemma.DeletedContentShareables,
                                FilesystemUILibraryResources.ResumeSuspendedChangeSets,
                                PendingChangesConstants.PC_DeletedContentShareablesMessage);
                    }
                }

                // GAP FILLING
                if (!exceptionOrCancelled && resumeOperation.autoOpenPortEditor)
                {
                    // Editors open only after a run that neither threw nor was cancelled, and only
                    // when the merge choice set autoOpenPortEditor; one OpenPortEditor command
                    // runs for each component collected by PrepareDataToAutoOpenGapEditor.
                    RoutedUICommand command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor;
                    foreach (com.ibm.team.filesystem.client.operations.ComponentArtifact artifact in
                            resumeOperation.ComponentArtifactsForGapEditor)
                    {
                        String repositoryURL = artifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                        String workspaceItemId = artifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                        String workspaceName = artifact.workspaceArtifact.contextWorkspace.WorkspaceName;

                        String componentItemId = artifact.component.ComponentItemId;
                        String componentName = artifact.component.ComponentName;
                        // The team area name given to every editor is the display name of the
                        // current sandbox, not a value taken from the artifact.
                        String teamAreaName = FilesystemClientUIEnvironment.SyncCache.CurrentSandbox.DisplayName;

                        PortEditorInput input = new PortEditorInput(repositoryURL, workspaceItemId, workspaceName,
                                componentItemId, componentName, teamAreaName);
                        OpenPortEditorHandler ih = new OpenPortEditorHandler(ParentControl as AbstractPendingChangesControl, command, input);
                        ih.ExecuteCommandExplicitly(this);
                    }
                }

                // Lock reporting is skipped when the operation produced no result.
                if (resumeResult != null && resumeResult.LocksWereHeld != null && resumeResult.LocksWereHeld.Length != 0)
                {
                    (new com.ibm.team.scm.ui.dialogs.LocksHeldDialog(ParentControl,
                        resumeResult.LocksWereHeld, false)).ShowLocksHeldDialog();
                }
                else if (resumeResult != null && !resumeOperation.AutoAcquireLocks.HasValue &&
                        resumeResult.LocksToAcquire != null && resumeResult.LocksToAcquire.Length != 0)
                {
                    // Held locks take precedence; the acquisition prompt appears only when no
                    // locks were reported held and the operation has no preset AutoAcquireLocks
                    // choice.
                    com.ibm.team.scm.client.operations.LockOperation.PromptAndAcquireLocks(this.ParentControl,
                                        resumeResult.LocksToAcquire,
                                        false,
                                        FilesystemUILibraryResources.Locks_Resume);
                }
            }

            return true;
        }

        #endregion

        #region Private static helpers to prepare for Gap handling

        /// <summary>
        /// PrepareDataToAutoOpenGapEditor collects
        /// - Components that need to be merged in the Components Editor
        /// </summary>
        private static void PrepareDataToAutoOpenGapEditor(ResumeOperation operation, GapChangeSetsDTO[] gapDtos)
        {
            // Returns without change when there is no selection; otherwise it collects the
            // distinct components of selected change sets that appear in any gap.
            ResumeOperation resumeOp = (ResumeOperation)operation;
            if (resumeOp == null || resumeOp.SelectedChangeSetArtifacts == null)
            {
                return;
            }

            // Use Dictionary<ChangeSetId, ChangeSetArtifact> for inclusion tested many times over List<> list!
            List<ChangeSetArtifact> changeSetArtifacts = resumeOp.SelectedChangeSetArtifacts;
            // Change sets are indexed by id, keeping the first artifact when an id is selected
            // twice, so each gap id is looked up in constant time.
            Dictionary<String, ChangeSetArtifact> changeSetArtifactDictionary = new Dictionary<String, ChangeSetArtifact>(changeSetArtifacts.Count);
            foreach (ChangeSetArtifact changeSetArtifact in changeSetArtifacts)
            {
                if (changeSetArtifactDictionary.ContainsKey(changeSetArtifact.changeSet.ChangeSetItemId) == false)
                {
                    changeSetArtifactDictionary.Add(changeSetArtifact.changeSet.ChangeSetItemId, changeSetArtifact);
                }
            }

            // Collect the selected change sets that are listed in the gaps to
            //  determine which components need merging resources via Components Editor
            List<ChangeSetArtifact> gapChangeSetArtifacts = new List<ChangeSetArtifact>();
            // Gap ids that were not selected are skipped; a change set listed in two gaps is added
            // twice, which the component check below absorbs.
            foreach (GapChangeSetsDTO gapDTO in gapDtos)
            {
                foreach (String changeSetId in gapDTO.ChangeSetItemIds)
                {
                    if (changeSetArtifactDictionary.ContainsKey(changeSetId))
                    {
                        gapChangeSetArtifacts.Add(changeSetArtifactDictionary[changeSetId]);
                    }
                }
            }
            List<ComponentArtifact> componentArtifacts = new List<ComponentArtifact>();
            // Example: A and B are selected in component X of workspace W, and C in component Y.
            // Gaps listing A and B give one entry, X in W, since Contains matches on both
            // component and workspace ids.
            foreach (ChangeSetArtifact changeSetArtifact in gapChangeSetArtifacts)
            {
                ComponentArtifact componentArtifact = changeSetArtifact.componentArtifact;
                if (Contains(componentArtifacts, componentArtifact) == false)
                {
                    componentArtifacts.Add(componentArtifact);
                }
            }
            // When no component qualifies, ScheduleToOpenGapEditor and the list keep their
            // previous values.
            if (componentArtifacts.Count > 0)
            {
                resumeOp.ScheduleToOpenGapEditor = true;
                resumeOp.ComponentArtifactsForGapEditor = componentArtifacts;
            }
        }


        /// <summary>
        /// Linear search; two artifacts match when both their component item ids and their
        /// workspace item ids are equal, so the same component in two workspaces counts twice.
        /// </summary>
        private static bool Contains(List<ComponentArtifact> componentArtifacts, ComponentArtifact component)
        {
            if (componentArtifacts.Count == 0)
            {
                return false;
            }

            foreach (ComponentArtifact artifact in componentArtifacts)
            {
                if (artifact.component.ComponentItemId.Equals(component.component.ComponentItemId)
                        && artifact.workspaceArtifact.contextWorkspace.WorkspaceItemId.Equals(component.workspaceArtifact.contextWorkspace.WorkspaceItemId)
                        )
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

    }
}
