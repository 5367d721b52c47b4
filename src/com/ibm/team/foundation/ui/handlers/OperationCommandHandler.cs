using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.foundation.ui.handlers
{
    /// <summary>
    /// Abstract implementation of a CommandHandler with default behavior that creates
    /// an operation and runs it in the background using the operation runner.
    /// </summary>
    public abstract class OperationCommandHandler : CommandHandler
    {
        /// <summary>
        /// Constructor for passing in the parent and command.
        /// </summary>
        protected OperationCommandHandler(DependencyObject parentControl, ICommand command) : base(parentControl, command) { }

        /// <summary>
        /// Constructor for a handler run without a parent or command.
        /// </summary>
        protected OperationCommandHandler() : base(null, null) { }

        /// <summary>
        /// The operation context. Please note that it might not always be set
        /// by a command.
        /// </summary>
        protected OperationContext OperationContext { get; set; }

        /// <summary>
        /// This creates the operation to run in the
        /// background which will do the work.
        /// </summary>
        /// <param name="sender">The sender of the command</param>
        /// <param name="ea">The executed routed event args of the command</param>
        /// <returns>The run-able operation</returns>
        protected abstract AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea);

        /// <summary>
        /// This method does the following tasks while executing
        /// <list type="number">
        /// <item>
        /// <description>Create the background operation to execute</description> 
        /// </item>
        /// <item>
        /// <description>
        /// Call <see cref="PreRun"/> to prepare and potentially cancel the 
        /// background operation
        /// </description> 
        /// </item>
        /// <item>
        /// <description>
        /// If not cancelled run the operation using 
        /// <see cref="RunOperationWithProgressViewer"/>
        /// </description>
        /// </item>
        /// </list>
        /// </summary>
        /// <param name="sender">The sender of the command</param>
        /// <param name="ea">The executed routed event args of the command</param>
        override protected void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            // The operation is created first so that PreRun and the context can inspect it. A null
            // operation ends the command silently, with neither PreRun nor PostRun called.
            var operation = CreateOperation(sender, ea);

            if (operation == null) return;

            // When PreRun declines, nothing runs and PostRun is never called. A context must not
            // expect one PostRun for every PreRun.
            if (!PreRun(operation)) return;
            RunOperationWithProgressViewer(operation);
        }

        /// <summary>
        /// This method runs the operation in the background with a
        /// progress viewer.
        /// </summary>
        /// <param name="operation">The operation to run</param>
        protected void RunOperationWithProgressViewer(AbstractOperation operation)
        {
            // Each run gets its own dialog and runner. The dialog is parented to ParentControl and
            // titled with ActionTitle.
            IProgressViewer viewer = new ProgressMonitorDialog(ParentControl, ActionTitle);
            var runner = new OperationRunner<AbstractOperation, bool>(viewer);
            runner.Run(RunOperationInBackground, operation, RunCompleted);
        }

        /// <summary>
        /// This method actually does the work of executing the operation in the
        /// background-
        /// </summary>
        /// <param name="operation">The operation to execute</param>
        /// <param name="monitor">The progress monitor of the background thread</param>
        /// <returns>the result of the operation</returns>
        protected virtual bool RunOperationInBackground(AbstractOperation operation, IProgressMonitor monitor)
        {
            // The bool returned here arrives as the result argument of RunCompleted.
            return operation.Run(monitor);
        }

        /// <summary>
        /// This method is called after execution of <see cref="RunOperationInBackground"/>.
        /// </summary>
        /// <param name="operation">The operation which has just been run</param>
        /// <param name="result">The result of running the operation</param>
        /// <param name="cancelled">A flag to indicate if the operation was cancelled</param>
        /// <param name="error">If an error occurs during running the operation this contains the exception
        /// and result will be false</param>
        protected virtual void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Precedence is cancellation first, then error, then the result flag. Cancel and error
            // both call PostRun with true, and in the error case PostRun runs before the error is
            // reported.
            if (cancelled)
            {
                PostRun(operation, true);
                return;
            }
            if (error != null)
            {
                PostRun(operation, true);
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, error);
                return;
            }
            // The default HandleOperationFailure returns true, so a false result skips PostRun
            // entirely. An override returning false makes PostRun run with true. Exceptions in
            // this branch and the success branch are reported through ExceptionHandler.Handle.
            if (!result)
                try
                {
                    if (!HandleOperationFailure(operation)) PostRun(operation, true);
                }
                catch (Exception e)
                {
                    ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, e);
                }
            else
                try
                {
                    // On the success path PostRun gets false, meaning neither an exception nor a
                    // cancellation occurred.
                    PostRun(operation, false);
                }
                catch (Exception e)
                {
                    ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, e);
                }
        }

        /// <summary>
        /// This method handles any implementation or defaults specific to running the command.
        /// By default, this method runs the pre-run method of the <see cref="OperationContext"/>, if one is set.
        /// </summary>
        /// <param name="operation"> the operation to be run.</param>
        /// <returns>true if run should continue. false to cancel the run.</returns>
        public virtual bool PreRun(AbstractOperation operation)
        {
            // Without a context the run always continues.
            return OperationContext == null || OperationContext.PreRunOperation(operation, this);
        }

        /// <summary>
        /// This method handles any implementation or defaults specific to completing the running of the command.
        /// By default, this method runs the post-run method of the <see cref="OperationContext"/>, if one is set.
        /// </summary>
        /// <param name="operation"> the operation that has been run.</param>
        /// <param name="exceptionOrCancelled"> true if the operation either had an exception or was cancelled. false otherwise.</param>
        /// <returns>true if the Post-run completed without an error. false if not.</returns>
        public virtual bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            // Without a context this reports success. RunCompleted ignores the returned value.
            return OperationContext == null || OperationContext.PostRunOperation(operation, this, exceptionOrCancelled);
        }

        /// <summary>
        /// This method can be overridden by subclasses if they are interested in handling a failed operation.
        /// The default implementation returns true.
        /// </summary>
        /// <param name="operation"></param>
        /// <returns>true if the operation failure was handled; false if the post run should run</returns>
        virtual protected bool HandleOperationFailure(AbstractOperation operation)
        {
            return true;
        }

        /// <summary>
        /// This method evaluates if the command can execute
        /// </summary>
        /// <param name="sender">The sender of the command</param>
        /// <param name="args">The event args for determining if the command can execute</param>
        /// <returns>true if the command can execute otherwise false</returns>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return true;
        }
    }
}
