/*
 * Runs a component search against a repository and fills an observable list of view objects with
 * the results. Compute drives the work: GetComponents picks a server query from the owner and
 * prefix settings. It then resolves display names for owning contributors in one batch and works
 * out each component's read visibility. Finally it replaces the shared result collection. All
 * progress is reported through nested sub-monitors, and components the user may not read are
 * skipped rather than failing the whole search.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.RTC.NET;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.util;
using Value = com.ibm.team.repository.dtos.Value;

namespace com.ibm.team.filesystem.ui.searchdata
{
    public class ComponentSearchData : ISearchInput
    {
        /// <summary>
        /// Checked for PublicAPI state before any query runs; in any other state the search leaves
        /// the result collection unchanged.
        /// </summary>
        private readonly ITeamRepository repository;
        private readonly String id;
        /// <summary>
        /// Created once per instance and returned by SearchEntries, so observers keep the same
        /// collection across repeated Compute calls.
        /// </summary>
        private readonly ObservableCollection<ISearchResultObject> resultCollection;
        /// <summary>
        /// Null or empty means "no owner filter", which makes the static GetComponents query every
        /// component in the repository.
        /// </summary>
        private readonly String ownedUser;
        private readonly OwnerType ownerType;
        /// <summary>
        /// Passed to the server query with a trailing wildcard added when it has none (see the
        /// static GetComponents).
        /// </summary>
        private readonly String prefix;
        private readonly bool ignoreCase;
        private readonly IProcessClient processClient;
        public ComponentSearchData(String id, ITeamRepository repository, String ownedUser, OwnerType ownerType, String prefix)
            : this(id, repository, ownedUser, ownerType, prefix, false)
        {
        }

        public ComponentSearchData(String id, ITeamRepository repository, String ownedUser, OwnerType ownerType, String prefix, bool ignoreCase)
        {
            this.id = id;
            this.repository = repository;
            this.ownedUser = ownedUser;
            this.ownerType = ownerType;
            this.prefix = prefix;
            this.ignoreCase = ignoreCase;
            resultCollection = new ObservableCollection<ISearchResultObject>();
            processClient = ProcessClient.GetInstance();
        }

        public string Description
        {
            get { return id; }
        }



        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get { return resultCollection; }
        }

        /// <summary>
        /// Splits 60 units: 10 are marked done at once and 50 go to the fetch, so the bar moves
        /// before the first server call returns.
        /// </summary>
        public void Compute(IProgressMonitor topMonitor)
        {
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUILibraryResources.FetchingComponents, 60);
            monitor.Worked(10);
            this.GetComponents(new SubProgressMonitor(monitor, 50));
            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }

        /// <summary>
        /// Divides its 100 units into 25 for the component query and 25 for user lookup, each
        /// followed by a matching Worked(25). Each component's visibility lookup also gets a 1-unit
        /// sub-monitor.
        /// </summary>
        private void GetComponents(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingComponents, 100);
            try
            {
                if (repository.State == TeamRepositoryState.PublicAPI)
                {
                    List<ScmComponent> listOfDto = GetComponents(repository, ownedUser, ownerType, prefix, ignoreCase, new SubProgressMonitor(monitor, 25));
                    monitor.Worked(25);

                    // A null or empty result returns before Clear, so entries from an earlier
                    // search stay in the collection.
                    if (listOfDto != null && listOfDto.Count > 0)
                    {

                        // Looks up display names for every contributor owner in a single call so
                        // the loop below does not query per component.
                        IDictionary<String, String> users = CommonUtil.GetUserDetails(repository, 
                                                                                            GetContributorItemIds(listOfDto), 
                                                                                            new SubProgressMonitor(monitor, 25));
                        monitor.Worked(25);

                        resultCollection.Clear();
                        // Adds one unit per component so each per-item visibility sub-monitor has
                        // room in the parent's total.
                        ProgressMonitorUtil.IncrementParentMonitorCount(monitor, listOfDto.Count);

                        for (int i = 0; i < listOfDto.Count; i++)
                        {
                            try
                            {
                                ScmComponent dto = listOfDto[i];
                                SourceArtifactVisibility viz = GetVisibility(repository, dto, new SubProgressMonitor(monitor, 1));
                                // The owner's item type string decides both the icon and how
                                // CommonUtil.GetName resolves the owner's display name.
                                ComponentViewObject viewObject = new ComponentViewObject(dto, repository.ConnectionInfo.RepositoryURI, GetOwnerType(dto.Owner.ItemType), viz)
                                {
                                    Name = dto.Name,
                                    Owner = CommonUtil.GetName(dto.Owner.ItemId, GetOwnerType(dto.Owner.ItemType), repository, users)
                                };
                                resultCollection.Add(viewObject);

                            }
                            catch (TeamRepositoryException trex)
                            {
                                // Only permission-denied errors are skipped, with a warning
                                // traced; any other repository error ends the search and
                                // propagates after the finally block closes the monitor.
                                if (trex.RemoteExceptionType == "com.ibm.team.repository.common.PermissionDeniedException")
                                {
                                    RTCTrace.Msg(TraceLevel.Warning, trex.Message);
                                    continue;
                                }
                                throw;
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
        /// Normalizes the prefix into a wildcard pattern, e.g. "core" becomes "core*", while
        /// "core*" and "co?e?" pass through unchanged. It then dispatches on owner type to the
        /// matching ScmClient query.
        /// </summary>
        private static List<ScmComponent> GetComponents(ITeamRepository repository, String ownerId, OwnerType type, String prefix, bool ignoreCase, IProgressMonitor monitor)
        {
            if (!String.IsNullOrEmpty(prefix))
            {
                if (!prefix.EndsWith("*") && !prefix.EndsWith("?"))
                {
                    prefix += "*";
                }
            }

            // An absent owner id ignores type entirely, even if it names a team, project area or
            // contributor.
            if (String.IsNullOrEmpty(ownerId))
            {
                return ScmClient.DefaultInstance.GetAllComponentsInRepository(repository, prefix, ignoreCase, monitor);
            }

            switch (type)
            {
                case OwnerType.TEAM_AREA:
                    return ScmClient.DefaultInstance.GetComponentsOwnedByTeamArea(repository, ownerId, prefix, ignoreCase, monitor);
                case OwnerType.PROJECT_AREA:
                    return ScmClient.DefaultInstance.GetComponentsOwnedByProjectArea(repository, ownerId, prefix, ignoreCase, monitor);
                case OwnerType.CONTRIBUTOR:
                    return ScmClient.DefaultInstance.GetComponentsOwnedByContributor(repository, ownerId, prefix, ignoreCase, monitor);
                // Any other type, such as NONE, is traced as an error and treated like an
                // unfiltered search instead of throwing.
                default:
                    RTCTrace.Msg(TraceLevel.Error, "Error in Owner Type in Component Search, falling back to default");
                    return ScmClient.DefaultInstance.GetAllComponentsInRepository(repository, prefix, ignoreCase, monitor);

            }
        }

        /// <summary>
        /// Maps the owner ItemType string by exact, case-sensitive match; unrecognized values yield
        /// NONE, which later gives the view object no icon.
        /// </summary>
        private static OwnerType GetOwnerType(String type)
        {
            if ("TeamArea".Equals(type))
            {
                return OwnerType.TEAM_AREA;
            }
            else if ("ProjectArea".Equals(type))
            {
                return OwnerType.PROJECT_AREA;
            }
            else if ("Contributor".Equals(type))
            {
                return OwnerType.CONTRIBUTOR;
            }
            return OwnerType.NONE;
        }

        /// <summary>
        /// Collects distinct contributor owner ids in first-seen order, e.g. owners [A, team, A, B]
        /// yield [A, B]. A null input returns an empty list.
        /// </summary>
        private static List<string> GetContributorItemIds(IEnumerable<ScmComponent> listDto)
        {
            List<String> contributorItemIds = new List<String>(1);
            if (listDto != null)
            {
                foreach (ScmComponent dto in listDto)
                {
                    if (dto.Owner.ItemType.Equals("Contributor"))
                    {
                        if (!contributorItemIds.Contains(dto.Owner.ItemId))
                        {
                            contributorItemIds.Add(dto.Owner.ItemId);
                        }
                    }
                }
            }
            return contributorItemIds;
        }

        private bool ShouldIncludeComponent(ScmComponent dto)
        {
            bool include = true;

            if (!String.IsNullOrEmpty(prefix))
            {
                include = dto.Name.StartsWith(prefix);
            }
            return include;
        }

        /// <summary>
        /// Gives 8 of its 10 units to the read-scope computation. Only ScmComponent2 results carry
        /// read-scope data; others get a visibility with both parts null.
        /// </summary>
        private static SourceArtifactVisibility GetVisibility(ITeamRepository repository, ScmComponent dto, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.ComputingVisibility, 10);
            try
            {
                var c2 = dto as ScmComponent2;
                if (c2 != null)
                {
                    // ReadDefersTo may be absent, in which case a null deferral id is passed
                    // instead of dereferencing it.
                    return ReadScopeUtils.ComputeReadScope(repository, c2.ReadScope, c2.ReadDefersTo != null ? c2.ReadDefersTo.ItemId : null, c2.Owner, new SubProgressMonitor(monitor, 8));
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
