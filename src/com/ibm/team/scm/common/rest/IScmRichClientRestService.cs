/*
 * Declares the rich client's calls to the repository's source control service, which the
 * RestServiceName attribute names by its server-side interface. Every method takes one parameter
 * object and a progress monitor, and returns one result object. Several queries come in get and
 * post pairs that share a parameter type and a result type, so a caller can switch between the two
 * without rebuilding its parameters.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// The source control service of the repository server for the rich client: versionables,
    /// components, snapshots, history, change sets, process areas, contributors and locks. The
    /// get/post prefix of a method is its HTTP method.
    /// </summary>
    [RestServiceName("com.ibm.team.scm.common.internal.rest.IScmRichClientRestService")]
    public interface IScmRichClientRestService : ITeamModelledRestService
    {
        ScmServerInfo getServerInfo(IProgressMonitor monitor);

        ScmVersionablePathList getVersionables(ParmsGetVersionables parms, IProgressMonitor monitor);

        ScmVersionable getVersionable(ParmsGetVersionable parms, IProgressMonitor monitor);

        ScmFolderEntryReportList getVersionableChildren(ParmsGetVersionableChildren parms, IProgressMonitor monitor);

        ScmVersionableIdentifierList postGetVersionableIdentifiers(ParmsGetVersionableIdentifiers parms, IProgressMonitor monitor);

        /// <summary>
        /// Shares ParmsGetPaths and ScmVersionablePathList with postGetVersionablePaths, so the two
        /// differ only in HTTP method.
        /// </summary>
        ScmVersionablePathList getVersionablePaths(ParmsGetPaths parms, IProgressMonitor monitor);

        ScmVersionablePathList postGetVersionablePaths(ParmsGetPaths parms, IProgressMonitor monitor);

        ScmVersionablePermissionsResult getVersionablePermissions(ParmsGetVersionablePermissions parms, IProgressMonitor monitor);

        ScmComponentFolderEntryReportList getWorkspaceFindVersionablesByNamePattern(ParmsGetWorkspaceFindVersionablesByNamePattern parms, IProgressMonitor monitor);

        /// <summary>
        /// Shares ParmsGetComponents and ScmComponent2List with postGetComponents2;
        /// skipInaccessibleComponents and skipComponentsNotFound are plain bools, so they are
        /// always sent.
        /// </summary>
        ScmComponent2List getComponents2(ParmsGetComponents parms, IProgressMonitor monitor);

        ScmComponent2List postGetComponents2(ParmsGetComponents parms, IProgressMonitor monitor);

        /// <summary>
        /// One page of components: pageSize at most, modified before lastComponentModifiedDate
        /// when it is set.
        /// </summary>
        ScmComponent2List getSearchComponents2(ParmsGetComponentsByOwner parms, IProgressMonitor monitor);

        ScmWorkspaceList getSearchWorkspaces(ParmsSearchWorkspaces parms, IProgressMonitor monitor);

        ScmSnapshotList getSnapshots(ParmsGetSnapshot parms, IProgressMonitor monitor);

        ScmSnapshotList getSearchSnapshots(ParmsSearchSnapshots parms, IProgressMonitor monitor);

        ScmNewWorkspaceConfigurationData getNewWorkspaceConfigurationData(ParmsNewWorkspaceConfigurationData parms, IProgressMonitor monitor);

        ScmProcessAreaResult postGetProcessAreas2(ParmsGetProcessAreas parms, IProgressMonitor monitor);

        ScmContributorList getContributors(ParmsGetContributors parms, IProgressMonitor monitor);

        ScmAccessGroupList getAccessGroups(ParmsGetAccessGroups parms, IProgressMonitor monitor);

        ScmComponentHistory getComponentHistory(ParmsGetComponentHistory parms, IProgressMonitor monitor);

        /// <summary>
        /// Works within one context item, while getAllInRepositoryItemHistory covers the whole
        /// repository; both return ScmItemHistory.
        /// </summary>
        ScmItemHistory getItemHistory(ParmsGetItemHistory parms, IProgressMonitor monitor);

        ScmItemHistory getAllInRepositoryItemHistory(ParmsGetAllInRepositoryItemHistory parms, IProgressMonitor monitor);

        /// <summary>
        /// Takes ParmsGetIntermediateHistory and returns ScmIntermediateHistory, although the
        /// method name says change set history.
        /// </summary>
        ScmIntermediateHistory getChangeSetHistory(ParmsGetIntermediateHistory parms, IProgressMonitor monitor);

        ScmChangeSetList getChangeSets(ParmsGetChangeSets parms, IProgressMonitor monitor);

        ScmChangeSetList postGetChangeSets(ParmsGetChangeSets parms, IProgressMonitor monitor);

        ScmChangeSetLocationsResult getChangeSetLocations(ParmsGetChangeSetLocations parms, IProgressMonitor monitor);

        ScmLocateChangeSetResult getLocateChangeSet(ParmsGetLocateChangeSet parms, IProgressMonitor monitor);

        /// <summary>
        /// Takes ParmsFillGapChangeSets, which names one workspace and the change sets whose gap is
        /// filled.
        /// </summary>
        ScmGapFillingChangeSetsReportList getChangeSetsFillingGap(ParmsFillGapChangeSets parms, IProgressMonitor monitor);

        /// <summary>
        /// Returns one page at a time; the caller sets nextPageDescriptor in the parameters to ask
        /// for a later page.
        /// </summary>
        ScmConsolidatedChangesReport postGetConsolidatedChanges(ParmsGetConsolidatedChanges parms, IProgressMonitor monitor);

        /// <summary>
        /// Takes parallel id arrays for change sets, parents and changed parents within one context
        /// item.
        /// </summary>
        ScmConsolidatedChangeSetsPathReport postGetConsolidatedParentPaths(ParmsConsolidatedParentPaths parms, IProgressMonitor monitor);

        ScmItemQueryResult postRunQuery(ParmsRunQuery parms, IProgressMonitor monitor);

        /// <summary>
        /// Takes ParmsLockSearchCriteria and returns the matching locks as a
        /// ScmWorkspaceLocksResult.
        /// </summary>
        ScmWorkspaceLocksResult postFindLocks(ParmsLockSearchCriteria parms, IProgressMonitor monitor);
    }
}
