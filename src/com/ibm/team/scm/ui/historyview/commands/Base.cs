using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.scm.ui.historyview.commands {
    /// <summary>
    /// Relevances of the history view's menu contributions, the value taken from
    /// GroupRelevance.VIEWS; callers add or subtract one to order the entries that share it
    /// (Show History above, Show in History below).
    /// </summary>
    public static class Base {
        public const int RELEVANCE_SHOW_PAFE_SCMMENU_SHOW_BASELINES = GroupRelevance.VIEWS;
    }
}
