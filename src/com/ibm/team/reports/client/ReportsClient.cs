using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.dto;
using com.ibm.team.reports.rest;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;
using System;

namespace com.ibm.team.reports.client
{
    /// <summary>
    /// The main entry point for the Reports client API
    /// </summary>
    public class ReportsClient 
    {
        private static readonly ReportsClient instance;

        /// <summary>
        /// The singleton instance of the Reports Client
        /// </summary>
        public static ReportsClient DefaultInstance {
            get { return instance; }
        }
 
        // Create the singleton
        static ReportsClient() {
            instance = new ReportsClient();
        }

        // prevent creation
        private ReportsClient() {
        }

        /// <summary>
        /// Get the report service for the specified repository
        /// </summary>
        /// <param name="repository">the repository connection</param>
        /// <returns>The report rest service</returns>
        private static IReportRestService GetReportsRestService(ITeamRepository repository)
        {
            // The manager is looked up on every call, so each operation uses the service bound to
            // the repository passed in rather than a cached one.
            var manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            return manager.GetModeledRestServiceInterface<IReportRestService>();
        }
        /// <summary>
        /// Determine if the connected repository has the required support and also determine 
        /// if the current user can access any reports.
        /// <param name="repository">the repository</param>
        /// <param name="monitor">the monitor</param>
        /// <returns> <code> true if the user can access any reports, <code>false otherwise</code>
        /// </returns>
        public bool CanSeeReports(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Any failure, including a missing service on an older server or a network error, is
            // reported as false, so callers cannot tell "no access" from "could not ask".
            try
            {
                return GetReportsRestService(repository).getCanSeeReports(monitor);
            }catch(Exception)
            {
                return false;
            }
            
        }

