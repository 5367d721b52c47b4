using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.process.client
{
    /// <summary>
    /// Each member takes a progress monitor. Only the security root doc says it may be null, so
    /// pass a real monitor elsewhere unless the implementation allows null.
    /// </summary>
    public interface IJFSClient
    {
        /**
         * Returns the URL to the security root service. The security root service provides
         * information for showing a user all the actions for which it is allowed to specify permissions.
         *
         * @param monitor the progress monitor, or <code>null</code> if no progress monitoring is required
         * @return the URL to the security root service
         */
        string GetSecurityRootServiceURL(IProgressMonitor monitor); 
        
        string GetProjectAreaServiceURL(IProgressMonitor monitor);

        string GetOperationURI(string operationName, IProgressMonitor monitor);
        string GetOperationServiceURL(IProgressMonitor monitor);
        string GetOperationReport(string operationURL, IProgressMonitor monitor);
        string GetOperationReportServiceURL(IProgressMonitor monitor);

    }
}
