/*
 * Lock-guarded lazy singleton that, on first access, sets up work-item history and SCM work-item
 * handlers. It obtains two history-related singletons and constructs two handler objects. Of
 * these, only the history contributions instance is kept in a field.
 */
using com.ibm.team.foundation.core.explorer.preferences;

using com.ibm.team.foundation.ui.explorer;
using com.ibm.team.explorer.scm;

using com.ibm.team.workitem.ui.workitemhistory.data;
using com.ibm.team.explorer.scm.workitems.menucontributions;
using com.ibm.team.explorer.scm.workitems.handlers;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.explorer.initializer
{
    internal sealed class WorkItemPackage
    {
        #region Singleton Members
        private static WorkItemPackage defaultInstance = null;
        /// <summary>
        /// As an instance field, it keeps the contributions object referenced for as long as this
        /// singleton exists.
        /// </summary>
        WorkItemHistoryTeamArtifactsContributions wiHistoryContributions;
        /// This is the singleton access method.
        public static WorkItemPackage DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new WorkItemPackage();
                    }
                    return defaultInstance;
                }
            }
        }
        #endregion

        private WorkItemPackage()
        {
            // The event handler singleton is obtained before the contributions instance, and its
            // value is unused.
            var wihem = WIHistoryManagerEventHandler.DefaultInstance;
            wiHistoryContributions = WorkItemHistoryTeamArtifactsContributions.DefaultInstance;

            // Both handlers are constructed into locals and dropped; nothing in this class keeps a
            // reference to them.
            var y = new com.ibm.team.explorer.scm.workitems.menucontributions.NewChangeSetAddedEventHandler();
            var z = new CurrentWorkItemForSandboxHandler();
        }

        static private object LockObject = new object();

    }
}
