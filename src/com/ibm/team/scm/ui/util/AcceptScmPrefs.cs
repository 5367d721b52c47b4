/*
 * Holds accept preferences as a lazily created shared instance. By default, warning about extra
 * files is on and checking in before accept is off.
 */
using System;

namespace com.ibm.team.scm.ui.util
{
    public class AcceptScmPrefs
    {
        private static Object LockInstance = new Object();

        private static AcceptScmPrefs defaultInstance = null;

        public static AcceptScmPrefs DefaultInstance
        {
            get
            {
                // Creation and default seeding both happen under the lock, so concurrent first
                // reads get one fully initialised instance.
                lock (LockInstance)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new AcceptScmPrefs();

                        defaultInstance.WarnForExtraFiles = true;

                        defaultInstance.CheckInBeforeAccept = false;
                    }

                    return defaultInstance;
                }
            }
            // Assigning null makes the next read build a fresh instance with the defaults.
            set
            {
                defaultInstance = value;
            }
        }

        public bool WarnForExtraFiles;
        public bool CheckInBeforeAccept;
    }
}
