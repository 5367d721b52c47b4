using System.Windows;
using System.Collections.Generic;
using System.IO;
using System;

using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.client;

using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.util
{
    public class DeleteFromSandboxUtility
    {
        /* ====================================================
         * STATIC FUNCTIONS
         * ==================================================== */

        public static void DeleteFromSandbox(DependencyObject parent,
                                             string sandbox,
                                             List<FileSystemInfo> resourcesToDelete)
        {
            ///////////////////////////////////////////////////
            // Create a ProgressViewer, and a runner...
            //
            OperationRunner<DeleteParameters, object> runner =
                new OperationRunner<DeleteParameters, object>(new ProgressMonitorDialog(parent, FilesystemUILibraryResources.DELETE_MENU));

            ///////////////////////////////////////////////////
            // Set function parameters
            //
            DeleteParameters parms = new DeleteParameters();
            parms.sandbox = sandbox;
            parms.resourcesToDelete = resourcesToDelete;
            parms.parent = parent;

            runner.Run(RunOperation, parms, RunCompleted);
        }

        /// <summary>
        /// The monitor is started with 100 units, but the calls below report only about 10 of them:
        /// 1 after deletion, 4 for the client refresh, 4 for the explorer refresh and 1 in finally.
        /// The progress bar therefore never fills before Done is called.
        /// </summary>
        private static object RunOperation(DeleteParameters parms, IProgressMonitor monitor)
        {
            // Begin the operation using the given progress monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemUILibraryResources.DELETE_FROM_SANDBOX_MESSAGE), 100);

            try
            {
                // create a list of resources which are candidates to be deleted
                List<FileSystemInfo> listOfAllResourcesToDelete = new List<FileSystemInfo>();
                // The caller's list is copied, so anything that changes it while the operation
                // runs does not affect this loop.
                listOfAllResourcesToDelete.AddRange(parms.resourcesToDelete);

                // a boolean telling us whether or not the current sandbox is included in the deletion
                bool refreshEntireSandbox = false;

                // a list of folders which we are going to have to refresh
                List<string> parentFoldersToRefresh = new List<string>();

                // go through and find out whether or not the sandbox is selected
                // and what the parent folders are
                foreach (FileSystemInfo resource in listOfAllResourcesToDelete)
                {
                    // find out the parent
                    string parentPath = ResilientPath.GetDirectoryName(resource.FullName);

                    // is the parent the sandbox itself?
                    if (ResilientPath.Equals(parentPath, parms.sandbox))
                    {
                        // When an item sits directly under the sandbox root, the whole sandbox is
                        // refreshed rather than listing the root as a folder to refresh.
                        refreshEntireSandbox = true;
                    }

                    // add the parent to the collection of parent folders
                    if (!parentFoldersToRefresh.Contains(parentPath.ToLower()))
                    {
                        // Parent paths are lowercased so that paths differing only in case
                        // collapse to one entry. Example: "C:\Ws\A" and "c:\ws\a" both become
                        // "c:\ws\a".
                        parentFoldersToRefresh.Add(parentPath.ToLower());
                    }
                }

                // go through and delete the resources
                foreach (FileSystemInfo resource in listOfAllResourcesToDelete)
                {
                    // try to delete the file OR folder
                    if(resource is DirectoryInfo)
                    {
                        ((DirectoryInfo)resource).Delete(true);
                    }
                    else
                    {
                        // Deletion stops at the first failing item. Items earlier in the list stay
                        // deleted, and neither refresh below runs, so the views can show files
                        // that are gone until they are refreshed another way.
                        resource.Delete();
                    }
                }
                monitor.Worked(1);

                // if the sandbox collection contains the sandbox we want to refresh the entire sandbox
                // if it doesn't contains the sandbox we only want to refresh the parent folders
                if(refreshEntireSandbox)
                {
                    // Passing null as the folder list refreshes the whole sandbox.
                    FilesystemClient.DefaultInstance.RefreshResources(parms.sandbox, null, new SubProgressMonitor(monitor, 4));
                }
                else
                {
                    FilesystemClient.DefaultInstance.RefreshResources(parms.sandbox, parentFoldersToRefresh.ToArray(), new SubProgressMonitor(monitor, 4));
                }

                // if the sandbox collection contains the sandbox, we have to refresh the entire sandbox
                // if it doesn't, we only have to refresh the folders who lost children (namely, the parents)
                if (refreshEntireSandbox)
                {
                    // refresh the entire sandbox
                    SandboxExplorerEventMediator.DefaultInstance.OnExploreSandbox(parms.parent,
                                                                                  SyncCache.Instance.CurrentSandbox,
                                                                                  new SubProgressMonitor(monitor, 4));
                }
                else if (parentFoldersToRefresh.Count > 0)
                {
                    // refresh all the sandboxes who lost children
                    SandboxExplorerEventMediator.DefaultInstance.OnRefreshFolders(parms.parent,
                                                                                  SyncCache.Instance.CurrentSandbox,
                                                                                  parentFoldersToRefresh,
                                                                                  new SubProgressMonitor(monitor, 4));
                                                    
                }
                return null;
            }
            finally
            {
                // This runs on both the success and failure paths, so Done is always called, even
                // when a delete throws.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Cancellation also goes to ExceptionHandler, with a null error. The trace line is written
        /// only when an error exists.
        /// </summary>
        private static void RunCompleted(DeleteParameters parms, object result, bool isCancelled, Exception error)
        {
            // if cancelled or error, return
            if (isCancelled || error != null)
            {
                if(error != null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error deleting from sandbox " + error);
                }
                ExceptionHandler.Handle(parms.parent,
                                        FilesystemUILibraryResources.DELETE_FROM_SANDBOX_FAILED_TITLE,
                                        FilesystemUILibraryResources.DELETE_FROM_SANDBOX_FAILED_MESSAGE,
                                        error);
                return;
            }
        }

        /* ====================================================
         * HELPER CLASSES
         * ==================================================== */

        private class DeleteParameters
        {
            internal DependencyObject parent;
            internal string sandbox;
            internal List<FileSystemInfo> resourcesToDelete;
        }
    }
}
