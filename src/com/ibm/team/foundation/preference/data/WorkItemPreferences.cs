/*
 * Holds two work-item flags, both starting true, in one lazily created shared instance reached
 * through Instance. The private constructor keeps other code from making a second copy.
 */
namespace com.ibm.team.foundation.preference.data
{
    public class WorkItemPreferences
    {
        private static WorkItemPreferences instance = null;
        private bool enableCurrentWork = true;
        private bool displayCurrentWork = true;
        public static WorkItemPreferences Instance
        {
            get
            {
                // The first read creates the instance, and every later read returns that same
                // object.
                return instance ?? (instance = new WorkItemPreferences());
            }
        }

        private WorkItemPreferences() { }
        public bool EnableCurrentWork
        {
            get { return enableCurrentWork; }
            set { enableCurrentWork = value; }
        }

        public bool DisplayCurrentWork
        {
            get { return displayCurrentWork; }
            set { displayCurrentWork = value; }
        }
    }
}
