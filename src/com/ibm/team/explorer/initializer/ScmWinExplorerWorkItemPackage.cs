/*
 * Holds one lazily created instance whose construction reads the default instances of two
 * initializers, so that first access here starts both of them, the explorer one before the
 * contributions one.
 */
using com.ibm.team.explorer.scm.workitem;
using com.ibm.team.scm.workitem;

namespace com.ibm.team.explorer.initializer {
    /// <summary>
    /// Initializer for Winexplorer
    /// </summary>
    internal class ScmWinExplorerWorkItemPackage {
        private static ScmWinExplorerWorkItemPackage defaultInstance = null;
        private static object LockObject = new object();

        public static ScmWinExplorerWorkItemPackage DefaultInstance {
            get {
                // The lock makes concurrent first reads create a single instance.
                lock(LockObject) {
                    if (defaultInstance == null) {
                        defaultInstance = new ScmWinExplorerWorkItemPackage();
                    }
                    return defaultInstance;
                }
            }
        }

        private ScmWinExplorerWorkItemPackage() {
            // Both values are discarded; only reading the getters matters.
            ScmWinExplorerWorkItemInitializer _initializerWinExplorer = ScmWinExplorerWorkItemInitializer.DefaultInstance;
            ScmWorkItemsContributionsInitializer _initializerWIContributions = ScmWorkItemsContributionsInitializer.DefaultInstance;
        }
    }
}
