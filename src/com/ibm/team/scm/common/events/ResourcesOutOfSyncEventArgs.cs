namespace com.ibm.team.scm.common.events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This event is published whenever a resource out of sync event occurs.
    /// </summary>
    public sealed class ResourcesOutOfSyncEventArgs : EventArgs
    {
        /// <summary>
        /// The sandbox location.
        /// </summary>
        public readonly string Sandbox;

        /// <summary>
        /// List of referenced resources.
        /// </summary>
        public readonly List<string> Resources;

        /// <summary>
        /// Contructor of the ResourcesOutOfSyncEventArgs class.
        /// </summary>
        /// <param name="sandbox">The sandbox of he resources.</param>
        /// <param name="resources">The list of resources.</param>
        public ResourcesOutOfSyncEventArgs(string sandbox, IEnumerable<string> resources)
        {
            this.Sandbox = sandbox;
            this.Resources = new List<string>();
            if (resources != null)
            {
                foreach (string file in resources)
                {
                    this.Resources.Add(file);
                }
            }
        }
    }
}
