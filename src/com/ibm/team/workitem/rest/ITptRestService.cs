using System;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.tpt.rest.items;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The service name must match the server-side interface name exactly, or calls cannot be
    /// routed.
    /// </summary>
    [RestServiceName("com.ibm.team.tpt.common.internal.rest.ITptRestService")]
    public interface ITptRestService : ITeamModelledRestService
    {
        /// <summary>
        /// Get the default currency name of given project
        /// </summary>
        /// <param name="param">HRef of project as "projectArea"</param>
        /// <param name="monitor"></param>
        /// <returns>the currency name</returns>
        String getProjectDefaultCurrencyName(ParmsGet param, IProgressMonitor monitor);

        /// <summary>
        /// Gets the time codes a project area defines, as UI items ready for display.
        /// </summary>
        UIItemDTO[] getProjectAreaTimecodeList(ParmsGet param, IProgressMonitor monitor);

        /// <summary>
        /// Gets the project area's time tracking settings as one string, whose format the server
        /// decides.
        /// </summary>
        String getProjectTimetrackingInfo(ParmsGet param, IProgressMonitor monitor);
    }
}
