using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using System;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Asks the user about the dilemmas a filesystem operation reports, and sets the answer as the
    /// dilemma's instruction for the rerun of the operation.
    /// </summary>
    public static class DilemmaUIExtensions
    {
        /// <summary>
        /// Reports that the operation stopped because the sandbox is out of sync, with one line per
        /// out-of-sync share.
        /// </summary>
        public static void Handle(this OutOfSyncDilemma dilemma, DependencyObject parent, String title, ShareDTO[] outOfSyncShares)
        {
            MessageDialog.DetailedError(parent, title, FilesystemUILibraryResources.ResourceOutOfSync,
                OutOfSyncDilemma.CreateMessageDetails(FilesystemUILibraryResources.ResourceOutOfSync, outOfSyncShares));
        }

        /// <summary>
        /// Asks whether the operation goes on although changes are not checked in. With no button
        /// labels the question is yes or no; with three labels the first checks the changes in
        /// before the operation goes on, the second goes on without checking in and the third
        /// cancels. Returns true when the user cancelled, false when the operation is to be run
        /// again with the answer.
        /// </summary>
        public static bool Handle(this PendingChangesDilemma dilemma, DependencyObject parent, String title, String message, params String[] buttonLabels)
        {
            bool withCheckIn = buttonLabels != null && buttonLabels.Length == 3;
            BasicMessageDialog dialog = withCheckIn
                ? new BasicMessageDialog(parent, title, message, System.Drawing.SystemIcons.Question,
                    BasicMessageDialog.Yes_No_Cancel, MessageBoxResult.Cancel, MessageBoxResult.Cancel, buttonLabels)
                : new BasicMessageDialog(parent, title, message, System.Drawing.SystemIcons.Question,
                    BasicMessageDialog.Yes_No, MessageBoxResult.No, MessageBoxResult.No);
            dialog.ShowDialog();
            MessageBoxResult answer = dialog.Result;
            if (answer == MessageBoxResult.Yes)
            {
                if (withCheckIn)
                {
                    dilemma.Instruction.checkInOptions = new ParmsCheckInOptions();
                }
                dilemma.Instruction.pendingChangesInstruction = DilemmaInstructions.CONTINUE;
                return false;
            }
            if (answer == MessageBoxResult.No && withCheckIn)
            {
                dilemma.Instruction.pendingChangesInstruction = DilemmaInstructions.CONTINUE;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks with OK and Cancel whether the operation goes on although changes are not checked
        /// in; Cancel is the default. Returns true when the user cancelled, false when the operation
        /// is to be run again going on without the changes.
        /// </summary>
        public static bool HandleOkCancel(this PendingChangesDilemma dilemma, DependencyObject parent, String title, String message)
        {
            if (MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel) != MessageBoxResult.OK)
            {
                return true;
            }
            dilemma.Instruction.pendingChangesInstruction = DilemmaInstructions.CONTINUE;
            return false;
        }

        /// <summary>
        /// Asks whether the check-in goes on with the files whose line delimiters are inconsistent,
        /// listed with their delimiter; No is the default. Returns true when the check-in stops,
        /// false when it is to be run again with the files checked in as they are.
        /// </summary>
        public static bool Handle(this LineDelimiterDilemma dilemma, DependencyObject parent, String title, LineDelimiterErrorDTO[] failures)
        {
            List<String> files = new List<String>();
            foreach (LineDelimiterErrorDTO failure in failures)
            {
                files.Add(String.IsNullOrEmpty(failure.LineDelimiter)
                    ? PathUtil.GetResourcePath(failure.FileName)
                    : PathUtil.GetResourcePath(failure.FileName) + " (" + failure.LineDelimiter + ")");
            }
            if (AskWithDetails(parent, title, FilesystemClientResources.LineDelimiterDilemmaMessage, files) != MessageBoxResult.Yes)
            {
                return true;
            }
            dilemma.Instruction.generalLineDelimiterErrorInstruction = DilemmaInstructions.CONTINUE;
            return false;
        }

        /// <summary>
        /// Asks whether the check-in goes on with the files whose content does not match their
        /// encoding, listed with the encoding when it is known; No is the default. Returns true when
        /// the user agreed and the check-in is to be run again, false when it stops.
        /// </summary>
        public static bool Handle(this EncodingDilemma dilemma, DependencyObject parent, String title, EncodingErrorDTO[] failures)
        {
            List<String> files = new List<String>();
            foreach (EncodingErrorDTO failure in failures)
            {
                String path = PathUtil.GetResourcePath(failure.Shareable.RelativePath);
                files.Add(String.IsNullOrEmpty(failure.Encoding) ? path : path + " (" + failure.Encoding + ")");
            }
            if (AskWithDetails(parent, title, FilesystemClientResources.EncodingDilemmaMessage, files) != MessageBoxResult.Yes)
            {
                return false;
            }
            dilemma.Instruction.generalEncodingErrorInstruction = DilemmaInstructions.CONTINUE;
            return true;
        }

        /// <summary>
        /// Lists the shareables whose predecessor content was deleted and asks what the check-in
        /// does with them, with the three given button labels for Yes, No and Cancel; Cancel is the
        /// default. The caller sets the instruction from the answer.
        /// </summary>
        public static MessageBoxResult Handle(this CommitDilemma dilemma, DependencyObject parent, String title, String[] buttonLabels, ShareableDTO[] shareables)
        {
            List<String> files = new List<String>();
            foreach (ShareableDTO shareable in shareables)
            {
                files.Add(PathUtil.GetResourcePath(shareable.RelativePath));
            }
            BasicMessageDialogWithToggleDetails dialog = new BasicMessageDialogWithToggleDetails(parent, title, FilesystemClientResources.PredecessorDeletedMessage,
                files, System.Drawing.SystemIcons.Question, BasicMessageDialog.Yes_No_Cancel, MessageBoxResult.Cancel, buttonLabels);
            dialog.ShowDialog();
            return dialog.Result;
        }

        private static MessageBoxResult AskWithDetails(DependencyObject parent, String title, String message, List<String> files)
        {
            BasicMessageDialogWithToggleDetails dialog = new BasicMessageDialogWithToggleDetails(parent, title, message, files,
                System.Drawing.SystemIcons.Question, BasicMessageDialog.Yes_No, MessageBoxResult.No, null);
            dialog.ShowDialog();
            return dialog.Result;
        }
    }
}
