/*
 * Declares a REST service contract with two operations, each taking a parameter object plus a
 * progress monitor.
 */
using com.ibm.team.repository.common.transport;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.service.rest
{
    [RestServiceName("com.ibm.team.filesystem.common.internal.rest.IFilesystemRestService")]
    public interface IFilesystemRestService : ITeamModelledRestService
    {
        ChangeSetDTO getChangeSet(ParmsGetChangeSet parms, IProgressMonitor monitor);

        /// <summary>
        /// Returns a plain string array rather than a DTO, unlike getChangeSet.
        /// </summary>
        string[] getBlame(ParmsGetBlame parms, IProgressMonitor monitor);
    }
}
