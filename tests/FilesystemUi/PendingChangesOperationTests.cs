/*
 * Drives the lock transfer, patch merge and change set accept operations, and runs the locks and
 * baseline searches, each against the server that the ScmStandIns field builds for the test and
 * that Dispose releases. The lock and accept tests first load alice's workspace into a sandbox so
 * that file item ids can be read from it. Each test then seeds locks, commits or baselines through
 * the server's SCM API. Results are checked on disk or by querying the server again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.service.rest;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.FilesystemUi
{
    // The operations the Pending Changes and Locks views hand to the daemon (hand locks over,
    // merge a pending patch, accept chosen change sets) and the locks search of the Locks view,
    // against the two stand-ins.
    [Collection(RepositoryClientCollection.Name)]
    public class PendingChangesOperationTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own
        /// server, repository, stream and component.
        /// </summary>
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
        private readonly string url;

        public PendingChangesOperationTests()
        {
            url = standIns.Repository.ConnectionInfo.RepositoryURI;
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void FindsLocksWithTheirNamesAndHandsTheUsersOwnOver()
        {
            string sandbox = LoadedSandbox(out _);
            standIns.Server.Scm.LockFile(standIns.Stream, standIns.Component, "App/readme.txt", "alice");
            standIns.Server.Scm.LockFile(standIns.Stream, standIns.Component, "App/src/main.c", "bob");
            string alice = standIns.Server.GetUserItemId("alice");
            string bob = standIns.Server.GetUserItemId("bob");
            // Item ids come from the resource properties of the loaded sandbox, which is why the
            // workspace is loaded before anything else.
            string readmeId = ItemId(sandbox, Path.Combine(sandbox, "App", "readme.txt"));
            string mainId = ItemId(sandbox, Path.Combine(sandbox, "App", "src", "main.c"));

            // The Locks view's search: alice's locks, named for display.
            LocksSearchData.LocksInfo found = LocksSearchData.GetLocks(standIns.Repository,
                new ParmsLockSearchCriteria { streamItemIds = new[] { standIns.Stream }, lockedByContributorId = alice }, null);
            // Flattens the workspace, component and contributor levels down to the locked
            // versionables. Only readme.txt comes back because the criteria ask for alice's locks
            // alone, although bob holds a lock on main.c in the same stream.
            Assert.Equal(new[] { readmeId }, found.Locks.SelectMany(w => w.ComponentLocks).SelectMany(c => c.ContributorLocks).SelectMany(l => l.Versionables).Select(v => v.ItemId).ToArray());
            // Keys maps each item id in the result to a display name: the file name for the file,
            // the stream and component names, and the user's full name for alice.
            Assert.Equal("readme.txt", found.Keys[readmeId]);
            Assert.Equal("Main", found.Keys[standIns.Stream]);
            Assert.Equal("Core", found.Keys[standIns.Component]);
            Assert.Equal("Alice Arden", found.Keys[alice]);

            // alice's lock on readme.txt passes to bob, and Run reports success by returning true.
            Assert.True(new TransferLocksOperation(null, new List<LockWrapper> { LockOf(readmeId, alice) }, new ContributorWorkingCopy(bob, standIns.Repository)).Run(null));
            Assert.Equal(new[] { bob }, Owners(readmeId));

            // Someone else's lock can't be handed over; it stays theirs.
            Assert.Equal(409, Assert.Throws<TeamRepositoryException>(() => new TransferLocksOperation(null, new List<LockWrapper> { LockOf(mainId, bob) }, new ContributorWorkingCopy(alice, standIns.Repository)).Run(null)).StatusCode);
            Assert.Equal(new[] { bob }, Owners(mainId));
        }

        [Fact]
        public void MergesNothingWhenNoPatchIsSelected()
        {
            // With an empty patch list the operation still succeeds, but it produces no result
            // object.
            MergePatchOperation none = new MergePatchOperation(new List<PatchArtifact>());
            Assert.True(none.Run(null));
            Assert.Null(none.Result);
        }

        [Fact]
        public void AcceptsChosenChangeSetsFromTheirWorkspaceOrByIdAlone()
        {
            string sandbox = LoadedSandbox(out string workspace);
            // Two separate commits by bob on the stream, one per file, give two change sets that
            // alice's workspace does not have yet.
            string first = standIns.Server.Scm.CommitFiles(standIns.Stream, standIns.Component, "bob", "Readme", new Dictionary<string, string> { { "App/readme.txt", "Hello again\n" } });
            string second = standIns.Server.Scm.CommitFiles(standIns.Stream, standIns.Component, "bob", "Main", new Dictionary<string, string> { { "App/src/main.c", "int main() { return 1; }\n" } });
            ParmsWorkspace target = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = workspace };

            // Takes both kinds of request at once. The first list names change sets and the
            // workspace to take them from (here the stream); the second names a change set by
            // repository and id only.
            WorkspaceUpdateByContentAcceptOperation accept = new WorkspaceUpdateByContentAcceptOperation(
                new List<ParmsWorkspaceAcceptDetailed> { new ParmsWorkspaceAcceptDetailed { workspace = target, changeSetItemIds = new[] { first },
                    sourceWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = standIns.Stream } } },
                new List<ParmsAcceptChangeSets> { new ParmsAcceptChangeSets { workspace = target,
                    changeSets = new[] { new ParmsChangeSet { repositoryUrl = url, changeSetItemId = second } } } });
            Assert.True(accept.Run(null));
            Assert.False(accept.Result.Cancelled);
            // The accept also updated the loaded sandbox, so both files on disk now hold the
            // committed contents.
            Assert.Equal("Hello again\n", File.ReadAllText(Path.Combine(sandbox, "App", "readme.txt")));
            Assert.Equal("int main() { return 1; }\n", File.ReadAllText(Path.Combine(sandbox, "App", "src", "main.c")));
        }

        [Fact]
        public void SearchesBaselinesByNameAndCreatorNewestFirst()
        {
            standIns.Server.Scm.CreateBaseline(standIns.Stream, standIns.Component, "rel-1", "alice");
            standIns.Server.Scm.CreateBaseline(standIns.Stream, standIns.Component, "Release 2", "bob");
            standIns.Server.Scm.CreateBaseline(standIns.Stream, standIns.Component, "Beta", "bob");

            // A case-insensitive "REL" within the component matches "rel-1" and "Release 2" but
            // not "Beta". "Release 2" was created later, so it comes first.
            Assert.Equal(new[] { "Release 2", "rel-1" }, Baselines(new ParmsBaselineSearchCriteria { name = "REL", nameIgnoreCase = true, componentItemId = standIns.Component }));
            // The same name matched case-sensitively, with no component given, finds none of the
            // three baselines.
            Assert.Empty(Baselines(new ParmsBaselineSearchCriteria { name = "REL" }));
            // A case-sensitive "rel" narrowed to alice as creator leaves only "rel-1".
            Assert.Equal(new[] { "rel-1" }, Baselines(new ParmsBaselineSearchCriteria { name = "rel", authorContributorItemId = standIns.Server.GetUserItemId("alice") }));
        }

        /// <summary>
        /// Runs the search synchronously through Compute, then maps the entries to baseline names
        /// in the order the search returned them.
        /// </summary>
        private string[] Baselines(ParmsBaselineSearchCriteria criteria)
        {
            BaselineSearchData search = new BaselineSearchData("baselines", criteria, standIns.Repository);
            search.Compute(null);
            return search.SearchEntries.Cast<BaselineViewObject>().Select(b => b.BaselineName).ToArray();
        }

        // alice's workspace on the stream, loaded into a new sandbox; returns the sandbox.
        private string LoadedSandbox(out string workspace)
        {
            workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Work", standIns.Stream);
            string sandbox = standIns.NewSandbox("operations");
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            return sandbox;
        }

        private string ItemId(string sandbox, string path)
        {
            return filesystemClient.GetResourceProperties(sandbox, path, null).ItemId;
        }

        private LockWrapper LockOf(string itemId, string owner)
        {
            // Builds a wrapper for the lock on itemId held by owner in the test stream and
            // component; the third argument stays null.
            return new LockWrapper(url, itemId, null, standIns.Component, standIns.Stream, owner);
        }

        private string[] Owners(string itemId)
        {
            // Reads the component's current locks in the stream from the server and returns the
            // ids of the contributors whose locks cover the item.
            WorkspaceLocks[] locks = ScmClient.DefaultInstance.FindLocksInComponent(standIns.Repository, standIns.Stream, standIns.Component, null);
            return locks.SelectMany(w => w.ComponentLocks).SelectMany(c => c.ContributorLocks)
                .Where(l => l.Versionables.Any(v => v.ItemId == itemId)).Select(l => l.Contributor.ItemId).ToArray();
        }
    }
}
