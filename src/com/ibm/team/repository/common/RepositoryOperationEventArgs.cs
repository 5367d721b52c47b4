using System;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Names the repository an event is about. Events raised while a sign-in runs also carry the
    /// monitor the listener reports its work to.
    /// </summary>
    public class RepositoryOperationEventArgs : EventArgs
    {
        public readonly ITeamRepository repository;

        /// <summary>
        /// Null except for events raised during a sign-in.
        /// </summary>
        public readonly IProgressMonitor monitor;

        public RepositoryOperationEventArgs(ITeamRepository repository)
            : this(repository, null)
        {
        }

        public RepositoryOperationEventArgs(ITeamRepository repository, IProgressMonitor monitor)
        {
            this.repository = repository;
            this.monitor = monitor;
        }
    }
}
