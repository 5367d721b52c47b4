/*
 * Binds the history view's compare-with-other command, which compares a file between two selected
 * change sets. Each execution creates a CompareFileWithOtherOperation over the handler's file and
 * its CompareFileData pair. When the operation finishes, a missing change is turned into an
 * informational "no difference" dialog. All other outcomes go to the base handler.
 */
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using System.Drawing;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class CompareFileWithOtherHandler : OperationCommandHandler
    {
        private readonly FileItemWrapper input;
        /// <summary>
        /// The same array is passed to every operation, which fills in state ids, path hints and
        /// labels in place. A later run on this handler finds those values already set and skips
        /// the change set lookups for them.
        /// </summary>
        private CompareFileData[] fileData;

        public CompareFileWithOtherHandler(DependencyObject parent, FileItemWrapper input, CompareFileData[] fileData)
            : base(parent, HistoryCommands.CompareWithOther)
        {
            this.input = input;
            this.fileData = fileData;
        }

        public override string ActionTitle
        {
            get { return ScmUILibraryCommonMessages.CompareWithOther; }
        }
        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.CompareFileWithOtherBinding_error; }
        }
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Gives the operation a null view when the parent control is not a HistoryView.
            return new CompareFileWithOtherOperation(input, fileData, ParentControl as HistoryView);
        }

        /// <summary>
        /// A ChangeNotFoundException means neither selected change set, nor any within range, holds
        /// a state for the file. It is reported as information and not as a failure.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, System.Exception error)
        {
            if (error is ChangeNotFoundException)
            {
                BasicMessageDialog dialog = new BasicMessageDialog(
                    ParentControl,                                                  // parent
                    ScmUIHistoryViewResources.CompareDialogTitle,                   // title
                    ScmUIHistoryViewResources.NoDifferenceBetweenSelectedInputs,    // prompt
                    SystemIcons.Information,                                        // icon
                    BasicMessageDialog.OK,                                          // buttons
                    MessageBoxResult.OK);                                           // default button
                WPFUtil.ShowModalDialog(dialog);
            }
            else
            {
                // Successful, cancelled and other failed runs get the base handler's normal
                // completion handling.
                base.RunCompleted(operation, result, cancelled, error);
            }
        }
    }
}
