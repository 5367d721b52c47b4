/*
 * Switches the history view from one file's change sets to the change sets of the component that
 * holds the file. EvaluateCanExecute enables the command only in the following case: the result
 * list is active, and the current input is a file history that is not repository-wide. The file
 * must also have a component with a non-empty workspace id. PerformExecute then builds a component
 * input from that file's component wrapper and shows it.
 */
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class InputInComponentHandler : CommandHandler
    {
        private readonly HistoryView historyView;

        public InputInComponentHandler(HistoryView historyView)
            : base(historyView, HistoryCommands.InComponent)
        {
            this.historyView = historyView;
        }

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.InputInComponentBinding_error_title; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.InputInComponentBinding_error_message; }
        }

        /// <summary>
        /// Checks only the input type here. The component and workspace conditions are enforced by
        /// EvaluateCanExecute. If the input is not a file history of a FileItemWrapper, nothing
        /// happens.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ChangeSetsFromFile changesFromFile = historyView.GetCurrentInput() as ChangeSetsFromFile;
            if (changesFromFile != null)
            {
                Wrapper wrapper = changesFromFile.Wrapper;
                if (wrapper is FileItemWrapper)
                {
                    FileItemWrapper fileWrapper = (FileItemWrapper)wrapper;
                    IHistoryInput histInput = new ChangeSetsFromComponent(fileWrapper.ComponentWrapper);
                    historyView.ShowHistory(histInput);
                }
            }
        }

        /// <summary>
        /// Returns false unless every condition holds. A repository-wide file history is excluded,
        /// and so is a file whose component has no workspace id, for example a null or empty
        /// WorkspaceId.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            bool result = false;
            if (historyView.IsResultListActive())
            {
                ChangeSetsFromFile currentInput = historyView.GetCurrentInput() as ChangeSetsFromFile;
                if (currentInput != null)
                {
                    if (!currentInput.ShowAllInRepository)
                    {
                        FileItemWrapper wrapper = currentInput.Wrapper as FileItemWrapper;
                        result = (wrapper != null) && (wrapper.ComponentWrapper != null) && !string.IsNullOrEmpty(wrapper.ComponentWrapper.WorkspaceId);
                    }
                }
            }
            return result;
        }
    }
}
