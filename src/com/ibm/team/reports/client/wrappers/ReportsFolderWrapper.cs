using com.ibm.team.repository.common;
using System;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.reports.client.wrappers
{
    /// <summary>
    /// A wrapper for a reports folder
    /// </summary>
    public class ReportsFolderWrapper : Wrapper
    {
        /// <summary>
        /// The url of the server
        /// </summary>
        private readonly String repoURL;
        
        /// <summary>
        /// The UUID of the owning project area
        /// </summary>
        public String ProjectAreaUUID { get; set;}

        /// <summary>
        /// The UUID of the folder
        /// </summary>
        public String FolderUUID { get; private set; }

        /// <summary>
        /// The name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Flag determines if the folder is user modifiable
        /// </summary>
        public bool Modifiable { get; set; }

        /// <summary>
        /// Create the Report Folder Wrapper
        /// </summary>
        public ReportsFolderWrapper(String repoURL,
         String name, String projectAreaUUID, String folderUUID) {
            // The repository URL is fixed at construction; name and project area can be changed
            // later through their setters.
            this.repoURL = repoURL;
            this.Name = name;
            this.ProjectAreaUUID = projectAreaUUID;
            // The folder UUID has a private setter, so a wrapper always refers to the folder it
            // was created for.
            this.FolderUUID = folderUUID;
            
            // by default, all folders are modifiable
            Modifiable = true;
        }

        /// <summary>
        /// The url of the repository 
        /// </summary>
        public override String RepositoryURL {
            get { return this.repoURL; }
        }
    }
}
