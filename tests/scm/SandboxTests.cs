/*
 * Drives the sandbox side of FilesystemClient: loading the current user's workspace into a local
 * directory, reading sync state, checking in and switching the current change set. It also covers
 * finding and reloading an out-of-sync sandbox, and unloading. Each instance creates a fresh
 * workspace that flows to the stream, plus an empty sandbox, and each test loads the workspace
 * first because every later call reads the loaded sandbox. Results are checked locally through
 * files and sync views, and on the server through standIns.Server.Scm, which reads workspace or
 * stream contents directly.
 */
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The sandbox jobs: load a repository workspace into a sandbox, see the pending changes,
    // check them in, unload it.
    [Collection(RepositoryClientCollection.Name)]
    public class SandboxTests : System.IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
        /// <summary>
        /// Repository id of the workspace loaded into the sandbox.
        /// </summary>
        private readonly string workspace;
        /// <summary>
        /// Local sandbox directory; it stays empty until a test loads the workspace.
        /// </summary>
        private readonly string sandbox;

        public SandboxTests()
        {
            workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            sandbox = standIns.NewSandbox("alice");
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void LoadsAWorkspaceAndUnloadsIt()
        {
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);

            // Loading writes the stream's seeded contents to disk under the component's root
            // folder App.
            Assert.Equal("Hello\n", File.ReadAllText(Path.Combine(sandbox, "App", "readme.txt")));
            Assert.Equal("int main() { return 0; }\n", File.ReadAllText(Path.Combine(sandbox, "App", "src", "main.c")));
            // A file inside the sandbox maps back to the sandbox root as its copy file area.
            Assert.Equal(sandbox, filesystemClient.GetCopyFileArea(Path.Combine(sandbox, "App", "readme.txt")));

            // A freshly loaded workspace shows one loaded component with nothing unresolved,
            // incoming or outgoing, and the stream as its incoming target.
            SyncViewDTO view = filesystemClient.GetSyncView(sandbox, null);
            WorkspaceSyncDTO loaded = Assert.Single(view.Workspaces);
            Assert.Equal("Alice Dev", loaded.WorkspaceName);
            Assert.Equal("Main", loaded.TargetIncomingWorkspaceName);
            ComponentSyncDTO core = Assert.Single(loaded.Components);
            Assert.True(core.Loaded);
            Assert.Empty(core.Unresolved);
            Assert.Empty(core.IncomingChangeSetsAfterBasis);
            Assert.Empty(core.OutgoingChangeSetsAfterBasis);
            // A file with no pending or outgoing change has a null sync status.
            Assert.Null(filesystemClient.GetSyncStatus(sandbox, Path.Combine(sandbox, "App", "readme.txt"), null));

            // After unloading, App is gone from disk and the sync view lists no workspaces.
            filesystemClient.UnloadComponents(sandbox, standIns.Repository, workspace, null, true, null);

            Assert.False(Directory.Exists(Path.Combine(sandbox, "App")));
            Assert.Empty(filesystemClient.GetSyncView(sandbox, null).Workspaces);
        }

        [Fact]
        public void AuthorsChangeSets()
        {
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            string url = standIns.Repository.ConnectionInfo.RepositoryURI;
            string readme = Path.Combine(sandbox, "App", "readme.txt");
            string main = Path.Combine(sandbox, "App", "src", "main.c");

            // A new change set becomes current, so the next check-in goes into it and
            // CheckInChanges returns its id.
            string docs = filesystemClient.CreateNewChangeSet(sandbox, url, workspace, standIns.Component, "Docs", null).ChangeSetItemId;
            File.WriteAllText(readme, "Documented\n");
            Assert.Equal(docs, Assert.Single(filesystemClient.CheckInChanges(sandbox, readme, null).ChangeSetsCommitted));

            // Creating a second change set makes it current in place of Docs.
            string code = filesystemClient.CreateNewChangeSet(sandbox, url, workspace, standIns.Component, "Code", null).ChangeSetItemId;
            File.WriteAllText(main, "int main() { return 3; }\n");
            Assert.Equal(code, Assert.Single(filesystemClient.CheckInChanges(sandbox, main, null).ChangeSetsCommitted));

            // Back to the first one: it becomes current again, and gets a better comment.
            filesystemClient.SetCurrentChangeSet(sandbox, new ParmsSetCurrentChangeSet
            {
                workspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = workspace },
                changeSetItemId = docs,
            }, null);
            // After SetCurrentChangeSet, readme's new edit goes into Docs again, not into Code.
            File.WriteAllText(readme, "Documented better\n");
            Assert.Equal(docs, Assert.Single(filesystemClient.CheckInChanges(sandbox, readme, null).ChangeSetsCommitted));
            // The comment is changed by repository URL and change set id alone, with no sandbox
            // path.
            filesystemClient.SetChangeSetComment(url, docs, "Documentation", null);

            ComponentSyncDTO component = Assert.Single(Assert.Single(filesystemClient.GetSyncView(sandbox, null).Workspaces).Components);
            Assert.Equal(docs, component.CurrentOutgoingChangeSetItemId);
            // Docs, now named Documentation, is current and is listed before Code, which was
            // created after it.
            Assert.Equal(new[] { "Documentation", "Code" }, component.OutgoingChangeSetsAfterBasis.Select(c => c.ChangeSetComment).ToArray());
            // The new comment has also reached the server.
            Assert.Equal("Documentation", standIns.Server.Scm.ChangeSetComment(docs));
        }

        [Fact]
        public void AnOutOfSyncSandboxIsFoundAndReloaded()
        {
            // The same workspace in two sandboxes: a check-in from one leaves the other out of sync.
            string other = standIns.NewSandbox("other");
            // Both sandboxes load the same workspace, so the check-in from the first moves the
            // workspace past what the second has on disk.
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            filesystemClient.LoadWorkspace(other, standIns.Repository, workspace, null, null);
            File.WriteAllText(Path.Combine(sandbox, "App", "readme.txt"), "Changed here\n");
            filesystemClient.CheckInChanges(sandbox, Path.Combine(sandbox, "App", "readme.txt"), null);

            // The workspace is checked against all its sandboxes; only the second is reported, as
            // the share rooted at App.
            VerifyInSyncResultDTO verified = filesystemClient.GetOutOfSyncItems(standIns.Repository.ConnectionInfo.RepositoryURI, workspace, null, false, null);
            ShareDTO outOfSync = Assert.Single(verified.OutOfSyncShares);
            Assert.Equal(other, outOfSync.SandboxPath);
            Assert.Equal(new[] { "App" }, outOfSync.Path.Segments);

            // A check-in from the sandbox that is out of sync is cancelled.
            string main = Path.Combine(other, "App", "src", "main.c");
            File.WriteAllText(main, "int main() { return 4; }\n");
            // The check-in is cancelled because this sandbox does not match the workspace's
            // current state.
            Assert.True(filesystemClient.CheckInChanges(other, main, null).Cancelled);

            // Reloading brings it up to date and keeps its local change.
            filesystemClient.LoadWorkspace(other, standIns.Repository, workspace, null, true, false, null, null);
            // The reload picks up the first sandbox's readme change and keeps the unchecked main.c
            // edit.
            Assert.Equal("Changed here\n", File.ReadAllText(Path.Combine(other, "App", "readme.txt")));
            Assert.Equal("int main() { return 4; }\n", File.ReadAllText(main));
            // Once nothing is out of sync, the check-in that was refused earlier succeeds and its
            // content reaches the workspace.
            Assert.Empty(filesystemClient.GetOutOfSyncItems(standIns.Repository.ConnectionInfo.RepositoryURI, workspace, null, false, null).OutOfSyncShares);
            Assert.False(filesystemClient.CheckInChanges(other, main, null).Cancelled);
            Assert.Equal("int main() { return 4; }\n", standIns.Server.Scm.FileContent(workspace, standIns.Component, "App/src/main.c"));
        }

        [Fact]
        public void ShowsPendingChangesAndChecksThemIn()
        {
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            string readme = Path.Combine(sandbox, "App", "readme.txt");
            string notes = Path.Combine(sandbox, "App", "docs", "notes.txt");
            File.WriteAllText(readme, "Hello, world\n");
            // The new docs folder must exist on disk first; both the folder and notes.txt count as
            // additions.
            Directory.CreateDirectory(Path.GetDirectoryName(notes));
            File.WriteAllText(notes, "Some notes\n");

            // An edited file that has not been checked in has status Unresolved.
            Assert.Equal(FilesystemClient.SyncStatus.Unresolved, filesystemClient.GetSyncStatus(sandbox, readme, null));
            ComponentSyncDTO pending = Assert.Single(Assert.Single(filesystemClient.GetSyncView(sandbox, null).Workspaces).Components);
            LocalChangeSyncDTO[] changes = pending.Unresolved.SelectMany(f => f.LocalChanges).ToArray();
            // Three local changes (the new folder, the new file and the edited readme), with
            // slash-separated paths from the sandbox root; sorted because their order is not
            // asserted.
            Assert.Equal(new[] { "/App/docs", "/App/docs/notes.txt", "/App/readme.txt" }, changes.Select(c => c.Path).OrderBy(p => p).ToArray());
            // ContentType marks an edit of existing content, and AdditionType marks a new item.
            Assert.True(changes.Single(c => c.Path == "/App/readme.txt").ContentType);
            Assert.True(changes.Single(c => c.Path == "/App/docs/notes.txt").AdditionType);

            // Both paths are checked in together into one change set, and the new folder goes in
            // with its file.
            CheckInResultDTO result = filesystemClient.CheckInChanges(sandbox, new[] { readme, notes }, null);

            Assert.False(result.Cancelled);
            string changeSet = Assert.Single(result.ChangeSetsCommitted);
            Assert.Equal("Hello, world\n", standIns.Server.Scm.FileContent(workspace, standIns.Component, "App/readme.txt"));
            Assert.Equal("Some notes\n", standIns.Server.Scm.FileContent(workspace, standIns.Component, "App/docs/notes.txt"));
            // The workspace has the new content while the stream keeps the original, because
            // nothing was delivered.
            Assert.Equal("Hello\n", standIns.Server.Scm.FileContent(standIns.Stream, standIns.Component, "App/readme.txt"));

            // Once checked in, the file's status changes to Outgoing.
            Assert.Equal(FilesystemClient.SyncStatus.Outgoing, filesystemClient.GetSyncStatus(sandbox, readme, null));
            ComponentSyncDTO outgoing = Assert.Single(Assert.Single(filesystemClient.GetSyncView(sandbox, null).Workspaces).Components);
            Assert.Empty(outgoing.Unresolved);
            ChangeSetSyncDTO checkedIn = Assert.Single(outgoing.OutgoingChangeSetsAfterBasis);
            Assert.Equal(changeSet, checkedIn.ChangeSetItemId);
            // The change set is still active, and the next check-in relies on that.
            Assert.True(checkedIn.IsActive);
            Assert.Equal("Alice Arden", checkedIn.AuthorContributorName);
            // Three changes: the docs folder, notes.txt and readme.txt.
            Assert.Equal(3, checkedIn.Changes.SelectMany(f => f.Changes).Count());

            // A second check-in goes into the same (current) change set.
            File.WriteAllText(readme, "Hello again\n");
            CheckInResultDTO second = filesystemClient.CheckInChanges(sandbox, readme, null);
            // The same change set id comes back, not a new one, because the active change set is
            // still current.
            Assert.Equal(changeSet, Assert.Single(second.ChangeSetsCommitted));
            Assert.Equal("Hello again\n", standIns.Server.Scm.FileContent(workspace, standIns.Component, "App/readme.txt"));
        }
    }
}
