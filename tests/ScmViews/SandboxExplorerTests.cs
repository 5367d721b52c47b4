/*
 * Builds, for each test, a sandbox loaded from a new workspace, then expands folders through
 * SandboxExplorerEventMediator's default instance and checks the children's names, kinds and
 * overlay icons; a separate test checks that a sandbox history item used more recently gets a sort
 * key that compares lower.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact;
using com.ibm.team.foundation.core.operationrunner;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.ScmViews
{
    // The Sandbox Explorer's tree over a loaded sandbox: expanding a folder lists its folders,
    // then its files, those under source control marked.
    [Collection(RepositoryClientCollection.Name)]
    public class SandboxExplorerTests : System.IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly string sandbox;

        /// <summary>
        /// A static constructor runs once, before the first test instance is made, so the
        /// registration is in place before any tree item builds its icon address.
        /// </summary>
        static SandboxExplorerTests()
        {
            // What WPF does in the host: the icons of the tree items are pack:// addresses, a
            // scheme the packaging classes register when they are first used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(System.IO.Packaging.PackUriHelper).TypeHandle);
        }

        public SandboxExplorerTests()
        {
            string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            sandbox = standIns.NewSandbox("explorer");
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            // The new provider is only created to assign Sandbox; the instance is not stored.
            new SandboxToolwindowDataProvider { Sandbox = sandbox };
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void ExpandingAFolderListsItsFoldersThenFilesMarkedWhenUnderSourceControl()
        {
            // The file lands at the sandbox's top level, outside the App share, and is what the
            // second half of the test finds unmarked.
            File.WriteAllText(Path.Combine(sandbox, "loose.txt"), "not in any share\n");

            List<SandboxTreeItem> children = Expand(Path.Combine(sandbox, "App"));

            Assert.Equal(new[] { "src", "readme.txt" }, children.Select(c => c.Name));
            Assert.Equal(new[] { SandboxTreeItemType.FOLDER, SandboxTreeItemType.FILE }, children.Select(c => c.Type).ToArray());
            // Overlay1 must be set on both children, or reading AbsoluteUri throws and the test
            // fails.
            Assert.All(children, c => Assert.EndsWith("/version_controlled.gif", c.Overlay1.AbsoluteUri));
            // At the top, the sandbox's own metadata folder is left out, and a file outside the
            // shares is not marked.
            children = Expand(sandbox);
            Assert.Equal(new[] { "App", "loose.txt" }, children.Select(c => c.Name));
            // children[1] is loose.txt, so its overlay is null.
            Assert.Null(children[1].Overlay1);
        }

        [Fact]
        public void SandboxHistoryItemsUsedTodaySortMostRecentFirst()
        {
            SandboxHistoryTreeItem recent = HistoryItem("recent", TimeSpan.FromSeconds(9));
            SandboxHistoryTreeItem older = HistoryItem("older", TimeSpan.FromHours(2));

            // Traced: the item used 9 seconds ago must get a SortAttribute that string.Compare
            // puts before that of the item used 2 hours ago.
            Assert.True(string.Compare(recent.SortAttribute, older.SortAttribute) < 0);
        }

        private static SandboxHistoryTreeItem HistoryItem(string name, TimeSpan sinceLastUse)
        {
            // The last-use time is passed as the decimal text of DateTime.ToBinary on a UTC time,
            // taken sinceLastUse before now.
            SandboxWorkingCopy copy = new SandboxWorkingCopy(name, DateTime.UtcNow.Subtract(sinceLastUse).ToBinary().ToString());
            return new SandboxHistoryTreeItem(name, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, null, copy);
        }

        private static List<SandboxTreeItem> Expand(string folder)
        {
            SandboxTreeItem node = new SandboxTreeItem(Path.GetFileName(folder), SandboxTreeItemType.Folder, null, new SandboxItemWrapper(new DirectoryInfo(folder)));
            // The expanded event returns the children as objects; Cast throws InvalidCastException
            // if any of them is not a SandboxTreeItem.
            return SandboxExplorerEventMediator.DefaultInstance.RaiseSandboxNodeExpandedEvent(node, new NullProgressMonitor()).Cast<SandboxTreeItem>().ToList();
        }
    }
}
