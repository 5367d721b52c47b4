using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui;
using Microsoft.VisualStudio.Shell.Interop;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.scc
{
    // The source control provider service gives Solution Explorer the glyph and status of a node
    // from the sync cache it installs (SyncCache_VS), which the daemon fills. The service is made
    // without its constructor, which needs the shell's services; the test does the rest of what
    // the host does: it makes the sandbox current and registers the solution that lies in it.
    [Collection(RepositoryClientCollection.Name)]
    public class SccGlyphTests
    {
        private static VsStateIcon Glyph(SccProviderService service, string path, out uint status)
        {
            VsStateIcon[] glyphs = new VsStateIcon[1];
            uint[] statuses = new uint[1];
            Assert.Equal(0, service.GetSccGlyph(1, new[] { path }, glyphs, statuses));
            status = statuses[0];
            return glyphs[0];
        }

        private static void Refresh(SyncCache_VS cache)
        {
            cache.Update(new HashSet<JobKind> { JobKind.IgnoredResourcesDTO, JobKind.LockedResourcesDTO, JobKind.SyncViewDTO }, new NullProgressMonitor());
        }

        [Fact]
        public void TheSolutionShowsItsSandboxStateAndAFileOfNoControlledProjectNone()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
                string sandbox = standIns.NewSandbox("glyphs");
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
                string solution = Path.Combine(sandbox, "App", "App.sln");
                string readme = Path.Combine(sandbox, "App", "readme.txt");
                File.WriteAllText(solution, "Microsoft Visual Studio Solution File\n");
                File.WriteAllText(readme, "Changed\n");

                SccProviderService service = (SccProviderService)FormatterServices.GetUninitializedObject(typeof(SccProviderService));
                SyncCache_VS cache = new SyncCache_VS();
                SyncCache.Instance.CurrentSyncCache = cache;
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, null);
                try
                {
                    cache.SetSolutionPathName(solution, true);
                    Refresh(cache);
                    uint status;

                    // A new solution file not yet checked in is a local change.
                    Assert.Equal(VsStateIcon.STATEICON_EDITABLE, Glyph(service, solution, out status));
                    Assert.Equal((uint)__SccStatus.SCC_STATUS_CONTROLLED, status);
                    Assert.Equal(VsStateIcon.STATEICON_BLANK, Glyph(service, readme, out status));
                    Assert.Equal((uint)__SccStatus.SCC_STATUS_NOTCONTROLLED, status);

                    // Checked in, it is outgoing: a custom glyph, counted from the base the shell
                    // gives (none yet), after loaded (0) and incoming (1).
                    FilesystemClient.DefaultInstance.CheckInChanges(sandbox, solution, null);
                    Refresh(cache);
                    Assert.Equal((VsStateIcon)2, Glyph(service, solution, out status));
                    Assert.Equal((uint)__SccStatus.SCC_STATUS_CONTROLLED, status);
                }
                finally
                {
                    SyncCache.Instance.UnsetCurrentCopyFileArea(null);
                    SyncCache.Instance.CurrentSyncCache = null;
                }
            }
        }
    }
}
