namespace com.ibm.team.scm.common.events
{
    using System;
    using com.ibm.team.repository.common;

    /// <summary>
    /// Represents the event args of a component lock being created/released
    /// </summary>
    public class ComponentLockStatusChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the Repository where the lock was created/released
        /// </summary>
        public ITeamRepository Repository { get; private set; }

        /// <summary>
        /// Gets the id of the stream in which this component is located.
        /// </summary>
        public string StreamId { get; private set; }

        /// <summary>
        /// Gets the id of the component that was created/released.
        /// </summary>
        public string ComponentId { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="repository">Repository</param>
        /// <param name="streamId">The id of the stream.</param>
        /// <param name="componentId">The id of the component.</param>
        public ComponentLockStatusChangeEventArgs(ITeamRepository repository, string streamId, string componentId)
        {
            this.Repository = repository;
            this.StreamId = streamId;
            this.ComponentId = componentId;
        }
    }
}
