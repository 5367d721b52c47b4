/*
 * Provides one shared DeliverWorkItemPrefs object, created lazily on the first read of
 * DefaultInstance with AskForWorkItems set to false.
 */
namespace com.ibm.team.scm.workitem.util
{
    class DeliverChangeSetsUtility
    {
        public DeliverChangeSetsUtility()
        {

        }
    }

    public class DeliverWorkItemPrefs
    {
        public bool AskForWorkItems;

        private static object LockInstance = new object();
        private static DeliverWorkItemPrefs defaultInstance = null;

        public static DeliverWorkItemPrefs DefaultInstance {
            get
            {
                // The lock makes concurrent first reads create and return a single instance rather
                // than each building its own.
                lock (LockInstance)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new DeliverWorkItemPrefs();
                        defaultInstance.AskForWorkItems = false;
                    }
                    return defaultInstance;
                }
            }
            // Assigning null here makes the next read of the getter build a fresh default
            // instance.
            private set { defaultInstance = value; }
        }



        public DeliverWorkItemPrefs()
        {

        }

    }
}
