// Stand-in for the team repository server, for tests and the example: the planning services. It
// holds the development lines of the project areas (with their iteration trees and current
// iteration) and the plans of the iterations with the work items planned in them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// Development lines, iterations and plans, and the calls that read them:
    /// <list type="bullet">
    /// <item><c>IVSClientService.getProjectDevelopmentLines(uuid, includeArchived)</c> → DevelopmentLineDTO[]</item>
    /// <item><c>IVSClientService.getIterations(uuid = development line, includeArchived)</c> → IterationDTO[] (trees)</item>
    /// <item><c>IVSClientService.getTeamAreaIterations(uuid = team area, includeArchived)</c> → the iterations of the
    /// development lines of the team area's project area</item>
    /// <item><c>IVSClientPlanRestService.getPlanSearchResults(projectAreaId, keywords, relationshipType, relatedItemId,
    /// currentOnly, startIndex, maxResults)</c> → PlanSearchResultDTO; relationshipType is relatedToDevLine,
    /// relatedToTeam or relatedToContributor (a member of the owning area)</item>
    /// <item><c>getPlanItems(planItemId, owner)</c> → PlanItemSearchResultDTO: the planned work items (of the owner)</item>
    /// <item><c>getProjectConfiguration(projectAreaId)</c> → ProjectConfigurationDTO</item>
    /// </list>
    /// </summary>
    public sealed class PlanServices
    {
        public const string PlanService = "com.ibm.team.apt.internal.service.rest.IVSClientPlanRestService";
        public const string ReleasePlan = "com.ibm.team.apt.plantype.release";
        public const string IterationPlan = "com.ibm.team.apt.plantype.iteration";

        private const string VsDto = "com.ibm.team.vs.internal.service.dto.";
        private const string PlanDto = "com.ibm.team.apt.rest.vsclient.";

        private readonly RepositoryServer server;
        private readonly RepositoryData data;
        private readonly WorkItemServices workItems;
        private readonly List<DevelopmentLineRecord> lines = new List<DevelopmentLineRecord>();
        private readonly List<PlanRecord> plans = new List<PlanRecord>();

        internal PlanServices(RepositoryServer server, RepositoryData data, ServiceRegistry registry, WorkItemServices workItems)
        {
            this.server = server;
            this.data = data;
            this.workItems = workItems;
            Register(registry);
        }

        #region Data

        /// <summary>Adds a development line of the project area; returns its item id.</summary>
        public string AddDevelopmentLine(string projectAreaId, string id, string label)
        {
            lock (data.Sync)
            {
                ProcessAreaRecord area = data.RequireArea(projectAreaId);
                DevelopmentLineRecord line = new DevelopmentLineRecord { ItemId = RepositoryData.NewId(), StateId = RepositoryData.NewId(), Id = id, Label = label, ProjectAreaId = area.ProjectAreaId };
                lines.Add(line);
                return line.ItemId;
            }
        }

        /// <summary>
        /// Adds an iteration to the development line, below another iteration or at the top; the
        /// first one added becomes the line's current iteration. Returns its item id.
        /// </summary>
        public string AddIteration(string developmentLineId, string parentIterationId, string id, string label)
        {
            lock (data.Sync)
            {
                DevelopmentLineRecord line = lines.First(l => l.ItemId == developmentLineId);
                IterationRecord iteration = new IterationRecord { ItemId = RepositoryData.NewId(), StateId = RepositoryData.NewId(), Id = id, Label = label };
                if (parentIterationId == null)
                    line.Iterations.Add(iteration);
                else
                    FindIteration(line.Iterations, parentIterationId).Children.Add(iteration);
                if (line.CurrentIterationItemId == null)
                    line.CurrentIterationItemId = iteration.ItemId;
                return iteration.ItemId;
            }
        }

        public void SetCurrentIteration(string developmentLineId, string iterationId)
        {
            lock (data.Sync)
            {
                lines.First(l => l.ItemId == developmentLineId).CurrentIterationItemId = iterationId;
            }
        }

        /// <summary>Archives (or restores) a development line or an iteration; archived ones are listed only on request.</summary>
        public void SetArchived(string developmentLineOrIterationId, bool archived)
        {
            lock (data.Sync)
            {
                DevelopmentLineRecord line = lines.FirstOrDefault(l => l.ItemId == developmentLineOrIterationId);
                if (line != null)
                {
                    line.Archived = archived;
                    line.StateId = RepositoryData.NewId();
                    return;
                }
                IterationRecord iteration = FindIteration(lines.SelectMany(l => l.Iterations), developmentLineOrIterationId);
                if (iteration == null)
                    throw new ArgumentException("No development line or iteration " + developmentLineOrIterationId + ".", "developmentLineOrIterationId");
                iteration.Archived = archived;
                iteration.StateId = RepositoryData.NewId();
            }
        }

        /// <summary>Adds a plan of the iteration owned by the project or team area; returns its item id.</summary>
        public string AddPlan(string ownerAreaId, string iterationId, string label, string planType = IterationPlan)
        {
            lock (data.Sync)
            {
                data.RequireArea(ownerAreaId);
                if (LineOf(iterationId) == null)
                    throw new ArgumentException("No iteration " + iterationId + ".", "iterationId");
                PlanRecord plan = new PlanRecord { ItemId = RepositoryData.NewId(), Label = label, PlanType = planType, OwnerAreaId = ownerAreaId, IterationItemId = iterationId };
                plans.Add(plan);
                return plan.ItemId;
            }
        }

        /// <summary>Plans the work item (by item id) in the plan.</summary>
        public void AddPlannedItem(string planId, string workItemItemId)
        {
            lock (data.Sync)
            {
                if (workItems.FindWorkItem(workItemItemId) == null)
                    throw new ArgumentException("No work item " + workItemItemId + ".", "workItemItemId");
                plans.First(p => p.ItemId == planId).WorkItemItemIds.Add(workItemItemId);
            }
        }

        private static IterationRecord FindIteration(IEnumerable<IterationRecord> iterations, string itemId)
        {
            foreach (IterationRecord iteration in iterations)
            {
                if (iteration.ItemId == itemId)
                    return iteration;
                IterationRecord below = FindIteration(iteration.Children, itemId);
                if (below != null)
                    return below;
            }
            return null;
        }

        private DevelopmentLineRecord LineOf(string iterationId)
        {
            return lines.FirstOrDefault(l => FindIteration(l.Iterations, iterationId) != null);
        }

        #endregion

        #region Registration

        private void Register(ServiceRegistry registry)
        {
            registry.Get(ProcessServices.VsClientService, "projectDevelopmentLines", call =>
            {
                lock (data.Sync)
                {
                    string projectAreaId = call.Require("uuid");
                    bool archived = call.GetBool("includeArchived", false);
                    RequireProjectArea(projectAreaId);
                    return ReturnValue.Array(VsDto + "DevelopmentLineDTO", lines
                        .Where(l => l.ProjectAreaId == projectAreaId && (archived || !l.Archived))
                        .Select(l => new JObject(
                            new JProperty("itemId", l.ItemId),
                            new JProperty("stateId", l.StateId),
                            new JProperty("label", l.Label),
                            new JProperty("id", l.Id),
                            new JProperty("description", string.Empty),
                            new JProperty("archived", l.Archived),
                            new JProperty("currentIterationItemId", l.CurrentIterationItemId),
                            new JProperty("projectTimeline", l == lines.First(f => f.ProjectAreaId == projectAreaId)))));
                }
            });

            registry.Get(ProcessServices.VsClientService, "iterations", call =>
            {
                lock (data.Sync)
                {
                    string lineId = call.Require("uuid");
                    DevelopmentLineRecord line = lines.FirstOrDefault(l => l.ItemId == lineId);
                    if (line == null)
                        throw ServiceFault.ItemNotFound("DevelopmentLine", lineId);
                    bool archived = call.GetBool("includeArchived", false);
                    return ReturnValue.Array(VsDto + "IterationDTO", line.Iterations.Where(i => archived || !i.Archived).Select(i => IterationJson(i, archived)));
                }
            });

            registry.Get(ProcessServices.VsClientService, "teamAreaIterations", call =>
            {
                lock (data.Sync)
                {
                    string teamAreaId = call.Require("uuid");
                    ProcessAreaRecord team = data.FindArea(teamAreaId);
                    if (team == null || team.IsProjectArea)
                        throw ServiceFault.ItemNotFound("TeamArea", teamAreaId);
                    bool archived = call.GetBool("includeArchived", false);
                    return ReturnValue.Array(VsDto + "IterationDTO", lines
                        .Where(l => l.ProjectAreaId == team.ProjectAreaId)
                        .SelectMany(l => l.Iterations)
                        .Where(i => archived || !i.Archived)
                        .Select(i => IterationJson(i, archived)));
                }
            });

            registry.Get(PlanService, "planSearchResults", call =>
            {
                lock (data.Sync)
                {
                    return ReturnValue.Object(PlanDto + "PlanSearchResultDTO", Search(call));
                }
            });

            registry.Get(PlanService, "planItems", call =>
            {
                lock (data.Sync)
                {
                    string planId = call.Require("planItemId");
                    PlanRecord plan = plans.FirstOrDefault(p => p.ItemId == planId);
                    if (plan == null)
                        throw ServiceFault.ItemNotFound("IterationPlanRecord", planId);
                    string owner = call.Get("owner");
                    JArray items = new JArray(plan.WorkItemItemIds
                        .Select(id => workItems.FindWorkItem(id))
                        .Where(w => w != null && (string.IsNullOrEmpty(owner) || w.OwnerItemId == owner))
                        .Select(w => new JObject(new JProperty("itemId", w.ItemId), new JProperty("id", w.Id))));
                    return ReturnValue.Object(PlanDto + "PlanItemSearchResultDTO", new JObject(new JProperty("results", items)));
                }
            });

            registry.Get(PlanService, "projectConfiguration", call =>
            {
                lock (data.Sync)
                {
                    RequireProjectArea(call.Require("projectAreaId"));
                    return ReturnValue.Object(PlanDto + "ProjectConfigurationDTO", new JObject(
                        new JProperty("outputFormat", "html"),
                        new JProperty("progressMode", "workItems")));
                }
            });
        }

        private void RequireProjectArea(string projectAreaId)
        {
            ProcessAreaRecord area = data.FindArea(projectAreaId);
            if (area == null || !area.IsProjectArea)
                throw ServiceFault.ItemNotFound("ProjectArea", projectAreaId);
        }

        private static JObject IterationJson(IterationRecord iteration, bool archived)
        {
            return new JObject(
                new JProperty("itemId", iteration.ItemId),
                new JProperty("stateId", iteration.StateId),
                new JProperty("label", iteration.Label),
                new JProperty("id", iteration.Id),
                new JProperty("archived", iteration.Archived),
                new JProperty("iterations", new JArray(iteration.Children.Where(c => archived || !c.Archived).Select(c => IterationJson(c, archived)))));
        }

        /// <summary>
        /// The plans of the project area that match: by relation (the development line of their
        /// iteration, their owning team area, or a member of their owning area), by current iteration
        /// (their iteration is the current one or holds it), and by keywords in their label or the
        /// label of their iteration.
        /// </summary>
        private JObject Search(ServiceCall call)
        {
            string projectAreaId = call.Require("projectAreaId");
            RequireProjectArea(projectAreaId);
            string relationship = call.Get("relationshipType");
            string related = call.Get("relatedItemId");
            string keywords = call.Get("keywords");
            bool currentOnly = call.GetBool("currentOnly", false);
            int start = int.Parse(call.Get("startIndex") ?? "0", CultureInfo.InvariantCulture);
            int max = int.Parse(call.Get("maxResults") ?? "0", CultureInfo.InvariantCulture);

            List<PlanRecord> found = plans.Where(p =>
            {
                DevelopmentLineRecord line = LineOf(p.IterationItemId);
                ProcessAreaRecord owner = data.FindArea(p.OwnerAreaId);
                if (line == null || owner == null || owner.ProjectAreaId != projectAreaId)
                    return false;
                if (relationship == "relatedToDevLine" && line.ItemId != related)
                    return false;
                if (relationship == "relatedToTeam" && p.OwnerAreaId != related)
                    return false;
                if (relationship == "relatedToContributor" && !owner.Members.Any(m => m.UserItemId == related))
                    return false;
                if (currentOnly && (line.CurrentIterationItemId == null
                    || FindIteration(new[] { FindIteration(line.Iterations, p.IterationItemId) }, line.CurrentIterationItemId) == null))
                    return false;
                return string.IsNullOrEmpty(keywords)
                    || p.Label.IndexOf(keywords, StringComparison.OrdinalIgnoreCase) >= 0
                    || FindIteration(line.Iterations, p.IterationItemId).Label.IndexOf(keywords, StringComparison.OrdinalIgnoreCase) >= 0;
            }).ToList();

            IEnumerable<PlanRecord> page = found.Skip(start);
            if (max > 0)
                page = page.Take(max);
            return new JObject(
                new JProperty("resultIndex", start),
                new JProperty("totalPlans", found.Count),
                new JProperty("results", new JArray(page.Select(p => new JObject(
                    new JProperty("label", p.Label),
                    new JProperty("itemId", p.ItemId),
                    new JProperty("webURL", server.RootUri + "/web/plans/" + p.ItemId),
                    new JProperty("owner", p.OwnerAreaId),
                    new JProperty("planType", p.PlanType),
                    new JProperty("iterationItemId", p.IterationItemId))))));
        }

        #endregion
    }
}
