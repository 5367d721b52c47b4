// The work item, build, plan, report and feed jobs of a logged-in connection, one method each, with
// the clients reached and called as the host's packages do it: each client's default instance,
// the project area as the process client opened it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.rest;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.plans.client;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.reports.client;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using RepositoryServerStub;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;

namespace ConnectExample
{
    internal static class ClientJobs
    {
        /// <summary>
        /// Link type id that WorkItems puts into the addLink command it sends with a save.
        /// </summary>
        private const string RelatedLink = "com.ibm.team.workitem.linktype.relatedworkitem";

        /// <summary>
        /// Gives the stand-in a little data of each kind: work items and a stored query, a build
        /// definition with a finished build and its log, a development line with iterations and
        /// plans, a report folder with reports, and events for the project area's feed.
        /// </summary>
        public static void Seed(RepositoryServer server, string projectArea, string teamArea)
        {
            // The returned ids are kept only where a later call needs them: the crash defect gets
            // a comment and, with the guide task, goes into the sprint plan.
            string crash = server.WorkItems.AddWorkItem(projectArea, "defect", "Crash on start", "alice", "bob", "The client stops as it starts.");
            server.WorkItems.AddWorkItem(projectArea, "defect", "Slow search", "bob", "alice");
            string guide = server.WorkItems.AddWorkItem(projectArea, "task", "Write the user guide", "alice", "alice");
            server.WorkItems.AddComment(crash, "bob", "Seen on every start.");
            // The stored query WorkItems runs; WorkItems takes the first query with First, which
            // throws if the user has none.
            server.WorkItems.AddQuery(projectArea, "alice", "Open defects", "type=defect", "state!=resolved");

            // One engine serves both definitions.
            string engine = server.Builds.AddEngine(projectArea, "engine-1");
            // Builds finds this definition by the id "nightly" and throws if it is missing, so the
            // name must stay in step with that lookup.
            string nightly = server.Builds.AddDefinition(projectArea, "nightly", "Every night", null, engine);
            server.Builds.AddDefinition(teamArea, "continuous", "On each delivery", null, engine);
            // The 120000 is the duration that Builds divides by 1000, so this result prints as
            // "120 s"; its "OK" is the status printed for a completed build.
            string result = server.Builds.AddResult(nightly, "20261212-0100", "OK", "bob", 120000);
            // The log that Builds finds among the finished result's Log contributions and prints
            // line by line.
            server.Builds.AddLog(result, "build.log", "compiling\nlinking\ndone\n");

            string line = server.Plans.AddDevelopmentLine(projectArea, "main", "Main Development");
            // The release iteration has no parent, and the sprint is nested under it;
            // PrintIteration recurses through this nesting.
            string release = server.Plans.AddIteration(line, null, "1.0", "Release 1.0");
            string sprint = server.Plans.AddIteration(line, release, "s1", "Sprint 1");
            server.Plans.SetCurrentIteration(line, sprint);
            // A release plan on the project area and the release iteration; the sprint plan below
            // goes on the team area with the default plan type.
            server.Plans.AddPlan(projectArea, release, "Release 1.0 plan", PlanServices.ReleasePlan);
            string sprintPlan = server.Plans.AddPlan(teamArea, sprint, "Sprint 1 plan");
            // These two work items are what GetPlannedItems returns for the sprint plan in
            // PrintIteration.
            server.Plans.AddPlannedItem(sprintPlan, crash);
            server.Plans.AddPlannedItem(sprintPlan, guide);

            string root = server.Reports.AddRootFolder("Shared Reports");
            // A folder under the root folder, tied to the project area, holding both reports that
            // PrintFolder lists.
            string folder = server.Reports.AddFolder(root, projectArea, "Example Project");
            server.Reports.AddReport(folder, projectArea, "Burndown");
            server.Reports.AddReport(folder, projectArea, "Team Velocity");

            // Both events are dated relative to the current time, two hours and one hour back, and
            // Feeds prints those dates.
            DateTime now = DateTime.UtcNow;
            server.Feeds.AddEvent("team", "com.ibm.team.process.service.teamAreaCreated", "Example Team was created", "A team area of Example Project",
                "alice", projectArea, teamArea, teamArea, now.AddHours(-2));
            server.Feeds.AddEvent("team", "com.ibm.team.workitem.workItemChange", "Defect 1 was changed", "Bob commented",
                "bob", projectArea, null, crash, now.AddHours(-1));
        }

