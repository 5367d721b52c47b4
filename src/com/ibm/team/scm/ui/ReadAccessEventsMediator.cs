using System;


namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Provides a mechanism to obtain events related to the permissions for
    /// DirectAccessLevel and AnyAccessLevel that are defined for this repository
    /// </summary>
    public class ReadAccessEventsMediator
    {
        /// <summary>
        /// private constructor for singleton and thread safe instance
        /// </summary>
        private ReadAccessEventsMediator()
        {
        }

        /// <summary>
        /// Fetch the single instance of the ReadAccessEventsMediator class
        /// </summary>
        public static ReadAccessEventsMediator DefaultInstance
        {
            get
            {
                // The lock covers only the check and the creation, so at most one instance is ever
                // created.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ReadAccessEventsMediator();
                    }
                }
                return instance;
            }
        }

        private static ReadAccessEventsMediator instance = null;

        private static object lockInstance = new object();

        /// <summary>
        /// event raised when the read access permissions change
        /// </summary>
        public event EventHandler OnReadAccessPermissionChanged;

        /// <summary>
        /// raise the read access permission changed event
        /// </summary>
        /// <param name="sender">object that generated event</param>
        /// <param name="e">event data</param>
        public void RaiseReadAccessPermissionChangedEvent(object sender, EventArgs e)
        {
            // Reads the event field twice; a handler removed on another thread between the check
            // and the call could leave it null.
            if (OnReadAccessPermissionChanged != null)
            {
                OnReadAccessPermissionChanged(sender, e);
            }
        }
    }
}
