/*
 * Each test seeds the server in its constructor with a development line (Release 1.0 with two
 * sprints below it), three plans, two planned work items, and a report folder holding two reports.
 * Only then does it call Connect, so the client's first reads see the whole tree. The tests read
 * this data back through PlansClient.DefaultInstance and ReportsClient.DefaultInstance, or change
 * reports and check the result on the server. The fields keep the ids the server returned, so the
 * client's wrappers can be matched against them. The collection attribute makes these tests run
 * one after another with the rest of that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.plans.client;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.reports.client;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.repository;
using RepositoryServerStub;
using Tests.core;
using Xunit;

namespace Tests.clients
{
    // The plan and report jobs through the plans client and the reports client against the
    // stand-in: read the development lines, iterations and plans with their planned items; list
    // the report folders and reports and open one; and the ids the server doesn't know.
    [Collection(RepositoryClientCollection.Name)]
    public class PlansAndReportsClientTests : ClientTestBase
    {
        /// <summary>
        /// Ids the server handed back while seeding. The assertions compare the client's wrappers
        /// against these instead of reading them a second time.
        /// </summary>
        private readonly string mainLine;
        private readonly string release1;
        private readonly string sprint1;
        private readonly string sprint2;
        private readonly string releasePlan;
        private readonly string sprintPlan;
        private readonly string teamPlan;
        private readonly string aliceItem;
        private readonly string bobItem;
        private readonly string rootFolder;
        private readonly string projectFolder;
        private readonly string burndown;
        private readonly string velocity;

        public PlansAndReportsClientTests()
        {
            mainLine = Server.Plans.AddDevelopmentLine(ProjectAreaId, "main", "Main Development");
            // A null parent makes Release 1.0 a top iteration of the line, and both sprints are
            // nested below it.
            release1 = Server.Plans.AddIteration(mainLine, null, "1.0", "Release 1.0");
            sprint1 = Server.Plans.AddIteration(mainLine, release1, "s1", "Sprint 1");
            sprint2 = Server.Plans.AddIteration(mainLine, release1, "s2", "Sprint 2");
            // Sprint 1 is made current here. GetCurrentPlans later relies on this to decide which
            // plans count as current.
            Server.Plans.SetCurrentIteration(mainLine, sprint1);
            // Only the release plan is given an explicit type, and it is expected back as
            // PlanType.RELEASE_PLAN. The team plan is owned by the team area and belongs to Sprint
            // 2.
            releasePlan = Server.Plans.AddPlan(ProjectAreaId, release1, "Release 1.0 plan", PlanServices.ReleasePlan);
            sprintPlan = Server.Plans.AddPlan(ProjectAreaId, sprint1, "Sprint 1 plan");
            teamPlan = Server.Plans.AddPlan(TeamAreaId, sprint2, "Team A sprint 2");
            aliceItem = Server.WorkItems.AddWorkItem(ProjectAreaId, "task", "Plan the release", "alice");
            bobItem = Server.WorkItems.AddWorkItem(ProjectAreaId, "task", "Build the installer", "bob");
            // Both work items are planned on the sprint plan, and the test expects their numbers
            // back as "1" and "2". The team plan gets no items, so it serves as the empty case.
            Server.Plans.AddPlannedItem(sprintPlan, aliceItem);
            Server.Plans.AddPlannedItem(sprintPlan, bobItem);

            // One root folder with one project folder below it, holding Burndown and then Team
            // Velocity. The list and delete tests depend on this order.
            rootFolder = Server.Reports.AddRootFolder("Shared Reports");
            projectFolder = Server.Reports.AddFolder(rootFolder, ProjectAreaId, "Project One");
            burndown = Server.Reports.AddReport(projectFolder, ProjectAreaId, "Burndown");
            velocity = Server.Reports.AddReport(projectFolder, ProjectAreaId, "Team Velocity");
            // Connect is called only after all seeding is done.
            Connect();
        }

        [Fact]
        public void ReadsTheDevelopmentLinesIterationsAndPlans()
        {
            // The project has exactly one development line, so Assert.Single also proves that no
            // extra line is returned.
            List<PlanWrapper> lines = PlansClient.DefaultInstance.GetDevelopmentLines(Repository, ProjectAreaId, new NullProgressMonitor());
            PlanWrapper line = Assert.Single(lines);
            Assert.Equal("Main Development", line.Label);
            Assert.True(line.IsDevLine);

            // The line's tree lists only its top iteration, Release 1.0. The sprints are nested
            // below it and do not appear at this level.
            PlanWrapper tree = PlansClient.DefaultInstance.GetIterationTreeForDevLine(Repository, ProjectAreaId, line.Label, line.ItemID, false, null);
            Assert.Equal(new[] { "Release 1.0" }, tree.GetChildren().Select(c => c.Label).ToArray());

            // The plans of Sprint 1 (by the iteration's name) and the iterations below Release 1.0.
            PlanWrapper sprint = PlansClient.DefaultInstance.GetIterationPlans(Repository, 50, ProjectAreaId, mainLine, "Sprint 1", sprint1, null);
            // Sprint 1 holds only the sprint plan. The team plan belongs to Sprint 2 and must not
            // show up here.
            PlanWrapper plan = Assert.Single(sprint.GetChildren());
            Assert.Equal("Sprint 1 plan", plan.Label);
            Assert.True(plan.IsPlan);
            Assert.Equal(ProjectAreaId, plan.OwningProcessAreaID);
            PlanWrapper release = PlansClient.DefaultInstance.GetIterationPlans(Repository, 50, ProjectAreaId, mainLine, "Release 1.0", release1, null);
            // Release 1.0 lists its own plan first and then its two sprints, so index 0 is the
            // release plan whose type is checked next.
            Assert.Equal(new[] { "Release 1.0 plan", "Sprint 1", "Sprint 2" }, release.GetChildren().Select(c => c.Label).ToArray());
            Assert.Equal(PlanType.RELEASE_PLAN, release.GetChildren()[0].Type);

            // The current plans (of the current iteration and of the iteration holding it) hang
            // below their iterations; Sprint 2's plan is not current.
            ICollection<PlanWrapper> current = PlansClient.DefaultInstance.GetCurrentPlans(Repository, ProjectAreaId, new NullProgressMonitor());
            // The labels are sorted before comparing because the order of the collection isn't
            // asserted. Sprint 2 still appears as an iteration, only without a plan.
            Assert.Equal(new[] { "Release 1.0", "Sprint 1", "Sprint 2" }, current.Select(i => i.Label).OrderBy(l => l).ToArray());
            Assert.Equal(new[] { releasePlan }, current.Single(i => i.ItemID == release1).GetChildren().Select(c => c.ItemID).ToArray());
            Assert.Equal(new[] { sprintPlan }, current.Single(i => i.ItemID == sprint1).GetChildren().Select(c => c.ItemID).ToArray());
            Assert.False(current.Single(i => i.ItemID == sprint2).HasChildren);

            // For Bob, the assertion expects that none of the returned iterations carries a plan.
            ICollection<PlanWrapper> mine = PlansClient.DefaultInstance.GetMyCurrentPlans(Repository, BobItemId, ProjectAreaId, null);
            Assert.DoesNotContain(mine, i => i.HasChildren);
        }

        [Fact]
        public void ReadsThePlannedItemsOfAPlan()
        {
            // Planned items come back as work item numbers in order. A null owner returns both,
            // while BobItemId narrows the list to Bob's item, "2".
            List<string> all = PlansClient.DefaultInstance.GetPlannedItems(Repository, sprintPlan, ProjectAreaId, null, new NullProgressMonitor());
            Assert.Equal(new[] { "1", "2" }, all);

            List<string> bobs = PlansClient.DefaultInstance.GetPlannedItems(Repository, sprintPlan, ProjectAreaId, BobItemId, null);
            Assert.Equal(new[] { "2" }, bobs);

            // A plan with no planned items yields an empty list. An id the server doesn't know
            // throws TeamRepositoryException instead of returning an empty list.
            Assert.Empty(PlansClient.DefaultInstance.GetPlannedItems(Repository, teamPlan, ProjectAreaId, null, null));
            Assert.Throws<TeamRepositoryException>(() => PlansClient.DefaultInstance.GetPlannedItems(Repository, "_noSuchPlan00000000000", ProjectAreaId, null, null));
        }

        [Fact]
        public void ListsTheReportsAndOpensOne()
        {
            Assert.True(ReportsClient.DefaultInstance.CanSeeReports(Repository, null));

            // The single root folder. Its FolderUUID is the key used to read the next level.
            ReportsFolderWrapper root = Assert.Single(ReportsClient.DefaultInstance.GetRootFolders(Repository, new NullProgressMonitor()));
            Assert.Equal("Shared Reports", root.Name);

            ReportsFolderWrapper folder = Assert.Single(ReportsClient.DefaultInstance.GetFolders(Repository, root.FolderUUID, ProjectAreaId, null));
            Assert.Equal(projectFolder, folder.FolderUUID);

            // Reports come back as Burndown and then Team Velocity, so index 1 is the velocity
            // report whose QueryUUID must equal the seeded id.
            ReportWrapper[] reports = ReportsClient.DefaultInstance.GetReports(Repository, folder.FolderUUID, ProjectAreaId, null);
            Assert.Equal(new[] { "Burndown", "Team Velocity" }, reports.Select(r => r.Name).ToArray());
            ReportWrapper report = reports[1];
            Assert.Equal(velocity, report.QueryUUID);

            // Opening a report opens its page of the web UI.
            report.PaName = "Project One";
            Assert.Equal(Repository.ConnectionInfo.RepositoryURI + "web/projects/Project%20One#action=com.ibm.team.reports.viewQuery&queryUUID="
                + velocity + "&name=Team Velocity", report.WebURI);
        }

        [Fact]
        public void RenamesDeletesAndMarksReportsDefault()
        {
            // The rename and the default flag are checked on the server side, not read back
            // through the client.
            ReportsClient.DefaultInstance.RenameReport(Repository, "Sprint Burndown", burndown, null);
            ReportsClient.DefaultInstance.SetReportAsDefault(Repository, burndown, null);
            Assert.Equal("Sprint Burndown", Server.Reports.ReportName(burndown));
            Assert.Equal(burndown, Server.Reports.DefaultReport(ProjectAreaId));

            ReportsClient.DefaultInstance.DeleteReport(Repository, velocity, null);
            // After the delete, the folder lists only the renamed report.
            Assert.Equal(new[] { "Sprint Burndown" }, ReportsClient.DefaultInstance.GetReports(Repository, projectFolder, ProjectAreaId, null).Select(r => r.Name).ToArray());

            // Deleting the same report again gives 404 in StatusCode. Deleting a folder that still
            // holds a report gives 409.
            TeamRepositoryException unknown = Assert.Throws<TeamRepositoryException>(() => ReportsClient.DefaultInstance.DeleteReport(Repository, velocity, null));
            Assert.Equal(404, unknown.StatusCode.Value);
            TeamRepositoryException notEmpty = Assert.Throws<TeamRepositoryException>(() => ReportsClient.DefaultInstance.DeleteFolder(Repository, projectFolder, null));
            Assert.Equal(409, notEmpty.StatusCode.Value);
        }
    }
}
