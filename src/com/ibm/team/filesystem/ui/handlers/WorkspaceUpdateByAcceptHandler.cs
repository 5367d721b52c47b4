/*
 * Walks the user through the dilemmas that a workspace update by accept reports, records each
 * answer on the operation, and reruns the same operation with those answers.
 * HandleOperationFailure checks the result's dilemma fields in a fixed order and handles at most
 * one per pass. The Verify methods store a direction string on the operation's
 * WorkspaceUpdateDilemmaHandler and set a matching flag, so the next pass skips that dilemma and
 * reaches the next one. RunCompleted reports deleted or inaccessible content and then handles gap
 * and port-in-progress dilemmas. The gap path can first fetch a gap-filling report through
 * getGapFillingReport, and derived classes can override that method and the gap editor and change
 * explorer hooks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.dtos;
using CommonDTOs = com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.filesystem.ui.util;
using System.Drawing;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.filesystem.ui.handlers {
    /// <summary>
    /// Abstract base for accept commands; subclasses supply the operation, while this class turns
    /// dilemmas reported in its result into dialogs and reruns.
    /// </summary>
    public abstract class WorkspaceUpdateByAcceptHandler : OperationCommandHandler {

       protected List<ChangeSetArtifact> selectedChangeSetArtifacts = null;

       public WorkspaceUpdateByAcceptHandler(DependencyObject parentControl, RoutedUICommand command) : base(parentControl, command) { }

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.AcceptChanges;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.ProblemAcceptingChanges;
            }
        }

        /// <summary>
        /// Returns true when it has started a rerun of the same operation and false when it has
        /// stopped after a dialog or message. Otherwise the base class decides. The first matching
        /// check wins, so a result with several dilemmas is resolved one dialog per pass.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation) {

            var op = operation as WorkspaceUpdateOperation;
            if (op == null) return base.HandleOperationFailure(operation);
            
            var result = op.Result;
            if (result == null) return base.HandleOperationFailure(operation);

            // The flag set inside VerifyComponentReplacement keeps this branch from firing again.
            // If the rerun reports replacement candidates a second time, control falls through to
            // the later checks.
            if (!op.flagComponentReplacementCandidates && result.ComponentReplacementCandidates != null) {
                // Ask user to confirm action
                VerifyComponentReplacement(op);
                // Only "cancel" stops here. Both "no" and "continue" rerun the operation, and the
                // direction is left on the dilemma handler for that run.
                if (op.WorkspaceUpdateDilemmaHandler.componentReplacementCandidatesDirection.Equals("cancel")) {
                    return false;
                } else {
                    RunOperationWithProgressViewer(op);
                    return true;
                }
            }

            // Additions and deletions share componentFlowDirection. If deletions are confirmed on
            // a later pass, that answer overwrites the one given for additions.
            if (!op.flagComponentFlowAdditions && result.ComponentFlowAdditions != null) {
                // Ask user to confirm action
                VerifyComponentAdd(op);
                if (op.WorkspaceUpdateDilemmaHandler.componentFlowDirection.Equals("cancel")) {
                    return false;
                } else {
                    RunOperationWithProgressViewer(op);
                    return true;
                }
            }

            if (!op.flagComponentFlowDeletions && result.ComponentFlowDeletions != null) {
                // Ask user to confirm action
                VerifyComponentDelete(op);
                if (op.WorkspaceUpdateDilemmaHandler.componentFlowDirection.Equals("cancel")) {
                    return false;
                } else {
                    RunOperationWithProgressViewer(op);
                    return true;
                }
            }

            // Warn if there are active change sets in component
            if (!op.flagActiveChangeSetsInComponent && result.ActiveChangeSetsInComponent != null) {
                // Ask user to confirm action
                VerifyCloneChangeSetsInComponent(op);
                // activeChangeSetsComponentDirection stays unchanged only if the OK/Cancel dialog
                // returns something other than OK or Cancel.
                if (op.WorkspaceUpdateDilemmaHandler.activeChangeSetsComponentDirection.Equals("cancel")) {
                    return false;
                } else {
                    RunOperationWithProgressViewer(op);
                    return true;
                }
            }

            // Warn if some configuration has unchecked-in changes
            if (!op.flagConfigurationsWithUnCheckedInChanges && result.ConfigurationsWithUncheckedInChanges != null)
            {

                // The three labels offer check-in-and-accept, start porting, and cancel. A true
                // return from Handle ends handling without a rerun; false reruns.
                bool flag = op.PendingChangesDilemma.Handle(ParentControl,
                         FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE,
                         FilesystemUILibraryResources.AcceptWarningCheckIn,
                         new String[] { FilesystemUILibraryResources.CheckinAndAcceptButtonLabel,
                             FilesystemUILibraryResources.PortAction_StartPorting,
                             FilesystemUILibraryResources.CancelButtonLabel });

                // The flag is set whatever the user chose, so this warning is shown at most once
                // for this operation.
                op.flagConfigurationsWithUnCheckedInChanges = true;
                if (flag)
                {
                    return false;
                }
                RunOperationWithProgressViewer(op);
                return true;

            }

            // Check if there are disconnected components
            if (!op.flagComponentDisconnected && result.DisconnectedComponents != null && result.DisconnectedComponents.Length != 0) {
                // Empty DisconnectedComponents arrays are ignored by the length check above, so no
                // dialog appears for them.
                VerifyDisconnectedComponents(op);
                if (op.WorkspaceUpdateDilemmaHandler.disconnectedComponentsDirection.Equals("cancel")) {
                    return false;
                }
                else {
                    RunOperationWithProgressViewer(op);
                    return true;
                }
            }


            // Unlike the other checks, the flag is set only when the user presses OK. Cancel
            // leaves it false, so a later failure shows this dialog again.
            if ( !op.flagComponentWithNWayConflicts && result.ComponentsWithNWayConflicts != null &&  result.ComponentsWithNWayConflicts.Length !=0) {
                var userDecision = MessageDialog.OkCancel(this.ParentControl, 
                                            FilesystemUILibraryResources.NWayConflictTitle, 
                                            FilesystemUILibraryResources.NWayConflictMessage, 
                                            MessageBoxResult.Cancel);

                if ( userDecision== MessageBoxResult.OK) {
                    op.flagComponentWithNWayConflicts = true;
                    op.WorkspaceUpdateDilemmaHandler.nWayConflictDirection = "continue";
                    RunOperationWithProgressViewer(op);
                    return true;
                }
                return false;
            }


            // From here on nothing is rerun: each condition only informs the user and returns
            // false. The return value of OutOfSyncDilemma.Handle is not used.
            if (result.OutOfSyncShares != null) {
                op.OutOfSyncDilemma.Handle(ParentControl, ActionTitle, result.OutOfSyncShares);
                return false;
            }

            if (result.ActiveChangeSets != null) {
                MessageDialog.Info(ActionTitle, FilesystemUILibraryResources.AcceptFailedActiveChangeSets);
                return false;
            }

            if (result.ActiveChangeSetsOverlap != null) {
                MessageDialog.Info(ActionTitle, FilesystemUILibraryResources.AcceptFailedActiveChangeSetsOverlap);
                return false;
            }

            // ChangeSetsAlreadyInHistory is a plain bool, unlike the array fields above, so it
            // needs no null check.
            if (result.ChangeSetsAlreadyInHistory) {
                MessageDialog.Info(ActionTitle, FilesystemUILibraryResources.AcceptFailedChangeSetsAlreadyInHistory);
                return false;
            }

            // No dilemma field was set, so the generic error handling of the base class applies.
            return base.HandleOperationFailure(operation);
        }


        /// <summary>
        /// Yes maps to "continue", No to "no" and Cancel to "cancel". Any other result leaves
        /// componentFlowDirection as it was. The flag is set in every case.
        /// </summary>
        private void VerifyComponentAdd(WorkspaceUpdateOperation operation) {
            MessageBoxResult userDecision = MessageDialog.YesNoCancel(FilesystemUILibraryResources.ComponentAddtionDeletion,
                                                                        FilesystemUILibraryResources.AcceptWarningComponentAddition,
                                                                        MessageBoxResult.Cancel);

            if (userDecision == MessageBoxResult.Yes) {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "continue";
            }
            else if (userDecision == MessageBoxResult.No) {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "no";
            }
            else if (userDecision == MessageBoxResult.Cancel) {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "cancel";
            }
            operation.flagComponentFlowAdditions = true;
        }

        /// <summary>
        /// Same mapping as VerifyComponentAdd, but it marks deletions as handled through
        /// flagComponentFlowDeletions.
        /// </summary>
        private void VerifyComponentDelete(WorkspaceUpdateOperation operation) {
            MessageBoxResult userDecision = MessageDialog.YesNoCancel(FilesystemUILibraryResources.ComponentAddtionDeletion,
                                                                        FilesystemUILibraryResources.AcceptWarningComponentDeletion,
                                                                        MessageBoxResult.Cancel);
            if (userDecision == MessageBoxResult.Yes) {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "continue";
            }
            else if (userDecision == MessageBoxResult.No) {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "no";
            }
            else if (userDecision == MessageBoxResult.Cancel) {
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "cancel";
            }
            operation.flagComponentFlowDeletions = true;
        }

        /// <summary>
        /// The buttons are relabelled, so the mapping is inverted. Yes shows the keep-outgoing
        /// label and stores "no", and No shows the replace label and stores "continue". For
        /// example, pressing Replace returns MessageBoxResult.No, giving "continue".
        /// </summary>
        private void VerifyComponentReplacement(WorkspaceUpdateOperation operation) {
            String[] btLabels = new String[] { 
                 FilesystemUILibraryResources.KeepOutgoingButtonLabel, 
                 FilesystemUILibraryResources.ReplaceButtonLabel,
                 FilesystemUILibraryResources.CancelButtonLabel};
            MessageBoxResult userDecision = MessageDialog.YesNoCancel(ParentControl, 
                                                                        FilesystemUILibraryResources.ComponentReplacement,
                                                                        FilesystemUILibraryResources.AcceptWarningComponentReplacement,
                                                                        MessageBoxResult.Cancel,
                                                                        btLabels);
            if (userDecision == MessageBoxResult.Yes) {
                operation.WorkspaceUpdateDilemmaHandler.componentReplacementCandidatesDirection = "no";
            }
            else if (userDecision == MessageBoxResult.No) {
                operation.WorkspaceUpdateDilemmaHandler.componentReplacementCandidatesDirection = "continue";
            }
            else if (userDecision == MessageBoxResult.Cancel) {
                operation.WorkspaceUpdateDilemmaHandler.componentReplacementCandidatesDirection = "cancel";
            }
            operation.flagComponentReplacementCandidates = true;
        }

        /// <summary>
        /// An OK/Cancel prompt. OK stores "continue", Cancel stores "cancel", and the flag is set
        /// either way.
        /// </summary>
        private void VerifyCloneChangeSetsInComponent(WorkspaceUpdateOperation operation) {
            MessageBoxResult userDecision = MessageDialog.OkCancel(FilesystemUILibraryResources.WarnWorkspaceUpdate_ActiveChangeSetsComponent_Title,
                FilesystemUILibraryResources.WarnWorkspaceUpdate_ActiveChangeSetsComponent_Message,
                                                                        MessageBoxResult.Cancel);
            if (userDecision == MessageBoxResult.OK) {
                operation.WorkspaceUpdateDilemmaHandler.activeChangeSetsComponentDirection = "continue";
            }
            else if (userDecision == MessageBoxResult.Cancel) {
                operation.WorkspaceUpdateDilemmaHandler.activeChangeSetsComponentDirection = "cancel";
            }
            operation.flagActiveChangeSetsInComponent = true;
        }

        /// <summary>
        /// When the hide preference is set, no dialog is shown and userDecision stays None. The
        /// preference test in the condition below still yields "continue" in that case.
        /// </summary>
        private void VerifyDisconnectedComponents(WorkspaceUpdateOperation operation) {
            MessageBoxResult userDecision = MessageBoxResult.None;
            if (!ScmPreferences.Instance.HideWarningForDisconnectedComponent) {
                    // The dialog gets the "hide_warning_for_disconnected_component" key for its
                    // remember-decision option.
                    userDecision = MessageDialogWithRememberDecision.ShowDialogWithRememberDecision(new BasicMessageDialog(ParentControl,
                                FilesystemUILibraryResources.ComponentDisconnectedLabel,
                                FilesystemUILibraryResources.Warning_ComponentDisconnected_Msg,
                                SystemIcons.Question,
                                BasicMessageDialog.OK_Cancel,
                                MessageBoxResult.Cancel),
                                "hide_warning_for_disconnected_component");
            }

            // A result other than OK or Cancel, with the warning not hidden, leaves
            // disconnectedComponentsDirection unchanged, but the flag is still set below.
            if (userDecision == MessageBoxResult.OK || ScmPreferences.Instance.HideWarningForDisconnectedComponent) {
                operation.WorkspaceUpdateDilemmaHandler.disconnectedComponentsDirection = "continue";
            }
            else if (userDecision == MessageBoxResult.Cancel) {
                operation.WorkspaceUpdateDilemmaHandler.disconnectedComponentsDirection = "cancel";
            }
            operation.flagComponentDisconnected = true;

        }

        /// <summary>
        /// This runs after a run finishes without cancel or error. It can start another run for gap
        /// or port-in-progress dilemmas; otherwise it ends by calling the base class.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Cancelled or failed runs go straight to the base class with no dilemma handling.
            if (cancelled || error != null) {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            var op = operation as WorkspaceUpdateOperation;
            if (op == null || op.Result == null) {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            var gDto = op.Result;
            // The deleted-content notice is informational only; processing continues to the checks
            // below.
            if (gDto.SandboxUpdateDilemma.DeletedContentShareables != null && gDto.SandboxUpdateDilemma.DeletedContentShareables.Length > 0) {
                HandleDeletedContentUtil.ShowMessageForDeletedContentShareables(
                    ParentControl,
                    gDto.SandboxUpdateDilemma.DeletedContentShareables,
                    FilesystemUILibraryResources.AcceptChangeDeletedShareablesTitle,
                    FilesystemUILibraryResources.DeletedShareablesMessage);
            }

            if (gDto.UpdateDilemma != null && gDto.UpdateDilemma.InaccessibleForUpdate != null && gDto.UpdateDilemma.InaccessibleForUpdate.Length > 0) {
                StringBuilder pathsBuilder = new StringBuilder();
                // Each inaccessible shareable adds one line holding its resource path, and the
                // joined lines become the details of a single warning.
                foreach (com.ibm.team.filesystem.rest.client.core.ShareableDTO inaccessibleForUpdate in gDto.UpdateDilemma.InaccessibleForUpdate) {
                        pathsBuilder.AppendLine(PathUtil.GetResourcePath(inaccessibleForUpdate.RelativePath));
                }
                MessageDialog.DetailedWarning(ParentControl, ActionTitle, FilesystemUILibraryResources.InaccessibleFiles, pathsBuilder.ToString());
            }
            // The gap dilemma is handled only when the run did not succeed and neither gap choice
            // has been made yet. After any choice one of the two flags is set, except on cancel,
            // which clears both.
            if (!result && !op.flagMergeInGapEditor && ! op.flagAcceptGapFillers && gDto.Gap != null) {

                bool containsMissingWCBaseline = false;
                bool portPatchAsIs = false;
                bool openChangeExplorerView = false;

                var gapFillingReport = getGapFillingReport(op);
                // With no report, or a report that lists no entries, a simple OK/Cancel dialog
                // offers to accept the content as a patch. Cancelled or failed report fetches end
                // up here as well.
                if (gapFillingReport == null || gapFillingReport.GapFillingReportList.Reports.Length == 0)
                {
                    var userDecision = MessageDialog.OkCancel(ParentControl, FilesystemUILibraryResources.ConfirmContentAccept,
                                                                FilesystemUILibraryResources.ContentAcceptAsPatchConfirmationMessage,
                                                                MessageBoxResult.Cancel);
                    if (userDecision == MessageBoxResult.OK)
                    {
                        portPatchAsIs = true;
                    }
                }
                else {
                    var gapHandlerDialog = new GapHandlerDialog(ParentControl, gapFillingReport, false);
                    WPFUtil.ShowModalDialog(gapHandlerDialog);
                    // If the dialog closes without a result, all three locals stay false and
                    // control reaches the cancel branch.
                    if (gapHandlerDialog.DialogResult.HasValue)
                    {
                        // AcceptAllChangeSets takes precedence over MergeInitialChangeSets when
                        // both are set.
                        if (gapHandlerDialog.AcceptAllChangeSets)
                        {
                            containsMissingWCBaseline = true;
                        }
                        else if (gapHandlerDialog.MergeInitialChangeSets)
                        {
                            portPatchAsIs = true;
                        }
                        if (gapHandlerDialog.OpenChangeExplorerView)
                        {
                            openChangeExplorerView = true;
                        }
                    }
                }
                // The change explorer is opened independently of the accept choice, before any
                // rerun starts.
                if (openChangeExplorerView)
                {
                    OpenGapFillingReportInChangeExplorer(gapFillingReport);
                }
                // Accepting the gap fillers reruns with gapDirection "no" and turns off the
                // gap-editor flag.
                if (containsMissingWCBaseline)
                {
                    op.flagAcceptGapFillers= true;
                    op.flagMergeInGapEditor = false;
                    op.WorkspaceUpdateDilemmaHandler.gapDirection = "no";
                    RunOperationWithProgressViewer(op);
                    return;
                }else if (portPatchAsIs)
                {
                    op.flagAcceptGapFillers = false;
                    op.flagMergeInGapEditor = true;
                    op.WorkspaceUpdateDilemmaHandler.gapDirection = "continue";
                    PrepareDataToAutoOpenGapEditor(op, gDto.Gap);
                    RunOperationWithProgressViewer(op);
                    return;
                }
				else
                {
                    // On cancel, no rerun happens and control falls through, so the
                    // port-in-progress check and the base call still run.
                    op.flagAcceptGapFillers = false;
                    op.flagMergeInGapEditor = false;
                    op.WorkspaceUpdateDilemmaHandler.gapDirection = "cancel";
                }
            }
            // If the user cancels this prompt, control falls through to the base call without a
            // rerun.
            if (!result && !op.flagPortInProgress && gDto.ChangeSetsBlockedByPortInProgress != null &&
                gDto.ChangeSetsBlockedByPortInProgress.Length > 0) {

                var userDecision = MessageDialog.OkCancel(ParentControl, FilesystemUILibraryResources.ConfirmAddToPendingList_Title,
                                                            FilesystemUILibraryResources.ConfirmAddToPendingList_Message,
                                                            MessageBoxResult.Cancel);
                if (userDecision == MessageBoxResult.OK) {
                    op.flagPortInProgress = true;
                    op.WorkspaceUpdateDilemmaHandler.portInProgressDirection = "continue";
                    RunOperationWithProgressViewer(op);
                    return;
                }
            }
            // A result that reports change sets already in history is passed to the base class as
            // unsuccessful, even if the run returned true.
            if (gDto.ChangeSetsAlreadyInHistory)
            {
                result = false;
            }
            base.RunCompleted(op, result, cancelled, error);
        }

        /// <summary>
        /// Returns null unless the operation is an accept operation with selected change sets and
        /// the blocking fetch below produces a report. The report reaches gapFillingReport only
        /// through the RunCompleted callback.
        /// </summary>
        protected virtual GapFillingReport getGapFillingReport(WorkspaceUpdateOperation operation)
        {
            GapFillingReport gapFillingReport = null;
            if (operation is WorkspaceUpdateByAcceptOperation)
            {
                var acceptOp = operation as WorkspaceUpdateByAcceptOperation;
                if (acceptOp.SelectedChangeSetArtifacts != null && acceptOp.SelectedChangeSetArtifacts.Count > 0)
                {
                    new OperationRunner<List<ChangeSetArtifact>, GapFillingReport>(new ProgressMonitorDialog(ParentControl, FilesystemUILibraryResources.FetchingMissingChangeSets))
                    {
                        IsBlocking = true,
                        CanCancel = true
                    }.Run(new OperationRunner<List<ChangeSetArtifact>, GapFillingReport>.RunWithProgress((List<ChangeSetArtifact> selectedChangeSets, IProgressMonitor monitor) =>
                    {
                        GapFillingReport _gapFillingReport = null;
                        try
                        {
                            // The monitor gets 100 units of work, and all of them are handed to
                            // the sub-monitor used by the server call below.
                            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingMissingChangeSets, 100);
                            // Prepare DTO
                            String repositoryURL = null;
                            com.ibm.team.repository.common.ITeamRepository targetRepository = null;
                            String workspace = null;
                            List<String> changeSets = null;
                            CommonDTOs.WorkspaceUpdateResultDTO gDto = acceptOp.Result;
                            if (gDto != null && gDto.Gap != null && gDto.Gap.Length > 0)
                            {
                                // Only the first gap entry supplies the repository URL and
                                // workspace id. For example, with two gap entries the second one's
                                // RepositoryURL is ignored.
                                CommonDTOs.GapChangeSetsDTO gapChangeSet = gDto.Gap[0];
                                repositoryURL = gapChangeSet.RepositoryURL;
                                targetRepository = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                                workspace = gapChangeSet.WorkspaceItemId;
                            }
                            if (selectedChangeSets != null && selectedChangeSets.Count > 0)
                            {
                                // The request is built from the item ids of the selected change
                                // sets, listed in selection order.
                                changeSets = new List<string>(selectedChangeSets.Count);
                                foreach(ChangeSetArtifact artifact in selectedChangeSets)
                                {
                                    changeSets.Add(artifact.changeSet.ChangeSetItemId);
                                }
                            }

                            // Every part of the request must be present. If the result has no gap
                            // or no change sets are selected, the method returns null and no
                            // server call is made.
                            if (repositoryURL != null && targetRepository != null && workspace != null && changeSets != null && changeSets.Count > 0)
                            {
                                ScmGapFillingChangeSetsReportList gapFillingChangeSetsReportList = ScmClient.DefaultInstance.GetChangeSetsFillingGap(targetRepository, workspace, changeSets.ToArray(), new SubProgressMonitor(monitor, 100));
                                if (gapFillingChangeSetsReportList != null)
                                {
                                    _gapFillingReport = new GapFillingReport(repositoryURL, workspace, changeSets, gapFillingChangeSetsReportList);
                                }
                            }
                            return _gapFillingReport;
                        }
                        finally
                        {
                            // Done runs in finally, so the monitor is closed even when the server
                            // call throws.
                            monitor.Done();
                        }
                    }), acceptOp.SelectedChangeSetArtifacts, new OperationRunner<List<ChangeSetArtifact>, GapFillingReport>.RunCompleted((List<ChangeSetArtifact> selectedChangeSets, GapFillingReport gapFillingResult, bool isCancelled, Exception gapFillingError) =>
                    {
                        // On cancellation or error the captured local stays null, and the caller
                        // then falls back to the simple patch confirmation.
                        if (isCancelled)
                        {
                            return;
                        }
                        if (gapFillingError != null)
                        {
                            return;
                        }
                        gapFillingReport = gapFillingResult;
                        return;
                    }));
                }
            }
            return gapFillingReport;
        }

        /// <summary>
        /// Only accept operations record which components have gaps; for any other operation this
        /// does nothing.
        /// </summary>
        protected virtual void PrepareDataToAutoOpenGapEditor(WorkspaceUpdateOperation operation, CommonDTOs.GapChangeSetsDTO[] gapDtos)
        {
            if (operation is WorkspaceUpdateByAcceptOperation)
            {
                (operation as WorkspaceUpdateByAcceptOperation).IdentifyComponentsWithGap(gapDtos);
            }
        }

        /// <summary>
        /// Overridable hook that hands the report to PortsUtil together with this handler.
        /// </summary>
        protected virtual void OpenGapFillingReportInChangeExplorer(GapFillingReport gapFillingReport)
        {
            PortsUtil.OpenGapFillingReportInChangeExplorer(this, gapFillingReport);
        }
    }
}
