/*
 * Opens the graphical baseline view for the component of the baseline result that the history view
 * is currently showing.
 */
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;



namespace com.ibm.team.scm.ui.historyview.handlers
{
    class HistoryGraphHandler : GraphicalBaselineCommandHandler
    {
        private readonly HistoryView historyView;

        public HistoryGraphHandler(HistoryView historyView)
        {
            this.historyView = historyView;
        }

        public override string ActionTitle {
            get { return ScmUIHistoryViewResources.HistoryGraphBinding_error_title; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.HistoryGraphBinding_error_message; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            IHistoryInput input = historyView.GetCurrentInput();
            if (input is BaselineResultInput) {
                BaselineResultInput res = input as BaselineResultInput;
                // Component is assigned before the base PerformExecute runs, so the base class
                // acts on the current result's component. Any other input type makes the command
                // do nothing.
                Component = res.componentWrapper;
                base.PerformExecute(sender, args);                
            }
           
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            bool value = false;
            if (historyView.IsResultListActive())
            {
                IHistoryInput input = historyView.GetCurrentInput();
                if (input is BaselineResultInput)
                {
                    BaselineResultInput res = input as BaselineResultInput;
                    // This is the same enabling rule the AllInRepository handler uses for baseline
                    // results: the result list must be active and isBaseLinesInRepository must be
                    // false.
                    value = !res.isBaseLinesInRepository;
                }
            }
            return value;
        }
    }
}
