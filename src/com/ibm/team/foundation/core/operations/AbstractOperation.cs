namespace com.ibm.team.foundation.core.operations
{
    /// <summary>
    /// Base implementation of an operation class.
    /// </summary>
	public abstract class AbstractOperation
    {
		/// <summary>
		/// Runs the operation.
		/// </summary>
		/// <param name="monitor">The progress monitor to communicate the operation's progress</param>
		/// <returns>true for success, false for cancelled.</returns>
		public virtual bool Run(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			// The default does nothing and reports success; derived operations return false when
			// cancelled.
			return true;
		}
    }
}
