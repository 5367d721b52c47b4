/*
 * Fetches plans, development lines and iterations from a repository and turns them into trees of
 * PlanWrapper nodes. Plan queries go to the IVSClientPlanRestService looked up for each
 * repository, and development-line and iteration data come from ProcessClient.DefaultInstance. The
 * current-plan methods first search for plans, then build a map from iteration item id to an
 * iteration wrapper. Each plan found is attached as a child of the iteration whose id matches its
 * IterationItemId, and plans whose iteration is not in the map are dropped. Several methods start
 * their progress monitor with a fixed total, split it into sub-monitors, and close it in a finally
 * block.
 */
using com.ibm.team.apt.rest;
using com.ibm.team.apt.rest.vsclient;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.vs.@internal.service.dto;
using System;
using System.Collections.Generic;

namespace com.ibm.team.plans.client
{
    /// <summary>
    /// Holds no instance state. Callers reach it through DefaultInstance, and the private
    /// constructor keeps the instance made by the static constructor the only one.
    /// </summary>
    public class PlansClient
    {
        public static PlansClient DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Assigned once by the static constructor and never replaced.
        /// </summary>
        private static readonly PlansClient instance;

        static PlansClient()
        {
            instance = new PlansClient();
        }

        private PlansClient()
        {
        }

        /// <summary>
        /// Asks the shared proxy for this repository's service interface manager, then for the
        /// modeled plan REST interface. Each query calls this again, because nothing is cached
        /// here.
        /// </summary>
        private static IVSClientPlanRestService GetPlansRestService(ITeamRepository repository)
        {
            ServiceInterfaceManager servIntMgr = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            return servIntMgr.GetModeledRestServiceInterface<IVSClientPlanRestService>();
        }

