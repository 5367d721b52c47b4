/*
 * Deletes a sandbox's top-level folders in the repository, using a background operation runner
 * with a progress dialog, and then asks the sandbox explorer to re-explore the current sandbox.
 * DeleteTopLevelFolderFromSandboxWithProgress packs its arguments into DeleteParameters and hands
 * DeleteTopLevelFolderFromSandbox and RunCompleted to the runner. The first does the work against
 * a progress monitor, and the second reports a cancel or a failure.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.status;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;


namespace com.ibm.team.filesystem.ui.util
{
    public class DeleteTopLevelFolderUtility
    {
        public class DeleteParameters
        {
            public DependencyObject _parent;
            public string _sandbox;
            public List<string> _topLevelFolders;
        }

        /// <summary>
        /// The progress dialog and the failure message get a null owner; the parent argument is
        /// passed on only to the explorer refresh.
        /// </summary>
        public static void DeleteTopLevelFolderFromSandboxWithProgress(DependencyObject parent, string sandbox, List<string> topLevelFolders)
        {
            ///////////////////////////////////////////////////
            // Create a ProgressViewer, and a runner...
            //
            OperationRunner<DeleteParameters, object> runner =
                new OperationRunner<DeleteParameters, object>(new ProgressMonitorDialog((DependencyObject)null, FilesystemUILibraryResources.DeleteFromRepository_Menu));


            ///////////////////////////////////////////////////
            // Set function parameters
            //
            DeleteParameters parms = new DeleteParameters();
            parms._sandbox = sandbox;
            parms._topLevelFolders = topLevelFolders;
            parms._parent = parent;

            runner.Run(DeleteTopLevelFolderFromSandbox, parms, RunCompleted);
        }

        public static object DeleteTopLevelFolderFromSandbox(DeleteParameters parms, IProgressMonitor monitor)
        {
            // BeginWork sits inside the try, so the finally still calls Done if BeginWork throws.
            // Of the 100 units, the repository delete takes 70 and the explorer refresh takes 4,
            // and the refresh runs only after the delete has returned.
            try
            {
                // Begin the operation using the give progress monitor.
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemUILibraryResources.DELETING_FOLDERS), 100);

                // Perform the delete...
                FilesystemClient.DefaultInstance.DeleteInRepository(parms._sandbox, parms._topLevelFolders, new SubProgressMonitor(monitor, 70));

                // Refresh the sandbox
                SandboxExplorerEventMediator.DefaultInstance.OnExploreSandbox(parms._parent,
                                                                               SyncCache.Instance.CurrentSandbox,
                                                                               new SubProgressMonitor(monitor, 4));

                return null;
            }
            catch (Exception ex)
            {
                // Any failure, whether in the delete or in the refresh after it, is rethrown as a
                // CoreException. It carries an error status with the delete-failed message and
                // keeps the original exception as its inner exception.
                throw new CoreException(new Status(Severity.ERROR,
                    FilesystemUILibraryResources.DeleteFromRepository_failed_message), ex);
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// A cancel takes the same path as an error and shows the same failure message; in the
        /// cancel case, error can be null.
        /// </summary>
        private static void RunCompleted(DeleteParameters parms, object result, bool isCancelled, Exception error)
        {
            // if cancelled or error, return
            if (isCancelled || error != null)
            {
                ExceptionHandler.HandleException((DependencyObject)null,
                                    FilesystemUILibraryResources.DELETE_FROM_REPOSITORY_FAILED_TITLE,
                                    FilesystemUILibraryResources.DELETE_FROM_REPOSITORY_FAILED_MESSAGE,
                                    error);
                return;
            }
        }
    }
}
