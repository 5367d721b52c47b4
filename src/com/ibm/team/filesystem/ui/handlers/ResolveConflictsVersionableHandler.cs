/*
 * Resolves the conflicts of one versionable in one sandbox in three ways: as merged, with mine, or
 * with proposed. The three handlers have the same shape. Each stores the sandbox and versionable
 * strings and passes a null control to its base handler. Its PerformExecute asks for confirmation
 * through ConfirmResolveOnce and then starts a cancellable runner with a progress dialog. The
 * runner's work delegate loads the conflict information into a captured local list. The completion
 * delegate then checks for cancellation, errors and null, builds the resolve operation from that
 * list, and runs it only if PreRun accepts it.
 */
using System;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using FilesystemClientUIEnvironment = com.ibm.team.filesystem.ui.FilesystemClientUIEnvironment;

namespace com.ibm.team.filesystem.ui.handlers
{
    public sealed class ResolveAsMergedVersionableHandler : GenericResolveAsMergedHandler
    {
        /// <summary>
        /// Both strings are passed unchanged to FileSyncInfoUtil.GetConflictInfo to look up the
        /// conflicts. They are fixed at construction, so each instance serves one versionable.
        /// </summary>
        private readonly String _sandbox; 
        private readonly String _versionable;

        public ResolveAsMergedVersionableHandler(String sandbox, String versionable) :
            base(null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveAsMergedCommand)
        {
            _sandbox = sandbox;
            _versionable = versionable;
        }

        /// <summary>
        /// The operations are made and run in PerformExecute, so this single-operation hook is unused.
        /// </summary>
        protected override com.ibm.team.foundation.core.operations.AbstractOperation CreateOperation(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            return null;
        }

        /// <summary>
        /// Replaces the base execute path. The work runs through DoResolveAsMerged, which is why
        /// CreateOperation returns null.
        /// </summary>
        protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            // A false result from ConfirmResolveOnce stops the command before any conflict
            // information is loaded.
            if (!ConfirmResolveOnce())
            {
                return;
            }
            DoResolveAsMerged();
        }

        /// <summary>
        /// The list is filled by the work delegate and read by the completion delegate through the
        /// shared captured variable. The completion delegate must therefore run after the work
        /// delegate has finished.
        /// </summary>
        public void DoResolveAsMerged()
        {
            OperationRunner<Object, Object> operationRunner = new OperationRunner<object, object>(
                new ProgressMonitorDialog(null, FilesystemUILibraryResources.ResolveAsMerged));
            // Blocking and cancellable: the user can stop the lookup from the progress dialog. In
            // that case the completion delegate sees isCancelled and returns without resolving
            // anything.
            operationRunner.IsBlocking = true;
            operationRunner.CanCancel = true;
            System.Collections.Generic.List<ConflictArtifact> conflictArtifacts = new System.Collections.Generic.List<ConflictArtifact>();
            operationRunner.Run(delegate(object inparm, IProgressMonitor monitor)
            {
                try
                {
                    // BeginWork declares 100 units, and the sub-monitor passed to GetConflictInfo
                    // takes all 100, so the lookup's own progress fills the whole bar.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.ResolveAsMergedProgress, 100);
                    conflictArtifacts = FileSyncInfoUtil.GetConflictInfo(_sandbox, _versionable, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    // Done runs in finally, so the progress monitor is closed even if
                    // GetConflictInfo throws. The exception then reaches the completion delegate
                    // as e.
                    monitor.Done();
                }
                // The input object passes through unchanged. The actual result travels in the
                // captured conflictArtifacts variable.
                return inparm;
            },
            new object(),
            delegate(object inparm, object outparm, bool isCancelled, System.Exception e)
            {
                // Checks run in order: cancellation first, then an error, which is reported
                // through ExceptionHandler, then a null list. Each one ends the command without
                // running an operation.
                if (isCancelled)
                {
                    return;
                }
                if (e != null)
                {
                    ExceptionHandler.HandleException(FilesystemUILibraryResources.ResolveAsMerged, FilesystemUILibraryResources.ErrorObtainingConflictInformation, e);
                    return;
                }
                if (conflictArtifacts == null)
                {
                    return;
                }
                // An empty but non-null list still produces an operation. Whether it runs is up to
                // PreRun.
                ResolveAsMergedOperation operation = new ResolveAsMergedOperation(conflictArtifacts);
                if (PreRun(operation))
                {
                    base.RunOperationWithProgressViewer(operation);
                }
            }
            );
        }
    }

