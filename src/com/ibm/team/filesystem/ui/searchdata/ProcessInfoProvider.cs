using System;
using System.Globalization;
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.vs.@internal.service.dto;
using TeamAreaDTO2 = com.ibm.team.vs.@internal.service.dto.TeamAreaDTO;

namespace com.ibm.team.filesystem.ui.searchdata {
    /// <summary>
    /// Gathers the owner and read-visibility item ids from one query result, fetches their details
    /// in batches once in the constructor, then answers name and visibility lookups from the cached
    /// maps.
    /// </summary>
    public class ProcessInfoProvider {
        /// <summary>
        /// Repo to fetch details from.
        /// </summary>
        private ITeamRepository repository;

        /// <summary>
        /// Item ids of contributors for which info is to be fetched.
        /// </summary>
        private List<String> contributorItemIds = new List<String>();
        /// <summary>
        /// Item ids of team areas for which info is to be fetched.
        /// </summary>
        private List<String> teamAreaItemIds = new List<String>();

        /// <summary>
        /// Item ids of project areas for which info is to be fetched.
        /// </summary>
        private List<String> projectAreaItemIds = new List<String>();

        /// <summary>
        /// Item ids of access groups for which info is to be fetched.
        /// </summary>
        private List<String> accessGroupItemIds = new List<String>();


        /// <summary>
        /// Contributor item id to ScmContributor
        /// </summary>
        private IDictionary<String, ScmContributor> contributors;

        /// <summary>
        /// Process Area item id to ProcessAreaDTO
        /// </summary>
        private IDictionary<String, ProcessAreaDTO> processAreas;

        /// <summary>
        /// Access group item id to search group dto.
        /// </summary>
        private IDictionary<String, ScmAccessGroup> accessGroups;

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="result"></param>
        /// <param name="monitor"></param>
        public ProcessInfoProvider(ITeamRepository repository, ScmItemQueryResult result, IProgressMonitor monitor) {
            this.repository = repository;
            // Ids must be collected before FetchItems, because each fetch skips its server call
            // when its id list is empty.
            ExtractItemIds(result.Items);
            FetchItems(monitor);
        }

