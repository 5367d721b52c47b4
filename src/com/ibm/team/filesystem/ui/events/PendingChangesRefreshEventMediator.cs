/*
 * Singleton that announces an upcoming refresh. A caller invokes OnPendingChangesAboutToRefresh,
 * and every subscriber to PendingChangesAboutToRefresh receives that sender with a new empty
 * EventArgs.
 */
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.repository.service;
using System;

namespace com.ibm.team.filesystem.ui.events
{
    internal class PendingChangesRefreshEventMediator
    {
        private PendingChangesRefreshEventMediator()
        {
        }

        static PendingChangesRefreshEventMediator instance = null;
        static object lockInstance = new object();
        public static PendingChangesRefreshEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new PendingChangesRefreshEventMediator();
                    }
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> PendingChangesAboutToRefresh;
        public void OnPendingChangesAboutToRefresh(Object sender)
        {
           
            // The delegate is invoked directly, so an exception from one handler propagates to the
            // caller, and the handlers after it are not called.
            if (PendingChangesAboutToRefresh != null)
            {
                PendingChangesAboutToRefresh(sender, new EventArgs());
            }
        }
    }
}
