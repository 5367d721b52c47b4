/*
 * Checks the pre-deliver step that inspects chosen files before a deliver prompts the user. Each
 * test builds its own server, loads alice's workspace into a sandbox, changes files and checks
 * them in. It then registers the sandbox with the shared sync cache for the call and unregisters
 * it in a finally block.
 */
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.ScmUi
{
    // Deliver of chosen files: before it asks anything, the deliver finds the outgoing change
    // sets of the files and whether they carry other files along.
    [Collection(RepositoryClientCollection.Name)]
    public class DeliverFilesTests
    {
        [Fact]
        public void DeliverOfOneFileOfAChangeSetFindsTheOtherFilesGoingAlong()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
                string sandbox = standIns.NewSandbox("deliver");
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
                string readme = Path.Combine(sandbox, "App", "readme.txt");
                string main = Path.Combine(sandbox, "App", "src", "main.c");
                File.WriteAllText(readme, "Changed\n");
                File.WriteAllText(main, "int main() { return 1; }\n");
                // Checking in the whole App folder puts both edits into one outgoing change set,
                // which the Single assertion below relies on.
                FilesystemClient.DefaultInstance.CheckInChanges(sandbox, Path.Combine(sandbox, "App"), null);
                // The host makes the sandbox the current one of the sync cache, and lets it go after.
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, null);
                // The finally makes the sync cache let go of this sandbox even when an assertion
                // fails, since SyncCache.Instance outlives this test.
                try
                {
                    DeliverScmPreferences options = new DeliverScmPreferences(true, DeliverScmPreferences.PendingChangesOption.UseDefault);

                    DeliverData one = DeliverFilesUtility.PreDeliverChanges(sandbox, new[] { readme }, options, null);
                    Assert.Single(one.outgoingChangeSetInformation);
                    // Only readme.txt was chosen, but its change set also holds main.c, so the
                    // deliver would take more than the input.
                    Assert.True(one.AffectsMoreThanInput);

                    DeliverData both = DeliverFilesUtility.PreDeliverChanges(sandbox, new[] { readme, main }, options, null);
                    // With both files of the change set chosen, nothing extra goes along.
                    Assert.False(both.AffectsMoreThanInput);
                }
                finally
                {
                    SyncCache.Instance.UnsetCurrentCopyFileArea(null);
                }
            }
        }

        [Fact]
        public void DeliverWhileTheServerIsDownReportsTheFailure()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
                string sandbox = standIns.NewSandbox("deliver");
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
                string readme = Path.Combine(sandbox, "App", "readme.txt");
                File.WriteAllText(readme, "Changed\n");
                FilesystemClient.DefaultInstance.CheckInChanges(sandbox, Path.Combine(sandbox, "App"), null);
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, null);
                try
                {
                    // The server stops only after the local setup, so loading, check-in and cache
                    // registration all succeed. The failure then comes from PreDeliverChanges
                    // reaching the server.
                    standIns.Server.Stop();
                    DeliverScmPreferences options = new DeliverScmPreferences(true, DeliverScmPreferences.PendingChangesOption.UseDefault);

                    // The failure reaches the caller, which reports it, instead of a null result.
                    Assert.ThrowsAny<TeamRepositoryException>(() => DeliverFilesUtility.PreDeliverChanges(sandbox, new[] { readme }, options, null));
                }
                finally
                {
                    SyncCache.Instance.UnsetCurrentCopyFileArea(null);
                }
            }
        }
    }
}
