/*
 * Holds deliver preferences as a lazily created shared instance that warns about extra files by
 * default.
 */
using System;

namespace com.ibm.team.scm.ui.util
{
    public class DeliverScmPrefs
    {
        private static Object LockInstance = new Object();

        private static DeliverScmPrefs defaultInstance = null;

        public static DeliverScmPrefs DefaultInstance
        {
            get
            {
                // Creation and seeding happen under the lock, so concurrent first reads get the
                // same object.
                lock (LockInstance)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new DeliverScmPrefs();

                        defaultInstance.WarnForExtraFiles = true;
                    }

                    return defaultInstance;
                }
            }
            // Assigning null makes the next read recreate the instance with the warning turned on.
            set
            {
                defaultInstance = value;
            }
        }

        public bool WarnForExtraFiles;
    }
}
