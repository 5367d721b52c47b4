/*
 * Auto-resolves the conflicts found under one versionable in a sandbox. On execute the conflict
 * count is set to 1, and then a blocking, cancellable job behind a progress dialog fetches the
 * conflict artifacts for the sandbox and versionable. When the job returns a list, the count
 * becomes the list's size. The completion callback then builds one AutoResolveOperation from the
 * same list and runs it with a progress viewer if PreRun accepts it.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operations;
using System.Windows.Input;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core;

namespace com.ibm.team.filesystem.ui.handlers
{
    public sealed class AutoResolveVersionableHandler : GenericAutoResolveHandler
    {

        private readonly string _sandbox;
        private readonly string _versionable;

        /// <summary>
        ///  AutoResolveVersionableHandler constructor
        /// </summary>
        /// <param name="sandbox">Context sandbox</param>
        /// <param name="versionable">Item whose children are to be autoresolved</param>
        public AutoResolveVersionableHandler(string sandbox, string versionable)
            : base(null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AutoResolveCommand)
        {
            _sandbox = sandbox;
            _versionable = versionable;
        }

        /// <summary>
        /// The operations are made and run in PerformExecute, so this single-operation hook is unused.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            // The count starts at 1 before the conflicts are known, and stays 1 if the query later
            // returns null.
            SetNumberOfConflictsToResolve(1);
            DoAutoResolve();
        }

        private void DoAutoResolve()
        {
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new ProgressMonitorDialog(null, FilesystemUILibraryResources.AutoResolve));
            runner.IsBlocking = true;
            runner.CanCancel = true;
            // Both delegates capture this local: the background delegate replaces it with the
            // fetched list, and the completion delegate reads that list to build the operation.
            List<ConflictArtifact>  conflictArtifacts = new List<ConflictArtifact>();

            runner.Run(delegate(object inparm, IProgressMonitor monitor)
            {
                try
                {
                    // The whole 100 units are handed to the sub-monitor on the next line, so the
                    // conflict query drives all of the reported progress.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.AutoResolvingChange, 100);
                    conflictArtifacts = FileSyncInfoUtil.GetConflictInfo(_sandbox, _versionable, new SubProgressMonitor(monitor, 100));

                    if(conflictArtifacts != null){
                        // The count follows the query's result; for example, 3 returned artifacts
                        // set it to 3.
                        SetNumberOfConflictsToResolve(conflictArtifacts.Count);
                    }
                    return inparm;
                }
                finally{
                    // Done runs even when GetConflictInfo throws, so the monitor is closed before
                    // the completion callback reports the error.
                    monitor.Done();
                }
                
            }, new object(), delegate(object inparm, object outparm, bool isCancelled, Exception e)
            {
                // Cancellation is checked before the error, so a cancelled run reports nothing,
                // even if an exception is also passed.
                if (isCancelled) return;
                if (e != null)
                {
                    ExceptionHandler.HandleException(FilesystemUILibraryResources.AutoResolve, FilesystemUILibraryResources.ErrorObtainingConflictInformation, e);
                    return;
                }
                // A null list stops here without creating an operation, but an empty list still
                // goes on to PreRun.
                if(conflictArtifacts == null) return;
                AutoResolveOperation autoResolveOperation = new AutoResolveOperation(conflictArtifacts);
                if (PreRun(autoResolveOperation))
                {
                    RunOperationWithProgressViewer(autoResolveOperation);
                }
            });
        }

        /// <summary>
        /// This writes the inherited numberOfConflictsToResolve field.
        /// </summary>
        private void SetNumberOfConflictsToResolve(int count)
        {
            numberOfConflictsToResolve = count;
        }
    }
}
