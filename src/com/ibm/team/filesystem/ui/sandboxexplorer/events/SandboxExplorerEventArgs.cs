/*
 * Defines the argument objects that sandbox explorer events carry, and a lazily created
 * process-wide mediator that raises one remove-current-sandbox event. Code reaches the mediator
 * through DefaultInstance and subscribes to RemoveCurrentSandbox. OnRemoveCurrentSandbox then
 * fires that event with the given sender and empty arguments.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.events
{
    public class SandboxOperationWithProgressEventArgs : EventArgs
    {
        public readonly SandboxWorkingCopy sandbox;
        /// <summary>
        /// Unlike sandbox, the monitor field is writable, so a handler can replace it after
        /// construction.
        /// </summary>
        public IProgressMonitor monitor;

        public SandboxOperationWithProgressEventArgs(SandboxWorkingCopy sandbox, IProgressMonitor monitor)
        {
            this.sandbox = sandbox;
            this.monitor = monitor;
        }
    }
    public class JazzPropertiesEventArgs : EventArgs
    {
        public List<string> pathList = new List<string>();

        public JazzPropertiesEventArgs(IList<string> pathList)
        {
            // Copies the entries, so later changes to the caller's list are not seen here. A null
            // argument makes AddRange throw ArgumentNullException.
            this.pathList.AddRange(pathList);
        }
    }
    public class RefreshItemsEventArgs : EventArgs
    {
        public readonly SandboxWorkingCopy sandbox;
        public IProgressMonitor monitor;
        public List<string> refreshedItems = new List<string>();

        public RefreshItemsEventArgs(SandboxWorkingCopy sandbox, List<string> refreshedItems,IProgressMonitor monitor)
        {
            this.sandbox = sandbox;
            // Keeps the caller's list itself and drops the initializer's empty list, so both sides
            // see later changes. A null argument leaves the field null.
            this.refreshedItems = refreshedItems;
            this.monitor = monitor;
        }
    }

    public class RefreshFolderEventArgs : EventArgs
    {
        public readonly SandboxWorkingCopy sandbox;
        public IProgressMonitor monitor;
        public List<string> refreshedFolders = new List<string>();

        public RefreshFolderEventArgs(SandboxWorkingCopy sandbox,List<string> refreshedFolders,IProgressMonitor monitor)
        {
            this.sandbox = sandbox;
            // Copies the entries, unlike RefreshItemsEventArgs, so this folder list is independent
            // of the caller's list.
            this.refreshedFolders.AddRange(refreshedFolders);
            this.monitor = monitor;
        }

    }

    public class SandboxCommonEventsMediator
    {
        private static SandboxCommonEventsMediator instance = null;
        private static object lockInstance = new object();

        private SandboxCommonEventsMediator() { }
        public static SandboxCommonEventsMediator DefaultInstance
        {
            get
            {
                // The lock makes concurrent first readers agree on one instance. Once set, the
                // field is never reassigned.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SandboxCommonEventsMediator();
                    }
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> RemoveCurrentSandbox;

        public void OnRemoveCurrentSandbox(object sender)
        {
            // The event field is null when there are no subscribers, so invoking it without this
            // check would throw.
            if (RemoveCurrentSandbox != null)
            {
                RemoveCurrentSandbox(sender, new EventArgs());
            }
        }
    }
}
