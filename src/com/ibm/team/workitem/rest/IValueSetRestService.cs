/*
 * Declares a single REST call that returns a ValueSetDTO for the given parameters and progress
 * monitor. The attribute gives it the server-side service name.
 */
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.valueset.rest.dto;

namespace com.ibm.team.workitem.rest
{
    [RestServiceName("com.ibm.team.workitem.common.internal.rest.IValueSetRestService")]
    public interface IValueSetRestService : ITeamModelledRestService
    {
        ValueSetDTO getValueSet(ParametersGetValueSet parameters, IProgressMonitor monitor);
    }
}