        /// <summary>
        /// Runs the user's stored query, opens its first work item, creates a task and saves it
        /// with a workflow action, links the two and prints the new task's history.
        /// </summary>
        public static void WorkItems(ProjectAreaWorkingCopy projectArea, string ownerItemId)
        {
            // The query, open, save and history calls take the repository, while the create calls
            // take the project area itself.
            ITeamRepository repository = projectArea.Parent;
            IWorkItemClient workItems = WorkItemClient.DefaultInstance;
            IQueryClient queries = QueryClient.DefaultInstance;

            QueryDTO query = queries.GetQueriesForLoggedInContributor(projectArea, new NullProgressMonitor()).First();
            // Asks for rows from 0 to 50. TotalCount may be larger than the number of rows
            // returned, and Rows[0] is read below, so the query must match at least one work item.
            ResultSetDTO results = queries.PostGetResultSetByQueryItemId(0, 50, query.ItemId, repository, new NullProgressMonitor());
            Console.WriteLine("Query \"" + query.Name + "\": " + results.TotalCount + " results");
            Console.WriteLine("    " + string.Join(" | ", results.Headers.Select(h => h.Label)));
            foreach (ResultRowDTO row in results.Rows)
                Console.WriteLine("    " + string.Join(" | ", row.Labels));

            // Open: attributes, no links, approvals or history.
            WorkItemDTO opened = workItems.GetWorkItem(results.Rows[0].ItemId, repository, true, false, false, false, new NullProgressMonitor());
            Console.WriteLine("Opened " + opened.WorkItemType.Label + " " + opened.Id + ": " + opened.Summary + " [" + opened.State.Label + "], owner "
                + opened.Owner.Label + ", created by " + opened.Creator.Name + ": " + opened.Description);
            foreach (CommentDTO comment in opened.Comments)
                Console.WriteLine("    comment: " + comment.Content);

            // Create: the new work item as the editor starts it, then its first save.
            WorkItemDTO fresh = workItems.GetNewWorkItem(projectArea, "task", new NullProgressMonitor());
            // A null item id with the type "task" makes this save a create. Field names and values
            // pair by position, so "owner" takes the contributor item id passed in. The fresh copy
            // above is used only for its type label.
            OperationReportDTO created = workItems.SaveWorkItem(projectArea, "task", null,
                new[] { "summary", "description", "owner" }, new[] { "Add a logo", "On the start page", ownerItemId },
                null, null, null, null, new NullProgressMonitor());
            // Each save goes through Check, so a refused create stops the job before later steps
            // use a missing work item.
            Check(created, "create");
            WorkItemDTO task = created.WorkItem;
            Console.WriteLine("Created " + fresh.WorkItemType.Label + " " + task.Id + ": " + task.Summary + " [" + task.State.Label + "]");

            // Save: a comment and the first action the new state offers.
            UIItemDTO action = workItems.GetValues(task.ItemId, repository, "actionValues", null, null, null, null, new NullProgressMonitor()).First();
            // Passing the StateId read at creation bases this save on that state. The action id
            // goes in the slot before the monitor, next to a single comment field.
            OperationReportDTO saved = workItems.SaveWorkItem(task.ItemId, task.StateId, repository,
                new[] { "internalComments" }, new[] { "Started on it." }, null, null, action.Id, new NullProgressMonitor());
            Check(saved, "save");
            // The state is read from the saved report, because task still holds the state from
            // before the action.
            Console.WriteLine("Saved " + task.Id + " with \"" + action.Label + "\": [" + saved.WorkItem.State.Label + "]");

            // Link: a related link from the opened work item to the new one.
            string addLink = "{\"cmd\":\"addLink\",\"type\":\"" + RelatedLink + "\",\"end\":\"target\",\"itemId\":\"" + task.ItemId + "\"}";
            // The field lists are null, so this save of the opened work item carries only the link
            // command.
            Check(workItems.SaveWorkItem(opened.ItemId, opened.StateId, repository, null, null, new[] { addLink }, null, null, new NullProgressMonitor()), "link");
            // Reread with only the links flag set, because the first read skipped links.
            WorkItemDTO linked = workItems.GetWorkItem(opened.ItemId, repository, false, true, false, false, new NullProgressMonitor());
            foreach (LinkTypeDTO linkType in linked.LinkTypes)
                foreach (LinkDTO link in linkType.LinkDTOs)
                    Console.WriteLine("Linked " + opened.Id + " (" + linkType.DisplayName + "): " + link.Comment);

            // Newlines in each change's content are replaced with "; ", so every change prints on
            // one line.
            WorkItemDTO history = workItems.GetWorkItemHistory(task.ItemId, repository, null, new NullProgressMonitor());
            Console.WriteLine("History of " + task.Id + ":");
            foreach (com.ibm.team.workitem.rest.dto.ChangeDTO change in history.Changes)
                Console.WriteLine("    " + change.ModifiedBy.Name + ": " + change.Content.Replace("\n", "; "));
        }

