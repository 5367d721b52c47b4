/*
 * Runs a workspace and stream search against one team repository and fills an observable
 * collection with one view object per match. Compute wraps GetWorkspacesAndStreams in progress
 * reporting. That method builds ParmsSearchWorkspaces from the constructor values and calls the
 * rich-client REST service. It then resolves contributor owner names in one batch and computes
 * read-scope visibility for each result. A match that fails with a permission-denied remote
 * exception is logged and skipped, while any other repository exception aborts the fill.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.common;
using com.ibm.team.scm.ui.searchdata;

using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.searchdata
{
    /**
	 * Search Input for workspaces and streams
	 */
    public class WorkspaceStreamSearchData : ISearchInput
    {
        private readonly ITeamRepository repository;
        private readonly string id;
        /// <summary>
        /// Created once in the constructor and only cleared and refilled later, so anything bound
        /// to SearchEntries keeps seeing the same instance across Compute calls.
        /// </summary>
        private readonly ObservableCollection<ISearchResultObject> resultCollection;
        private readonly string ownedUser;
        private readonly string ownedUserName;
        private readonly OwnerType ownedUserType;
        private readonly string namePattern;
        private readonly bool searchWorksapce;
        private readonly bool searchStream;
        /// <summary>
        /// Sent to the server as maxResultSize.
        /// </summary>
        private readonly int maxResults;

        public WorkspaceStreamSearchData(string id, ITeamRepository repository,
            string ownedUser, string ownedUserName, OwnerType ownedUserType,
            string namePattern,
            bool searchWorksapce, bool searchStream, int maxResults)
        {
            this.id = id;
            this.repository = repository;
            this.ownedUser = ownedUser;
            this.ownedUserName = ownedUserName;
            this.ownedUserType = ownedUserType;
            this.namePattern = namePattern;
            this.searchWorksapce = searchWorksapce;
            this.searchStream = searchStream;

            resultCollection = new ObservableCollection<ISearchResultObject>();
            this.maxResults = maxResults;
        }

        public String Description
        {
            get { return id; }
        }

        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get { return resultCollection; }
        }

        public void Compute(IProgressMonitor topMonitor)
        {
            // Total budget of 60 units: 10 are reported at once and the other 50 go to the search
            // through a sub-monitor.
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUILibraryResources.FetchingRepositoryWorkspaces, 60);
            monitor.Worked(10);
            GetWorkspacesAndStreams(new SubProgressMonitor(monitor, 50));
            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }

        private void GetWorkspacesAndStreams(IProgressMonitor monitor)
        {
            // The 50 units are split evenly: 25 for the search call and 25 for the owner-name
            // lookup.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingRepositoryWorkspaces, 50);
            try
            {
                ServiceInterfaceManager sim = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService srv = sim.GetModeledRestServiceInterface<IScmRichClientRestService>();
                // If the repository is not ACTIVE, no request is made and the collection keeps its
                // earlier entries; cancellation is still checked below.
                if (repository.State == TeamRepositoryState.ACTIVE)
                {
                    ParmsSearchWorkspaces parms = new ParmsSearchWorkspaces
                    {
                        workspaceName = namePattern,
                        workspaceNameKind = "partial",                     
                        workspaceKind = searchStream && searchWorksapce ? "both" : searchStream ? "streams" : "workspaces",
                        maxResultSize = maxResults,
                        includeReadScope = true
                    };
                    // The owner filter is added only when ownedUser is non-null and the owner type
                    // is contributor, project area or team area.
                    OwnerParms.SetOwner(parms, ownedUser, ownedUserType);
                    ScmWorkspaceList listDto = srv.getSearchWorkspaces(parms, new SubProgressMonitor(monitor, 25));
                    monitor.Worked(25);
                    // A null list, a null array or an empty array skips the block, so the earlier
                    // results remain in the collection.
                    if ((listDto != null) && (listDto.Workspaces != null) && (listDto.Workspaces.Length > 0))
                    {
                        // Contributor ids from every result are collected once without duplicates,
                        // so names are fetched in one call; idMap is then used by
                        // CommonUtil.GetName for each owner.
                        IDictionary<string, string> idMap = CommonUtil.GetUserDetails(repository, GetContributorItemIds(listDto), new SubProgressMonitor(monitor, 25));
                        monitor.Worked(25);
                        // Clearing happens only after the search and name lookup return, so a call
                        // that throws before this point leaves the earlier results in place.
                        resultCollection.Clear();
                        // Called with the workspace count before the loop, which gives each
                        // workspace the one unit of monitor used by GetVisibility below.
                        ProgressMonitorUtil.IncrementParentMonitorCount(monitor, listDto.Workspaces.Length);
                        for (int i = 0; i < listDto.Workspaces.Length; i++)
                        {
                            ScmWorkspace dto = listDto.Workspaces[i];
                            try
                            {
                                SourceArtifactVisibility visibilityData = GetVisibility(repository, dto, new SubProgressMonitor(monitor, 1));
                                // The view object receives the DTO, the repository URI, the stream
                                // flag, the parsed owner type and the computed visibility; the
                                // owner's display name comes from idMap for contributors.
                                WorksapceStreamViewObject viewObject = new WorksapceStreamViewObject(dto, repository.ConnectionInfo.RepositoryURI, dto.Stream, GetOwnerType(dto.Owner.ItemType), visibilityData)
                                {
                                    Name = dto.Name,
                                    Owner = CommonUtil.GetName(dto.Owner.ItemId, GetOwnerType(dto.Owner.ItemType), repository, idMap)
                                };
                                resultCollection.Add(viewObject);
                            }
                            catch (TeamRepositoryException e)
                            {
                                // Matched by the exact remote exception type name; only that case
                                // is traced as a warning, and the loop moves on to the next
                                // workspace without adding it.
                                if (e.RemoteExceptionType == "com.ibm.team.repository.common.PermissionDeniedException")
                                {
                                    RTCTrace.Msg(TraceLevel.Warning, e.Message);
                                }
                                else
                                {
                                    // Any other repository exception ends the loop, so later
                                    // workspaces are not added, although the finally block still
                                    // calls Done on the monitor.
                                    throw;
                                }
                            }
                        }
                    }
                }
                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally
            {
                monitor.Done();
            }
        }       
        /// <summary>
        /// Only contributor owners are collected, with duplicates dropped by the Contains check.
        /// For owners A, A and B, where all are contributors, the result is [A, B]. A null listDto
        /// yields an empty list.
        /// </summary>
        private static List<String> GetContributorItemIds(ScmWorkspaceList listDto)
        {
            List<String> idsList = new List<string>(1);
            if (listDto != null)
            {
                foreach (ScmWorkspace workspaceDto in listDto.Workspaces)
                {
                    String ownerIets = workspaceDto.Owner.ItemId;
                    if ((GetOwnerType(workspaceDto.Owner.ItemType) == OwnerType.contributor) && (!idsList.Contains(ownerIets)))
                    {
                        idsList.Add(ownerIets);
                    }
                }
            }
            return idsList;
        }
        /// <summary>
        /// Comparison ignores case, so "TeamArea" maps to teamarea; any other string maps to
        /// Unknown.
        /// </summary>
        private static OwnerType GetOwnerType(String itemType)
        {
            if (itemType.Equals("teamarea", StringComparison.OrdinalIgnoreCase))
            {
                return OwnerType.teamarea;
            }
            else if (itemType.Equals("projectarea", StringComparison.OrdinalIgnoreCase))
            {
                return OwnerType.projectarea;
            }
            else if (itemType.Equals("contributor", StringComparison.OrdinalIgnoreCase))
            {
                return OwnerType.contributor;
            }
            return OwnerType.Unknown;
        }
        /// <summary>
        /// Only ScmWorkspace2 carries read-scope data, and 8 of its 10 units go to
        /// ComputeReadScope. Any other DTO type gets a SourceArtifactVisibility built from two
        /// nulls.
        /// </summary>
        private static SourceArtifactVisibility GetVisibility(ITeamRepository repository, ScmWorkspace dto, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.ComputingVisibility, 10);
            try
            {
                if (dto is ScmWorkspace2)
                {
                    ScmWorkspace2 workspace2 = (ScmWorkspace2)dto;
                    // A missing ReadDefersTo is passed on as a null item id instead of being
                    // dereferenced.
                    return ReadScopeUtils.ComputeReadScope(repository, workspace2.ReadScope, workspace2.ReadDefersTo != null ? workspace2.ReadDefersTo.ItemId : null, workspace2.Owner, new SubProgressMonitor(monitor, 8));
                }
                return new SourceArtifactVisibility(null, null);
            }
            finally
            {
                monitor.Done();
            }
        }       
    }
}
