namespace com.ibm.team.scm.common.events
{
    using System;
    using System.Collections.Generic;
    using com.ibm.team.repository.common;

    /// <summary>
    /// Represents the event object for when resources are unlocked.
    /// </summary>
    public class ResourceUnlockEventArgs : EventArgs
    {
        /// <summary>
        /// Information about the resources that were unlocked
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
            /// Gets the repository from which the resource was obtained.
            /// </summary>
            public string RepositoryURL { get; private set; }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="repositoryURL">The repository URL</param>
            /// <param name="itemId">The id of the resource.</param>
            /// <param name="componentId">The id of the component associated with the resource.</param>
            /// <param name="streamId">The stream id associated with the resource.</param>
            public ResourceData(string repositoryURL, string itemId, string componentId, string streamId)
            {
                this.RepositoryURL = repositoryURL;
                this.ItemId = itemId;
                this.ComponentId = componentId;
                this.StreamId = streamId;
            }
        }

        /// <summary>
        /// Gets the information about resources that were unlocked.
        /// </summary>
        public List<ResourceData> ResourceList { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="resourceList">The list of resources that are unlocked.</param>
        public ResourceUnlockEventArgs(List<ResourceData> resourceList)
        {
            this.ResourceList = resourceList;
        }
    }
}
