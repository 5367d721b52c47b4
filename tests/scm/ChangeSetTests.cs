/*
 * Runs change set operations against a repository workspace loaded into a local sandbox. Each test
 * writes files, checks them in, and runs one or more of suspend, resume, discard, undo, complete,
 * reverse or patch merge. It then checks the sandbox files, the sync view and the server's
 * history. The constructor creates a new workspace on the shared stream and loads it, and Dispose
 * releases the ScmStandIns instance. The private helpers re-read the sync view on every call, so
 * each assertion sees the state left by the last operation.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // Change sets taken out of a workspace and back: suspend, resume, discard (the Pending Changes
    // view's operations), undoing some changes of a checked-in change set, and change sets reversed
    // into pending patches that are merged into the sandbox or dropped.
    [Collection(RepositoryClientCollection.Name)]
    public class ChangeSetTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so each test gets its own
        /// ScmStandIns and sandbox; Dispose releases it again.
        /// </summary>
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
        private readonly string workspace;
        private readonly string sandbox;
        private readonly string readme;

        public ChangeSetTests()
        {
            // The workspace belongs to alice and starts from the shared stream, so work checked in
            // here shows as outgoing relative to that stream.
            workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Work", standIns.Stream);
            sandbox = standIns.NewSandbox("changesets");
            // The assertions below rely on the loaded App/readme.txt holding "Hello\n" and on
            // App/src/main.c existing.
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            readme = Path.Combine(sandbox, "App", "readme.txt");
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void SuspendsResumesAndDiscardsAChangeSet()
        {
            File.WriteAllText(readme, "Suspended work\n");
            // Checking in only the readme must yield exactly one change set. Its id is matched
            // later against the suspended list, the history and the resume call.
            string changeSet = Assert.Single(filesystemClient.CheckInChanges(sandbox, readme, null).ChangeSetsCommitted);

            // Suspends the single outgoing change set. The readme reverts to its loaded content,
            // and the change set moves from outgoing to the component's suspended list.
            Assert.True(new SuspendOperation(Outgoing()).Run(null));
            Assert.Equal("Hello\n", File.ReadAllText(readme));
            Assert.Empty(Component().OutgoingChangeSetsAfterBasis);
            Assert.Equal(changeSet, Assert.Single(Component().Suspended).ChangeSetItemId);

            ComponentArtifact component = ComponentArtifact();
            // Resume takes artifacts built from the suspended list with Suspended status, not the
            // Outgoing ones that Outgoing() returns.
            ResumeOperation resume = new ResumeOperation(component.component.Suspended.Select(cs => new ChangeSetArtifact(component, cs, ArtifactStatus.Suspended)).ToList());
            Assert.True(resume.Run(null));
            Assert.Equal("Suspended work\n", File.ReadAllText(readme));
            Assert.Empty(Component().Suspended);

            // Unchecked-in changes stop a discard, until the caller goes on.
            File.WriteAllText(Path.Combine(sandbox, "App", "src", "main.c"), "local\n");
            // The same discard parameters serve both attempts and the resume call below; only the
            // dilemma instruction changes between them.
            ParmsDiscardChangeSets discard = new ParmsDiscardChangeSets();
            discard.workspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = workspace };
            discard.changeSetItemIds = new[] { changeSet };
            discard.pendingChangesDilemmaHandler = new ParmsPendingChangesDilemmaHandler { pendingChangesInstruction = "cancel" };
            // With "cancel", the unchecked-in main.c edit is reported and nothing is discarded.
            Assert.NotEmpty(filesystemClient.DiscardChangeSets(discard, null).ConfigurationsWithUncheckedInChanges);
            discard.pendingChangesDilemmaHandler.pendingChangesInstruction = "continue";
            // With "continue", the discard goes ahead. The readme returns to "Hello\n", main.c
            // keeps its local edit, and the change set leaves the workspace history.
            Assert.False(filesystemClient.DiscardChangeSets(discard, null).Cancelled);
            Assert.Equal("Hello\n", File.ReadAllText(readme));
            Assert.Equal("local\n", File.ReadAllText(Path.Combine(sandbox, "App", "src", "main.c")));
            Assert.DoesNotContain(changeSet, standIns.Server.Scm.ChangeSetHistory(workspace, standIns.Component));
            Assert.Empty(Component().Suspended);

            // Only a suspended change set can be resumed.
            TeamRepositoryException e = Assert.Throws<TeamRepositoryException>(() => filesystemClient.ResumeChangeSets(sandbox,
                new ParmsResumeChangeSets { workspace = discard.workspace, changeSetItemIds = new[] { changeSet }, pendingChangesDilemmaHandler = discard.pendingChangesDilemmaHandler }, null));
            // 409 is the HTTP Conflict status; here the repository returns it for a change set
            // that is no longer suspended.
            Assert.Equal(409, e.StatusCode);
        }

        [Fact]
        public void UndoesOneChangeOfACheckedInChangeSet()
        {
            string main = Path.Combine(sandbox, "App", "src", "main.c");
            File.WriteAllText(readme, "Changed\n");
            File.WriteAllText(main, "int main() { return 2; }\n");
            // Checking in the whole App folder puts both edits into one change set.
            string changeSet = Assert.Single(filesystemClient.CheckInChanges(sandbox, Path.Combine(sandbox, "App"), null).ChangeSetsCommitted);

            ChangeSetArtifact artifact = Outgoing().Single();
            // Finds the readme's change among the folder-grouped changes by its path hint; Single
            // fails unless exactly one change matches.
            ChangeSyncDTO readmeChange = artifact.changeSet.Changes.SelectMany(f => f.Changes).Single(c => c.PathHint == "/App/readme.txt");
            UndoCheckedInChangesOperation undo = new UndoCheckedInChangesOperation(new List<ChangeArtifact> { new ChangeArtifact(artifact, readmeChange) });
            // Undoing only that change reverts the readme in the sandbox and drops it from the
            // change set, while main.c's edit stays checked in.
            Assert.True(undo.Run(null));

            Assert.Equal("Hello\n", File.ReadAllText(readme));
            Assert.Equal("int main() { return 2; }\n", File.ReadAllText(main));
            ChangeSetSyncDTO after = Assert.Single(Component().OutgoingChangeSetsAfterBasis);
            Assert.Equal("/App/src/main.c", after.Changes.SelectMany(f => f.Changes).Single().PathHint);
            // The undo leaves no unresolved local change behind in the sandbox.
            Assert.Empty(Component().Unresolved);

            // A completed change set keeps its changes.
            filesystemClient.CompleteChangeSets(sandbox, new ParmsCompleteChangeSets { workspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = workspace }, changeSetItemIds = new[] { changeSet } }, null);
            // Builds one artifact per change across all outgoing change sets; here that is only
            // main.c's change, in the now completed change set.
            undo = new UndoCheckedInChangesOperation(Outgoing().SelectMany(cs => cs.changeSet.Changes.SelectMany(f => f.Changes).Select(c => new ChangeArtifact(cs, c))).ToList());
            // Undoing a change in a completed change set is refused with 409.
            Assert.Equal(409, Assert.Throws<TeamRepositoryException>(() => undo.Run(null)).StatusCode);
        }

        [Fact]
        public void ReversesAChangeSetIntoAPatchAndMergesIt()
        {
            string url = standIns.Repository.ConnectionInfo.RepositoryURI;
            File.WriteAllText(readme, "Changed\n");
            string changeSet = Assert.Single(filesystemClient.CheckInChanges(sandbox, readme, null).ChangeSetsCommitted);

            // reverse = true produces the inverse of the change set as a pending patch instead of
            // applying it; the call returns the new patch's id.
            string patchId = Assert.Single(filesystemClient.ReverseChangeSets(new ParmsAcceptAsPatch { repositoryUrl = url, changeSetItemIds = new[] { changeSet }, reverse = true }, null).PendingPatchIds);
            // A pending patch is listed like a change set, with the patch id as its item id and
            // the readme as its only change.
            ChangeSetSyncDTO patch = Assert.Single(PendingPatches());
            Assert.Equal(patchId, patch.ChangeSetItemId);
            Assert.Equal("/App/readme.txt", patch.Changes.SelectMany(f => f.Changes).Single().PathHint);

            // Merging applies the inverse hunk to the sandbox, so "Changed\n" goes back to
            // "Hello\n". The result shows as an unresolved local change, and the merged patch
            // leaves the pending list.
            MergePatchDTO merged = filesystemClient.MergePatches(sandbox, new ParmsMergePatch { pendingPatchIds = new[] { patchId } }, null);
            Assert.True(merged.SomeHunksMatched);
            Assert.False(merged.SomeHunksFailed);
            Assert.Equal("Hello\n", File.ReadAllText(readme));
            Assert.Equal("/App/readme.txt", Component().Unresolved.SelectMany(f => f.LocalChanges).Single().Path);
            Assert.Empty(PendingPatches());

            // A patch that no longer fits the file stays pending, and can be dropped.
            File.WriteAllText(readme, "Other\n");
            patchId = Assert.Single(filesystemClient.ReverseChangeSets(new ParmsAcceptAsPatch { repositoryUrl = url, changeSetItemIds = new[] { changeSet }, reverse = true }, null).PendingPatchIds);
            // The inverse patch expects "Changed\n" in the file. With "Other\n" its hunk fails,
            // and the file stays as it is.
            Assert.True(filesystemClient.MergePatches(sandbox, new ParmsMergePatch { pendingPatchIds = new[] { patchId } }, null).SomeHunksFailed);
            Assert.Equal("Other\n", File.ReadAllText(readme));
            // Removes every pending patch, using ids read back from the pending list rather than
            // patchId.
            filesystemClient.RemovePatches(sandbox, new ParmsRemovePatch { pendingPatchIds = PendingPatches().Select(p => p.ChangeSetItemId).ToArray() }, null);
            Assert.Empty(PendingPatches());
        }

        private ChangeSetSyncDTO[] PendingPatches()
        {
            return filesystemClient.GetPendingPatches(sandbox, new ParmsPendingPatches { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI }, null).Patches;
        }

        private ComponentSyncDTO Component()
        {
            // Asserts that the sandbox holds one workspace with one component, and returns that
            // component.
            return Assert.Single(Assert.Single(filesystemClient.GetSyncView(sandbox, null).Workspaces).Components);
        }

        private ComponentArtifact ComponentArtifact()
        {
            WorkspaceSyncDTO sync = Assert.Single(filesystemClient.GetSyncView(sandbox, null).Workspaces);
            return new ComponentArtifact(new WorkspaceArtifact(sandbox, sync), Assert.Single(sync.Components));
        }

        private List<ChangeSetArtifact> Outgoing()
        {
            ComponentArtifact component = ComponentArtifact();
            // Wraps each outgoing change set with Outgoing status, the form the suspend and undo
            // operations take.
            return component.component.OutgoingChangeSetsAfterBasis.Select(cs => new ChangeSetArtifact(component, cs, ArtifactStatus.Outgoing)).ToList();
        }
    }
}