        /// <summary>
        /// Fetch the processareas, contributors and access groups' details.
        /// </summary>
        /// <param name="monitor"></param>
        private void FetchItems(IProgressMonitor monitor) {
            // Progress is split into 100 units: 30 for contributors, 40 for process areas and 30
            // for access groups.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingOwnerInformation, 100);

            try {
                FetchContributors(new SubProgressMonitor(monitor, 30));

                FetchProcessAreas(new SubProgressMonitor(monitor, 40));

                FetchAccessGroups(new SubProgressMonitor(monitor, 30));

            } finally {
                // Runs in finally so the monitor is closed even when one of the fetches throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetch contributor details
        /// </summary>
        /// <param name="monitor"></param>
        private void FetchContributors(IProgressMonitor monitor) {
            // The map is created before the empty check, so later lookups find an empty map rather
            // than null.
            contributors = new Dictionary<string, ScmContributor>(contributorItemIds.Count);

            if (contributorItemIds.Count == 0) {
                return;
            }

            ScmContributorList contributorList = ScmClient.DefaultInstance.GetUserDetails(repository, contributorItemIds, monitor);

            if (contributorList != null) {
                foreach (ScmContributor contributor in contributorList.Contributors) {
                    // If the server returns the same id more than once, the first entry is kept.
                    if (!contributors.ContainsKey(contributor.ItemId)) {
                        contributors[contributor.ItemId] = contributor;
                    }
                }
            }
        }

        /// <summary>
        /// Fetch process areas bu item id
        /// </summary>
        /// <param name="monitor"></param>
        private void FetchProcessAreas(IProgressMonitor monitor) {
            // Project areas and team areas share one map keyed by item id, and a single call
            // fetches both kinds.
            processAreas = new Dictionary<string, ProcessAreaDTO>(projectAreaItemIds.Count + teamAreaItemIds.Count);

            if (projectAreaItemIds.Count == 0 && teamAreaItemIds.Count == 0) {
                return;
            }

            ProcessAreaDTO[] processAreaDtos =
                ProcessClient.GetInstance().GetProcessAreasByUUID(
                    repository, projectAreaItemIds, teamAreaItemIds, monitor);

            if (processAreaDtos != null) {
                foreach (ProcessAreaDTO processArea in processAreaDtos) {
                    if (!processAreas.ContainsKey(processArea.ItemId)) {
                        processAreas[processArea.ItemId] = processArea;
                    }
                }
            }
        }

        /// <summary>
        /// Fetch access groups by context id.
        /// </summary>
        /// <param name="monitor"></param>
        private void FetchAccessGroups(IProgressMonitor monitor) {
            accessGroups = new Dictionary<string, ScmAccessGroup>(accessGroupItemIds.Count);

            if (accessGroupItemIds.Count == 0) {
                return;
            }

            // Entries are keyed by GroupContextId, because ComputeReadScope looks them up with the
            // ReadDefersTo item id.
            ScmAccessGroupList searchGroupList = ScmClient.DefaultInstance.GetAccessGroups(repository, accessGroupItemIds, null, monitor);
            if (searchGroupList != null) {
                foreach (ScmAccessGroup searchGroup in searchGroupList.AccessGroups) {
                    if (!accessGroups.ContainsKey(searchGroup.GroupContextId)) {
                        accessGroups[searchGroup.GroupContextId] = searchGroup;
                    }
                }
            }
        }

        /// <summary>
        /// Only ScmWorkspace2 items contribute ids, and an owner of unknown type adds nothing. A
        /// read deferral adds a second id, which may land in the same list as an owner id.
        /// </summary>
        private void ExtractItemIds(object[] items) {
            foreach (object item in items) {
                ScmWorkspace2 dto2 = item as ScmWorkspace2;
                if (dto2 != null) {
                    // Get owner
                    OwnerType ownerType = GetOwnerType(dto2.Owner.ItemType);
                    if (ownerType == OwnerType.OWNER_CONTRIBUTOR) {
                        AddIfAbsent(dto2.Owner.ItemId, contributorItemIds);
                    } else if (ownerType == OwnerType.OWNER_PROJECT) {
                        AddIfAbsent(dto2.Owner.ItemId, projectAreaItemIds);
                    } else if (ownerType == OwnerType.OWNER_TEAM) {
                        AddIfAbsent(dto2.Owner.ItemId, teamAreaItemIds);
                    }
                    // end getting owner

                    /// Get visibility

                    String defersToItemId = dto2.ReadDefersTo != null ? dto2.ReadDefersTo.ItemId : null;
                    // Only the three deferring scopes add an id. With any other scope, the
                    // defers-to id is not fetched.
                    if (!String.IsNullOrEmpty(defersToItemId)) {
                        String readScope = dto2.ReadScope;
                        if (readScope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE)) {
                            AddIfAbsent(defersToItemId, projectAreaItemIds);
                        } else if (readScope.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE)) {
                            AddIfAbsent(defersToItemId, teamAreaItemIds);
                        } else if (readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE)) {
                            AddIfAbsent(defersToItemId, accessGroupItemIds);
                        }
                    }

                    /// end getting visibility
                }
            }
        }

        /// <summary>
        /// The lists are kept free of duplicates, so each id is requested once. Each add is a
        /// linear scan.
        /// </summary>
        private void AddIfAbsent(String itemId, List<String> itemIdList) {
            if (!itemIdList.Contains(itemId)) {
                itemIdList.Add(itemId);
            }
        }

        /// <summary>
        /// Returns ownerType for ownerTypeStr
        /// </summary>
        /// <param name="ownerTypeStr"></param>
        /// <returns></returns>
        public OwnerType GetOwnerType(String ownerTypeStr) {
            // The match ignores case. Any other string maps to OWNER_UNKNOWN.
            if (ownerTypeStr.Equals("teamarea", StringComparison.OrdinalIgnoreCase)) {
                return OwnerType.OWNER_TEAM;
            } else if (ownerTypeStr.Equals("projectarea", StringComparison.OrdinalIgnoreCase)) {
                return OwnerType.OWNER_PROJECT;
            } else if (ownerTypeStr.Equals("contributor", StringComparison.OrdinalIgnoreCase)) {
                return OwnerType.OWNER_CONTRIBUTOR;
            } else {
                return OwnerType.OWNER_UNKNOWN;
            }
        }

