/*
 * Exercises locking through FilesystemClient and lock lookup through ScmClient, against a stream
 * where another user already holds a lock on App/src/main.c. The constructor loads a fresh
 * workspace into a sandbox, because ItemId reads item ids from that sandbox's files. LockOf and
 * UnlockOf aim every request at the stream rather than the workspace. The test shows that locking
 * or unlocking a file held by someone else is cancelled, unless the request's dilemma handler says
 * to continue.
 */
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.scm.client;
using com.ibm.team.scm.dto;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The lock jobs: lock and unlock files in the stream, see the locks of a sandbox, and the
    // dilemma of a lock someone else holds.
    [Collection(RepositoryClientCollection.Name)]
    public class LockTests : System.IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
        /// <summary>
        /// Sandbox root that ItemId resolves relative paths against; set once in the constructor.
        /// </summary>
        private readonly string sandbox;

        public LockTests()
        {
            string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            sandbox = standIns.NewSandbox("locks");
            filesystemClient.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            // Taken on the server side by the other user, so the current user meets it as someone
            // else's lock.
            standIns.Server.Scm.LockFile(standIns.Stream, standIns.Component, "App/src/main.c", "bob");
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void LocksAndUnlocksFilesInTheStream()
        {
            string readme = ItemId("App/readme.txt");
            string main = ItemId("App/src/main.c");

            // readme.txt is held by nobody, so locking it goes through without a dilemma.
            LockResourcesResultDTO locked = filesystemClient.LockResources(new ParmsLockResources { locks = new[] { LockOf(readme) } }, null);
            Assert.False(locked.Cancelled);

            // Someone else's lock is a dilemma.
            LockResourcesResultDTO refused = filesystemClient.LockResources(new ParmsLockResources { locks = new[] { LockOf(main) } }, null);
            Assert.True(refused.Cancelled);
            // The refused item is reported by id in CurrentUserDoesntOwnLocks.
            Assert.Equal(main, Assert.Single(refused.CurrentUserDoesntOwnLocks).VersionableItemId);

            // Locks are split by holder: UserLocks holds the current user's (readme) and TeamLocks
            // the other's (main.c); each is flattened through its component reports down to item
            // ids.
            LockedResourcesDTO resources = filesystemClient.GetLockedResources(sandbox, null);
            Assert.Equal(new[] { readme }, resources.UserLocks.SelectMany(s => s.ComponentLockReports).SelectMany(c => c.VersionableLocks).Select(v => v.VersionableItemId).ToArray());
            Assert.Equal(new[] { main }, resources.TeamLocks.SelectMany(s => s.ComponentLockReports).SelectMany(c => c.VersionableLocks).Select(v => v.VersionableItemId).ToArray());
            // Owner names are sorted before comparing, because their order is not part of the
            // result.
            Assert.Equal(new[] { "Alice Arden", "Bob Bryce" }, resources.Owners.Select(o => o.Name).OrderBy(n => n).ToArray());
            // Two files are locked in all, one for each holder.
            Assert.Equal(2, resources.LockedShareables.Length);

            // With default dilemma handling, the user's own lock is released, while releasing the
            // other user's lock is cancelled and that lock stays.
            Assert.False(filesystemClient.UnlockResources(null, new ParmsUnlockResources { locks = new[] { UnlockOf(readme) } }, null).Cancelled);
            Assert.True(filesystemClient.UnlockResources(null, new ParmsUnlockResources { locks = new[] { UnlockOf(main) } }, null).Cancelled);
            // Only the other user's lock on main.c is left in the stream's component.
            WorkspaceLocks remaining = Assert.Single(ScmClient.DefaultInstance.FindLocksInComponent(standIns.Repository, standIns.Stream, standIns.Component, null));
            Assert.Equal(standIns.Server.GetUserItemId("bob"), Assert.Single(Assert.Single(remaining.ComponentLocks).ContributorLocks).Contributor.ItemId);

            // Releasing another's lock when told to go on.
            ParmsUnlockResources force = new ParmsUnlockResources
            {
                locks = new[] { UnlockOf(main) },
                lockDilemmaHandler = new ParmsLockDilemmaHandler { currentUserDoesntOwnLock = DilemmaInstructions.CONTINUE },
            };
            // With CONTINUE for the not-owner dilemma, the same unlock goes through and the
            // component has no locks left.
            Assert.False(filesystemClient.UnlockResources(null, force, null).Cancelled);
            Assert.Empty(ScmClient.DefaultInstance.FindLocksInComponent(standIns.Repository, standIns.Stream, standIns.Component, null));
        }

        /// <summary>
        /// Converts a slash-separated path relative to the sandbox into the server's item id: the
        /// separators become the local OS's, then the file's properties are read.
        /// </summary>
        private string ItemId(string path)
        {
            return filesystemClient.GetResourceProperties(sandbox, Path.Combine(sandbox, path.Replace('/', Path.DirectorySeparatorChar)), null).ItemId;
        }

        /// <summary>
        /// Lock request for a file in the fixture's component; the workspace field carries the
        /// stream id, so the lock is taken in the stream.
        /// </summary>
        private ParmsLock LockOf(string itemId)
        {
            return new ParmsLock
            {
                workspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = standIns.Stream },
                componentItemId = standIns.Component,
                versionable = new ParmsVersionable { itemId = itemId, versionableItemType = "file" },
            };
        }

        /// <summary>
        /// Same shape as LockOf, for unlock requests on the stream.
        /// </summary>
        private ParmsUnlock UnlockOf(string itemId)
        {
            return new ParmsUnlock
            {
                workspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = standIns.Stream },
                componentItemId = standIns.Component,
                versionable = new ParmsVersionable { itemId = itemId, versionableItemType = "file" },
            };
        }
    }
}
