using System;

namespace com.ibm.team.repository.common.events
{
    /// <summary>
    /// Names the repository a request failed for and, when known, the exception it failed with.
    /// </summary>
    public class FailedRequestEventArgs : EventArgs
    {
        public readonly ITeamRepository repository;

        /// <summary>
        /// The failure, or null.
        /// </summary>
        public readonly Exception innerException;

        public FailedRequestEventArgs(ITeamRepository repository)
            : this(repository, null)
        {
        }

        public FailedRequestEventArgs(ITeamRepository repository, Exception innerException)
        {
            this.repository = repository;
            this.innerException = innerException;
        }
    }
}
