/*
 * Accepts one chosen file as AcceptVersionablesHandler would. The test loads a workspace into a
 * sandbox and has another user commit one change set that touches two files on the stream.
 * PreAcceptChanges for the readme alone finds that change set and reports that it affects more
 * than the input. The test then builds the change set artifact from the sync view as the dialog
 * does and runs the accept, after which both files on disk carry the new content.
 */
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.ui.util;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.sccui
{
    // Accept of chosen files (AcceptVersionablesHandler): the incoming change sets of the files,
    // the files' shares that the change set dialog filters by, and the accept of the change set
    // the user picks there.
    [Collection(RepositoryClientCollection.Name)]
    public class AcceptFilesTests
    {
        [Fact]
        public void AcceptOfOneFileFindsItsChangeSetAndAcceptsThePickedOne()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
                string sandbox = standIns.NewSandbox("accept");
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
                standIns.Server.Scm.CommitFiles(standIns.Stream, standIns.Component, "bob", "Both files", new Dictionary<string, string>
                {
                    { "App/readme.txt", "Changed\n" },
                    { "App/src/main.c", "int main() { return 1; }\n" },
                });

                string readme = Path.Combine(sandbox, "App", "readme.txt");
                // The shared SyncCache is pointed at this sandbox before PreAcceptChanges and
                // unset in the finally block, so that later tests do not inherit it.
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, null);
                try
                {
                    AcceptData data = AcceptFilesUtility.PreAcceptChanges(new AcceptParameters { sandbox = sandbox, versionables = new[] { readme } }, null);
                    IncomingFileSyncInformation found = Assert.Single(data.fileSyncData);
                    // The single change set also changes main.c, which was not part of the input,
                    // hence AffectsMoreThanInput.
                    Assert.True(data.AffectsMoreThanInput);
                    Assert.Equal(standIns.Component, Assert.Single(data.resourceProperties).Share.ComponentItemId);

                    WorkspaceSyncDTO workspaceDto = Assert.Single(FilesystemClient.DefaultInstance.GetSyncView(sandbox, null).Workspaces);
                    ComponentSyncDTO component = Assert.Single(workspaceDto.Components);
                    ChangeSetSyncDTO changeSet = Assert.Single(component.IncomingChangeSetsAfterBasis);
                    // The change set found for the file is the only incoming one in the sync view.
                    Assert.Equal(changeSet.ChangeSetItemId, found.sourceChangesetId);
                    IncomingFileSyncInformation picked = SyncCache_Common.CreateIncomingFileSyncInformation(workspaceDto, component, changeSet);
                    List<ChangeSetArtifact> artifacts = FileSyncInfoUtil.CreateChangeSetArtifacts(sandbox, new[] { picked });
                    // Only change set artifacts are passed; the workspace, component and baseline
                    // lists are empty.
                    Assert.True(new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), new List<BaselineArtifact>(), artifacts).Run(null));
                }
                finally
                {
                    SyncCache.Instance.UnsetCurrentCopyFileArea(null);
                }
                // Accepting the whole change set brings in main.c as well, even though only the
                // readme was chosen.
                Assert.Equal("Changed\n", File.ReadAllText(readme));
                Assert.Equal("int main() { return 1; }\n", File.ReadAllText(Path.Combine(sandbox, "App", "src", "main.c")));
            }
        }
    }
}