        /// <summary>
        /// A null workspace yields a visibility whose scope and defers-to id are both null.
        /// </summary>
        public SourceArtifactVisibility GetVisibility(ScmWorkspace2 dto2) {
            if (dto2 != null) {
                return ComputeReadScope(dto2.ReadScope, dto2.ReadDefersTo != null ? dto2.ReadDefersTo.ItemId : null, dto2.Owner);
            } else {
                return new SourceArtifactVisibility(null, null);
            }
        }

        /// <summary>
        /// Compute the read scope preference, considering the scope, the group, and the scope owner
        /// </summary>
        /// <param name="readScope">The readScope value as stored by the workspace</param>
        /// <param name="defersToItemId">The Group scope is stored as a UUID</param>
        /// <param name="owner">The owner of the workspace: scope can be project or team</param>
        /// <returns>New Read Scope Preference</returns>
        private SourceArtifactVisibility ComputeReadScope(String readScope, String defersToItemId, ScmHandle owner) {
            String groupName = null;
            // A null or empty read scope gives UNKNOWN_SCOPE with no group name, whatever the
            // deferral.
            if (string.IsNullOrEmpty(readScope)) {
                // legacy workspace with no read scope set
                return new SourceArtifactVisibility(VisibilityData.UNKNOWN_SCOPE, null);
            } else if (!string.IsNullOrEmpty(defersToItemId)) {
                // These two scopes name a process area, so the group name comes from the process
                // area map. The access group scope uses the access group map.
                if (readScope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) || readScope.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE)) {
                    ProcessAreaDTO processArea;
                    processAreas.TryGetValue(defersToItemId, out processArea);
                    if (processArea != null) {
                        groupName = processArea.Name;
                    }
                } else if (readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE)) {
                    ScmAccessGroup searchGroup;
                    accessGroups.TryGetValue(defersToItemId, out searchGroup);
                    if (searchGroup != null) {
                        groupName = searchGroup.Name;
                    }
                }
            } else if (owner != null && readScope.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE)) {
                if (owner.ItemType == ProcessAreaWorkingCopy.PROJECT_AREA || owner.ItemType == ProcessAreaWorkingCopy.TEAM_AREA) {
                    ProcessAreaDTO processArea;
                    processAreas.TryGetValue(owner.ItemId, out processArea);
                    if (processArea != null) {
                        groupName = processArea.Name;
                    }
                }
            }

            // groupName stays null when no branch resolved a name.
            return new SourceArtifactVisibility(readScope, defersToItemId, groupName);
        }

        /// <summary>
        /// Returns the name of the owner.
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public String GetName(ScmHandle owner) {
            // Returns the Unknown resource for an unrecognised owner type, and also when the
            // looked-up entry is null.
            OwnerType ownerType = GetOwnerType(owner.ItemType);
            switch (ownerType) {
                case OwnerType.OWNER_CONTRIBUTOR:
                    ScmContributor contributor;
                    contributors.TryGetValue(owner.ItemId, out contributor);
                    if (contributor != null) {
                        return contributor.Name;
                    }
                    break;
                case OwnerType.OWNER_PROJECT:
                    ProcessAreaDTO processArea;
                    processAreas.TryGetValue(owner.ItemId, out processArea);
                    if (processArea != null) {
                        return processArea.Name;
                    }
                    break;
                case OwnerType.OWNER_TEAM:
                    // An entry that is not a TeamAreaDTO2 falls through to Unknown. With a
                    // development line, the result looks like "Core [Main]", in square brackets.
                    ProcessAreaDTO teamAreaDto;
                    processAreas.TryGetValue(owner.ItemId, out teamAreaDto);
                    TeamAreaDTO2 teamArea = teamAreaDto as TeamAreaDTO2;
                    if (teamArea != null) {
                        // Append the development line to the name in parentheses if a link exists
                        return teamArea.DevelopmentLine != null
                            ? string.Format(CultureInfo.CurrentCulture, "{0} [{1}]", teamArea.Name, teamArea.DevelopmentLine.Label)
                            : teamArea.Name;
                    }
                    break;
                default:
                    return FilesystemUILibraryResources.Unknown;
            }

            return FilesystemUILibraryResources.Unknown;
        }

    }
}
