using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.foundation.ui.handlers
{
    /// <summary>
    /// Operation context. This provides an abstraction to the current
    /// "context" of a running operation command. The command delegates 
    /// its pre run, post run and current server data to this context.
    /// </summary>
    public class OperationContext 
    {
        /// <summary>
        /// Sets the input context for the operation.
        /// </summary>
        /// <param name="input">The input to the operation.</param>
        public virtual void SetContext(object input)
        {
        }

        /// <summary>
        /// This method handles performing any necessary actions prior to running the
        /// operation. By default, this method will just return true.
        /// </summary>
        /// <param name="operation">The operation that will run.</param>
        /// <param name="handler">The operation handler.</param>
        /// <returns>true if the run should continue. false otherwise.</returns>
        public virtual bool PreRunOperation(AbstractOperation operation, OperationCommandHandler handler) 
        {
            // The handler calls this only when a context is set. Returning false stops the run
            // before any progress dialog appears, and no PostRunOperation follows.
            return true;
        }

        /// <summary>
        /// This method handles performing any necessary actions after the completion of the
        /// operation being run. By default, this method will just return true.
        /// </summary>
        /// <param name="operation">The operation that was run.</param>
        /// <param name="handler">The operation handler.</param>
        /// <param name="cancelledOrException">True if the operation was cancelled or an exception was thrown.</param>
        /// <returns>true if the post-run did not encounter and error. false otherwise.</returns>
        public virtual bool PostRunOperation(AbstractOperation operation, OperationCommandHandler handler, bool cancelledOrException)
        {
            // Called with true after cancellation or error, and with false after success. After a
            // false operation result it is called only when HandleOperationFailure returns false.
            // The handler ignores the return value.
            return true;
        }
    }
}