        /// <summary>
        /// Severity 0 means the server accepted the operation. Any other value throws with the step
        /// name and the server's message, for example "The link was refused: …".
        /// </summary>
        private static void Check(OperationReportDTO report, string what)
        {
            if (report.Severity != 0)
                throw new InvalidOperationException("The " + what + " was refused: " + report.Message);
        }

        /// <summary>
        /// Lists the build definitions, requests a build of the first one and prints its build
        /// results, then the last finished build with its log.
        /// </summary>
        public static void Builds(ProjectAreaWorkingCopy projectArea)
        {
            ITeamRepository repository = projectArea.Parent;
            BuildClient builds = BuildClient.DefaultInstance;

            IEnumerable<BuildDefinitionWrapper> definitions;
            IEnumerable<BuildFolderWrapper> folders;
            // Definitions and folders come back through out parameters; only the definitions are
            // used.
            builds.GetTopLevelDefinitions(repository, projectArea.DTO.ItemId, out definitions, out folders, new NullProgressMonitor());
            Console.WriteLine("Build definitions: " + string.Join(", ", definitions.Select(d => d.Id)));

            BuildDefinitionWrapper definition = definitions.First(d => d.Id == "nightly");
            // The check result is only printed; the request below is made whatever it says.
            BuildRequestCheckingResultDTO check = builds.BuildRequestCheck(repository, definition.ItemId);
            Console.WriteLine("Request check for " + definition.Id + ": " + check.CheckingResult);
            // The request names the definition by its id, not its item id, with two empty property
            // lists.
            builds.PostBuildRequest(repository, definition.Id, false, new List<BuildPropertyData>(), new List<BuildPropertyData>());

            // The list includes the build just requested. A result with an empty label prints as
            // "(requested)", and the state, status and seconds print only for COMPLETED.
            List<BuildResultWrapper> results = builds.GetBuildResultsWithReducedProfile(repository, definition.ItemId, true);
            Console.WriteLine("Builds of " + definition.Id + ":");
            foreach (BuildResultWrapper result in results)
                Console.WriteLine("    " + (string.IsNullOrEmpty(result.Label) ? "(requested)" : result.Label) + ": " + result.BuildState
                    + (result.BuildState == "COMPLETED" ? " " + result.BuildStatus + " in " + result.Duration / 1000 + " s" : "") + ", requested by " + result.Requestor);

            // The first completed result is reloaded as a full wrapper for its engine and
            // contributions. First throws if no build has completed.
            BuildResultWrapper finished = builds.GetBuildResultWrapper(repository, results.First(r => r.BuildState == "COMPLETED").ItemId, new NullProgressMonitor());
            Console.WriteLine("Build " + finished.Label + " on " + finished.BuildEngineId + ": " + finished.BuildStatus);
            foreach (BuildResultContributionWrapper log in builds.FilterBuildResultContributions(finished.BuildResultContributionWrappers, BuildResultContributionType.Log, new NullProgressMonitor()))
            {
                Console.WriteLine("    log " + log.GetFileNamePropVal() + ":");
                // Zero-length lines of the log content are skipped.
                foreach (string line in builds.GetContent(repository, log.ContentId).Where(l => l.Length > 0))
                    Console.WriteLine("        " + line);
            }
        }

        /// <summary>Prints the development lines with their iterations and plans.</summary>
        public static void Plans(ProjectAreaWorkingCopy projectArea)
        {
            ITeamRepository repository = projectArea.Parent;
            foreach (PlanWrapper line in PlansClient.DefaultInstance.GetDevelopmentLines(repository, projectArea.DTO.ItemId, new NullProgressMonitor()))
            {
                Console.WriteLine("Plans of development line " + line.Label + ":");
                // The top-level children of the tree are the line's iterations. Each child is
                // handed to PrintIteration with the line it belongs to.
                PlanWrapper tree = PlansClient.DefaultInstance.GetIterationTreeForDevLine(repository, projectArea.DTO.ItemId, line.Label, line.ItemID, true, new NullProgressMonitor());
                foreach (PlanWrapper iteration in tree.GetChildren())
                    PrintIteration(projectArea, line, iteration, "    ");
            }
        }

