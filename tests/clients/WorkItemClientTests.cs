/*
 * Each test seeds two defects and a task, numbered 1 to 3 in creation order, plus one comment and
 * two stored queries. It then connects and opens the project area that several client calls take.
 * Reads go through QueryClient.DefaultInstance and WorkItemClient.DefaultInstance. Writes go
 * through SaveWorkItem and are checked both in the returned OperationReportDTO and in the server's
 * own snapshot from Server.WorkItems.Get. In these reports Severity 0 marks success and 4 an
 * error. Every save passes the StateId read earlier, so a change on the server between that read
 * and the save makes the save fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using RepositoryServerStub;
using Tests.core;
using Xunit;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;

namespace Tests.clients
{
    // The work item jobs through the query client and the work item client against the stand-in:
    // run a query and read its results, open, create and save a work item, link work items, read
    // a work item's history; and the failures the client is told of.
    [Collection(RepositoryClientCollection.Name)]
    public class WorkItemClientTests : ClientTestBase
    {
        /// <summary>
        /// The link type id used to build the addLink and removeLink commands, and expected back in
        /// LinkTypes.
        /// </summary>
        private const string RelatedLink = "com.ibm.team.workitem.linktype.relatedworkitem";

        private readonly string crashItem;
        private readonly string slowItem;
        private readonly string docsItem;
        private readonly string openDefectsQuery;
        private readonly IWorkItemClient workItems = WorkItemClient.DefaultInstance;
        private readonly IQueryClient queries = QueryClient.DefaultInstance;
        /// <summary>
        /// Opened once the client is connected. The query, create and search calls take it in place
        /// of the repository.
        /// </summary>
        private readonly ProjectAreaWorkingCopy projectArea;

        public WorkItemClientTests()
        {
            // The fourth argument is the owner and the fifth the creator, as OpensAWorkItem reads
            // back (owner Alice Arden, creator Bob Bryce). Only the crash item gets a description.
            crashItem = Server.WorkItems.AddWorkItem(ProjectAreaId, "defect", "Crash on start", "alice", "bob", "It crashes.");
            slowItem = Server.WorkItems.AddWorkItem(ProjectAreaId, "defect", "Slow search", "bob", "alice");
            docsItem = Server.WorkItems.AddWorkItem(ProjectAreaId, "task", "Write the docs", "alice", "alice");
            Server.WorkItems.AddComment(crashItem, "bob", "Seen on every start.");
            // Alice's query selects unresolved defects. Bob's query exists so that listing the
            // logged-in user's queries has something to leave out.
            openDefectsQuery = Server.WorkItems.AddQuery(ProjectAreaId, "alice", "Open defects", "type=defect", "state!=resolved");
            Server.WorkItems.AddQuery(ProjectAreaId, "bob", "Bob's work", "owner=bob");
            Connect();
            // Opening the project area needs the connection, so it has to follow Connect.
            projectArea = OpenProjectArea();
        }

        [Fact]
        public void RunsAStoredQueryAndReadsItsResults()
        {
            // Only Alice's query comes back, which shows the list is filtered by the logged-in
            // contributor.
            QueryDTO[] mine = queries.GetQueriesForLoggedInContributor(projectArea, new NullProgressMonitor());
            QueryDTO query = Assert.Single(mine);
            Assert.Equal("Open defects", query.Name);
            Assert.Equal(openDefectsQuery, query.ItemId);
            // CurrentCount is 2 because both defects are still unresolved at this point.
            Assert.Equal(2, queries.GetQuery(query.ItemId, Repository, null).CurrentCount);

            // A start of 0 and a page size of 50 cover every row. With no column ids, the default
            // five headers are returned.
            ResultSetDTO results = queries.PostGetResultSetByQueryItemId(0, 50, query.ItemId, Repository, new NullProgressMonitor());

            Assert.Equal(2, results.TotalCount);
            Assert.Equal(new[] { "id", "workItemType", "summary", "owner", "internalState" }, results.Headers.Select(h => h.AttributeId).ToArray());
            Assert.Equal(new[] { crashItem, slowItem }, results.Rows.Select(r => r.ItemId).ToArray());
            // Labels follow the header order. The owner is shown by display name and the state by
            // its label, not by their ids.
            Assert.Equal(new[] { "1", "Defect", "Crash on start", "Alice Arden", "New" }, results.Rows[0].Labels);

            // Resolving the crash takes it out of the query's results.
            WorkItemDTO crash = workItems.GetWorkItem(crashItem, Repository, true, false, false, false, null);
            // The resolve goes through a save with no attribute changes, only the action. Severity
            // 0 means it succeeded.
            Assert.Equal(0, workItems.SaveWorkItem(crashItem, crash.StateId, Repository, null, null, null, null, WorkItemServices.ActionResolve, null).Severity);
            // This overload limits the columns, so the one remaining row carries only the id and
            // summary labels.
            ResultSetDTO after = queries.PostGetResultSetByQueryItemId(0, 50, query.ItemId, new[] { "id", "summary" }, Repository, null);
            ResultRowDTO row = Assert.Single(after.Rows);
            Assert.Equal(new[] { "2", "Slow search" }, row.Labels);

            // The recorded request proves that the column choice was sent by POST as a
            // columnIdentifiers parameter.
            RecordedRequest request = Server.Requests.Last(r => r.Path.EndsWith("/getResultSet", StringComparison.Ordinal));
            Assert.Equal("POST", request.HttpMethod);
            Assert.Contains(new KeyValuePair<string, string>("columnIdentifiers", "summary"), request.Parameters);
        }

        [Fact]
        public void FindsWorkItemsByNumberAndByText()
        {
            // Text made of a number with spaces around it finds the work item by that number, so "
            // 3 " finds the task.
            WorkItemSummaryPage byNumber = queries.GetResults(0, 10, " 3 ", projectArea, false, true, new NullProgressMonitor());
            WorkItemSummaryDTO docs = Assert.Single(byNumber.WorkItemSummaryDTOs);
            Assert.Equal(docsItem, docs.WorkItemItemId);
            Assert.Equal("Task", docs.TypeName);

            // Other text is matched against summaries: "search" hits only "Slow search".
            WorkItemSummaryPage byText = queries.GetResults(0, 10, "search", projectArea, false, true, null);
            Assert.Equal(new[] { slowItem }, byText.WorkItemSummaryDTOs.Select(s => s.WorkItemItemId).ToArray());
        }

        [Fact]
        public void OpensAWorkItem()
        {
            // The first flag asks for attributes. The lookup by number below passes false and gets
            // null Attributes.
            WorkItemDTO crash = workItems.GetWorkItem(crashItem, Repository, true, false, false, false, new NullProgressMonitor());

            Assert.Equal(1, crash.Id);
            Assert.Equal("Crash on start", crash.Summary);
            Assert.Equal("It crashes.", crash.Description);
            Assert.Equal("New", crash.State.Label);
            Assert.Equal("defect", crash.WorkItemType.Id);
            Assert.Equal("Alice Arden", crash.Owner.Label);
            Assert.Equal("Bob Bryce", crash.Creator.Name);
            Assert.Equal("Seen on every start.", Assert.Single(crash.Comments).Content);
            // The attributes carry their own classes, as the editor reads them.
            Dictionary<string, object> attributes = crash.Attributes.ToDictionary(a => a.Key, a => a.Value);
            // Each attribute value is read as the DTO class the editor expects: ContentDTO for
            // text, UIItemDTO for id and state.
            Assert.Equal("Crash on start", ((ContentDTO)attributes["summary"]).Content);
            Assert.Equal("1", ((UIItemDTO)attributes["id"]).Id);
            Assert.Equal("new", ((UIItemDTO)attributes["internalState"]).Id);

            // A lookup by number with every include flag false returns the work item without
            // attributes.
            WorkItemDTO byNumber = workItems.GetWorkItemById("2", Repository, false, false, false, false, null);
            Assert.Equal(slowItem, byNumber.ItemId);
            Assert.Null(byNumber.Attributes);

            // Naming attributes returns only those, in the order they were asked for.
            WorkItemDTO some = workItems.GetWorkItemAttributes(docsItem, null, Repository, new[] { "id", "projectArea" }, null);
            Assert.Equal(new[] { "id", "projectArea" }, some.Attributes.Select(a => a.Key).ToArray());
        }

        [Fact]
        public void CreatesAWorkItem()
        {
            // A new work item isn't saved yet, so it has no item id. Its creator is the logged-in
            // user.
            WorkItemDTO fresh = workItems.GetNewWorkItem(projectArea, "task", null);
            Assert.Null(fresh.ItemId);
            Assert.Equal("New", fresh.State.Label);
            Assert.Equal("Alice Arden", fresh.Creator.Name);

            // Attribute ids and values pair by position. The owner value here is an item id, while
            // SavesAWorkItem passes a user id.
            OperationReportDTO report = workItems.SaveWorkItem(projectArea, "task", null,
                new[] { "summary", "description", "owner" }, new[] { "Add a logo", "On the start page", BobItemId },
                null, null, null, null, new NullProgressMonitor());

            Assert.Equal(0, report.Severity);
            // Number 4 follows the three seeded work items.
            Assert.Equal(4, report.WorkItem.Id);
            WorkItemSnapshot created = Server.WorkItems.Get(report.WorkItem.ItemId);
            Assert.Equal("Add a logo", created.Summary);
            Assert.Equal("task", created.TypeId);
            Assert.Equal("bob", created.OwnerUserId);
            Assert.Equal(WorkItemServices.StateNew, created.State);

            // Without a summary the server refuses, and nothing is created.
            OperationReportDTO refused = workItems.SaveWorkItem(projectArea, "task", null, new[] { "description" }, new[] { "No summary" }, null, null, null, null, null);
            // The refused save comes back as an error report with no work item.
            Assert.Equal(4, refused.Severity);
            Assert.Null(refused.WorkItem);
            Assert.Null(Server.WorkItems.Get(report.WorkItem.ItemId + "x"));
        }

        [Fact]
        public void SavesAWorkItem()
        {
            WorkItemDTO slow = workItems.GetWorkItem(slowItem, Repository, true, false, false, false, null);

            // The action moves the defect to In Progress within the same save, so the returned
            // StateId differs from the one read. internalComments adds a comment, which is the
            // only one the slow item then has.
            OperationReportDTO report = workItems.SaveWorkItem(slowItem, slow.StateId, Repository,
                new[] { "summary", "internalComments", "owner" }, new[] { "Slow search in large projects", "Looking into it.", "alice" },
                null, null, WorkItemServices.ActionStartWorking, new NullProgressMonitor());

            Assert.Equal(0, report.Severity);
            Assert.NotEqual(slow.StateId, report.WorkItem.StateId);
            Assert.Equal("In Progress", report.WorkItem.State.Label);
            WorkItemSnapshot saved = Server.WorkItems.Get(slowItem);
            Assert.Equal("Slow search in large projects", saved.Summary);
            Assert.Equal(WorkItemServices.StateInProgress, saved.State);
            Assert.Equal("alice", saved.OwnerUserId);
            Assert.Equal(new[] { "Looking into it." }, saved.Comments);

            // The actions the new state offers, as the editor asks for them.
            UIItemDTO[] actions = workItems.GetValues(slowItem, Repository, "actionValues", null, null, null, null, null);
            Assert.Equal(new[] { WorkItemServices.ActionStopWorking, WorkItemServices.ActionResolve }, actions.Select(a => a.Id).ToArray());
        }

        [Fact]
        public void ResolvesWorkItemsByTheirResolveAction()
        {
            // Each entry pairs a number with an item id. The crash (1) and the docs task (3) are
            // resolved in one call, with one report per entry.
            List<OperationReportDTO> reports = workItems.ResolveWorkItems(new List<com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO>
            {
                new com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO { Id = 1, WorkItemItemId = crashItem },
                new com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO { Id = 3, WorkItemItemId = docsItem },
            }, Repository, new NullProgressMonitor());

            Assert.Equal(new[] { 0, 0 }, reports.Select(r => r.Severity).ToArray());
            Assert.Equal(WorkItemServices.StateResolved, Server.WorkItems.Get(crashItem).State);
            Assert.Equal(WorkItemServices.StateResolved, Server.WorkItems.Get(docsItem).State);

            // A resolved work item offers no resolve action: an error report, and it stays as it is.
            OperationReportDTO again = Assert.Single(workItems.ResolveWorkItems(new List<com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO>
            {
                new com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO { Id = 1, WorkItemItemId = crashItem },
            }, Repository, null));
            // The error message names the number of the work item, "1".
            Assert.Equal(4, again.Severity);
            Assert.Contains("1", again.Message);
        }

        [Fact]
        public void LinksWorkItems()
        {
            // The second flag asks for links, and nothing is linked yet.
            WorkItemDTO crash = workItems.GetWorkItem(crashItem, Repository, false, true, false, false, null);
            Assert.Empty(crash.LinkTypes);

            // A link command is a JSON string. This one adds a related link whose target end is
            // the slow search item.
            string addLink = "{\"cmd\":\"addLink\",\"type\":\"" + RelatedLink + "\",\"end\":\"target\",\"itemId\":\"" + slowItem + "\"}";
            // Link commands go in the sixth argument, with no attribute changes in the same save.
            OperationReportDTO report = workItems.SaveWorkItem(crashItem, crash.StateId, Repository, null, null, new[] { addLink }, null, null, null);
            Assert.Equal(0, report.Severity);

            WorkItemDTO linked = workItems.GetWorkItem(crashItem, Repository, false, true, false, false, null);
            LinkTypeDTO related = Assert.Single(linked.LinkTypes);
            Assert.Equal(RelatedLink, related.Id);
            Assert.Equal("WorkItem", related.ItemType);
            // From the crash item's side the link points to the target end, so IsSource is false.
            // The comment shows the other item's type, number and summary.
            Assert.False(related.IsSource);
            LinkDTO link = Assert.Single(related.LinkDTOs);
            Assert.Equal(slowItem, link.ItemId);
            Assert.Equal("Defect 2: Slow search", link.Comment);

            // The other end has the link too, from its side.
            LinkTypeDTO back = Assert.Single(workItems.GetWorkItem(slowItem, Repository, false, true, false, false, null).LinkTypes);
            // Seen from the slow item, the same link has IsSource true and points back at the
            // crash.
            Assert.True(back.IsSource);
            Assert.Equal(crashItem, Assert.Single(back.LinkDTOs).ItemId);

            // Swapping the command name removes the same link. linked.StateId is used because that
            // read came after the add.
            string removeLink = addLink.Replace("addLink", "removeLink");
            workItems.SaveWorkItem(crashItem, linked.StateId, Repository, null, null, new[] { removeLink }, null, null, null);
            // The removal clears both ends on the server.
            Assert.Empty(Server.WorkItems.Get(crashItem).Links);
            Assert.Empty(Server.WorkItems.Get(slowItem).Links);
        }

        [Fact]
        public void ReadsTheHistoryOfAWorkItem()
        {
            WorkItemDTO docs = workItems.GetWorkItem(docsItem, Repository, true, false, false, false, null);
            // The second save needs first.WorkItem.StateId, because docs.StateId is stale once the
            // first save has gone through.
            OperationReportDTO first = workItems.SaveWorkItem(docsItem, docs.StateId, Repository, new[] { "summary" }, new[] { "Write the user guide" }, null, null, null, null);
            workItems.SaveWorkItem(docsItem, first.WorkItem.StateId, Repository, null, null, null, null, WorkItemServices.ActionResolve, null);

            // The history lists the creation and then one change per save, oldest first, each
            // credited to alice.
            WorkItemDTO history = workItems.GetWorkItemHistory(docsItem, Repository, null, new NullProgressMonitor());

            Assert.Equal(new[] { "Created", "Summary: Write the docs → Write the user guide", "Status: New → Resolved" },
                history.Changes.Select(c => c.Content).ToArray());
            Assert.Equal(new[] { "alice", "alice", "alice" }, history.Changes.Select(c => c.ModifiedBy.UserId).ToArray());
            // A history read carries only changes, not attributes.
            Assert.Null(history.Attributes);
        }

        [Fact]
        public void AnUnknownWorkItemIsReportedAsNotFound()
        {
            // An unknown item id gives 404 and carries the name of the server's exception type.
            TeamRepositoryException byItemId = Assert.Throws<TeamRepositoryException>(
                () => workItems.GetWorkItem("_noSuchWorkItem000000000", Repository, true, false, false, false, null));
            Assert.Equal(404, byItemId.StatusCode.Value);
            Assert.Equal("com.ibm.team.repository.common.ItemNotFoundException", byItemId.RemoteExceptionType);

            // An unknown number is reported with 404 as well.
            TeamRepositoryException byNumber = Assert.Throws<TeamRepositoryException>(
                () => workItems.GetWorkItemById("99", Repository, false, false, false, false, null));
            Assert.Equal(404, byNumber.StatusCode.Value);
        }

        [Fact]
        public void ASaveOnAStaleStateIsRefused()
        {
            WorkItemDTO crash = workItems.GetWorkItem(crashItem, Repository, true, false, false, false, null);
            // Someone else saves the work item meanwhile.
            Server.WorkItems.AddComment(crashItem, "bob", "Still crashing.");

            // The StateId passed here was read before the comment was added, so it no longer
            // matches the server.
            OperationReportDTO report = workItems.SaveWorkItem(crashItem, crash.StateId, Repository,
                new[] { "summary" }, new[] { "Crash on every start" }, null, null, null, null);

            // The refusal is an error report with a single "Stale data" info and no work item. The
            // summary on the server stays unchanged.
            Assert.Equal(4, report.Severity);
            Assert.Contains("changed by another user", report.Message);
            Assert.Equal("Stale data", Assert.Single(report.Infos).Summary);
            Assert.Null(report.WorkItem);
            Assert.Equal("Crash on start", Server.WorkItems.Get(crashItem).Summary);
        }
    }
}
