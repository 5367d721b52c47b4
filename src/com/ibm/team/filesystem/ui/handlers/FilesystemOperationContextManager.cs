/*
 * Lazily creates one shared manager and uses it as a factory that wraps a pending-changes control
 * in a new FilesystemOperationContext on every call.
 */
using System;


namespace com.ibm.team.filesystem.ui.handlers
{
    public class FilesystemOperationContextManager
    {
        private static FilesystemOperationContextManager instance;
        private static readonly Object lockInstance = new Object();
        public FilesystemOperationContextManager()
        {
        }
        public static FilesystemOperationContextManager DefaultInstance
        {
            get
            {
                // The lock stops two threads reading the property at the same moment from each
                // creating an instance, but the public constructor still lets callers create
                // others.
                lock (lockInstance)
                    if (instance == null)
                    {
                        instance = new FilesystemOperationContextManager();
                    }
                return instance;
            }
        }
        /// <summary>
        /// Virtual so a subclass of the manager can return its own context type for the same
        /// control.
        /// </summary>
        public virtual FilesystemOperationContext CreateFilesystemOperationContext(AbstractPendingChangesControl control)
        {
            return new FilesystemOperationContext(control);
        }
    }
}
