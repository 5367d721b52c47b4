using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using System;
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
    }
}
