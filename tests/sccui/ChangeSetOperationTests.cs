/*
 * Runs the operations the Pending Changes handlers start, against a workspace loaded into a fresh
 * sandbox for each test. The ComponentArtifact helper reads the sync view again on every call, so
 * each assertion sees the state left by the last operation. One test creates two change sets,
 * makes the first current again and discards the second. The other shows a baseline run stopping
 * on a change that is not checked in until the operation's pending changes instruction is set to
 * continue and the operation is run again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.sccui
{
    // The operations that the Pending Changes handlers (new change set, set current, discard, new
    // baseline) hand to the daemon, built from the sync view as the tree items build their
    // artifacts.
    [Collection(RepositoryClientCollection.Name)]
    public class ChangeSetOperationTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own server set-up, workspace
        /// and sandbox, and Dispose releases that set-up.
        /// </summary>
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
        private readonly string workspace;
        private readonly string sandbox;

        public ChangeSetOperationTests()
        {
            workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            sandbox = standIns.NewSandbox("pending");
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void NewChangeSetBecomesCurrentAnOlderOneCanBeMadeCurrentAgainAndTheOtherDiscarded()
        {
            // A new change set becomes the current one, and with none there before it is the only
            // outgoing change set.
            Assert.True(new CreateChangeSetOperation(new List<ComponentArtifact> { ComponentArtifact() }).Run(null));
            string first = Assert.Single(ComponentArtifact().component.OutgoingChangeSetsAfterBasis).ChangeSetItemId;
            Assert.Equal(first, ComponentArtifact().component.CurrentOutgoingChangeSetItemId);

            Assert.True(new CreateChangeSetOperation(new List<ComponentArtifact> { ComponentArtifact() }).Run(null));
            ComponentArtifact component = ComponentArtifact();
            Assert.Equal(2, component.component.OutgoingChangeSetsAfterBasis.Length);
            // The second change set takes over as current, so the first no longer is.
            Assert.NotEqual(first, component.component.CurrentOutgoingChangeSetItemId);

            ChangeSetSyncDTO firstDto = component.component.OutgoingChangeSetsAfterBasis.Single(c => c.ChangeSetItemId == first);
            // Making the first change set current needs its component artifact and its DTO from
            // the same sync view.
            Assert.True(new SetCurrentChangeSetOperation(new ChangeSetArtifact(component, firstDto, ArtifactStatus.OUTGOING)).Run(null));
            Assert.Equal(first, ComponentArtifact().component.CurrentOutgoingChangeSetItemId);

            string second = component.component.OutgoingChangeSetsAfterBasis.Single(c => c.ChangeSetItemId != first).ChangeSetItemId;
            // Discard takes the repository URL, the workspace id and the ids of the change sets to
            // drop.
            DiscardOperation discard = new DiscardOperation(standIns.Repository.ConnectionInfo.RepositoryURI, workspace, new[] { second });
            Assert.True(discard.Run(null));
            Assert.Equal(first, Assert.Single(ComponentArtifact().component.OutgoingChangeSetsAfterBasis).ChangeSetItemId);
        }

        [Fact]
        public void BaselineWaitsForUncheckedInChangesUntilTheUserGoesOn()
        {
            // The file is changed on disk but not checked in.
            File.WriteAllText(Path.Combine(sandbox, "App", "readme.txt"), "Not checked in\n");
            CreateBaselineOperation baseline = new CreateBaselineOperation(new List<ComponentArtifact> { ComponentArtifact() }, "Early", "A baseline");

            // The first run returns false and creates nothing: the result lists one configuration
            // with one unchecked-in change, and the repository still has only its initial
            // baseline.
            Assert.False(baseline.Run(null));
            Assert.Equal(1, Assert.Single(baseline.Result.ConfigurationsWithUncheckedInChanges).ChangeCount);
            Assert.Equal(new[] { "Initial Baseline" }, filesystemClient.GetBaselines(standIns.Repository, null, standIns.Component, null).BaselinesInRepository.Select(b => b.Name).ToArray());

            // The same operation object is run again after its instruction is set to continue, and
            // this time the baseline is created.
            baseline.PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
            Assert.True(baseline.Run(null));
            Assert.Equal("Early", Assert.Single(baseline.Result.Baselines).Name);
        }

        /// <summary>
        /// Each call builds a new artifact from the current sync view of the single workspace and
        /// component, so that results of earlier operations are visible.
        /// </summary>
        private ComponentArtifact ComponentArtifact()
        {
            WorkspaceSyncDTO workspaceDto = Assert.Single(filesystemClient.GetSyncView(sandbox, null).Workspaces);
            return new ComponentArtifact(new WorkspaceArtifact(sandbox, workspaceDto), Assert.Single(workspaceDto.Components));
        }
    }
}
