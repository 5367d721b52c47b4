/*
 * Runs the baseline and snapshot calls against a workspace loaded into a fresh sandbox for each
 * test. The test creates a baseline, changes and checks in a file, takes a snapshot, lists
 * snapshots and baselines, then replaces the component with the first baseline and checks that the
 * file is back on disk and in the server workspace.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The baseline and snapshot jobs that go through the daemon: create a baseline and a
    // snapshot, list them, replace a component with a baseline.
    [Collection(RepositoryClientCollection.Name)]
    public class BaselineTests : System.IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
        private readonly string workspace;
        private readonly string sandbox;
        private readonly ParmsWorkspace parmsWorkspace;

        public BaselineTests()
        {
            workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            sandbox = standIns.NewSandbox("baselines");
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            // The workspace parameters are built once and reused by the baseline request and the
            // replace request.
            parmsWorkspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = workspace };
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void CreatesBaselinesAndSnapshotsAndReplacesWithABaseline()
        {
            CreateBaselineResultDTO created = filesystemClient.CreateBaselines(BaselineRequest("First"), null);
            BaselineDTO first = Assert.Single(created.Baselines);
            Assert.Equal("First", first.Name);
            // The expected number is 2; the component already has the initial baseline, which is
            // listed last below.
            Assert.Equal(2, first.Id);
            Assert.Equal(standIns.Component, first.ComponentItemId);
            Assert.Equal("First", Assert.Single(filesystemClient.GetBaselines(standIns.Repository, workspace, standIns.Component, null).BaselineHistoryEntriesInWorkspace).Baseline.Name);

            string readme = Path.Combine(sandbox, "App", "readme.txt");
            File.WriteAllText(readme, "After the baseline\n");
            // Checking in the change means the workspace holds a change that the baseline does not
            // have when the snapshot is taken.
            filesystemClient.CheckInChanges(sandbox, readme, null);
            CreateSnapshotOperation snapshot = new CreateSnapshotOperation(new WorkspaceWrapper(parmsWorkspace.repositoryUrl, workspace, "Alice Dev", null, null, false), null, "Snap", "A snapshot", false);
            Assert.True(snapshot.Run(null));
            Assert.Equal("Snap", snapshot.Result.BaselineSet.Name);
            // The snapshot holds a single baseline id, one for the single component.
            Assert.Single(snapshot.Result.BaselineSet.BaselineItemIds);

            List<BaselineSetWorkingCopy> snapshots = filesystemClient.GetSnapshots(standIns.Repository,
                ScmClient.DefaultInstance.GetWorkspace(standIns.Repository, workspace, null).Workspace, null);
            Assert.Equal(new[] { "Snap" }, snapshots.Select(s => s.Name).ToArray());
            // Baselines are listed newest first. The snapshot added one named after it, before
            // "First" and the initial baseline.
            Assert.Equal(new[] { "Snap", "First", "Initial Baseline" }, filesystemClient.GetBaselines(standIns.Repository, null, standIns.Component, null).BaselinesInRepository.Select(b => b.Name).ToArray());

            ParmsWorkspaceComponentReplaceWithBaseline replace = new ParmsWorkspaceComponentReplaceWithBaseline
            {
                workspace = parmsWorkspace,
                baseline = new ParmsBaseline { repositoryUrl = parmsWorkspace.repositoryUrl, baselineItemId = first.ItemId },
            };
            // Replacing the component with "First" drops the change checked in after it, so the
            // file goes back to its content at that baseline, both in the sandbox and in the
            // server's copy of the workspace.
            Assert.True(new WorkspaceUpdateByReplaceComponentOperation(new List<ParmsWorkspaceComponentReplaceWithBaseline> { replace }, false).Run(null));
            Assert.Equal("Hello\n", File.ReadAllText(readme));
            Assert.Equal("Hello\n", standIns.Server.Scm.FileContent(workspace, standIns.Component, "App/readme.txt"));
        }

        /// <summary>
        /// Builds one create request for the single component, with the instruction of a new
        /// PendingChangesDilemma as its pending changes handler.
        /// </summary>
        private ParmsCreateBaselines BaselineRequest(string name)
        {
            return new ParmsCreateBaselines
            {
                requests = new[] { new ParmsCreateBaselineRequest { workspace = parmsWorkspace, componentItemId = standIns.Component, name = name, comment = "A baseline" } },
                pendingChangesDilemmaHandler = new PendingChangesDilemma().Instruction,
            };
        }
    }
}
