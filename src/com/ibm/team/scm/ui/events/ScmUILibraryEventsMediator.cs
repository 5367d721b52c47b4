/*
 * Provides one process-wide instance through which UI code raises a request to share a folder, so
 * listeners can subscribe without a reference to the code that raises it.
 */
using System;
using System.Windows;

namespace com.ibm.team.scm.ui.events
{
    public class ScmUILibraryEventsMediator
    {
        private static readonly Object LockObject = new Object();
        private static ScmUILibraryEventsMediator _defaultInstance = null;
        
        public static ScmUILibraryEventsMediator DefaultInstance
        {
            get
            {
                // Creation happens under the lock, so concurrent first calls create only one
                // instance.
                lock (LockObject)
                {
                    if (_defaultInstance == null)
                        _defaultInstance = new ScmUILibraryEventsMediator();
                }
                return _defaultInstance;
            }
        }

        #region ShareAFolderToJazzEvent

        public event EventHandler<EventArgs> ShareAFolderToJazzEvent;

        public void OnShareAFolderToJazzEvent(DependencyObject parent)
        {
            // With no subscribers nothing happens; otherwise parent is passed as the sender.
            if (ShareAFolderToJazzEvent != null)
            {
                ShareAFolderToJazzEvent(parent, new EventArgs());
            }
        }

        #endregion
    }
}
