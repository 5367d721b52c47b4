/*
 * Supplies one shared context manager that creates an OperationInVSContext for a pending-changes
 * control. DefaultInstance builds the instance lazily under a lock, so concurrent first calls get
 * the same object.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
    public class FilesystemOperationInVSContextManager : FilesystemOperationContextManager
    {
        private static FilesystemOperationInVSContextManager instance = null;
        private static object lockInstance = new object();

        public static FilesystemOperationInVSContextManager DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FilesystemOperationInVSContextManager();
                    }
                }
                return instance;
            }
        }

        public override FilesystemOperationContext CreateFilesystemOperationContext(AbstractPendingChangesControl control)
        {
            return new OperationInVSContext(control);
        }
    }
}