        /// <summary>
        /// Get the root folders in the repository
        /// </summary>
        /// <param name="repository">the repository connection</param>
        /// <param name="monitor">the progress monitor to use</param>
        /// <returns>the root folders - or null if can't be loaded</returns>
        public ReportsFolderWrapper[] GetRootFolders(ITeamRepository repository,
         IProgressMonitor monitor)
        {
            ReportsFolderWrapper[] result = null;
            // The repository URI is read before the service call, so a repository without
            // connection info fails here before any request is sent.
            String repoURL = repository.ConnectionInfo.RepositoryURI;
                FolderDescriptorDTO[] rootFolders = 
                    GetReportsRestService(repository).getSystemRootFolderDescriptors(monitor);
                // A null reply yields a null result rather than an empty array; callers must check
                // for null. An empty reply yields an empty array.
                if (rootFolders != null) {
                    result = new ReportsFolderWrapper[rootFolders.Length];
                    for (int i=0; i < rootFolders.Length; i++) {
                        // Root folders are built with a null project area UUID because they are
                        // not owned by a project area.
                        result[i] =
                        new ReportsFolderWrapper(repoURL, rootFolders[i].Name, null, rootFolders[i].FolderUUID);
                    }
                }
                return result;
        }
        /// <summary>
        /// Return the reports that belong to the given folder, and are
        /// owned by a project area. 
        /// </summary>
        /// <param name="repository">the repository connection</param>
        /// <param name="folderUUID">the UUID of the folder containing the reports</param>
        /// <param name="projectAreaUUID">the UUID of the owning project area</param>
        /// <param name="monitor">the progress monitor to use</param>
        /// <returns>the reports with their details - or null</returns>
        public ReportWrapper[] GetReports(ITeamRepository repository,
         String folderUUID,String  projectAreaUUID, IProgressMonitor monitor)
        {
            ReportWrapper[] result = null;
            String repoURL = repository.ConnectionInfo.RepositoryURI;
                {
                    // Flag value 16 is passed as is to the query descriptor request; it differs
                    // from the 0 used when listing folders.
                    ReportQueryDescriptorDTO[] reports =  
                        GetReportsRestService(repository).getQueryDescriptors(
                            new ParamsGetQueryDescriptors(){ folderUUID=folderUUID, 
                                projectAreaUUID= projectAreaUUID,
                                flags=16},
                                monitor);
                    if (reports != null) {
                        result = new ReportWrapper[reports.Length];
                        // Looping on result.Length is equivalent to reports.Length, since the
                        // array was sized from it.
                        for (int i=0; i < result.Length; i++) {
                            // Each wrapper gets the requested project area UUID, not one read from
                            // the reply, so all results share the caller's value.
                            result[i] =
                                new ReportWrapper(repoURL, reports[i].Name, projectAreaUUID,
                                    reports[i].QueryUUID, reports[i].ReportUUID);
                        }
                    }
                }
                return result;
        }
        /// <summary>
        /// Set the report identified as the default report for the domain.
        /// </summary>
        /// <param name="repository">the repository connection</param>
        /// <param name="queryUUID">the query UUID</param>
        /// <param name="monitor">the progress monitor</param>
        public void SetReportAsDefault(ITeamRepository repository,
         String queryUUID, IProgressMonitor monitor)
        {
                // Failures from the service propagate to the caller; unlike CanSeeReports, the
                // mutating calls here do not catch exceptions.
                GetReportsRestService(repository).postSetDefaultQueryDescriptor(
                    new ParamsSetDefaultQueryDescriptor() {
                        queryUUID=queryUUID},monitor);
        }
        /// <summary>
        /// Rename the report identified by the UUID.
        /// </summary>
        /// <param name="repository">the repository connection</param>
        /// <param name="newName">the new name of the report</param>
        /// <param name="queryUUID">the query UUID</param>
        /// <param name="monitor">the progress monitor</param>
        public void RenameReport(ITeamRepository repository, String newName, String queryUUID,
         IProgressMonitor monitor)
        {
                GetReportsRestService(repository).postRenameQueryDescriptor(
                    new ParamsRenameQueryDescriptor() { 
                        queryUUID=queryUUID,
                        name = newName }, monitor);
        }
        /// <summary>
        /// Delete the report identified by the UUID.
        /// </summary>
        /// <param name="repository">the repository connection</param>
        /// <param name="queryUUID">the query UUID</param>
        /// <param name="monitor">the progress monitor</param>
        public void DeleteReport(ITeamRepository repository, String queryUUID, IProgressMonitor monitor)
        {
                GetReportsRestService(repository).postDeleteQueryDescriptor(
                    new ParamsDeleteQueryDescriptor()
                    {
                        queryUUID = queryUUID
                    }, monitor);
        }
        /// <summary>
        /// Rename the folder identified by the UUID.
        /// </summary>
        /// <param name="repository">the repository connection</param>
        /// <param name="newName">the new name of the folder</param>
        /// <param name="folderUUID">the folder UUID</param>
        /// <param name="monitor">the progress monitor</param>
        public void RenameFolder(ITeamRepository repository, String newName, String folderUUID,
         IProgressMonitor monitor)
        {
                GetReportsRestService(repository).postRenameFolderDescriptor(
                    new ParamsRenameFolderDescriptor() {
                        folderUUID = folderUUID,
                        name = newName
                    }, monitor);
        }
        /// <summary>
        /// Delete the folder identified by the UUID.
        /// </summary>
        /// <param name="repository">the repository connection</param>
        /// <param name="folderUUID">the folder UUID</param>
        /// <param name="monitor">the progress monitor</param>
        public void DeleteFolder(ITeamRepository repository, String folderUUID, IProgressMonitor monitor)
        {
                GetReportsRestService(repository).postDeleteFolderDescriptor(
                    new ParamsDeleteFolderDescriptor() {
                        folderUUID = folderUUID },
                        monitor);
        }

        /// <summary>
        /// Retrieve the folders contained in a specific parent folder
        /// and that are owned by a project area.
        /// </summary>
        /// <param name="repository">the repository connection</param>
        /// <param name="parentUUID">the UUID of the parent folder</param>
        /// <param name="projectAreaUUID">the UUID of the owning project area</param>
        /// <param name="monitor">the progress monitor to use</param>
        /// <returns>the folders - or null</returns>
        public ReportsFolderWrapper[] GetFolders(ITeamRepository repository,
         String parentUUID,String  projectAreaUUID, IProgressMonitor monitor)
        {
           // Null means the service returned nothing; an empty array means the parent has no
           // folders.
           ReportsFolderWrapper[] result = null;
            String repoURL = repository.ConnectionInfo.RepositoryURI;
                // Flag value 0 is sent for folder listing, unlike the 16 used for reports.
                FolderDescriptorDTO[] folders = GetReportsRestService(repository).
                getFolderDescriptors(new ParamsGetFolderDescriptors(){ 
                    parentUUID = parentUUID, projectAreaUUID = projectAreaUUID,
                     flags = 0},monitor);
                if (folders != null) {
                    result = new ReportsFolderWrapper[folders.Length];
                    for (int i=0; i < folders.Length; i++) {
                        // Folders keep the requested project area UUID and start as modifiable
                        // through the wrapper constructor.
                        result[i] =
                        new ReportsFolderWrapper(repoURL, folders[i].Name, projectAreaUUID, 
                            folders[i].FolderUUID);
                    }
                }
                return result;
        }
    }
}
