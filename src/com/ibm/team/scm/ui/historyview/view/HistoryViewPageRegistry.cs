/*
 * Holds the string keys that identify the history view's pages: initial, in-progress, list and
 * operations.
 */
using System.Windows;

namespace com.ibm.team.scm.ui.historyview.view
{
    public static class HistoryViewPageRegistry
    {
        /// <summary>
        /// Const values are compiled into callers, so changing one requires rebuilding every
        /// assembly that uses it.
        /// </summary>
        public const string INITIAL_PAGE = "com.ibm.team.scm.ui.historyview.initial";
        public const string IN_PROGRESS_PAGE = "com.ibm.team.scm.ui.historyview.inprogress";
        public const string LIST_VIEW_PAGE = "com.ibm.team.scm.ui.historyview.list";
        public const string OPERATIONS_PAGE = "com.ibm.team.scm.ui.historyview.operations";
    }
}