        /// <summary>
        /// Child plans print with their planned work items. A child that is not a plan is treated
        /// as a nested iteration and recursed into with four more spaces of indent.
        /// </summary>
        private static void PrintIteration(ProjectAreaWorkingCopy projectArea, PlanWrapper line, PlanWrapper iteration, string indent)
        {
            Console.WriteLine(indent + "iteration " + iteration.Label);
            PlanWrapper below = PlansClient.DefaultInstance.GetIterationPlans(projectArea.Parent, 200, projectArea.DTO.ItemId, line.ItemID,
                iteration.Label, iteration.ItemID, new NullProgressMonitor());
            foreach (PlanWrapper child in below.GetChildren())
            {
                if (child.IsPlan)
                {
                    List<string> items = PlansClient.DefaultInstance.GetPlannedItems(projectArea.Parent, child.ItemID, projectArea.DTO.ItemId, null, new NullProgressMonitor());
                    // A plan with no planned items prints "none" instead of an empty list.
                    Console.WriteLine(indent + "    plan " + child.Label + " (" + child.Type + "), work items: "
                        + (items.Count > 0 ? string.Join(", ", items) : "none"));
                }
                else
                    PrintIteration(projectArea, line, child, indent + "    ");
            }
        }

        /// <summary>Lists the report folders and their reports.</summary>
        public static void Reports(ProjectAreaWorkingCopy projectArea)
        {
            Console.WriteLine("Reports:");
            foreach (ReportsFolderWrapper root in ReportsClient.DefaultInstance.GetRootFolders(projectArea.Parent, new NullProgressMonitor()))
            {
                // GetFolders and GetReports take the folder's ProjectAreaUUID, so each root folder
                // gets the project area's item id before PrintFolder walks it.
                root.ProjectAreaUUID = projectArea.DTO.ItemId;
                PrintFolder(projectArea, root, "    ");
            }
        }

        private static void PrintFolder(ProjectAreaWorkingCopy projectArea, ReportsFolderWrapper folder, string indent)
        {
            Console.WriteLine(indent + "folder " + folder.Name);
            // Subfolders print before the folder's reports, each one passing its own
            // ProjectAreaUUID, as returned, to the next level.
            foreach (ReportsFolderWrapper child in ReportsClient.DefaultInstance.GetFolders(projectArea.Parent, folder.FolderUUID, folder.ProjectAreaUUID, new NullProgressMonitor()))
                PrintFolder(projectArea, child, indent + "    ");
            foreach (ReportWrapper report in ReportsClient.DefaultInstance.GetReports(projectArea.Parent, folder.FolderUUID, folder.ProjectAreaUUID, new NullProgressMonitor()))
            {
                // PaName is set from the working copy before the report's WebURI is read and
                // printed.
                report.PaName = projectArea.DTO.Name;
                Console.WriteLine(indent + "    report " + report.Name + " -> " + report.WebURI);
            }
        }

        /// <summary>
        /// Subscribes to the project area's feed and prints its news once the feed manager has
        /// loaded them (it loads in the background and tells of new news by an event).
        /// </summary>
        public static void Feeds(ProjectAreaWorkingCopy projectArea)
        {
            // The handler can run on the feed manager's background thread. It stores news before
            // calling Set, so once Wait returns true the stored value can be read here.
            NewsEventArgs news = null;
            using (ManualResetEventSlim loaded = new ManualResetEventSlim())
            {
                EventHandler<NewsEventArgs> onNews = (sender, e) =>
                {
                    // Events that add no news are ignored and do not end the wait.
                    if (e.AddedNews != null && e.AddedNews.Length > 0)
                    {
                        news = e;
                        loaded.Set();
                    }
                };
                // The handler is attached before the feed is added, so news loaded right away is
                // not missed.
                FeedsEventMediator.DefaultInstance.NewsStatusChanged += onNews;
                try
                {
                    Channel channel;
                    FeedFactory.DefaultInstance().AddProjectAreaFeed(projectArea, out channel);
                    Console.WriteLine("Subscribed to the feed " + channel.getTitle());
                    // Waits up to 20 seconds. On timeout it throws with the channel's last error,
                    // and news is not read.
                    if (!loaded.Wait(TimeSpan.FromSeconds(20)))
                        throw new TimeoutException("No news from the feed; last error: " + channel.getLastError());
                    Console.WriteLine("News of " + news.Channel.getTitle() + ": " + news.Channel.getUnreadCount() + " unread");
                    foreach (NewsItem item in news.AddedNews)
                        Console.WriteLine("    " + item.LastUpdatedDate.ToString("u") + " " + item.getTitle() + ": " + item.getDescription());
                }
                finally
                {
                    // Detaching in finally keeps a later event from calling Set on the event once
                    // the using block has disposed it.
                    FeedsEventMediator.DefaultInstance.NewsStatusChanged -= onNews;
                }
            }
        }
    }
}
