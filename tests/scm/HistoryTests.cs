/*
 * Checks ScmClient's item history, component history and change-set lookups against a repository
 * seeded through ScmStandIns. The constructor swaps the shared client's HistoryOptions for the
 * test's own, and Dispose puts the earlier value back, so DefaultInstance is left as it was found.
 * The test builds history in a sandbox: it checks in one change set on readme.txt and completes
 * it, then checks in a second on main.c. It then reads that history back from the workspace, from
 * the stream, from the whole repository and for the whole component.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The history jobs: the change sets that changed a file (with who made them), the history of
    // a component, and the change sets themselves.
    [Collection(RepositoryClientCollection.Name)]
    public class HistoryTests : System.IDisposable
    {
        /// <summary>
        /// Owned by this instance and disposed in Dispose; it supplies the repository, stream and
        /// component ids every query here uses.
        /// </summary>
        private readonly ScmStandIns standIns = new ScmStandIns();
        /// <summary>
        /// The shared default client: an option set on it is seen by every other user of
        /// DefaultInstance, hence the save and restore of HistoryOptions.
        /// </summary>
        private readonly ScmClient scmClient = ScmClient.DefaultInstance;
        /// <summary>
        /// The value the client held before construction; Dispose restores it as is, even if it was
        /// null.
        /// </summary>
        private readonly IHistoryOptions previousOptions;

        public HistoryTests()
        {
            // The host sets the history options (the package reads them from its options page).
            previousOptions = scmClient.HistoryOptions;
            // The largest list the test expects has three entries, well under this limit of 50.
            scmClient.HistoryOptions = new HistoryOptions { EntriesToShow = 50 };
        }

        public void Dispose()
        {
            // Restored before the fixture is disposed; xUnit calls Dispose even after a failed
            // test, so the shared client never keeps these options.
            scmClient.HistoryOptions = previousOptions;
            standIns.Dispose();
        }

        [Fact]
        public void ShowsTheHistoryOfAFileAndOfItsComponent()
        {
            // The workspace flows to the stream and is the scope of most history queries below.
            string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            string sandbox = standIns.NewSandbox("history");
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            string readme = Path.Combine(sandbox, "App", "readme.txt");
            File.WriteAllText(readme, "Second version\n");
            // The check-in must create exactly one change set, and it must show as the newest
            // entry in readme's history.
            string changeSet = Assert.Single(FilesystemClient.DefaultInstance.CheckInChanges(sandbox, readme, null).ChangeSetsCommitted);
            // Completing the change set closes it, so the main.c check-in below lands in a
            // different change set; the three component entries asserted later depend on this.
            FilesystemClient.DefaultInstance.CompleteChangeSets(sandbox, new ParmsCompleteChangeSets
            {
                workspace = new ParmsWorkspace { repositoryUrl = standIns.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = workspace },
                changeSetItemIds = new[] { changeSet },
            }, null);
            // main.c is in the same component but is not readme.txt, so its change set appears in
            // the component history and not in readme's.
            File.WriteAllText(Path.Combine(sandbox, "App", "src", "main.c"), "int main() { return 2; }\n");
            FilesystemClient.DefaultInstance.CheckInChanges(sandbox, Path.Combine(sandbox, "App", "src", "main.c"), null);
            // The history queries are keyed by readme's item id, not by its path.
            ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, readme, null);

            ScmItemHistory history = scmClient.GetItemHistory(standIns.Repository, workspace, standIns.Component, properties.ItemId, false, null);

            Assert.Equal(new[] { "App", "readme.txt" }, history.CurrentPath);
            // Entries are newest first: index 0 is the completed change set, and its only
            // predecessor is index 1, the content the stream was seeded with.
            Assert.Equal(2, history.HistoryEntries.Length);
            Assert.Equal(changeSet, history.HistoryEntries[0].ChangeSetItemId);
            Assert.Equal(new[] { history.HistoryEntries[1].ChangeSetItemId }, history.HistoryEntries[0].PredecessorChangeSetIds);

            // Details add each change set's creator and changes; entries are picked by id below
            // rather than by position.
            List<ScmChangeSetWithDetails> details = scmClient.GetHistoryDetails(standIns.Repository, history.HistoryEntries, null);
            ScmChangeSetWithDetails mine = details.Single(d => d.ScmChangeSet.ItemId == changeSet);
            Assert.Equal("Alice Arden", mine.Creator.Name);
            // Only readme.txt was changed in that change set, and the one change refers to its
            // item id.
            Assert.Single(mine.ScmChangeSet.Changes);
            Assert.Equal(properties.ItemId, mine.ScmChangeSet.Changes[0].Item.ItemId);
            // The other entry is the initial change set from the stream, made by the other user.
            ScmChangeSetWithDetails initial = details.Single(d => d.ScmChangeSet.ItemId != changeSet);
            Assert.Equal("Bob Bryce", initial.Creator.Name);
            Assert.Equal("Initial content", initial.ScmChangeSet.Comment);

            // The stream has only the first version; every workspace's together have both.
            Assert.Single(scmClient.GetItemHistory(standIns.Repository, standIns.Stream, standIns.Component, properties.ItemId, false, null).HistoryEntries);
            // Repository-wide, both versions count: one from the stream and one from the
            // workspace.
            Assert.Equal(2, scmClient.GetAllInRepositoryItemHistory(standIns.Repository, standIns.Component, properties.ItemId, false, null).HistoryEntries.Length);

            ScmComponentHistory component = scmClient.GetComponentHistory(standIns.Repository, workspace, standIns.Component, null);
            // The main.c change set adds a third entry; newest first, the completed readme change
            // set sits in the middle, between main.c's and the initial one.
            Assert.Equal(3, component.HistoryEntries.Length);
            Assert.Equal(changeSet, component.HistoryEntries[1].ChangeSetItemId);

            ScmChangeSetList changeSets = scmClient.GetChangeSets(standIns.Repository, new[] { changeSet }, null);
            // A change set looked up by id reports the component it belongs to.
            Assert.Equal(standIns.Component, Assert.Single(changeSets.ChangeSets).ComponentItemId);
            // A history without entries asks for no change sets.
            Assert.Empty(scmClient.GetChangeSets(standIns.Repository, new string[0], null).ChangeSets);
        }

        /// <summary>
        /// Minimal options holder: only EntriesToShow is set, so ShowUndoneChanges keeps its
        /// default of false.
        /// </summary>
        private sealed class HistoryOptions : IHistoryOptions
        {
            public int EntriesToShow { get; set; }
            public bool ShowUndoneChanges { get; set; }
        }
    }
}
