/*
 * Exercises the logic behind the source control views without any window, using process-wide
 * singletons and a per-test folder name. The lock test feeds one report into LockedResourcesCache
 * and queries it by sandbox path, by the three ids, by the joined team key and per component, then
 * clears it with a null report. The graph tests parse history graph addresses and write graph
 * settings through one persistence manager, then read them back through another. The sandbox
 * history tests group entries by how many days ago they were used and read stored entries back.
 * The last test logs in to a locally started server at two reported versions to see when component
 * hierarchies are offered. The xUnit collection attribute runs these tests one after another with
 * the others in that collection, so the singletons they touch are not changed concurrently by
 * those tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.preferences;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.editors.graphicalbaseline;
using com.ibm.team.scm.ui.graphicalbaseline;
using RepositoryServerStub;
using Tests.core;
using Xunit;

namespace Tests.scc
{
    // Logic under the source control windows that runs without WPF: the locks the views decorate
    // files with, the addresses of history graphs and the settings kept for them, the sandbox
    // history by day, and the server versions that have component hierarchies.
    [Collection(RepositoryClientCollection.Name)]
    public class SourceControlUiTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder name: 32
        /// hex digits from the GUID's "N" format, with no hyphens, under the shared data folder.
        /// </summary>
        private readonly string root = Path.Combine(ClientTestEnvironment.DataFolder, "scc-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs after every test. The folder is only a path until something creates it, so it is
        /// deleted recursively only when it exists.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Builds a stream report with a single component whose locks come from fileAndOwner read
        /// in pairs: the even index is the versionable item id and the next one is the owner's
        /// contributor id. For example, four strings give two locks. An odd count makes
        /// fileAndOwner[i + 1] run past the end and throw, so callers pass whole pairs.
        /// </summary>
        private static StreamLockReportDTO Report(string streamId, string streamName, string componentId, params string[] fileAndOwner)
        {
            List<VersionableLockDTO> locks = new List<VersionableLockDTO>();
            for (int i = 0; i < fileAndOwner.Length; i += 2)
            {
                locks.Add(new VersionableLockDTO { VersionableItemId = fileAndOwner[i], ContributorItemId = fileAndOwner[i + 1] });
            }
            return new StreamLockReportDTO
            {
                StreamItemId = streamId,
                StreamName = streamName,
                ComponentLockReports = new[] { new ComponentLockReportDTO { ComponentItemId = componentId, VersionableLocks = locks.ToArray() } }
            };
        }

        [Fact]
        public void LocksAreFoundByPathByKeyByTeamKeyAndCountedPerComponent()
        {
            string sandbox = Path.Combine(root, "sandbox");
            // The user report holds one lock, on main.c. The team report holds that lock plus the
            // util.c lock of the second owner. Only main.c has a locked shareable, so only main.c
            // can be found by a path on disk.
            LockedResourcesDTO report = new LockedResourcesDTO
            {
                Owners = new[]
                {
                    new ContributorNameDTO { ContributorItemId = "_alice", Name = "Alice" },
                    new ContributorNameDTO { ContributorItemId = "_bob", Name = "Bob" }
                },
                UserLocks = new[] { Report("_stream", "Main", "_comp", "_main.c", "_alice") },
                TeamLocks = new[] { Report("_stream", "Main", "_comp", "_main.c", "_alice", "_util.c", "_bob") },
                LockedShareables = new[]
                {
                    new LockedShareableDTO
                    {
                        // These ids match the main.c lock in both reports, which lets the cache
                        // tie the relative path App/main.c under the sandbox to that lock.
                        StreamItemId = "_stream", VersionableItemId = "_main.c", ComponentItemId = "_comp",
                        LockedShareable = new ShareableDTO { SandboxPath = sandbox, RelativePath = new PathDTO { Segments = new[] { "App", "main.c" } } }
                    }
                }
            };

            // Instance is a single shared cache, so what this test puts in stays there until the
            // final Update with null clears it. Both Update calls pass null as the second
            // argument.
            LockedResourcesCache cache = LockedResourcesCache.Instance;
            cache.Update(report, null);

            // The path is the shareable's sandbox path followed by its segments, the same path the
            // report describes.
            LockedResourcesCache.LockedResourcesInfo mine = cache.GetLockInfo(Path.Combine(sandbox, "App", "main.c"));
            Assert.NotNull(mine);
            // The lock counts as the user's own because it appears in UserLocks. The file name is
            // the last path segment, and the owner's name is looked up in Owners by the
            // contributor id.
            Assert.True(mine.IsUserLock);
            Assert.Equal("main.c", mine.FileName);
            Assert.Equal("Alice", mine.ContributorName);

            // util.c has no shareable, so it can only be found by its item, component and stream
            // ids. It is only in the team report, so it is not a user lock.
            LockedResourcesCache.LockedResourcesInfo bobs = cache.GetLockInfo("_util.c", "_comp", "_stream");
            Assert.False(bobs.IsUserLock);
            Assert.Equal("Bob", bobs.ContributorName);
            // main.c is in both reports but only two keys are expected, one per locked file.
            Assert.Equal(2, cache.AllLockedResourcesKeys.Count);

            // The team report keeps the user's own lock too, under the ids joined.
            LockedResourcesCache.LockedResourcesInfo teamEntry = cache.GetTeamLockInfo("_main.c" + "_comp" + "_stream");
            // The team entry also carries the file name taken from the shareable path and the
            // stream name from the report.
            Assert.Equal("main.c", teamEntry.FileName);
            Assert.Equal("Main", teamEntry.StreamName);

            // The team report lists two locks in _comp, one of them the user's own, yet the
            // expected team count is 1.
            LockedResourcesCache.ComponentLockInfo counts = cache.GetLockInfoForComponent("_comp");
            Assert.Equal(1, counts.UserLocksCount);
            Assert.Equal(1, counts.TeamLocksCount);
            // An unknown component still returns an object whose counts are zero. A null result
            // would throw here, because TeamLocksCount is read without a check.
            Assert.Equal(0, cache.GetLockInfoForComponent("_other").TeamLocksCount);

            // GetContributorName sets the ref flag to tell whether the name came from the report's
            // owners.
            bool fromReport = false;
            Assert.Equal("Bob", cache.GetContributorName("_bob", ref fromReport));
            Assert.True(fromReport);
            // An id that no owner in the report has comes back unchanged as the name, and the flag
            // is cleared.
            Assert.Equal("_carol", cache.GetContributorName("_carol", ref fromReport));
            Assert.False(fromReport);

            // A later report without locks empties the cache.
            cache.Update(null, null);
            Assert.Null(cache.GetLockInfo(Path.Combine(sandbox, "App", "main.c")));
            Assert.Empty(cache.AllLockedResourcesKeys);
        }

        [Fact]
        public void GraphAddressesGiveTheirComponentAndContexts()
        {
            // Everything after '#' is a list of name=value pairs joined by '&'. contextId holds
            // ids separated by commas, and the getters tested here ignore extra pairs such as
            // zoom.
            string url = "https://server/ccm/ShowGraphicalBaselines#componentId=_comp1&contextId=_ws1,_stream2&zoom=2";

            Assert.Equal("_comp1", GraphicalBaselineUtil.GetComponentId(url));
            Assert.Equal(new[] { "_ws1", "_stream2" }, GraphicalBaselineUtil.GetContextIds(url));
            // An address without contextId yields an empty list rather than null.
            Assert.Empty(GraphicalBaselineUtil.GetContextIds("https://server/ccm/ShowGraphicalBaselines#componentId=_comp1"));
            // An address without a componentId yields null.
            Assert.Null(GraphicalBaselineUtil.GetComponentId("https://server/ccm/web"));
        }

        [Fact]
        public void HistoryGraphKeepsItsSettingsForAnAddressWithoutContexts()
        {
            // The connection is created but never logged in. It only serves as the repository of
            // the graph input, and the finally block removes it from the client so that later
            // tests do not find it.
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(
                new TeamRepositoryConnectionInfo { RepositoryURI = "https://server/ccm/", UserName = "alice" });
            try
            {
                HistoryGraphManager manager = new HistoryGraphManager(new GraphicalBaselineInput("_comp1", null, "Comp", repository));

                // The expected result for an address that names the component but no contextId is
                // false.
                Assert.False(manager.UpdateHistoryGraph("https://server/ccm/ShowGraphicalBaselines#componentId=_comp1", false));
            }
            finally
            {
                TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(repository);
            }
        }

        [Fact]
        public void HistoryGraphSettingsAreStoredPerComponentAndReadBack()
        {
            // A fresh component id on every run means the stored settings start with no entry
            // under this repository and component, which are the two keys that GetHistoryGraph
            // takes.
            HistoryGraph graph = new HistoryGraph();
            graph.RepositoryId = "_repo";
            graph.ComponentId = "_comp-" + Guid.NewGuid().ToString("N");
            graph.ContextIds.AddRange(new[] { "_ws1", "_stream2" });
            graph.ExtraParams = new List<string> { "zoom=2", "layout=tree" };

            // Every read goes through a new manager, so what is checked has to outlast this
            // instance. Save is called after each SaveHistoryGraph for that reason.
            HistoryGraphPreferencePersistenceManager store = new HistoryGraphPreferencePersistenceManager();
            store.SaveHistoryGraph(graph);
            store.Save();

            // Saving again replaces the entry of the component.
            graph.ContextIds.Add("_ws3");
            // A null ExtraParams is saved and read back as null, not as an empty list, as the
            // assertion below shows.
            graph.ExtraParams = null;
            store.SaveHistoryGraph(graph);
            store.Save();

            HistoryGraph read = new HistoryGraphPreferencePersistenceManager().GetHistoryGraph("_repo", graph.ComponentId);
            // Only the second save's three contexts are found, in the order they were added, and
            // its null ExtraParams replaced the two stored earlier.
            Assert.Equal(new[] { "_ws1", "_stream2", "_ws3" }, read.ContextIds.ToArray());
            Assert.Null(read.ExtraParams);
            // A component with no stored settings gives null.
            Assert.Null(new HistoryGraphPreferencePersistenceManager().GetHistoryGraph("_repo", "_unknown"));
        }

        [Fact]
        public void SandboxHistoryIsGroupedByTheDayItWasLastUsed()
        {
            // These folders are never created; their paths only serve as display names of the
            // history entries.
            string today = Path.Combine(root, "today");
            string yesterday = Path.Combine(root, "yesterday");
            string old = Path.Combine(root, "old");
            // DefaultInstance is shared, so the groups may hold entries from elsewhere. The checks
            // therefore use Contains instead of comparing whole groups.
            SandboxHistoryManager history = SandboxHistoryManager.DefaultInstance;
            // The last-used time is passed as DateTime.ToBinary of a UTC time, written as a
            // decimal string.
            history.AddHistoryEntry(new SandboxWorkingCopy(today, DateTime.UtcNow.ToBinary().ToString()));
            history.AddHistoryEntry(new SandboxWorkingCopy(yesterday, DateTime.UtcNow.AddDays(-1).ToBinary().ToString()));
            history.AddHistoryEntry(new SandboxWorkingCopy(old, DateTime.UtcNow.AddDays(-12).ToBinary().ToString()));

            // The map is keyed by group. Today's entry is expected under 0 and yesterday's under
            // 1, while the entry from 12 days back is expected under 5.
            Dictionary<int, List<SandboxWorkingCopy>> byDay = history.GetMapOnDays();

            Assert.Contains(byDay[0], s => s.DisplayName == today);
            Assert.Contains(byDay[1], s => s.DisplayName == yesterday);
            Assert.Contains(byDay[5], s => s.DisplayName == old);

            int groupsEmptied = 0;
            // The handler only counts how many times the event is raised. It is detached in the
            // finally block so that the shared manager keeps no reference to this test's delegate.
            EventHandler counter = delegate { groupsEmptied++; };
            history.AllSandboxHistoryNodesRemovedForAGroup += counter;
            try
            {
                // The entry to remove is a new object with the same path and a timestamp taken
                // after the stored one.
                history.RemoveHistoryEntry(new SandboxWorkingCopy(yesterday, DateTime.UtcNow.AddDays(-1).ToBinary().ToString()));
            }
            finally
            {
                history.AllSandboxHistoryNodesRemovedForAGroup -= counter;
            }
            // Yesterday's group had only this entry, so removing it drops key 1 and raises the
            // group event exactly once.
            Assert.False(history.GetMapOnDays().ContainsKey(1));
            Assert.Equal(1, groupsEmptied);
        }

        [Fact]
        public void SandboxHistoryIsReadBackNewestFirst()
        {
            // A file name unique to this run keeps earlier stored history from mixing into what is
            // read back.
            SandboxHistoryPersistenceManager store = new SandboxHistoryPersistenceManager("scc-history-" + Guid.NewGuid().ToString("N") + ".xml");
            List<SandboxWorkingCopy> stored = new List<SandboxWorkingCopy>();
            // The entries are stored oldest first: 3, 2 and then 1 day ago.
            foreach (int days in new[] { 3, 2, 1 })
            {
                stored.Add(new SandboxWorkingCopy(Path.Combine(root, "sb" + days), DateTime.UtcNow.AddDays(-days).ToBinary().ToString()));
            }
            store.StoreSandboxHistoryEntry(stored);

            List<string> read = store.GetSandboxHistory().ConvertAll(s => s.DisplayName);
            // Read back newest first: the entry from 1 day ago, then 2 days ago, then 3 days ago.
            Assert.Equal(new[] { Path.Combine(root, "sb1"), Path.Combine(root, "sb2"), Path.Combine(root, "sb3") }, read);
        }

        [Fact]
        public void ComponentHierarchiesAreOfferedForServersFromVersionSixOn()
        {
            // The server object runs locally with a single user, and Version is what it reports to
            // the client. The test changes Version between two logins.
            RepositoryServer server = new RepositoryServer();
            server.AddUser("alice", "secret", "Alice Arden", "alice@example.org");
            server.Version = "5.0.2";
            server.Start();
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(
                new TeamRepositoryConnectionInfo { RepositoryURI = server.RootUri + "/", UserName = "alice" });
            try
            {
                // The URI includes the trailing slash added above and is the key used for every
                // hierarchy lookup.
                string url = repository.ConnectionInfo.RepositoryURI;
                // Until the login the server has reported no version.
                Assert.False(ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(url));
                repository.Login(new ScriptedUser { Password = "secret" });
                // A server reporting 5.0.2 is below version six, so hierarchies stay off even
                // after login.
                Assert.False(ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(url));

                // The client only sees the new version at the next login, so the test logs out,
                // changes the version and logs in again.
                repository.Logout();
                server.Version = "6.0.4";
                repository.Login(new ScriptedUser { Password = "secret" });
                // 6.0.4 turns hierarchies on for this URI, and a URI that no logged-in repository
                // has still gives false.
                Assert.True(ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(url));
                Assert.False(ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled("https://unknown.example.org/ccm/"));
            }
            finally
            {
                // An assertion can fail while the connection is logged in or logged out, so logout
                // is only attempted in the first case, before the connection is removed and the
                // server stopped.
                if (repository.State == TeamRepositoryState.LOGGED_IN)
                    repository.Logout();
                TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(repository);
                server.Stop();
            }
        }
    }
}
