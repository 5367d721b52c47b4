/*
 * Holds check-in parameters as a lazily created shared instance, with asking for a check-in
 * comment turned off by default.
 */
using System;

namespace com.ibm.team.scm.ui.util
{
    public class ChangeSetCheckinParms
    {
        private static Object LockInstance = new Object();

        private static ChangeSetCheckinParms defaultInstance = null;

        public static ChangeSetCheckinParms DefaultInstance
        {
            get
            {
                // The lock covers both creation and seeding, so the first concurrent readers share
                // one object.
                lock (LockInstance)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ChangeSetCheckinParms();

                        defaultInstance.AskForCheckinComment = false;
                    }

                    return defaultInstance;
                }
            }
            // Callers can change the flag on the shared instance but cannot replace the instance
            // itself.
            private set
            {
                defaultInstance = value;
            }
        }

        public bool AskForCheckinComment;
    }
}
