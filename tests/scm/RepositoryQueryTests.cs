/*
 * Checks ScmClient's browse and search queries against a repository where the current user and
 * another user each own a workspace that flows to the stream Main. Only the current user's
 * workspace id is kept; the other workspace is looked up by name where needed. Tests cover what a
 * user may see of private workspaces, name and owner pattern matching with a result limit, and
 * server errors arriving as TeamRepositoryException. They also cover the component, snapshot,
 * baseline and lock listings. Names flattens a WorkspaceListDTO to workspace names and treats
 * missing Items as empty.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.searchdata;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The browse and search jobs of the source-control client that ask the repository directly
    // (ScmClient): workspaces and streams, components, snapshots, baselines and locks.
    [Collection(RepositoryClientCollection.Name)]
    public class RepositoryQueryTests : System.IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly ScmClient scmClient = ScmClient.DefaultInstance;
        /// <summary>
        /// Id of the current user's workspace; the other user's id is not kept.
        /// </summary>
        private readonly string aliceWorkspace;

        public RepositoryQueryTests()
        {
            aliceWorkspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            // Created only so the tests can show that the current user cannot see it.
            standIns.Server.Scm.AddWorkspace("bob", "Bob Dev", standIns.Stream);
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void ListsAndSearchesWorkspacesAndStreams()
        {
            // Only the current user's own workspaces come back: one, which is not a stream and is
            // owned by that user.
            Workspace[] mine = scmClient.GetCurrentContributorWorkspaces(standIns.Repository, null);
            Assert.Equal(new[] { "Alice Dev" }, mine.Select(w => w.Name).ToArray());
            Assert.False(mine[0].Stream);
            Assert.Equal(standIns.Server.GetUserItemId("alice"), mine[0].Owner.ItemId);

            // Bob's workspace is private: alice sees only her own.
            Assert.Equal(new[] { "Alice Dev" }, scmClient.GetWorkspaces(standIns.Repository, null).Select(w => w.Name).ToArray());

            // Streams are listed per project area, so the area's working copy is fetched first
            // through ProcessClient.
            ProjectAreaWorkingCopy projectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(standIns.Repository, standIns.ProjectArea, null);
            Workspace stream = Assert.Single(scmClient.GetStreamsForProjectArea(projectArea, null));
            Assert.Equal("Main", stream.Name);
            Assert.True(stream.Stream);
            // A stream is owned by its project area, not by a contributor.
            Assert.IsAssignableFrom<com.ibm.team.process.IProjectAreaHandle>(stream.Owner);

            // With no pattern, the stream and the visible workspace both come back, the stream
            // first; the other user's private workspace is absent.
            Assert.Equal(new[] { "Main", "Alice Dev" }, Names(scmClient.GetWorkspacesAndStreamsBasedOnCriteria(standIns.Repository, null, null, null)));
            // Patterns use * as a wildcard and ignore case: "ma*" finds Main, and "*dev" finds the
            // workspace.
            Assert.Equal(new[] { "Main" }, Names(scmClient.GetStreamsBasedOnCriteria(standIns.Repository, "ma*", null, null)));
            Assert.Equal(new[] { "Alice Dev" }, Names(scmClient.GetWorkspacesBasedOnCriteria(standIns.Repository, "*dev", null, null)));
            // The owner's name matches too.
            Assert.Equal(new[] { "Main" }, Names(scmClient.GetWorkspacesAndStreamsBasedOnCriteria(standIns.Repository, "Project*", null, null)));
            // The third argument caps the result count: "*" matches two items, and a limit of 1
            // returns one.
            Assert.Single(Names(scmClient.GetWorkspacesAndStreamsBasedOnCriteria(standIns.Repository, "*", 1, null)));

            // The full DTO adds components and flow targets; the single flow target is the stream.
            WorkspaceDTO workspace = scmClient.GetWorkspace(standIns.Repository, aliceWorkspace, null);
            Assert.Equal("Alice Dev", workspace.Workspace.Name);
            Assert.Equal(new[] { "Core" }, workspace.Components.Select(c => c.Name).ToArray());
            Assert.Equal(new[] { standIns.Stream }, workspace.FlowTargets.Select(w => w.ItemId).ToArray());
        }

        [Fact]
        public void AnUnknownWorkspaceIsReportedByTheServer()
        {
            // An id that does not exist gives a 404 that carries the server's exception type name.
            TeamRepositoryException e = Assert.Throws<TeamRepositoryException>(() => scmClient.GetWorkspace(standIns.Repository, "_NoSuchWorkspace00000000", null));
            Assert.Equal(404, e.StatusCode);
            Assert.Equal("com.ibm.team.repository.common.ItemNotFoundException", e.RemoteExceptionType);

            // Bob's private workspace is as unknown to alice.
            string bobs = standIns.Server.Scm.FindWorkspace("Bob Dev");
            // Reading a workspace that exists but is private to another user also throws.
            Assert.Throws<TeamRepositoryException>(() => scmClient.GetWorkspace(standIns.Repository, bobs, null));
        }

        [Fact]
        public void ListsComponentsSnapshotsBaselinesAndLocks()
        {
            // The other user's snapshot of the stream and lock on readme feed the snapshot,
            // baseline and lock listings below.
            standIns.Server.Scm.CreateSnapshot(standIns.Stream, "Release 1", "bob");
            standIns.Server.Scm.LockFile(standIns.Stream, standIns.Component, "App/readme.txt", "bob");

            List<ScmComponent> all = scmClient.GetAllComponentsInRepository(standIns.Repository, null);
            Assert.Equal(new[] { "Core" }, all.Select(c => c.Name).ToArray());
            // The component is owned by the current user, so the other user's list is empty.
            Assert.Equal(new[] { "Core" }, scmClient.GetComponentsOwnedByContributor(standIns.Repository, standIns.Server.GetUserItemId("alice"), null).Select(c => c.Name).ToArray());
            Assert.Empty(scmClient.GetComponentsOwnedByContributor(standIns.Repository, standIns.Server.GetUserItemId("bob"), null));
            // A name filter that matches nothing gives an empty list; Assert.Empty would fail on
            // null.
            Assert.Empty(scmClient.GetAllComponentsInRepository(standIns.Repository, "nothing", true, null));
            Assert.Equal(new[] { standIns.Component }, scmClient.GetComponentsByWorkspace(standIns.Repository, aliceWorkspace, null).Select(c => c.ItemId).ToArray());

            // Snapshots are filtered by name text and by owning workspace or stream; the stream
            // has the one created above.
            ScmSnapshotList snapshots = scmClient.GetSnapshots(standIns.Repository, "Release", standIns.Stream, null);
            ScmSnapshot snapshot = Assert.Single(snapshots.Snapshots);
            Assert.Equal("Release 1", snapshot.Name);
            Assert.Equal("Bob Bryce", snapshot.Creator.Name);
            Assert.Equal("Main", snapshot.Owner.Name);
            Assert.Single(snapshot.BaselineItemIds);
            Assert.Equal("Release 1", scmClient.GetSnapshot(standIns.Repository, snapshot.ItemId, null).Name);
            // The workspace owns no snapshots, even though it flows to the stream that does.
            Assert.Empty(scmClient.GetSnapshots(standIns.Repository, "Release", aliceWorkspace, null).Snapshots);

            // The snapshot shows up as the stream's single baseline set, with the same name and
            // the same baseline ids.
            BaselineSet baselineSet = Assert.Single(scmClient.GetBaselines(standIns.Repository, standIns.Stream, null));
            Assert.Equal("Release 1", baselineSet.Name);
            Assert.Equal(snapshot.BaselineItemIds, baselineSet.Baselines.Select(b => b.ItemId).ToArray());

            // Locks are grouped by workspace, then component, then contributor, then versionable;
            // each level here holds one entry.
            WorkspaceLocks locks = Assert.Single(scmClient.FindLocksInComponent(standIns.Repository, standIns.Stream, standIns.Component, null));
            Assert.Equal(standIns.Stream, locks.Workspace.ItemId);
            ContributorLocks byBob = Assert.Single(Assert.Single(locks.ComponentLocks).ContributorLocks);
            Assert.Equal(standIns.Server.GetUserItemId("bob"), byBob.Contributor.ItemId);
            Assert.Single(byBob.Versionables);
        }

        [Fact]
        public void AFileSearchTheServerFailsIsReportedNotShownAsAResult()
        {
            // The search view shows the error it is handed; an empty list would read as "no files".
            FileSearchData search = new FileSearchData("Files", new ParmsFileSearchCriteria { locationItemId = "_NoSuchWorkspace00000000" }, standIns.Repository);
            // The server's failure for an unknown location must leave Compute as an exception and
            // not as an empty list.
            Assert.Throws<TeamRepositoryException>(() => search.Compute(null));
        }

        private static string[] Names(WorkspaceListDTO list)
        {
            // Items can be null for an empty result; the fallback maps that to an empty array.
            return (list.Items ?? new WorkspaceListItemDTO[0]).Select(i => i.Workspace.Name).ToArray();
        }
    }
}
