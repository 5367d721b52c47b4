using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.ibm.team.explorer.initializer;
using com.ibm.team.explorer.scm;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.explorer.registry;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.explorer
{
    // The explorer's "Team" context menu decides which entries to offer from the facts its
    // memoizer works out about the selected files (shared, new, changed, top-level, one share...).
    // The menu entries themselves are WPF menu items, which can't be made here, so these tests
    // check the facts for real selections in a sandbox the daemon stand-in loaded, and the
    // background step the actions run before they open their dialogs.
    [Collection(RepositoryClientCollection.Name)]
    public class ExplorerTests : IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly string sandbox;
        private readonly string app;
        private readonly string readme;

        public ExplorerTests()
        {
            string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            sandbox = standIns.NewSandbox("alice");
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            app = Path.Combine(sandbox, "App");
            readme = Path.Combine(app, "readme.txt");
            // The sandbox the explorer works in is the current one of the sync cache.
            SyncCache.Instance.SetCurrentCopyFileArea(sandbox, null);
        }

        public void Dispose()
        {
            SyncCache.Instance.UnsetCurrentCopyFileArea(null);
            standIns.Dispose();
        }

        private static Memoizer Select(params string[] paths)
        {
            return new Memoizer(paths.Select(p => new FileItem(p)).ToList());
        }

        /// <summary>
        /// The deliver entries ask whether the sandbox's workspace flows to a target, which the
        /// sync cache reads from the sandbox's sync view; this waits until it has loaded it.
        /// </summary>
        private void LoadSyncView()
        {
            SyncCache.Instance.ScheduleUpdate(new[] { JobKind.SyncViewDTO });
            Assert.True(SpinWait.SpinUntil(() => SyncCache.Instance.AnyWorkspaceHasCurrentFlowTarget(sandbox), 30000));
        }

        [Fact]
        public void ASharedFileIsInItsShareAndComponent()
        {
            LoadSyncView();
            FileItem item = new FileItem(readme);

            Assert.Equal(sandbox, item.Sandbox);
            Assert.True(item.SyncInfo.Shared);
            Assert.False(item.SyncInfo.New);
            Assert.False(item.SyncInfo.Unresolved);
            Assert.Equal(standIns.Component, item.ComponentItemId);
            Assert.Equal(app, item.ShareRoot);

            // What the check-in, deliver and work item entries ask about a shared file.
            Memoizer m = Select(readme, Path.Combine(app, "src", "main.c"));
            Assert.True(m.AllAreShared());
            Assert.False(m.AllAreUnShared());
            Assert.True(m.AllAreFiles());
            Assert.False(m.AllAreFolders());
            Assert.True(m.AllHaveSameShareRoot());
            Assert.True(m.NoneAreDirty());
            Assert.False(m.AllAreNew());
            Assert.False(m.HasTopLevelItem());
            Assert.False(m.AllAreSiblings());
            Assert.True(m.NoneAreSymlinks());
            Assert.True(m.SandboxHasDeliverTargets());
        }

        [Fact]
        public void AChangedFileIsDirtyAndANewFileIsNew()
        {
            File.WriteAllText(readme, "Hello, world\n");
            string notes = Path.Combine(app, "notes.txt");
            File.WriteAllText(notes, "Some notes\n");
            string docs = Path.Combine(app, "docs");
            Directory.CreateDirectory(docs);
            string guide = Path.Combine(docs, "guide.txt");
            File.WriteAllText(guide, "A guide\n");

            Assert.True(Select(readme).AllAreDirty());
            Assert.False(Select(readme).AllAreNew());

            // The basic mode's "add new changes" entry is for new files whose folder is not new.
            Memoizer newFile = Select(notes);
            Assert.True(newFile.AllAreShared());
            Assert.True(newFile.AllAreNew());
            Assert.True(newFile.NoneHaveNewAncestor());
            Assert.False(newFile.AllHaveNewAncestor());

            // A new file in a new folder goes with its folder.
            Memoizer inNewFolder = Select(guide);
            Assert.True(inNewFolder.AllAreNew());
            Assert.True(inNewFolder.AllHaveNewAncestor());
            Assert.False(inNewFolder.NoneHaveNewAncestor());
        }

        [Fact]
        public void AShareRootIsATopLevelFolderAndWhatIsOutsideTheSharesIsUnshared()
        {
            // What disconnect, accept baselines and delete in repository ask about a folder.
            Memoizer m = Select(app);
            Assert.True(m.AllAreFolders());
            Assert.True(m.AllAreShared());
            Assert.True(m.HasTopLevelItem());
            Assert.True(m.AllAreTopLevelFolders());
            Assert.True(m.AllAreTopLevelFilesOrFolders());
            Assert.True(m.AllAreTopLevelFoldersAndNotLoadedAs());
            Assert.False(m.HasDotJazzFolders());

            // A folder below the share root is not top-level.
            Memoizer src = Select(Path.Combine(app, "src"));
            Assert.True(src.AllAreFolders());
            Assert.False(src.HasTopLevelItem());

            // The sandbox metadata folder is never offered anything.
            Assert.True(Select(Path.Combine(sandbox, ".jazz5")).HasDotJazzFolders());

            // A new folder in the sandbox root: the share entry is for unshared folders.
            string fresh = Path.Combine(sandbox, "Fresh");
            Directory.CreateDirectory(fresh);
            Memoizer folder = Select(fresh);
            Assert.True(folder.AllAreUnShared());
            Assert.False(folder.AllAreShared());
            Assert.True(folder.AllAreFolders());
            Assert.True(folder.AllAreTopLevelFolders());

            // A new file beside it: the share files entry is for unshared files of one folder.
            string notes = Path.Combine(sandbox, "notes.txt");
            File.WriteAllText(notes, "Some notes\n");
            Memoizer file = Select(notes);
            Assert.True(file.AllAreUnShared());
            Assert.True(file.AllAreFiles());
            Assert.True(file.AllAreSiblings());
        }

        [Fact]
        public void AFileInNoSandboxFailsThePrerequisites()
        {
            string elsewhere = Path.Combine(ClientTestEnvironment.DataFolder, "elsewhere-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(elsewhere);
            string file = Path.Combine(elsewhere, "a.txt");
            File.WriteAllText(file, "a\n");

            FileItem item = new FileItem(file);
            Assert.Null(item.Sandbox);
            Assert.False(item.SyncInfo.Shared);
            Assert.Null(item.ShareRoot);

            Memoizer m = Select(file);
            Assert.True(m.PreRequisiteChecksFailed());
            Assert.True(m.AllAreUnShared());
            Assert.False(m.AllHaveSameShareRoot());
            Assert.True(new Memoizer(new List<FileItem>()).PreRequisiteChecksFailed());
        }

        [Fact]
        public void TheActionStepFindsTheSandboxAndShareOfTheSelection()
        {
            SCMDelegateOutParms outparms = ScmWinExplorerUtils.PreOp(
                new SCMDelegateInParms(new List<string> { readme, Path.Combine(app, "src", "main.c") }), new NullProgressMonitor());

            Assert.Equal(sandbox, outparms.Sandbox);
            Assert.Equal(app, outparms.Sharedir);

            string elsewhere = Path.Combine(ClientTestEnvironment.DataFolder, "outside-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt");
            File.WriteAllText(elsewhere, "x\n");
            Assert.Throws<InvalidOperationException>(() => ScmWinExplorerUtils.PreOp(
                new SCMDelegateInParms(new List<string> { readme, elsewhere }), new NullProgressMonitor()));
        }

        [Fact]
        public void TheExtensionPackageRegistersTheIconOverlaySelfCheck()
        {
            // The initializer's extension step: the self-check report then has an icon overlay
            // entry, a warning while the overlays are turned off in the preferences.
            var package = ExtensionPackage.DefaultInstance;
            GeneralPreferences general = RTCShellPreferencesManager.DefaultInstance.GetGeneralPreferences();
            bool shown = general.ShowIconOverlays;
            general.ShowIconOverlays = false;
            try
            {
                CategoryStatus[] statuses = SelfCheckHandlerRegistry.DefaultInstance.RunHandlers();
                CategoryStatus overlays = Assert.Single(statuses, s => s.Category == "Icon overlays");
                Assert.False(string.IsNullOrEmpty(overlays.Message));
                Assert.Equal(Severity.WARNING, overlays.Severity);
            }
            finally
            {
                general.ShowIconOverlays = shown;
            }
        }
    }
}
