using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    ///  Abstract check-in operation handler.  Subclasses must at minimum
    ///  implement CreateOperation() and override ExecuteSetup().
    /// </summary>
    public abstract class CheckInAbstractHandler : OperationCommandHandler
    {
        /// <summary>
        /// Kept so the predecessor-deleted dialog is owned by the control the handler was built
        /// for.
        /// </summary>
        private DependencyObject parent;

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected CheckInAbstractHandler(DependencyObject parentControl, ICommand command)
            : base(parentControl, command)
        {
            this.parent = parentControl;
        }

        /// <summary>
        /// Works through check-in dilemmas in a fixed order and handles only the first that
        /// applies, except that a declined non-patch or local-conflict prompt falls through.
        /// Returning true means the operation was rerun; false ends the check-in.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            CheckInOperation checkInOperation = operation as CheckInOperation;
            if (checkInOperation == null)
            {
                return base.HandleOperationFailure(operation);
            }

            CheckInResultDTO result = checkInOperation.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // The predecessor-deleted check comes first and sets no flag, so it is asked again
            // each time the rerun result still lists such shareables.
            if (result.CommitDilemma.PredecessorDeletedShareables != null && result.CommitDilemma.PredecessorDeletedShareables.Length != 0)
            {
                string[] button = new string[3]{ FilesystemUILibraryResources.CheckinButtonLabel,
                                                        UiUtilsCommonResources.SkipAndContinue,
                                                        FilesystemUILibraryResources.CancelButtonLabel};

                // Yes maps to the check-in button, No to skip-and-continue, anything else (cancel
                // or closing the dialog) stops the check-in.
                MessageBoxResult answer = checkInOperation.CommitDilemma.Handle(this.parent, FilesystemUILibraryResources.CheckingInPredecessorDeletedTitle,
                                                                                    button, result.CommitDilemma.PredecessorDeletedShareables);

                if (answer == MessageBoxResult.Yes) {
                    // check it in and let deleted remove the checked in copy
                    checkInOperation.CommitDilemma.PredecessorContentDeletedInstruction = "continue";
                    this.RunOperationWithProgressViewer(checkInOperation);
                    return true;
                } else if (answer == MessageBoxResult.No) {
                    // check it in and undo the delete
                    checkInOperation.CommitDilemma.PredecessorContentDeletedInstruction = "no";
                    this.RunOperationWithProgressViewer(checkInOperation);
                    return true;
                } else {
                    // done - checkin canceled
                    return false;
                }
                
            }

            // The flag is set before the rerun so the rerun does not ask the line delimiter
            // question again, even if the same failures come back.
            if (!checkInOperation.flagLineDelimiterFailures && result.CommitDilemma.LineDelimiterFailures != null) 
            {
                // now ask the user what to do in this situation
                bool stopCheckIn = checkInOperation.CommitDilemma.LineDelimiterDilemma.Handle(base.ParentControl, ActionTitle, result.CommitDilemma.LineDelimiterFailures);

                checkInOperation.flagLineDelimiterFailures = true;
                // Here a true answer means stop, unlike the encoding dilemma below, where true
                // means go on.
                if (stopCheckIn) return false;
                                                        
                this.RunOperationWithProgressViewer(checkInOperation);
                return true;
            }

            // Same one-time pattern as the line delimiter case: the flag is set whatever the
            // answer, so the prompt shows at most once per operation.
            if (!checkInOperation.flagEncodingFailures && result.CommitDilemma.EncodingFailures != null) 
            {
                // now ask the user what to do in this situation
                bool hasUserAgreed = checkInOperation.CommitDilemma.EncodingDilemma.Handle(base.ParentControl, ActionTitle, result.CommitDilemma.EncodingFailures);

                // set the flag
                checkInOperation.flagEncodingFailures = true;
                if (!hasUserAgreed) return false;
                
                this.RunOperationWithProgressViewer(checkInOperation);
                return true;
            }

            // Unlike the checks above, the flag is set only when the user accepts; execution
            // returns here only after a rerun, so when declined the local conflict check and the
            // out-of-sync check below still run.
            if (!checkInOperation.flagNonPatchShareables && result.CommitDilemma.NonPatchShareables != null)
            {
                if (WarnForNonPatchShareables(result.CommitDilemma.NonPatchShareables) == MessageBoxResult.Yes)
                {
                    checkInOperation.flagNonPatchShareables = true;
                    checkInOperation.CommitDilemma.NonPatchShareablesInstruction = "continue";
                    this.RunOperationWithProgressViewer(checkInOperation);
                    return true;
                }
                // if result is no, we stay in earlier error state (let user try again with other options)
            }

            if (!checkInOperation.flagLocalConflictShareables && result.CommitDilemma.LocalConflictShareables != null)
            {
                if (WarnForLocalConflictShareables(result.CommitDilemma.LocalConflictShareables) == MessageBoxResult.Yes)
                {
                    checkInOperation.flagLocalConflictShareables = true;
                    checkInOperation.CommitDilemma.LocalConflictsInstruction = "continue";
                    this.RunOperationWithProgressViewer(checkInOperation);
                    return true;
                }
                // if result is no, we stay in earlier error state (let user try again with other options)
            }

            // Out-of-sync shares end the check-in after the dialog; the operation is not rerun
            // from here.
            if (result.OutOfSyncShares != null)
            {
                // tell the user what happened and try update
                checkInOperation.OutOfSyncDilemma.Handle(base.ParentControl, ActionTitle, result.OutOfSyncShares);

                return false;
            }

            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        ///  Should a checkin operations be enabled?  There must be unresolved changes
        ///  among the given tree items.
        /// </summary>
        /// <param name="treeitems"> Tree items to check</param>
        /// <returns> true if functionality should be enabled</returns>
        protected bool ShouldEnable(List<PCTreeItem> treeitems)
        {
			if (!TreeItemsUtil.AreThereUnresolved(treeitems))
			{	
                return false;
            }
            return true;
        }
  
        /// <summary>
        /// The symbolic link warning shows only after a run that finished without exception or
        /// cancel and returned a result, and only while the preference does not suppress it.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            if (operation is CheckInOperation)
            {
                CheckInResultDTO result = (operation as CheckInOperation).Result;

                if (!exceptionOrCancelled && result != null && !ScmPreferences.Instance.NeverPromptForBrokenLinks)
                {
                    CheckinUndoUtility.GiveSymbolicLinkRelatedWarning(result.CommitDilemma.BrokenLinks, 
                                                                      result.CommitDilemma.NonInteroperableLinks);
                }
            }

            // Returns true even when the operation was not a check-in or was cancelled.
            return true; /* always continue */
        }

        /// <summary>
        /// Lists the affected paths in a details dialog, with No (cancel) as the default answer.
        /// </summary>
        private MessageBoxResult WarnForNonPatchShareables(ShareableDTO[] shareablesList)
        {
            List<string> fileList = new List<string>(shareablesList.Length);
            foreach (ShareableDTO s in shareablesList)
            {
                string filePath = PathUtil.GetResourcePath(s.RelativePath);
                fileList.Add(filePath);
            }
            return ShowShareablesDialog(FilesystemUILibraryResources.NonPatchShareablesMessage, fileList);
        }

        private MessageBoxResult WarnForLocalConflictShareables(ShareableDTO[] shareablesList)
        {
            List<string> fileList = new List<string>(shareablesList.Length);
            foreach (ShareableDTO s in shareablesList)
            {
                string filePath = string.Empty;
                // Rebuilds the path by joining the relative path segments one by one, starting
                // from an empty string; with no segments the entry stays empty.
                foreach (string seg in s.RelativePath.Segments)
                {
                    filePath = ResilientPath.Combine(filePath, seg);
                }
                fileList.Add(filePath);
            }
            return ShowShareablesDialog(FilesystemUILibraryResources.LocalConflictShareablesMessage, fileList);
        }

        /// <summary>
        /// Shows the message with the paths in a details dialog, with No (cancel) as the default
        /// answer, and returns the user's answer.
        /// </summary>
        private MessageBoxResult ShowShareablesDialog(string message, List<string> fileList)
        {
            string[] MESSAGE_BUTTONS = new string[] { FilesystemUILibraryResources.CheckinButtonLabel, 
                                                      FilesystemUILibraryResources.CancelButtonLabel };
            
            // set default to "cancel"
            BasicMessageDialogWithToggleDetails dialog = new BasicMessageDialogWithToggleDetails(base.ParentControl, this.ActionTitle, message, fileList,
                System.Drawing.SystemIcons.Question,
                BasicMessageDialogWithDetails.Yes_No,
                MessageBoxResult.No,
                MESSAGE_BUTTONS);
            WPFUtil.ShowModalDialog(dialog);

            return dialog.Result;
        }

    }
}