        /// <summary>
        /// Returns one wrapper per iteration in the project area, with current plans (up to 200,
        /// backlog included) attached as children of their iteration. Iterations without plans are
        /// still returned, with no children. If the search returns null or no results, the
        /// collection is empty, because the iteration map is only built after a usable result.
        /// </summary>
        public ICollection<PlanWrapper> GetCurrentPlans(ITeamRepository repository, string projectAreaId, IProgressMonitor monitor)
        {
            // The 110 units are split into two 50-unit sub-monitors, one for the plan search and
            // one for loading the iterations.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 110);
            IDictionary<String, PlanWrapper> iterMap = new Dictionary<String, PlanWrapper>();

            try
            {
                // Null relationship type and related item with no keywords; the two true flags ask
                // for current plans only and include backlogs.
                PlanSearchResultDTO result = IterationPlanSearchResults(repository, 200, projectAreaId, null, null, null, true, true, new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);
                if (result != null && result.Results != null)
                {
                    // Keys are iteration item ids. Nested iterations are included because
                    // AddIterations recurses.
                    iterMap = GetAllIterations(repository, projectAreaId, new SubProgressMonitor(monitor, 50));
                    monitor.Worked(50);


                    String repoURL = repository.ConnectionInfo.RepositoryURI;
                    foreach (PlanDTO dto in result.Results)
                    {
                        // A plan whose iteration is not among the loaded iterations is skipped, so
                        // the indexer below never sees a missing key.
                        if (iterMap.ContainsKey(dto.IterationItemId))
                        {
                            PlanWrapper child = new PlanWrapper(repoURL, dto.Label, dto.ItemId, PlanWrapper.GetPlanType(dto.PlanType),
                                    projectAreaId, dto.IterationItemId, dto.WebURL);
                            PlanWrapper parent = iterMap[dto.IterationItemId];
                            parent.AddChild(child);

                        }
                    }
                }
                // The values are the iteration wrappers. Plan wrappers appear only as their
                // children, one level down.
                return iterMap.Values;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds the same tree as GetCurrentPlans, but the search is limited to plans related to
        /// the given contributor. Iterations are then loaded only for the owners of those plans,
        /// through GetIterations.
        /// </summary>
        public ICollection<PlanWrapper> GetMyCurrentPlans(ITeamRepository repository, string contributorUUID, string projectAreaId,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 110);
            IDictionary<String, PlanWrapper> iterMap = new Dictionary<String, PlanWrapper>();

            try
            {
                iterMap = new Dictionary<String, PlanWrapper>();
                // Filters on the "relatedToContributor" relationship, with the contributor UUID as
                // the related item.
                PlanSearchResultDTO result = IterationPlanSearchResults(repository, 200, projectAreaId, "relatedToContributor",
                             contributorUUID, null, true, true, new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);
                if (result != null && result.Results != null)
                {
                    // Narrows the iteration lookup to the owners of the found plans, unless one of
                    // them is the project area itself.
                    iterMap = GetIterations(repository, projectAreaId, result.Results, new SubProgressMonitor(monitor, 50));
                    monitor.Worked(50);

                    String repoURL = repository.ConnectionInfo.RepositoryURI;
                    foreach (PlanDTO dto in result.Results)
                    {
                        if (iterMap.ContainsKey(dto.IterationItemId))
                        {
                            PlanWrapper child = new PlanWrapper(repoURL, dto.Label, dto.ItemId, PlanWrapper.GetPlanType(dto.PlanType),
                                    projectAreaId, dto.IterationItemId, dto.WebURL);
                            PlanWrapper parent = iterMap[dto.IterationItemId];
                            parent.AddChild(child);

                        }
                    }

                }
                return iterMap.Values;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Decides which iterations to load from the owners of the given plans, collecting each
        /// owner once in teamAreaIds. If any plan is owned by the project area, the scan stops and
        /// all project iterations are loaded instead. Example: owners T1, T2, T1 give [T1, T2] and
        /// a team-area lookup. Owners T1 then P, where P equals projectAreaId, stop at P and load
        /// everything.
        /// </summary>
        private IDictionary<String, PlanWrapper> GetIterations(ITeamRepository repository, String projectAreaId,
            IEnumerable<PlanDTO> planDtos, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 110);

            try
            {
                List<String> teamAreaIds = new List<String>();
                bool addedAll = false;
                foreach (PlanDTO dto in planDtos)
                {
                    // The static string.Equals compares safely even if either id is null.
                    if (string.Equals(projectAreaId, dto.Owner))
                    {
                        addedAll = true;
                        break;
                    }
                    if (!(teamAreaIds.Contains(dto.Owner)))
                    {
                        teamAreaIds.Add(dto.Owner);
                    }

                }
                IDictionary<String, PlanWrapper> Iterations;
                if (addedAll)
                {
                    Iterations = GetAllIterations(repository, projectAreaId, new SubProgressMonitor(monitor, 50));
                }
                else
                {
                    Iterations = GetTeamAreaIterations(repository, projectAreaId, teamAreaIds, new SubProgressMonitor(monitor, 50));

                }
                return Iterations;
            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Loads every development line of the project area, then each line's iteration tree with
        /// the archive flag set. All of them are flattened into one map keyed by iteration item id.
        /// The 150 units are 50 for the development lines plus 100 shared among the lines.
        /// </summary>
        private IDictionary<String, PlanWrapper> GetAllIterations(ITeamRepository repository, String projectAreaId,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 150);
            try
            {
                DevelopmentLineDTO[] devLines = ProcessClient.DefaultInstance.GetProjectDevLines(repository, projectAreaId, true, new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);

                String rURI = repository.ConnectionInfo.RepositoryURI;
                System.Collections.Generic.Dictionary<String, PlanWrapper> iterMap = new System.Collections.Generic.Dictionary<String, PlanWrapper>();

                if (devLines != null && devLines.Length > 0)
                {
                    // Splits the 100 units evenly: 3 lines give 33 units each.
                    int units = 100 / devLines.Length;
                    // With more than 100 lines the integer division gives 0, so it is raised to 1
                    // to keep every line reporting progress.
                    if (units <= 0) units = 1;
                    foreach (RepoItemDTO dev in devLines)
                    {
                        IterationDTO[] iterations = ProcessClient.DefaultInstance.GetDevLineIterations(repository, dev.ItemId, true,
                            new SubProgressMonitor(monitor, units));
                        monitor.Worked(units);
                        AddIterations(iterations, rURI, iterMap, projectAreaId);
                    }
                }
                return iterMap;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Works like GetAllIterations, but reads only the iteration lists of the named team areas.
        /// An iteration shared by several teams appears once, because AddIterations skips ids
        /// already in the map. A null or empty list gives an empty map.
        /// </summary>
        private IDictionary<String, PlanWrapper> GetTeamAreaIterations(ITeamRepository repository, String projectAreaId,
            System.Collections.Generic.List<String> teamAreaIds, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 150);

            try
            {
                String rURI = repository.ConnectionInfo.RepositoryURI;
                System.Collections.Generic.Dictionary<String, PlanWrapper> iterMap = new System.Collections.Generic.Dictionary<String, PlanWrapper>();

                if (teamAreaIds != null && teamAreaIds.Count > 0)
                {
                    // Example: 4 team areas give 25 units each.
                    int units = 100 / teamAreaIds.Count;
                    foreach (String teamId in teamAreaIds)
                    {
                        IterationDTO[] iterations = ProcessClient.DefaultInstance.GetTeamAreaIterations(repository, teamId, true,
                                new SubProgressMonitor(monitor, units));
                        monitor.Worked(units);
                        AddIterations(iterations, rURI, iterMap, projectAreaId);
                    }
                }
                return iterMap;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Walks the iteration tree depth-first and adds each iteration at every depth as a flat
        /// map entry. The first wrapper stored for an id is kept. Children are still visited when
        /// their parent was already present. Parent-child links are not kept in the map.
        /// </summary>
        private void AddIterations(IterationDTO[] iterations, String rURL, IDictionary<String, PlanWrapper> iterMap,
            String projectAreaId)
        {

            if (iterations != null)
            {
                foreach (IterationDTO iter in iterations)
                {
                    if (!(iterMap.ContainsKey(iter.ItemId)))
                    {
                        iterMap[iter.ItemId] = new PlanWrapper(rURL, iter.Label, iter.ItemId, PlanType.ITERATION, projectAreaId);
                    }
                    if (iter.Iterations != null)
                    {
                        AddIterations(iter.Iterations, rURL, iterMap, projectAreaId);
                    }

                }
            }
        }

        /// <summary>
        /// Returns one DEVELOPMENT_LINE wrapper with no children for each development line. If the
        /// process client returns null, the result is null rather than an empty list.
        /// </summary>
        public System.Collections.Generic.List<PlanWrapper> GetDevelopmentLines(ITeamRepository repository, String projectAreaId,
                IProgressMonitor monitor)
        {
            System.Collections.Generic.List<PlanWrapper> retVal = null;
            DevelopmentLineDTO[] devLines = ProcessClient.DefaultInstance.GetProjectDevLines(repository, projectAreaId, true, monitor);
            if (devLines != null)
            {
                retVal = new System.Collections.Generic.List<PlanWrapper>(devLines.Length);
                String rURI = repository.ConnectionInfo.RepositoryURI;
                foreach (DevelopmentLineDTO dev in devLines)
                {
                    retVal.Add(new PlanWrapper(rURI, dev.Label, dev.ItemId, PlanType.DEVELOPMENT_LINE, projectAreaId));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds a development-line wrapper whose children are only the top-level iterations. The
        /// nested Iterations of each IterationDTO are not visited. Returns null when no iteration
        /// array comes back.
        /// </summary>
        public PlanWrapper GetIterationTreeForDevLine(ITeamRepository repository, String projectAreaId, String devLineLabel, String devLineItemId,
    Boolean includeArchive, IProgressMonitor monitor)
        {
            PlanWrapper devLine = null;
            IterationDTO[] iterations = ProcessClient.DefaultInstance.GetDevLineIterations(repository, devLineItemId, includeArchive, monitor);
            if (iterations != null)
            {
                String rURI = repository.ConnectionInfo.RepositoryURI;

                //Create the Development line wrapper first.
                devLine = new PlanWrapper(rURI, devLineLabel, devLineItemId, PlanType.DEVELOPMENT_LINE, projectAreaId);
                foreach (IterationDTO iteration in iterations)
                {
                    //For each iteration, create a sub plan wrapper.
                    devLine.AddChild(new PlanWrapper(rURI, iteration.Label, iteration.ItemId, PlanType.ITERATION, projectAreaId));
                }
            }
            return devLine;
        }

        /// <summary>
        /// Searches plans related to the development line, not only current ones, and keeps those
        /// whose iteration equals iterItemId. Each kept plan records its owner as
        /// OwningProcessAreaID and is attached to an iteration wrapper labelled with its own item
        /// id. GetChildIterations then adds the iteration's direct sub-iterations after the plans,
        /// so the children mix plan and iteration wrappers.
        /// </summary>
        public PlanWrapper GetIterationPlans(ITeamRepository repository, int maxPlans, String projectAreaId, String devLineItemId, String iterName, String iterItemId, IProgressMonitor monitor)
        {
            PlanSearchResultDTO retVal = IterationPlanSearchResults(repository, maxPlans, projectAreaId, "relatedToDevLine", devLineItemId, iterName, false, true, monitor);
            String rURI = repository.ConnectionInfo.RepositoryURI;
            PlanWrapper iteration = new PlanWrapper(rURI, iterItemId, iterItemId, PlanType.ITERATION, projectAreaId);
            if (retVal != null && retVal.Results != null)
            {
                foreach (PlanDTO dto in retVal.Results)
                {
                    if (dto.IterationItemId.Equals(iterItemId))
                    {
                        //inner plans become tasks
                        PlanWrapper wrapper = new PlanWrapper(rURI, dto.Label, dto.ItemId,
                            PlanWrapper.GetPlanType(dto.PlanType), projectAreaId, iteration.ItemID, dto.WebURL);
                        wrapper.OwningProcessAreaID = dto.Owner;
                        iteration.AddChild(wrapper);
                    }
                }
            }
            // Makes a separate development-line request that does not depend on the plan search
            // above.
            GetChildIterations(repository, devLineItemId, iteration);
            return iteration;
        }

        /// <summary>
        /// Fetches the line's full iteration tree again, archive flag set and no progress monitor,
        /// and passes it to IterateIterations to find topIter.
        /// </summary>
        private void GetChildIterations(ITeamRepository repository, String devLineItemId, PlanWrapper topIter)
        {
            IterationDTO[] iterations = ProcessClient.DefaultInstance.GetDevLineIterations(repository, devLineItemId, true, null);
            IterateIterations(iterations, repository.ConnectionInfo.RepositoryURI, topIter);
        }

        /// <summary>
        /// Searches the tree depth-first for the node whose ItemId equals topIter's, and adds that
        /// node's direct children to topIter. Example: for tree A{B{C, D}} and topIter B, A does
        /// not match, so recursing into A's children finds B, adds C and D, and breaks. The break
        /// only ends the current level, so the caller's loop goes on with A's siblings.
        /// </summary>
        private void IterateIterations(IterationDTO[] iterations, String rUrl, PlanWrapper topIter)
        {

            if (iterations != null)
            {
                foreach (IterationDTO iteration in iterations)
                {
                    if (iteration.ItemId.Equals(topIter.ItemID))
                    {
                        if (iteration.Iterations != null)
                        {
                            foreach (IterationDTO childIter in iteration.Iterations)
                            {
                                topIter.AddChild(new PlanWrapper(rUrl, childIter.Label, childIter.ItemId, PlanType.ITERATION,
                                    topIter.ProjectAreaID));
                            }

                        }
                        break;
                    }
                    else
                    {
                        if (iteration.Iterations != null)
                        {
                            IterateIterations(iteration.Iterations, rUrl, topIter);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches current plans in the project area, up to 200, with iterName as keywords. Every
        /// result is attached to a new iteration wrapper without comparing its iteration id.
        /// </summary>
        public PlanWrapper GetCurrentIterationPlans(ITeamRepository repository, int maxPlans, String projectAreaId, String iterName, String iterItemId,
                IProgressMonitor monitor)
        {
            PlanSearchResultDTO retVal = IterationPlanSearchResults(repository, 200, projectAreaId, null, null, iterName, true, true, monitor);
            String rURI = repository.ConnectionInfo.RepositoryURI;
            PlanWrapper iteration = new PlanWrapper(rURI, iterName, iterItemId,
                                    PlanType.ITERATION, projectAreaId);
            if (retVal != null && retVal.Results != null)
            {
                foreach (PlanDTO dto in retVal.Results)
                {
                    //inner plans become tasks
                    PlanWrapper wrapper = new PlanWrapper(rURI, dto.Label, dto.ItemId,
                        PlanWrapper.GetPlanType(dto.PlanType), projectAreaId,
                        iteration.ItemID, dto.WebURL);
                    iteration.AddChild(wrapper);
                }
            }
            return iteration;
        }

        /// <summary>
        /// Copies its arguments one to one into a SearchParams and runs a single plan search on the
        /// repository's REST service. Null arguments are passed through unchanged.
        /// </summary>
        public PlanSearchResultDTO IterationPlanSearchResults(ITeamRepository repository, int maxPlans,
           String projectAreaId, String relationshipType, string relatedItemId, String keywords,
           bool currentPlansOnly, bool includeBackLog, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

            try
            {
                IVSClientPlanRestService planSvc = GetPlansRestService(repository);
                SearchParams sParam = new SearchParams();
                sParam.maxResults = maxPlans;
                sParam.projectAreaId = projectAreaId;
                sParam.relationshipType = relationshipType;
                sParam.relatedItemId = relatedItemId;
                sParam.keywords = keywords;
                sParam.currentOnly = currentPlansOnly;
                sParam.includeBacklog = includeBackLog;
                return planSvc.getPlanSearchResults(sParam, new SubProgressMonitor(monitor, 100));
            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Returns the first matching plan of the team area whose iteration equals iterationId, or
        /// null. The plan's iteration id is passed as its owning iteration id. The
        /// search is capped at 25 results, so later matches are never seen. A null iterationId
        /// throws.
        /// </summary>
        public PlanWrapper GetWorkItemInPlan(ITeamRepository repository, String projectAreaItemId, String searchString, String teamAreaId, String iterationId,
                IProgressMonitor monitor)
        {
            IVSClientPlanRestService planSvc = GetPlansRestService(repository);
            SearchParams sParam = new SearchParams();
            sParam.projectAreaId = projectAreaItemId;
            sParam.keywords = searchString;
            sParam.relatedItemId = teamAreaId;
            // Filters on the "relatedToTeam" relationship, with the team area id as the related
            // item.
            sParam.relationshipType = "relatedToTeam";
            sParam.currentOnly = false;
            sParam.includeBacklog = true;
            sParam.maxResults = 25;

            PlanSearchResultDTO val = planSvc.getPlanSearchResults(sParam, monitor);
            if (val != null && val.Results != null)
            {
                foreach (PlanDTO dto in val.Results)
                {
                    // The comparison is called on iterationId, so a plan with a null
                    // IterationItemId just fails to match.
                    if (iterationId.Equals(dto.IterationItemId))
                    {
                        return new PlanWrapper(repository.ConnectionInfo.RepositoryURI,
                                dto.Label, dto.ItemId, PlanWrapper.GetPlanType(dto.PlanType), projectAreaItemId, dto.IterationItemId, dto.WebURL);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches the project area's configuration through the plan REST service and gives all 100
        /// units to one sub-monitor.
        /// </summary>
        public ProjectConfigurationDTO GetProjectConfiguration(ITeamRepository repository, String projectAreaItemId,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

            {
                IVSClientPlanRestService planSvc = GetPlansRestService(repository);
                GetProjectConfigurationParams sParam = new GetProjectConfigurationParams();
                sParam.projectAreaId = projectAreaItemId;
                return planSvc.getProjectConfiguration(sParam, new SubProgressMonitor(monitor, 100));
            }
        }

        /// <summary>
        /// Lists the planned work items of one plan for the given owner and returns their ids as
        /// strings. A null search result gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<String> GetPlannedItems(ITeamRepository repo, String planItemId, String projectAreaId,
                String ownerItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

            try
            {
                IVSClientPlanRestService planSvc = GetPlansRestService(repo);
                GetPlanItemsParams sParam = new GetPlanItemsParams();
                sParam.owner = ownerItemId;
                sParam.planItemId = planItemId;
                PlanItemSearchResultDTO result = planSvc.getPlanItems(sParam, new SubProgressMonitor(monitor, 100));
                System.Collections.Generic.List<String> retVal = new System.Collections.Generic.List<String>();
                if (result != null)
                {
                    foreach (WorkItemInfoDTO wItem in result.Results)
                    {
                        retVal.Add(wItem.Id.ToString());
                    }
                }
                return retVal;
            }
            finally
            {
                monitor.Done();
            }
        }

    }
}