    /// <summary>
    /// Same flow as the merged handler, bound to the resolve-with-mine command and using its own
    /// progress and error texts.
    /// </summary>
    public sealed class ResolveWithMineVersionableHandler : GenericResolveWithMineHandler
    {
        private readonly String _versionable;
        private readonly String _sandbox;

        public ResolveWithMineVersionableHandler(String sandbox, String versionable) :
            base(null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveWithMineCommand)
        {
            _sandbox = sandbox;
            _versionable = versionable;
        }

        /// <summary>
        /// The operations are made and run in PerformExecute, so this single-operation hook is unused.
        /// </summary>
        protected override com.ibm.team.foundation.core.operations.AbstractOperation CreateOperation(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            return null;
        }

        protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            if (!ConfirmResolveOnce())
            {
                return;
            }
            DoResolveWithMine();
        }

        private void DoResolveWithMine()
        {
            OperationRunner<Object, Object> operationRunner = new OperationRunner<object, object>(
            new ProgressMonitorDialog(null, FilesystemUILibraryResources.ResolveWithMine));
            operationRunner.IsBlocking = true;
            operationRunner.CanCancel = true;
            // The captured list is replaced by the work delegate's result, so its empty initial
            // value is seen only if GetConflictInfo never returns.
            System.Collections.Generic.List<ConflictArtifact> conflictArtifacts = new System.Collections.Generic.List<ConflictArtifact>();
            operationRunner.Run(delegate(object inparm, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.ResolveWithMineProgress, 100);
                    conflictArtifacts = FileSyncInfoUtil.GetConflictInfo(_sandbox, _versionable, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
                return inparm;
            },
            new object(),
            delegate(object inparm, object outparm, bool isCancelled, System.Exception e)
            {
                if (isCancelled)
                {
                    return;
                }
                if (e != null)
                {
                    ExceptionHandler.HandleException(FilesystemUILibraryResources.ResolveWithMine, FilesystemUILibraryResources.ErrorObtainingConflictInformation, e);
                    return;
                }
                if (conflictArtifacts == null)
                {
                    return;
                }
                ResolveAsMergedOperation operation = new ResolveAsMergedOperation(conflictArtifacts);
                if (PreRun(operation))
                {
                    base.RunOperationWithProgressViewer(operation);
                }
            }
            );
        }
    }

    /// <summary>
    /// Same flow again, bound to the resolve-with-proposed command. The operation it builds is an
    /// EvaluateResolveWithProposedOperation.
    /// </summary>
    public sealed class ResolveWithProposedVersionableHandler : GenericResolveWithProposedHandler
    {
        private readonly string _sandbox; 
        private readonly String _versionable;

        public ResolveWithProposedVersionableHandler(String sandbox, String versionable) 
            : base(null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResolveWithProposedCommand)
        {
            _sandbox = sandbox;
            _versionable = versionable;
        }

        /// <summary>
        /// The operations are made and run in PerformExecute, so this single-operation hook is unused.
        /// </summary>
        protected override com.ibm.team.foundation.core.operations.AbstractOperation CreateOperation(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            return null;
        }

        protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            if (!ConfirmResolveOnce())
            {
                return;
            }
            DoResolveWithProposed();
        }

        private void DoResolveWithProposed()
        {
            OperationRunner<Object, Object> operationRunner = new OperationRunner<object, object>(
            new ProgressMonitorDialog(null, FilesystemUILibraryResources.ResolveWithProposed));
            operationRunner.IsBlocking = true;
            operationRunner.CanCancel = true;
            // As in the other handlers, this list is written by the work delegate and read in the
            // completion callback below.
            System.Collections.Generic.List<ConflictArtifact> conflictArtifacts = new System.Collections.Generic.List<ConflictArtifact>();

            operationRunner.Run(delegate(object inparm, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.ResolveWithProposedProgress, 100);
                    conflictArtifacts = FileSyncInfoUtil.GetConflictInfo(_sandbox, _versionable, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
                return inparm;
            },
            new object(),
            delegate(object inparm, object outparm, bool isCancelled, System.Exception e)
            {
                if (isCancelled)
                {
                    return;
                }
                if (e != null)
                {
                    ExceptionHandler.HandleException(FilesystemUILibraryResources.ResolveWithProposed, FilesystemUILibraryResources.ErrorObtainingConflictInformation, e);
                    return;
                }
                if (conflictArtifacts == null)
                {
                    return;
                }
                // Built only after the lookup has finished without cancellation or error. PreRun
                // can still veto it before the progress viewer runs it.
                EvaluateResolveWithProposedOperation operation = new EvaluateResolveWithProposedOperation(conflictArtifacts);
                if (PreRun(operation))
                {
                    base.RunOperationWithProgressViewer(operation);
                }
            }
            );
        }
    }
}
