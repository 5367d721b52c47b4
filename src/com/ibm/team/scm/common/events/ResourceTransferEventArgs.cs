namespace com.ibm.team.scm.common.events
{
    using System;
    using System.Collections.Generic;
    using com.ibm.team.repository.common;

    /// <summary>
    /// Represents the event object for when locks on resources are transferred to another user.
    /// </summary>
    public class ResourceTransferEventArgs : EventArgs
    {
        /// <summary>
        /// Information about a resource whose lock was transferred
        /// </summary>
        public class ResourceData
        {
            /// <summary>
            /// Gets the Item id of the resource.
            /// </summary>
            public string ItemId { get; private set; }

            /// <summary>
            /// Gets the component Item id of the resource.
            /// </summary>
            public string ComponentId { get; private set; }

            /// <summary>
            /// Gets the stream (or workspace) in which the resource is locked.
            /// </summary>
            public string StreamId { get; private set; }

            /// <summary>
            /// Gets the item id of the contributor who now holds the lock.
            /// </summary>
            public string ContributorItemId { get; private set; }

            /// <summary>
            /// Gets the repository of the resource.
            /// </summary>
            public ITeamRepository Repository { get; private set; }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="repository">The repository</param>
            /// <param name="itemId">The id of the resource.</param>
            /// <param name="componentId">The id of the component associated with the resource.</param>
            /// <param name="streamId">The stream id associated with the resource.</param>
            /// <param name="contributorItemId">The contributor who now holds the lock.</param>
            public ResourceData(ITeamRepository repository, string itemId, string componentId, string streamId, string contributorItemId)
            {
                this.Repository = repository;
                this.ItemId = itemId;
                this.ComponentId = componentId;
                this.StreamId = streamId;
                this.ContributorItemId = contributorItemId;
            }
        }

        /// <summary>
        /// Gets the information about resources whose locks were transferred.
        /// </summary>
        public List<ResourceData> ResourceList { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="resourceList">The list of resources whose locks were transferred.</param>
        public ResourceTransferEventArgs(List<ResourceData> resourceList)
        {
            this.ResourceList = resourceList;
        }
    }
}
