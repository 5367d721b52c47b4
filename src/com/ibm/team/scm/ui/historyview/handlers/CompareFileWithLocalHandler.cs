/*
 * Binds the history view's compare-with-local command to an operation that compares one file's
 * state with its copy on disk, keeping the file, change set id and optional state id it was built
 * with.
 */
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class CompareFileWithLocalHandler : OperationCommandHandler
    {
        private readonly FileItemWrapper input;
        private readonly string changeSetItemId;
        /// <summary>
        /// May be null, in which case the operation takes the state from the file's change in
        /// changeSetItemId.
        /// </summary>
        private readonly string stateId;

        public CompareFileWithLocalHandler(DependencyObject parent, FileItemWrapper input, string changeSetItemId, string stateId) : base(parent, HistoryCommands.CompareWithLocal)
        {
            this.input = input;
            this.changeSetItemId = changeSetItemId;
            this.stateId = stateId;
        }

        public override string ActionTitle
        {
            get { return ScmUILibraryCommonMessages.CompareWithLocal; }
        }
        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.ComparingWithLocalFile_error_message; }
        }
        /// <summary>
        /// A new operation is created on each execution from the values captured at construction.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new CompareFileWithLocalOperation(input, changeSetItemId, stateId);
        }
    }
}
