/*
 * Singleton through which one part of the UI asks another to open something in the change
 * explorer. Callers can use canHandleOpenInChangeExplorerEvent to learn whether any subscriber
 * exists before raising. Raising and checking take the same static lock that guards lazy creation
 * in DefaultInstance.
 */
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.repository.service;
using System;

namespace com.ibm.team.filesystem.ui.events
{
    public class MergeGapEventMediator
    {
        public event EventHandler<OpenInChangeExplorerEventArgs> OpenInChangeExplorerEventHandler;
        private static MergeGapEventMediator instance = null;
        private static Object lockInstance = new object();

        private MergeGapEventMediator() { }

        public static MergeGapEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new MergeGapEventMediator();
                    }
                }
                return instance;
            }
        }

        public void RaiseEventToOpenInChangeExplorer(Object sender, OpenInChangeExplorerEventArgs args)
        {
            // Handlers run while lockInstance is held. A handler on another thread that reads
            // DefaultInstance waits until raising finishes; locks are reentrant, so a handler on
            // the raising thread does not wait.
            lock (lockInstance)
            {
                if (OpenInChangeExplorerEventHandler != null)
                {
                    foreach (Delegate d in OpenInChangeExplorerEventHandler.GetInvocationList())
                    {
                        d.DynamicInvoke(sender, args);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when at least one handler is subscribed; with no subscribers the event
        /// field is null and the result stays false.
        /// </summary>
        public bool canHandleOpenInChangeExplorerEvent()
        {
            bool b = false;
            lock (lockInstance)
            {
                if (OpenInChangeExplorerEventHandler != null
                    && OpenInChangeExplorerEventHandler.GetInvocationList() != null)
                {
                    b = OpenInChangeExplorerEventHandler.GetInvocationList().Length > 0;
                }
            }
            return b;
        }
    }
}
