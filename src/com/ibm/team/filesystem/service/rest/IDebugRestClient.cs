namespace com.ibm.team.filesystem.service.rest
{
    using com.ibm.team.filesystem.rest.client.debug.core;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.dtos;


    /// <summary>
    /// Rest API for debugging
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.rest.IDebugRestClient")]
    public interface IDebugRestClient
    { 

        /// <summary>
        /// Installs interceptors (currently only the D.R.I.P Queuing Profiling)
        /// </summary>
        void postInstall(IProgressMonitor monitor);

        /// <summary>
        /// Returns the metronome statistics as one root DTO; unlike getStatistics, these are not
        /// the per-request time measurements.
        /// </summary>
        MetronomeRootDTO getMetronomeStatistics(IProgressMonitor monitor);

        /// <summary>
        /// Get the request statistics information (time measurements, charge sums)
        /// </summary>
        StatisticsDTO getStatistics(IProgressMonitor monitor);

        /// <summary>
        /// Method for getting debug output information in a single call.
        /// </summary>
        /// <returns>PlatformInformationDTO</returns>
        PlatformInformationDTO getDebugInformation(IProgressMonitor monitor);
    }
}
