/*
 * Runs single-file jobs against a workspace loaded into a new sandbox. The jobs are line blame
 * from the repository and its local adjustment, renames and moves checked in as moves, a move
 * across components, the consolidated change report, and the external compare tool. Each test
 * changes files, runs the client call or operation, then checks the sandbox, the sync view or the
 * server's stored content. The constructor and Dispose bracket every test, and the Component and
 * Outgoing helpers re-read the sync view on each call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.msscci.common.clientenv;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.repository;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.annotations;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The jobs on single files: annotate (the repository's blame, then the blame calculator on the
    // local text), move or rename in the sandbox, checked in as moves, move in the repository to
    // another component, the change summary of change sets (the consolidated changes the Change
    // Summary view shows), and comparing versions in the external compare tool.
    [Collection(RepositoryClientCollection.Name)]
    public class FileTests : System.IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
        private readonly string workspace;
        private readonly string sandbox;
        private readonly string readme;

        public FileTests()
        {
            // A new workspace for alice on the shared stream, loaded below. The tests rely on
            // App/readme.txt starting as "Hello\n".
            workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Files", standIns.Stream);
            sandbox = standIns.NewSandbox("files");
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            readme = Path.Combine(sandbox, "App", "readme.txt");
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void AnnotatesAFileLineByLine()
        {
            // Before any check-in, the workspace history holds exactly one change set, and the
            // blame below credits the untouched lines to it.
            string initial = standIns.Server.Scm.ChangeSetHistory(workspace, standIns.Component).Single();
            File.WriteAllText(readme, "Hello\nWorld\n");
            string changeSet = Assert.Single(filesystemClient.CheckInChanges(sandbox, readme, null).ChangeSetsCommitted);
            // The file's item id comes from the single change in the single outgoing change set.
            string fileId = Outgoing().Changes.SelectMany(f => f.Changes).Single().VersionableItemId;

            ParmsGetBlame parms = new ParmsGetBlame { workspaceItemId = workspace, componentItemId = standIns.Component, fileItemId = fileId };
            string[] blame = filesystemClient.GetBlame(parms, standIns.Repository, null);
            // The blame has one entry more than the text has lines. For "Hello\nWorld\n", Hello
            // and the trailing entry go to the initial change set and World to the new one.
            Assert.Equal(new[] { initial, changeSet, initial }, blame);

            // A line added locally is nobody's yet.
            Assert.Equal(new[] { null, initial, changeSet, initial }, new BlameCalculator().processChange("New\nHello\nWorld\n", "Hello\nWorld\n", blame));

            // A change set id passed where a file item id belongs makes the blame call throw.
            parms.fileItemId = Outgoing().ChangeSetItemId;
            Assert.ThrowsAny<TeamRepositoryException>(() => filesystemClient.GetBlame(parms, standIns.Repository, null));
        }

        [Fact]
        public void AnnotatesALineKeptBetweenTwoLocalChanges()
        {
            // "Hello" is neither in the common prefix nor in the common suffix.
            string[] blame = { "initial", "changeSet", "initial" };
            // Traced: there is no common prefix ("New" vs "Hello"). The common suffix is "World"
            // plus the trailing entry, which keep changeSet and initial. In the middle, "New",
            // "Hello", "More" are matched against "Hello", so Hello keeps initial and both added
            // lines get null.
            Assert.Equal(new[] { null, "initial", null, "changeSet", "initial" }, new BlameCalculator().processChange("New\nHello\nMore\nWorld\n", "Hello\nWorld\n", blame));
        }

        [Fact]
        public void RenamesAndMovesInTheSandboxAndChecksThemIn()
        {
            // Rename takes full paths, while Move below takes sandbox-relative paths with forward
            // slashes.
            filesystemClient.Rename(sandbox, readme, Path.Combine(sandbox, "App", "README.md"), null);
            filesystemClient.Move(sandbox, "App/src", "App/source", null);

            Assert.True(File.Exists(Path.Combine(sandbox, "App", "source", "main.c")));
            // Sorting by path puts the renamed readme first. The folder move appears as one change
            // for App/source, not one change per file inside it.
            LocalChangeSyncDTO[] changes = Component().Unresolved.SelectMany(f => f.LocalChanges).OrderBy(c => c.Path).ToArray();
            Assert.Equal(new[] { "/App/README.md", "/App/source" }, changes.Select(c => c.Path));
            Assert.All(changes, c => Assert.True(c.MoveType));
            Assert.Equal("/App/readme.txt", changes[0].OriginalPath);

            // A move onto another file is refused.
            Assert.Equal(409, Assert.Throws<TeamRepositoryException>(() => filesystemClient.Move(sandbox, "App/README.md", "App/source/main.c", null)).StatusCode);

            // Checking in the App folder turns both local moves into move changes in one outgoing
            // change set.
            filesystemClient.CheckInChanges(sandbox, Path.Combine(sandbox, "App"), null);
            Assert.Empty(Component().Unresolved);
            Assert.All(Outgoing().Changes.SelectMany(f => f.Changes), c => Assert.True(c.MoveType));
            // After check-in, the server has the readme only under its new name and main.c only
            // under the moved folder.
            Assert.Equal("Hello\n", standIns.Server.Scm.FileContent(workspace, standIns.Component, "App/README.md"));
            Assert.NotNull(standIns.Server.Scm.FileContent(workspace, standIns.Component, "App/source/main.c"));
            Assert.Null(standIns.Server.Scm.FileContent(workspace, standIns.Component, "App/readme.txt"));
        }

        [Fact]
        public void MovesAFileToAnotherComponentInTheRepository()
        {
            string docs = standIns.Server.Scm.AddComponent("Docs", "alice");
            // A second workspace that holds both the App component and a new Docs component. It is
            // seeded with one Docs file so that the Docs folder exists in the sandbox.
            string both = standIns.Server.Scm.AddWorkspace("alice", "Alice Both", standIns.Stream, standIns.Component, docs);
            standIns.Server.Scm.CommitFiles(both, docs, "alice", "Docs", new Dictionary<string, string> { { "Docs/index.txt", "Index\n" } });
            string other = standIns.NewSandbox("both");
            filesystemClient.LoadWorkspace(other, standIns.Repository, both, null, null);
            // The repository move is described by the resource properties of the sandbox file.
            ResourcePropertiesDTO source = filesystemClient.GetResourceProperties(other, Path.Combine(other, "App", "readme.txt"), null);

            // The destination must be in a component.
            Assert.Throws<TeamRepositoryException>(() => new MoveInRepositoryOperation(source, other, null, null, null).Run(null));

            // Moving into the Docs folder moves the file between components: both the sandbox and
            // the server then have it only under Docs.
            Assert.True(new MoveInRepositoryOperation(source, Path.Combine(other, "Docs"), null, null, null).Run(null));
            Assert.Equal("Hello\n", File.ReadAllText(Path.Combine(other, "Docs", "readme.txt")));
            Assert.False(File.Exists(Path.Combine(other, "App", "readme.txt")));
            Assert.Equal("Hello\n", standIns.Server.Scm.FileContent(both, docs, "Docs/readme.txt"));
            Assert.Null(standIns.Server.Scm.FileContent(both, standIns.Component, "App/readme.txt"));
        }

        [Fact]
        public void SummarizesTheChangesOfChangeSets()
        {
            // Two change sets committed directly on the server. The first edits the readme; the
            // second edits it again and adds new.txt.
            string one = standIns.Server.Scm.CommitFiles(workspace, standIns.Component, "alice", "One", new Dictionary<string, string> { { "App/readme.txt", "One\n" } });
            string two = standIns.Server.Scm.CommitFiles(workspace, standIns.Component, "alice", "Two", new Dictionary<string, string> { { "App/readme.txt", "Two\n" }, { "App/new.txt", "New\n" } });

            // Both change sets are reported together, with one report per component; here there is
            // one component.
            ScmConsolidatedChangesComponentReport report = Assert.Single(ScmClient.DefaultInstance.GetConsolidatedChangesReport(standIns.Repository, new[] { one, two }, 0, null).Reports);
            Assert.Equal(new[] { one, two }, report.ChangeSetInfos.Select(c => c.ItemId));
            // The readme, touched by both change sets, appears as one item that carries both of
            // its changes in a single line of descent.
            ScmConsolidatedItemChanges readmeChanges = report.ItemChanges.Single(i => i.Names.Contains("readme.txt"));
            Assert.Equal(2, readmeChanges.Kind);
            Assert.Equal(2, readmeChanges.Changes.Length);
            Assert.True(readmeChanges.SingleLineOfDescent);
            Assert.Equal(1, report.ItemChanges.Single(i => i.Names.Contains("new.txt")).Kind);

            // App, the parent folder of both the readme and new.txt, is the only parent, and it
            // lists both affected items.
            ScmConsolidatedParentInfo parent = Assert.Single(report.ParentInfos);
            Assert.Equal(2, parent.AffectedItemIndices.Length);
            // Resolves the parent's item id to its path within the workspace.
            ScmConsolidatedChangeSetsPathReport paths = ScmClient.DefaultInstance.GetConsolidatedParentPaths(standIns.Repository, new[] { one, two }, new[] { parent.ItemId }, new string[0], workspace, null, null);
            Assert.Equal("/App", Assert.Single(paths.ParentPathInfos).PossiblePaths[0]);

            // An unknown change set id makes the report call throw.
            Assert.ThrowsAny<TeamRepositoryException>(() => ScmClient.DefaultInstance.GetConsolidatedChangesReport(standIns.Repository, new[] { "no-such-change-set" }, 0, null));
        }

        [Fact]
        public void ComparesVersionsInTheExternalCompareTool()
        {
            string output = Path.Combine(Path.GetDirectoryName(sandbox), Path.GetFileName(sandbox) + "-compared.txt");
            // The shell writes both compared files, first then second, into a ".new" file and then
            // renames it onto the output. The output therefore appears only once it is complete.
            string arguments = "-c \"cat '${file1Path}' '${file2Path}' > '" + output + ".new' && mv '" + output + ".new' '" + output + "'\"";
            // The host's compare options, as the MSSCCI provider makes them from its chosen tool.
            CustomToolPreferences tool = new CustomToolPreferences { TwoWayCompareExecutable = "/bin/sh", TwoWayRemoteArgs = arguments, TwoWayLocalArgs = arguments };
            // Sets the static options OpenCompareEditor uses; the finally block resets them to
            // null so no other code keeps running the shell tool.
            OpenCompareEditor.Options = MsscciCompareOptions.GetCompareEditorOptions(tool, ExternalCompareToolPreferences.OPEN_DEFAULT_COMPARE_TOOL, true);
            try
            {
                File.WriteAllText(readme, "Changed\n");
                filesystemClient.CheckInChanges(sandbox, readme, null);
                ChangeSyncDTO change = Outgoing().Changes.SelectMany(f => f.Changes).Single();

                // Compares the change's before and after states, so the output holds "Hello\n"
                // followed by "Changed\n".
                OpenCompareEditor.OpenOnChangeSync(standIns.Repository.ConnectionInfo.RepositoryURI, sandbox, change, null);
                Assert.Equal("Hello\nChanged\n", Compared(output));

                File.WriteAllText(readme, "Local\n");
                // Compares the checked-in after state with the local file, which now holds
                // "Local\n".
                OpenCompareEditor.OpenOnChangeAndLocal(standIns.Repository.ConnectionInfo.RepositoryURI, sandbox, change.VersionableItemId, change.AfterStateId, readme, null);
                Assert.Equal("Changed\nLocal\n", Compared(output));
            }
            finally
            {
                OpenCompareEditor.Options = null;
            }
        }

        /// <summary>What the compare tool wrote, once it has run.</summary>
        private static string Compared(string output)
        {
            // Polls 100 times at 100 ms, about ten seconds. If the file still does not exist after
            // that, ReadAllText throws.
            for (int i = 0; i < 100 && !File.Exists(output); i++)
                System.Threading.Thread.Sleep(100);
            string text = File.ReadAllText(output);
            // Deleting the output makes the next call wait for a new run of the tool rather than
            // read the old result.
            File.Delete(output);
            return text;
        }

        private ComponentSyncDTO Component()
        {
            return Assert.Single(Assert.Single(filesystemClient.GetSyncView(sandbox, null).Workspaces).Components);
        }

        private ChangeSetSyncDTO Outgoing()
        {
            // Fails unless the component has exactly one outgoing change set.
            return Assert.Single(Component().OutgoingChangeSetsAfterBasis);
        }
    }
}
