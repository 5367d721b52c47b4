/*
 * Contract to get a history view, optionally for a given input, show an input's history, and check
 * for an active solution.
 */
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview
{
    public interface IHistoryViewPackage
    {
        HistoryView GetHistoryView();
        HistoryView GetHistoryView(IHistoryInput input);
        void ShowHistory(IHistoryInput input);
        bool IsThereAnActiveSolution();
    }
}
