/*
 * Switches the history view from its current, narrowed input to a repository-wide one. For a
 * file's change-set history, it rebuilds a ChangeSetsFromFile input on the same file item with
 * ShowAllInRepository set. For a baseline result, it builds a new BaselineResultInput around a new
 * ComponentWrapper made from the current one. EvaluateCanExecute enables the command only while
 * the result list is active and the current input is not already in its repository-wide form.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class AllInRepositoryHandler : CommandHandler 
    {
        private readonly HistoryView historyView;

        public AllInRepositoryHandler(HistoryView historyView) : base(historyView, HistoryCommands.AllInRepository)
        {
            this.historyView = historyView;
        }

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.AllInRepositoryBinding_error_title; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.AllInRepositoryBinding_error_message; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            IHistoryInput input = historyView.GetCurrentInput();
            if (input is ChangeSetsFromFile) {
                // A new input is built instead of changing the current one. The as cast gives null
                // for a wrapper that is not a FileItemWrapper, but EvaluateCanExecute enables the
                // command only for file item wrappers.
                ChangeSetsFromFile origInput = new ChangeSetsFromFile(((ChangeSetsFromFile)input).Wrapper as FileItemWrapper);
                origInput.ShowAllInRepository = true;  
                historyView.ShowHistory(origInput);
            }
            if (input is BaselineResultInput) {
                BaselineResultInput orig = input as BaselineResultInput;
                
                ComponentWrapper componentWrapper = new ComponentWrapper(orig.componentWrapper);

                BaselineResultInput baselineResultInput = new BaselineResultInput( componentWrapper);
                historyView.ShowHistory( baselineResultInput);
            }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            bool value = false;
            if (historyView.IsResultListActive()) {
                IHistoryInput input= historyView.GetCurrentInput();
                if (input is ChangeSetsFromFile) {
                    ChangeSetsFromFile chInput = input as ChangeSetsFromFile;
                    Wrapper wrapper = chInput.Wrapper;
                    // Disabled once ShowAllInRepository is already true, so running the command
                    // again cannot stack another identical view.
                    value = !chInput.ShowAllInRepository && (wrapper is FileItemWrapper);
                }
                if (input is BaselineResultInput) {
                    BaselineResultInput res = input as BaselineResultInput;
                    // For baseline results, the command stays enabled while
                    // isBaseLinesInRepository is false. Any other input type leaves value false.
                    value = !res.isBaseLinesInRepository;        
                }
            }
            return value;
        }
    }
}
