/*
 * Declares the client REST service contract, bound by the attribute to its service name, for
 * reading process data: project and team areas, their hierarchies, development lines, iterations,
 * contributors and compact renderings. Every call takes a parameter object plus an
 * IProgressMonitor and returns DTOs. List queries return arrays, and lookups by one id take
 * ParmsUUID and return one DTO.
 */
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common.util;
using com.ibm.team.foundation.dtos;
using com.ibm.team.vs.service;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.vs.service
{
    [RestServiceNameAttribute("com.ibm.team.vs.service.IVSClientService")]
    public interface IVSClientService : ITeamModelledRestService
    {
        ProjectAreaDTO[] getAllProjectAreas(ParmsGetAllProjectAreas parms, IProgressMonitor monitor);
        ProcessAreaDTO[] getProcessAreasForUser(ParmsGetProcessAreasForUser parms, IProgressMonitor monitor);
        ProjectAreaDTO getProjectAreaByUUID(ParmsUUID projectAreaId, IProgressMonitor monitor);
        ProcessAreaDTO getProjectHierarchy(ParmsUUID projectAreaId, IProgressMonitor monitor);
        ProcessAreaDTO getHierarchyForTeamArea(ParmsUUID teamAreaId, IProgressMonitor monitor);
        TeamAreaDTO getTeamAreaByUUID(ParmsUUID teamAreaId, IProgressMonitor monitor);
        DevelopmentLineDTO[] getProjectDevelopmentLines(ParmsGetDevelopmentLines parms, IProgressMonitor monitor);
        IterationDTO[] getTeamAreaIterations(ParmsGetIterations parms, IProgressMonitor monitor);
        IterationDTO[] getIterations(ParmsGetIterations parms, IProgressMonitor monitor);
        /// <summary>
        /// Returns a single ResultSetDTO rather than an array, unlike the other list queries.
        /// </summary>
        ResultSetDTO getContributors(ParmsGetContributors parms, IProgressMonitor monitor);
        CompactRenderingRepresentationDTO[] getCompactRenderingRepresentations(ParamsGetCompactRenderingRepresentrations parms, IProgressMonitor monitor);
    }
}
