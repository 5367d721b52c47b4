/*
 * Lock-guarded lazy singleton whose construction only obtains ScmInitializer.DefaultInstance, so
 * that access happens once, the first time PackageInitializerHelper touches this package.
 */
using com.ibm.team.explorer.scm;

namespace com.ibm.team.explorer.initializer
{
    internal sealed class ScmPackage
    {
        #region Singleton Members
        private static ScmPackage defaultInstance = null;
        /// This is the singleton access method.
        public static ScmPackage DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ScmPackage();
                    }
                    return defaultInstance;
                }
            }
        }
        #endregion

        private ScmPackage()
        {
            // The variable is unused; accessing the property is the point.
            var x = ScmInitializer.DefaultInstance;
        }

        static private object LockObject = new object();

    }
}
