/*
 * Defines three wrappers for contributor, project area and team area data. Each stores the
 * repository URL it was built with in a readonly field and returns it through the overridden
 * RepositoryURL. Their other values have private setters and are set only in the constructor.
 */
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.process.common.wrapper
{
    public class ContributorWrapper : Wrapper
    {
        /// <summary>
        /// Kept readonly so RepositoryURL reports the same URL for the object's whole life.
        /// </summary>
        private readonly string repoURL;

        public string UserName { get; private set; }

        public string UserId { get; private set; }

        public string ItemId { get; private set; }

        public string ParentProjectId { get; private set; }

        public string EmailAdress { get; private set; }

        public ContributorWrapper(string repoURL, string name, string id, string itemId, string email)
        {
            this.repoURL = repoURL;
            this.UserName = name;
            this.UserId = id;
            this.ItemId = itemId;
            this.EmailAdress = email;
        }
        public override string RepositoryURL
        {
            get
            {
                return this.repoURL;
            }
        }
    }

    public class ProjectAreaWrapper : Wrapper
    {
        private readonly string repositoryURL;
        public string ItemId { get; private set;}
        public ProjectAreaWorkingCopy PaCopy { get; private set; }

        public ProjectAreaWrapper(string repoURL, string itemId, ProjectAreaWorkingCopy paCopy)
        {
            // Both checks run before any field is assigned, so a failing check happens before any
            // value is stored; paCopy is not checked.
            AssertNotNullOrEmpty("Repository URL should not be null or empty", repoURL);
            AssertNotNullOrEmpty("ItemId should be null or empty", itemId);
            this.repositoryURL = repoURL;
            this.ItemId = itemId;
            this.PaCopy = paCopy;
        }

        public override string RepositoryURL
        {
            get {
                return repositoryURL;
            }
        }
    }

    public class TeamAreaWrapper : Wrapper
    {
        private readonly string repoURL;
        public string Name { get; private set; }
        public string ItemId { get; private set; }
        public string ParentProjectId { get; private set; }
        /// <summary>
        /// Unlike ProjectAreaWrapper, this constructor checks no argument, so null or empty values
        /// are stored as given.
        /// </summary>
        public TeamAreaWrapper(string repoURL, string name, string itemId, string projectId)
        {
            this.repoURL = repoURL;
            this.Name = name;
            this.ItemId = itemId;
            this.ParentProjectId = projectId;
        }
        public override string RepositoryURL
        {
            get 
            { 
                return this.repoURL; 
            }
        }
    }
}
