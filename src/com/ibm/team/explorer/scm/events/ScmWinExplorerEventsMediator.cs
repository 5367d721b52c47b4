using System;

namespace com.ibm.team.explorer.scm.events
{
    /// <summary>
    /// Events of the explorer's source control views.
    /// </summary>
    public sealed class ScmWinExplorerEventsMediator
    {
        private static ScmWinExplorerEventsMediator _instance;
        private static readonly object LockInstance = new object();

        private ScmWinExplorerEventsMediator()
        {
        }

        public static ScmWinExplorerEventsMediator DefaultInstance
        {
            get
            {
                lock (LockInstance)
                {
                    if (_instance == null)
                    {
                        _instance = new ScmWinExplorerEventsMediator();
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Occurs when the history options (such as the number of history entries) were saved.
        /// </summary>
        public event EventHandler HistoryOptionsChanged;

        public void OnHistoryOptionsChanged()
        {
            EventHandler handler = HistoryOptionsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
