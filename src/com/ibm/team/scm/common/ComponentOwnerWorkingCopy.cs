namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Encapsulation of the owner of a component
    /// </summary>
    public class ComponentOwnerWorkingCopy
    {
        /// <summary>
        /// Constructor used for contributor owned components.
        /// </summary>
        /// <param name="id">Id of the contributor owner.</param>
        /// <param name="name">Name of the contributor owner.</param>
        public ComponentOwnerWorkingCopy(string id, string name)
        {
            this.OwnerId = id;
            this.OwnerName = name;
            this.ContributorOwned = true;
        }

        /// <summary>
        /// Constructor used for project area and team area owned components.
        /// </summary>
        /// <param name="id">Id of the project area or team area.</param>
        /// <param name="name">Name of the project area or team area.</param>
        /// <param name="processAreaType">Value indicating whether the component owner is a team area or project area. Values are passed in from ScmProcessUtil class.</param>
        public ComponentOwnerWorkingCopy(string id, string name, string processAreaType)
        {
            this.OwnerId = id;
            this.OwnerName = name;
            this.ContributorOwned = false;
            this.OwnerType = processAreaType;
        }

        /// <summary>
        /// Gets the Id of the owner.
        /// </summary>
        public string OwnerId { get; private set; }

        /// <summary>
        /// Gets the type of the owner.
        /// </summary>
        public string OwnerType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the owner is a contributor, team area or project area.
        /// </summary>
        public bool ContributorOwned { get; private set; }

        /// <summary>
        /// Gets the convenience name of the owner.
        /// </summary>
        public string OwnerName { get; private set; }

        /// <summary>
        /// Gets or sets the project area name.
        /// </summary>
        public string OptionalProjectAreaName { get; set; }
    }
}
