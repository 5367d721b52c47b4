namespace com.ibm.team.scm.common.events
{
    using System;
    using filesystem.rest.client.core;

    /// <summary>
    /// Class represents event args for baselines
    /// </summary>
    public class BaselineUpdateArgs : EventArgs
    {
        /// <summary>
        /// Gets the baseline
        /// </summary>
        public BaselineDTO BaselineDTO { get; private set; }

        /// <summary>
        /// Gets the new Name.
        /// </summary>
        public string NewName { get; private set; }

        /// <summary>
        /// Gets the new Description.
        /// </summary>
        public string NewDescription { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="baselineDTO">Baseline DTO changed.</param>
        /// <param name="newName">. the new Name of the baseline</param>
        /// <param name="newDescription">the new description of the baseline</param>
        public BaselineUpdateArgs(BaselineDTO baselineDTO, string newName, string newDescription)
        {
            this.BaselineDTO = baselineDTO;
            this.NewName = newName;
            this.NewDescription = newDescription;
        }
    }
}
