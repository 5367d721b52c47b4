/*
 * Holds the team-artifact filter mode and the custom process-area selection as one shared instance
 * backed by ProcessPreferencesPersistenceManager. Custom selections are kept grouped by repository
 * id, edited through AddProcessAreaFilter and written out by SavePreference, which reloads them
 * and drops the cached flat lists. GetFilteredProcessAreas turns the current mode into include and
 * exclude id lists for a repository, and ShouldNotFilter tests one process area id against those
 * lists.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.process.common;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.client.resources;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.process.client
{
    public class TANFilterManager
    {
        private ProcessPreferencesPersistenceManager prefsManager;
        private TAFilterType filterType;
        /// <summary>
        /// Custom selection keyed by repository id; stays null until GetGroupedProcessAreas first
        /// loads it from preferences.
        /// </summary>
        private Dictionary<string, List<FilterProcessArea>> filterProcessAreas;
        /// <summary>
        /// Cached flattened id lists; SavePreference sets both back to null so they are rebuilt
        /// from the reloaded selection.
        /// </summary>
        private List<string> flatExclusionList, flatInclusionList;
        private static TANFilterManager instance;

        /// <summary>
        /// Only the filter mode is read here; the grouped selection is loaded on first use.
        /// </summary>
        private TANFilterManager()
        {
            prefsManager = new ProcessPreferencesPersistenceManager();
            filterProcessAreas = null;
            flatExclusionList = null;
            flatInclusionList = null;
            filterType = prefsManager.GetTeamArtifactsFilterType();
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards.
        /// </summary>
        public static TANFilterManager GetInstance()
        {
            if (instance == null)
            {
                instance = new TANFilterManager();
            }
            return instance;
        }

        public TAFilterType GetFilterType()
        {
            return filterType;
        }

        private Dictionary<string, List<FilterProcessArea>> GetGroupedProcessAreas()
        {
            if (filterProcessAreas == null)
            {
                filterProcessAreas = prefsManager.GetTANCustomFilterGroupedProcessAreas();
            }
            return filterProcessAreas;
        }

        /// <summary>
        /// Expects filterProcessAreas to already hold a list for repositoryId, which
        /// AddProcessAreaFilter ensures before calling this.
        /// </summary>
        private void UpdateProcessAreaState(
            string repositoryId, string projectAreaId, string processAreaID, bool state)
        {
            List<FilterProcessArea> projAreas = null;
            filterProcessAreas.TryGetValue(repositoryId, out projAreas);
            bool processAreaFound = false;
            foreach (FilterProcessArea processArea in projAreas)
            {
                // Matching is by process area id only; on a match only State changes, so
                // projectAreaId is used only when a new entry is added.
                if (processArea.ProcessAreaId.Equals(processAreaID))
                {
                    processArea.State = state;
                    processAreaFound = true;
                    break;
                }
            }
            if (!processAreaFound)
            {
                projAreas.Add(new FilterProcessArea(repositoryId, projectAreaId, processAreaID, state));
            }
        }

        /// <summary>
        /// GetGroupedProcessAreas runs first so filterProcessAreas is loaded before a repository
        /// list is added to it.
        /// </summary>
        public void AddProcessAreaFilter(
            string repositoryId, string projectAreaId, string processAreaID, bool state)
        {
            if (!GetGroupedProcessAreas().ContainsKey(repositoryId))
            {
                filterProcessAreas.Add(repositoryId, new List<FilterProcessArea>());
            }
            UpdateProcessAreaState(repositoryId, projectAreaId, processAreaID, state);
        }

        public void SetFilterType(TAFilterType newFilterType)
        {
            filterType = newFilterType;
        }

        /// <summary>
        /// The grouped selection is stored only in CUSTOM mode; ALL and MYTEAM store null in its
        /// place.
        /// </summary>
        public void SavePreference()
        {
            prefsManager.StoreTAFilter(
                filterType,
                (TAFilterType.ALL.Equals(filterType) || TAFilterType.MYTEAM.Equals(filterType))? null : filterProcessAreas);
            prefsManager.Save();
            // Reloads from preferences so the in-memory selection matches what was just stored.
            filterProcessAreas = prefsManager.GetTANCustomFilterGroupedProcessAreas();
            flatInclusionList = null;
            flatExclusionList = null;
        }

        /// <summary>
        /// Gathers the ids of every entry in every repository, whatever their State, into one list;
        /// returns an empty list when there is no selection.
        /// </summary>
        public List<string>GetFilterProcessAreaFlatList()
        {
            List<string> processAreaList = new List<string>();
            if (GetGroupedProcessAreas().Count == 0)
            {
                return processAreaList;
            }
            foreach (string repositoryID in filterProcessAreas.Keys)
            {
                List<FilterProcessArea> projAreas = null;
                filterProcessAreas.TryGetValue(repositoryID, out projAreas);
                foreach (FilterProcessArea processarea in projAreas)
                {
                    processAreaList.Add(processarea.ProcessAreaId);
                }
            }
            return processAreaList;
        }

        /// <summary>
        /// Returns true when both lists are empty, when the id is in the include list, or when the
        /// exclude list is non-empty and lacks the id. For example, include [A] and empty exclude
        /// gives false for B, while empty include and exclude [A] gives true for B and false for A.
        /// </summary>
        public bool ShouldNotFilter(
            string processAreaId, IList<string> includeProcessAreas, IList<string> excludeProcessAreas)
        {
            if (includeProcessAreas.Count != 0 || excludeProcessAreas.Count != 0)
            {
                if (includeProcessAreas.Count > 0)
                {
                    if (includeProcessAreas.Contains(processAreaId))
                    {
                        return true;
                    }
                }
                if (excludeProcessAreas.Count > 0)
                {
                    if (!excludeProcessAreas.Contains(processAreaId))
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// ALL leaves both lists empty, so ShouldNotFilter passes every id; CUSTOM fills only the
        /// exclude list and MYTEAM fills only the include list.
        /// </summary>
        public void GetFilteredProcessAreas(
            ITeamRepository repository,
            out IList<string> includeProcessAreas,
            out IList<string> excludeProcessAreas,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(
                monitor, ProcessClientResources.APPLYING_TAN_FILTERS, 100);
            try
            {
                excludeProcessAreas = new List<string>();
                includeProcessAreas = new List<string>();
                if (TAFilterType.CUSTOM.Equals(GetFilterType()))
                {
                    if (flatExclusionList == null)
                    {
                        flatExclusionList = GetFilterProcessAreaFlatList();
                    }
                    // The cached list itself is handed out, not a copy.
                    excludeProcessAreas = flatExclusionList;
                }
                else if (TAFilterType.MYTEAM.Equals(filterType))
                {
                    if (flatInclusionList != null)
                    {
                        includeProcessAreas = flatInclusionList;
                    }
                    Contributor currentUser = TeamPlatform.GetTeamRepositoryClient()
                        .GetCurrentLoggedInContributor(repository);
                    IProcessClient processClient = ProcessFactory.GetProcessClient();
                    // With no logged-in contributor the include list stays empty, and
                    // ShouldNotFilter then passes every id.
                    if (currentUser != null)
                    {
                        List<Wrapper> currentUserProcessAreaList =
                            processClient.GetProcessAreasForUser(repository, currentUser.UserId);
                        if (currentUserProcessAreaList != null)
                        {
                            foreach (Wrapper item in currentUserProcessAreaList)
                            {
                                // Project and team area wrappers both add their ItemId; any other
                                // wrapper kind is skipped.
                                if (item is ProjectAreaWrapper)
                                {
                                    ProjectAreaWrapper processArea = item as ProjectAreaWrapper;
                                    includeProcessAreas.Add(processArea.ItemId);
                                }
                                else if (item is TeamAreaWrapper)
                                {
                                    TeamAreaWrapper processArea = item as TeamAreaWrapper;
                                    includeProcessAreas.Add(processArea.ItemId);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs in finally so the monitor is closed even when a lookup throws.
                monitor.Done();
            }
        }
    }
}
