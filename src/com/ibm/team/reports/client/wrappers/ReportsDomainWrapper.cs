using com.ibm.team.foundation.core.wrappers;
using System;

namespace com.ibm.team.reports.client.wrappers
{
    /// <summary>
    /// A wrapper for a reports domain 
    /// </summary>
    public class ReportsDomainWrapper : Wrapper {

        /// <summary>
        /// The UUID of the project area to which the reports belongs
        /// </summary>
        public String ProjectAreaUUID { get; private set; }
        /// <summary>
        /// The URL of the repository containing the domain
        /// </summary>
        private readonly String repoURL;
        /// <summary>
        /// Create the Domain wrapper
        /// </summary>
        public ReportsDomainWrapper(String repoURL, String projectAreaUUID) {
            // Both values are stored as given; null is accepted for either.
            this.repoURL = repoURL;
            this.ProjectAreaUUID = projectAreaUUID;
        }
        /// <summary>
        /// The url of the repository 
        /// </summary>
        public override String RepositoryURL {
            // Returns the URL passed at construction, unchanged and without trailing-slash
            // normalisation.
            get { return this.repoURL; }
        }
    }
}
