/*
 * Lock-guarded lazy singleton that, on first access, obtains two SCM work-item initializer
 * singletons so that each of them has been created.
 */
using com.ibm.team.explorer.scm.workitem;
using com.ibm.team.scm.workitem;

namespace com.ibm.team.explorer.initializer
{
    internal sealed class ScmWorkItemPackage
    {
        #region Singleton Members
        private static ScmWorkItemPackage defaultInstance = null;
        /// This is the singleton access method.
        public static ScmWorkItemPackage DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ScmWorkItemPackage();
                    }
                    return defaultInstance;
                }
            }
        }
        #endregion
        
        private ScmWorkItemPackage()
        {
            // The Windows Explorer work-item initializer is fetched before the contributions
            // initializer; neither reference is kept after the constructor returns.
            var x = ScmWinExplorerWorkItemInitializer.DefaultInstance;
            var y = ScmWorkItemsContributionsInitializer.DefaultInstance;
        }

        static private object LockObject = new object();
    }
}
