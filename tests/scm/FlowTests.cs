/*
 * Runs delivering and accepting between two workspaces of one stream, each loaded in its own
 * sandbox. Change sets one side delivers arrive on the other side as incoming. Tests usually build
 * the change on the first side with Change and Deliver, then run the accept, resolve, replace,
 * port or compare on the second side. They check its sandbox files, its sync view and the server's
 * stored content and history. When an operation stops at a dilemma, the test builds a new
 * operation, sets the matching instruction to continue before Run, and runs it again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.operations.port;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The flow jobs: deliver outgoing change sets to the stream, accept them in another
    // workspace (the accept operation the Pending Changes view runs), conflicts and their
    // resolution, replacing a component, porting a change set with a gap, comparing a workspace
    // with its stream and the stream with a snapshot (the change set explorer's input), and the
    // dilemmas on the way (unchecked-in changes, an accept that overlaps an active change set, a
    // deliver that must accept first, a gap, a port with unresolved changes).
    [Collection(RepositoryClientCollection.Name)]
    public class FlowTests : System.IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
        private readonly string first;
        private readonly string second;
        private readonly string firstSandbox;
        private readonly string secondSandbox;

        public FlowTests()
        {
            // Both workspaces belong to alice and start from the same stream, so they share
            // history until one of them delivers.
            first = standIns.Server.Scm.AddWorkspace("alice", "Alice First", standIns.Stream);
            second = standIns.Server.Scm.AddWorkspace("alice", "Alice Second", standIns.Stream);
            firstSandbox = standIns.NewSandbox("first");
            secondSandbox = standIns.NewSandbox("second");
            filesystemClient.LoadWorkspace(firstSandbox, standIns.Repository, first, null, null);
            // Each workspace gets its own sandbox; the tests rely on App/readme.txt starting as
            // "Hello\n" in both.
            filesystemClient.LoadWorkspace(secondSandbox, standIns.Repository, second, null, null);
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void DeliversToTheStreamAndAcceptsInAnotherWorkspace()
        {
            string changeSet = Change(firstSandbox, "App/readme.txt", "Hello from first\n");

            // Delivering updates the stream itself, so the change set shows up as incoming in the
            // second sandbox's sync view.
            DeliverResultDTO delivered = Deliver(first, firstSandbox);

            Assert.False(delivered.Cancelled);
            Assert.Equal("Hello from first\n", standIns.Server.Scm.FileContent(standIns.Stream, standIns.Component, "App/readme.txt"));
            Assert.Contains(changeSet, standIns.Server.Scm.ChangeSetHistory(standIns.Stream, standIns.Component));
            // After the deliver, the first workspace has nothing outgoing relative to the stream.
            Assert.Empty(Component(firstSandbox).OutgoingChangeSetsAfterBasis);

            ChangeSetSyncDTO incoming = Assert.Single(Component(secondSandbox).IncomingChangeSetsAfterBasis);
            Assert.Equal(changeSet, incoming.ChangeSetItemId);
            // The delivered change set arrives as not active.
            Assert.False(incoming.IsActive);
            Assert.Equal("/App/readme.txt", incoming.Changes.SelectMany(f => f.Changes).Single().PathHint);

            WorkspaceUpdateByAcceptOperation accept = AcceptOperation(secondSandbox);
            // The accept updates both the sandbox file and the workspace history, and leaves
            // nothing unresolved.
            Assert.True(accept.Run(null));

            Assert.Equal("Hello from first\n", File.ReadAllText(Path.Combine(secondSandbox, "App", "readme.txt")));
            Assert.Contains(changeSet, standIns.Server.Scm.ChangeSetHistory(second, standIns.Component));
            ComponentSyncDTO after = Component(secondSandbox);
            Assert.Empty(after.IncomingChangeSetsAfterBasis);
            Assert.Empty(after.Unresolved);
        }

        [Fact]
        public void AcceptStopsForUncheckedInChanges()
        {
            Change(firstSandbox, "App/readme.txt", "Hello from first\n");
            Deliver(first, firstSandbox);
            // An unchecked-in edit in the second sandbox, to a file the incoming change does not
            // touch.
            File.WriteAllText(Path.Combine(secondSandbox, "App", "src", "main.c"), "int main() { return 1; }\n");

            WorkspaceUpdateByAcceptOperation accept = AcceptOperation(secondSandbox);
            // Run returns false. Result reports the component's configuration as having
            // unchecked-in changes, and the sandbox readme stays unchanged.
            Assert.False(accept.Run(null));

            Assert.True(accept.Result.Cancelled);
            Assert.Equal(standIns.Component, Assert.Single(accept.Result.ConfigurationsWithUncheckedInChanges).Configuration.ComponentItemId);
            Assert.Equal("Hello\n", File.ReadAllText(Path.Combine(secondSandbox, "App", "readme.txt")));

            // Going on leaves the local change where it is.
            accept = AcceptOperation(secondSandbox);
            // The instruction has to be set on the new operation before Run.
            accept.PendingChangesDilemma.Instruction.pendingChangesInstruction = DilemmaInstructions.CONTINUE;
            Assert.True(accept.Run(null));
            Assert.Equal("Hello from first\n", File.ReadAllText(Path.Combine(secondSandbox, "App", "readme.txt")));
            Assert.Equal("int main() { return 1; }\n", File.ReadAllText(Path.Combine(secondSandbox, "App", "src", "main.c")));
        }

        [Fact]
        public void AConflictingAcceptIsResolvedWithTheProposedChange()
        {
            Change(firstSandbox, "App/readme.txt", "Hello from first\n");
            Deliver(first, firstSandbox);
            // The second workspace checks in its own edit of the same file without accepting the
            // stream's change first.
            Change(secondSandbox, "App/readme.txt", "Hello from second\n");

            // Delivering without accepting first fails: the stream changed the same file.
            TeamRepositoryException e = Assert.Throws<TeamRepositoryException>(() => Deliver(second, secondSandbox));
            Assert.Equal(409, e.StatusCode);

            // The accept overlaps the active change set: a dilemma, then a conflict.
            WorkspaceUpdateByAcceptOperation accept = AcceptOperation(secondSandbox);
            Assert.False(accept.Run(null));
            // The first accept stops with one entry: the second workspace's active change set
            // overlaps the incoming change.
            Assert.Single(accept.Result.ActiveChangeSetsOverlap);
            accept = AcceptOperation(secondSandbox);
            // Continuing past the overlap accepts the change set. The shared file becomes a
            // conflict, and the sandbox keeps the second workspace's content.
            accept.WorkspaceUpdateDilemmaHandler.activeChangeSetsOverlapDirection = DilemmaInstructions.CONTINUE;
            Assert.True(accept.Run(null));

            Assert.Equal(FilesystemClient.SyncStatus.Conflict, filesystemClient.GetSyncStatus(secondSandbox, Path.Combine(secondSandbox, "App", "readme.txt"), null));
            // The conflict's item id, kind and type are passed on unchanged into the resolve
            // parameters below.
            ConflictSyncDTO conflict = Component(secondSandbox).Unresolved.SelectMany(f => f.Conflicts).Single();
            Assert.Equal("/App/readme.txt", conflict.PathHint);
            Assert.Equal("Hello from second\n", File.ReadAllText(Path.Combine(secondSandbox, "App", "readme.txt")));

            ParmsResolveWithProposed resolve = new ParmsResolveWithProposed();
            resolve.workspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = second };
            resolve.conflictsToResolve = new[]
            {
                new ParmsConflictsToResolveWithProposed { componentItemId = standIns.Component, versionableItemId = conflict.VersionableItemId, kind = conflict.Kind, conflictType = conflict.ConflictType },
            };
            // Resolving with the proposed side takes the incoming content, "Hello from first\n".
            // Once the conflict is gone, the deliver that failed before succeeds and the stream
            // keeps that content.
            Assert.False(filesystemClient.ResolveWithProposed(secondSandbox, resolve, null).Cancelled);

            Assert.Equal("Hello from first\n", File.ReadAllText(Path.Combine(secondSandbox, "App", "readme.txt")));
            Assert.Empty(Component(secondSandbox).Unresolved);
            Assert.False(Deliver(second, secondSandbox).Cancelled);
            Assert.Equal("Hello from first\n", standIns.Server.Scm.FileContent(standIns.Stream, standIns.Component, "App/readme.txt"));
        }

        [Fact]
        public void AConflictIsResolvedAsMergedWithTheSandboxContent()
        {
            Change(firstSandbox, "App/readme.txt", "Hello from first\n");
            Deliver(first, firstSandbox);
            Change(secondSandbox, "App/readme.txt", "Hello from second\n");
            WorkspaceUpdateByAcceptOperation accept = AcceptOperation(secondSandbox);
            accept.WorkspaceUpdateDilemmaHandler.activeChangeSetsOverlapDirection = DilemmaInstructions.CONTINUE;
            Assert.True(accept.Run(null));
            ConflictSyncDTO conflict = Component(secondSandbox).Unresolved.SelectMany(f => f.Conflicts).Single();

            // The hand-merged text is written to the sandbox before resolving as merged, and the
            // stream ends up with exactly that text.
            File.WriteAllText(Path.Combine(secondSandbox, "App", "readme.txt"), "Hello from first and second\n");
            ParmsResolveAsMerged resolve = new ParmsResolveAsMerged();
            resolve.workspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = second };
            resolve.conflictsToResolve = new[]
            {
                new ParmsConflictsToResolve { componentItemId = standIns.Component, versionableItemId = conflict.VersionableItemId, kind = conflict.Kind, conflictType = conflict.ConflictType },
            };
            Assert.False(filesystemClient.ResolveAsMerged(secondSandbox, resolve, null).Cancelled);

            ComponentSyncDTO resolved = Component(secondSandbox);
            Assert.Empty(resolved.Unresolved);
            Assert.False(Deliver(second, secondSandbox).Cancelled);
            Assert.Equal("Hello from first and second\n", standIns.Server.Scm.FileContent(standIns.Stream, standIns.Component, "App/readme.txt"));
        }

        [Fact]
        public void ReplacesAComponentWithTheStreamsConfiguration()
        {
            // Gives the second workspace a checked-in outgoing change set for the replace to drop.
            Change(secondSandbox, "App/readme.txt", "To be replaced\n");
            ParmsWorkspaceReplaceWithWorkspace replace = new ParmsWorkspaceReplaceWithWorkspace();
            replace.workspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = second };
            replace.sourceWorkspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = standIns.Stream };
            replace.componentItemIds = new[] { standIns.Component };

            // Replaces the listed component of the second workspace with the stream's
            // configuration of that component.
            WorkspaceUpdateByReplaceComponentOperation operation = new WorkspaceUpdateByReplaceComponentOperation(null, new List<ParmsWorkspaceReplaceWithWorkspace> { replace }, false);
            Assert.True(operation.Run(null));

            // The readme is back to "Hello\n", the workspace history equals the stream's, and
            // nothing is outgoing.
            Assert.Equal("Hello\n", File.ReadAllText(Path.Combine(secondSandbox, "App", "readme.txt")));
            Assert.Equal(standIns.Server.Scm.ChangeSetHistory(standIns.Stream, standIns.Component), standIns.Server.Scm.ChangeSetHistory(second, standIns.Component));
            Assert.Empty(Component(secondSandbox).OutgoingChangeSetsAfterBasis);
        }

        [Fact]
        public void AChangeSetWithAGapIsPorted()
        {
            string url = standIns.Repository.ConnectionInfo.RepositoryURI;
            Change(firstSandbox, "App/readme.txt", "A\n");
            Deliver(first, firstSandbox);
            // A and then B both edit the readme and both reach the stream, so B comes after A in
            // the stream's history.
            string b = Change(firstSandbox, "App/readme.txt", "B\n");
            Deliver(first, firstSandbox);

            // Accepting B alone leaves a gap (A is missing); going on queues B as a port.
            WorkspaceUpdateByAcceptOperation accept = AcceptOperation(secondSandbox, b);
            Assert.False(accept.Run(null));
            // The gap dilemma names B as the change set that would be accepted without A.
            Assert.Equal(new[] { b }, Assert.Single(accept.Result.Gap).ChangeSetItemIds);
            accept = AcceptOperation(secondSandbox, b);
            accept.WorkspaceUpdateDilemmaHandler.gapDirection = DilemmaInstructions.CONTINUE;
            // Continuing puts B into the component's accept queue as a port instead of accepting
            // it directly; the queue then holds one entry whose source is B.
            Assert.True(accept.Run(null));
            ParmsGetAcceptQueue queue = new ParmsGetAcceptQueue { workspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = second }, componentItemId = standIns.Component };
            Assert.Equal(b, Assert.Single(filesystemClient.GetPorts(queue, null).AcceptQueue).SourceId);
            Assert.Equal(1, Component(secondSandbox).AcceptQueueSize);

            StartPortOperation start = new StartPortOperation(url, second, standIns.Component, null);
            Assert.True(start.Run(null));
            // Starting the port yields its current patch, whose one change is not resolved yet.
            VersionableChangeDTO change = Assert.Single(start.Result.CurrentPatch.Changes);
            Assert.False(change.Resolved);

            // It can't be completed while a change is unresolved.
            CompleteCurrentPortOperation complete = new CompleteCurrentPortOperation(url, second, standIns.Component, false);
            Assert.False(complete.Run(null));
            // One unresolved change is reported, and the port is not completed.
            Assert.Single(complete.Result.UnresolvedChanges);

            // Resolving the change with the proposed content writes "B\n" into the sandbox.
            Assert.True(new UpdateCurrentPortOperation(url, second, standIns.Component, new[] { change.VersionableItemId }, "resolve_with_proposed").Run(new NullProgressMonitor()));
            Assert.Equal("B\n", File.ReadAllText(Path.Combine(secondSandbox, "App", "readme.txt")));
            Assert.True(new CompleteCurrentPortOperation(url, second, standIns.Component, false).Run(null));
            // Completing the port empties the accept queue and stores "B\n" in the second
            // workspace on the server.
            Assert.Empty(filesystemClient.GetPorts(queue, null).AcceptQueue);
            Assert.Equal("B\n", standIns.Server.Scm.FileContent(second, standIns.Component, "App/readme.txt"));
            // The completed port leaves one outgoing change set in the second workspace, and it is
            // not active.
            Assert.False(Assert.Single(Component(secondSandbox).OutgoingChangeSetsAfterBasis).IsActive);
        }

        [Fact]
        public void ComparesAWorkspaceWithTheStreamAndTheStreamWithASnapshot()
        {
            string url = standIns.Repository.ConnectionInfo.RepositoryURI;
            // The snapshot is taken before anything is delivered, so it holds the stream's
            // starting state.
            string snapshot = standIns.Server.Scm.CreateSnapshot(standIns.Stream, "Before", "bob");
            string delivered = Change(firstSandbox, "App/readme.txt", "Delivered\n");
            Deliver(first, firstSandbox);
            // An outgoing change set in the second workspace, on a different file from the
            // delivered one.
            string outgoing = Change(secondSandbox, "App/src/main.c", "int main() { return 3; }\n");

            IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(secondSandbox, null);
            ParmsCompareCE compare = new ParmsCompareCE
            {
                context1 = new ParmsContext { repositoryUrl = url, itemId = second, type = "workspace" },
                context2 = new ParmsContext { repositoryUrl = url, itemId = standIns.Stream, type = "workspace" },
            };
            // Registers a compare of the second workspace (context1) with the stream (context2)
            // and returns an input id that the later queries refer to.
            string input = client.postCompareCE(compare, null);
            Assert.Equal(new[] { standIns.Component }, client.getComponentsCE(new ParmsGetComponentsCE { inputId = input, incoming = true }, null).ChangedComponents);
            // Incoming lists what the stream has that the workspace lacks, here the delivered
            // change set; outgoing lists the workspace's own change set.
            Assert.Equal(new[] { delivered }, ChangedIn(client, input, true));
            Assert.Equal(new[] { outgoing }, ChangedIn(client, input, false));
            // Deallocating frees the input, after which queries with its id throw.
            client.postDeallocateCE(new ParmsDeallocateCE { inputID = input }, null);
            Assert.Throws<TeamRepositoryException>(() => client.getComponentsCE(new ParmsGetComponentsCE { inputId = input, incoming = true }, null));

            // Reuses the compare with the snapshot as context1, typed "baselineset". The delivered
            // change set is incoming, and the snapshot has nothing the stream lacks.
            compare.context1 = new ParmsContext { repositoryUrl = url, itemId = snapshot, type = "baselineset" };
            input = client.postCompareCE(compare, null);
            Assert.Equal(new[] { delivered }, ChangedIn(client, input, true));
            Assert.Empty(ChangedIn(client, input, false));
        }

        private string[] ChangedIn(IFilesystemRestClient client, string input, bool incoming)
        {
            // Returns the component's change set ids on the given side of the compare input.
            return client.getChangedComponentCE(new ParmsGetChangedComponentCE { inputId = input, incoming = incoming, componentItemId = standIns.Component }, null).ChangeSets;
        }

        /// <summary>Changes a file in the sandbox and checks it in; returns the change set.</summary>
        private string Change(string sandbox, string path, string content)
        {
            // Turns the forward-slash path into a platform path under the sandbox.
            string full = Path.Combine(sandbox, path.Replace('/', Path.DirectorySeparatorChar));
            File.WriteAllText(full, content);
            // Asserts that the check-in made exactly one change set, and returns its id.
            return Assert.Single(filesystemClient.CheckInChanges(sandbox, full, null).ChangeSetsCommitted);
        }

        private DeliverResultDTO Deliver(string workspace, string sandbox)
        {
            ParmsDeliver parms = new ParmsDeliver();
            // A single source-to-target pair: from the given workspace to the stream.
            parms.deliverWorkspaces = new[]
            {
                new ParmsDeliverWorkspace
                {
                    sourceWorkspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = workspace },
                    targetWorkspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = standIns.Stream },
                },
            };
            // Passes the instruction that a newly constructed pending-changes dilemma carries.
            parms.pendingChangesDilemmaHandler = new PendingChangesDilemma().Instruction;
            return filesystemClient.Deliver(sandbox, parms, null);
        }

        private ComponentSyncDTO Component(string sandbox)
        {
            // Asserts one workspace with one component in the sandbox's sync view, and returns
            // that component.
            return Assert.Single(Assert.Single(filesystemClient.GetSyncView(sandbox, null).Workspaces).Components);
        }

        /// <summary>The accept of every incoming change set of the sandbox's component, as the Pending Changes view builds it.</summary>
        private WorkspaceUpdateByAcceptOperation AcceptOperation(string sandbox, string only = null)
        {
            WorkspaceSyncDTO workspace = Assert.Single(filesystemClient.GetSyncView(sandbox, null).Workspaces);
            WorkspaceArtifact workspaceArtifact = new WorkspaceArtifact(sandbox, workspace);
            ComponentArtifact componentArtifact = new ComponentArtifact(workspaceArtifact, Assert.Single(workspace.Components));
            // When only is given, keeps just the incoming change set with that id; otherwise keeps
            // all incoming ones. Each is wrapped with Incoming status.
            List<ChangeSetArtifact> changeSets = componentArtifact.component.IncomingChangeSetsAfterBasis.Where(cs => only == null || cs.ChangeSetItemId == only)
                .Select(cs => new ChangeSetArtifact(componentArtifact, cs, ArtifactStatus.Incoming)).ToList();
            // With empty workspace, component and baseline lists, the change sets are the only
            // thing the operation accepts.
            return new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), new List<BaselineArtifact>(), changeSets);
        }
    }
}
