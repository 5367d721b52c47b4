/*
 * Binds the RefreshView command to one history view. The command is enabled only while the view
 * has a current input, and running it hands that same input back to ShowHistory, which reloads the
 * view. ActionTitle and ErrorMessage give the base CommandHandler the resource strings for this
 * action.
 */
using System.Windows;
using System.Windows.Input;

using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class RefreshViewHandler : CommandHandler
    {
        public RefreshViewHandler(HistoryView historyView)
            : base(historyView, HistoryCommands.RefreshView)
        {
            this.historyView = historyView;
        }

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.RefreshViewBinding_error_title; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.RefreshViewBinding_error_message; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            IHistoryInput input = historyView.GetCurrentInput();
            // This repeats the test in EvaluateCanExecute, so ShowHistory is never called with a
            // null input.
            if (input != null)
            {
                historyView.ShowHistory(historyView.GetCurrentInput());
            }
        }

        /// <summary>
        /// Returns false while the view has no input, for example before any history has been
        /// shown, and the command is disabled then.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return (historyView.GetCurrentInput() != null);
        }

        private readonly HistoryView historyView;
    }
}
