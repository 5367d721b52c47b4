using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.scm;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// The source control service of the repository server: workspaces and streams, their
    /// components and baseline sets, versionables, locks and change set searches. The get/post
    /// prefix of a method is its HTTP method.
    /// </summary>
    [RestServiceName("com.ibm.team.scm.common.internal.rest.IScmRestService")]
    public interface IScmRestService : ITeamModelledRestService
    {
        WorkspaceListDTO getWorkspaces(ParmsGetWorkspaces parms, IProgressMonitor monitor);

        WorkspaceListDTO getWorkspacesByName(ParmsGetWorkspacesByName parms, IProgressMonitor monitor);

        WorkspaceDTO getWorkspace(ParmsGetWorkspace parms, IProgressMonitor monitor);

        /// <summary>
        /// Creates a workspace or stream.
        /// </summary>
        WorkspaceDTO postWorkspace(ParmsPostWorkspace parms, IProgressMonitor monitor);

        /// <summary>
        /// Changes a workspace or stream (its components), returning its new state.
        /// </summary>
        WorkspaceDTO postPutWorkspace(ParmsPutWorkspace parms, IProgressMonitor monitor);

        ComponentizedFolderEntryReport[] getBatchChildEntriesForRoot(ParmsGetBatchChildEntriesForRoot parms, IProgressMonitor monitor);

        ComponentListDTO getComponents(ParmsGetComponents parms, IProgressMonitor monitor);

        BaselineSet[] getBaselineSets(ParmsGetBaselineSets parms, IProgressMonitor monitor);

        VersionableDTO getVersionable(ParmsGetVersionable parms, IProgressMonitor monitor);

        WorkspaceLocks[] getFindLocks(com.ibm.team.scm.common.rest.ParmsLockSearchCriteria parms, IProgressMonitor monitor);

        ItemQueryPageDTO getFindChangeSets(ParmsChangeSetSearchCriteria parms, IProgressMonitor monitor);
    }
}
