namespace com.ibm.team.scm.common
{
    using repository;
    using repository.common;
    using process.common;

    /// <summary>
    /// This class is an encapsulation of a folder of components in the Component Selection dialog.
    /// The folder will either have an owner of owned by a project area or a contributor.
    /// </summary>
    public class ComponentFolderWorkingCopy
    {
        /// <summary>
        /// The project area must not be null; the repository is taken from its Parent.
        /// </summary>
        public ComponentFolderWorkingCopy(ProjectAreaWorkingCopy projectArea)
        {
            this.OwnerProjectArea = projectArea;
            this.Repository = projectArea.Parent;
            this.ContributorOwned = false;
        }

        public ComponentFolderWorkingCopy(ITeamRepository repository, Contributor contributor)
        {
            this.OwnerContributor = contributor;
            this.Repository = repository;
            this.ContributorOwned = true;
        }

        /// <summary>
        /// Gets the project area owner of the folder.  Could be null if the folder has a different owner.
        /// </summary>
        public ProjectAreaWorkingCopy OwnerProjectArea { get; private set; }

        /// <summary>
        /// Gets the contributor owner of the folder.  Could be null if the folder has a different owner.
        /// </summary>
        public Contributor OwnerContributor { get; private set; }

        /// <summary>
        /// Gets the repository that components in this component folder lives in
        /// </summary>
        public ITeamRepository Repository { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the owner of thr folder is the contributor, otherwise it is the project area
        /// </summary>
        public bool ContributorOwned { get; private set; }
    }
}
