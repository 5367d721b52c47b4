/*
 * Declares a REST service contract, bound by the attribute to its service name, with one call that
 * returns projects as a JSONObject. That call takes no user argument, only a progress monitor.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.json;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.process.common.jazzhub
{
    [RestServiceNameAttribute("com.ibm.team.jazzhub.common.service.IProjectService")]
    public interface IProjectService : ITeamModelledRestService
    {
        JSONObject getprojectsForUser(IProgressMonitor monitor);
    }
}
