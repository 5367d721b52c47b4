/*
 * Seeds the build part of the server, connects, and drives BuildClient.DefaultInstance through it:
 * listing definitions and folders, checking and posting build requests, reading results with their
 * log and download, and a request refused while no active engine can take it. The constructor runs
 * before every test, so each test starts from two engines (one inactive), a folder, four
 * definitions and two finished results on the nightly definition, the newer one with a log and a
 * download. Tests that post requests read back what the server recorded through Server.Builds and
 * Server.Requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.rest;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using RepositoryServerStub;
using Tests.core;
using Xunit;

namespace Tests.clients
{
    // The build jobs through the build client against the stand-in: list the build definitions,
    // request a build, read the build results with their logs and downloads; and a request the
    // server refuses.
    [Collection(RepositoryClientCollection.Name)]
    public class BuildClientTests : ClientTestBase
    {
        private readonly BuildClient builds = BuildClient.DefaultInstance;
        private readonly string engine;
        private readonly string idleEngine;
        private readonly string releaseFolder;
        private readonly string nightly;
        private readonly string continuous;
        private readonly string release;
        private readonly string orphan;
        private readonly string nightlyResult;
        private readonly string logContent;
        /// <summary>
        /// The bytes served as the download's content; the download test compares what it saves
        /// with them byte for byte, and their length with the reported size.
        /// </summary>
        private readonly byte[] zip = { 0x50, 0x4b, 0x03, 0x04, 1, 2, 3, 4, 5 };

        public BuildClientTests()
        {
            engine = Server.Builds.AddEngine(ProjectAreaId, "engine-1");
            // The false argument leaves this engine inactive, which is why requests for release
            // are refused until SetEngineActive.
            idleEngine = Server.Builds.AddEngine(ProjectAreaId, "engine-2", false);
            releaseFolder = Server.Builds.AddFolder(ProjectAreaId, "Release builds");
            nightly = Server.Builds.AddDefinition(ProjectAreaId, "nightly", "Every night", null, engine);
            continuous = Server.Builds.AddDefinition(TeamAreaId, "continuous", "On each delivery", null, engine);
            release = Server.Builds.AddDefinition(ProjectAreaId, "release", "The release", releaseFolder, idleEngine);
            // With no engine given, a request check for this definition reports
            // NO_SUPPORT_ENGINES.
            orphan = Server.Builds.AddDefinition(ProjectAreaId, "orphan", "Nobody builds it");
            Server.Builds.SetDefinitionProperty(nightly, "target", "all");
            Server.Builds.SetDefinitionProperty(nightly, "verbose", "false");
            // The older result, by the other user, with duration 300000; the newer one below has
            // 120000.
            Server.Builds.AddResult(nightly, "20261211-0100", "ERROR", "bob", 300000);
            nightlyResult = Server.Builds.AddResult(nightly, "20261212-0100", "OK", "alice", 120000);
            logContent = Server.Builds.AddLog(nightlyResult, "build.log", "compiling\nlinking\ndone\n");
            Server.Builds.AddDownload(nightlyResult, "app.zip", zip);
            // Connect starts the server and logs in, after all the seeding above.
            Connect();
        }

        [Fact]
        public void ListsTheBuildDefinitionsOfAProjectArea()
        {
            IEnumerable<BuildDefinitionWrapper> definitions;
            IEnumerable<BuildFolderWrapper> folders;
            builds.GetTopLevelDefinitions(Repository, ProjectAreaId, out definitions, out folders, new NullProgressMonitor());

            // Uncategorized definitions of the project area and its team areas, then the folders.
            Assert.Equal(new[] { "continuous", "nightly", "orphan" }, definitions.Select(d => d.Id).ToArray());
            // The three ids come in alphabetical order, and release is missing because it belongs
            // to the folder; the first entry is owned by the team area yet reports the project
            // area as its owning project.
            BuildDefinitionWrapper continuousDefinition = definitions.First();
            Assert.Equal(continuous, continuousDefinition.ItemId);
            Assert.Equal(TeamAreaId, continuousDefinition.OwningProcessArea);
            Assert.Equal(ProjectAreaId, continuousDefinition.OwningProjectArea);
            BuildFolderWrapper folder = Assert.Single(folders);
            Assert.Equal("Release builds", folder.Id);

            IEnumerable<BuildDefinitionWrapper> inFolder;
            IEnumerable<BuildFolderWrapper> below;
            // The folder is looked up by its item id; a null monitor is accepted here.
            builds.GetChildrenOfBuildFolder(Repository, ProjectAreaId, folder.ItemId, out inFolder, out below, null);
            Assert.Equal(new[] { release }, inFolder.Select(d => d.ItemId).ToArray());
            Assert.Empty(below);

            Assert.Equal("Every night", builds.GetBuildDefinition(Repository, nightly).Description);
        }

        [Fact]
        public void RequestsABuild()
        {
            BuildRequestCheckingResultDTO check = builds.BuildRequestCheck(Repository, nightly);
            // No request is queued yet, so the check passes; after one is posted it returns
            // WARNING.
            Assert.Equal("OK", check.CheckingResult);

            List<BuildPropertyData> changed = new List<BuildPropertyData> { new BuildPropertyData("verbose", "true", null, false) };
            List<BuildPropertyData> removed = new List<BuildPropertyData> { new BuildPropertyData("target", "all", null, false) };
            // Posts a personal request for nightly by its id; the recorded properties keep only
            // verbose with its changed value, so the removed target does not reach the request.
            builds.PostBuildRequest(Repository, "nightly", true, changed, removed);

            // The request just posted comes first in Results.
            BuildResultSnapshot requested = Server.Builds.Results(nightly).First();
            Assert.Equal("NOT_STARTED", requested.State);
            Assert.Equal("alice", requested.RequestorUserId);
            Assert.True(requested.Personal);
            Assert.Equal(new Dictionary<string, string> { { "verbose", "true" } }, requested.Properties);

            // The queued request is among the results, and a second one is warned about.
            List<BuildResultWrapper> results = builds.GetBuildResultsWithReducedProfile(Repository, nightly, true);
            BuildResultWrapper queued = results.First();
            Assert.Equal(requested.ItemId, queued.ItemId);
            Assert.Equal("NOT_STARTED", queued.BuildState);
            // The wrapper gives the requestor's display name, while the server records the login
            // id.
            Assert.Equal("Alice Arden", queued.Requestor);
            Assert.Equal(new[] { "verbose" }, queued.BuildResultProperties.Select(p => p.Name).ToArray());
            Assert.Equal("WARNING", builds.BuildRequestCheck(Repository, nightly).CheckingResult);
        }

        [Fact]
        public void ReadsBuildResultsWithTheirLogsAndDownloads()
        {
            List<BuildResultWrapper> results = builds.GetBuildResultsWithReducedProfile(Repository, nightly, true);
            // Results come newest first, and the seeded ones are COMPLETED with the statuses they
            // were added with.
            Assert.Equal(new[] { "20261212-0100", "20261211-0100" }, results.Select(r => r.Label).ToArray());
            Assert.Equal(new[] { "OK", "ERROR" }, results.Select(r => r.BuildStatus).ToArray());
            Assert.All(results, r => Assert.Equal("COMPLETED", r.BuildState));
            Assert.Equal(120000, results[0].Duration);
            Assert.Equal("nightly", results[0].BuildDefinitonId);
            Assert.Equal("engine-1", results[0].BuildEngineId);
            // 210000 equals the mean of the two seeded durations, (300000 + 120000) / 2.
            Assert.Equal(210000, results[0].EstimatedCompletion);

            BuildResultWrapper result = builds.GetBuildResultWrapper(Repository, nightlyResult, new NullProgressMonitor());
            Assert.Equal("20261212-0100", result.Label);
            Assert.Equal(new[] { BuildResultContributionType.Log, BuildResultContributionType.Artifact },
                result.BuildResultContributionWrappers.Select(c => c.ContributionTypeId).ToArray());

            BuildResultContributionWrapper log = builds.FilterBuildResultContributions(result.BuildResultContributionWrappers, BuildResultContributionType.Log, null).Single();
            Assert.Equal("build.log", log.GetFileNamePropVal());
            Assert.Equal(logContent, log.ContentId);
            // GetContent splits the text at each newline, so the trailing newline yields a final
            // empty line; GetContentString returns the text whole.
            Assert.Equal(new[] { "compiling", "linking", "done", "" }, builds.GetContent(Repository, log.ContentId));
            Assert.Equal("compiling\nlinking\ndone\n", builds.GetContentString(Repository, log.ContentId));

            BuildResultContributionWrapper download = result.BuildResultContributionWrappers.Single(c => c.ContributionTypeId == BuildResultContributionType.Artifact);
            Assert.Equal("app.zip", download.GetFileNamePropVal());
            Assert.Equal(zip.Length, download.GetSizePropVal());
            // As the download of the build result editor saves it: the downloader writes the bytes
            // the content proxy reports to its stream.
            MemoryStream saved = new MemoryStream();
            NullProgressMonitor monitor = new NullProgressMonitor();
            // The downloader is told the expected size and writes into saved; GetContent hands it
            // the content.
            ContentDownloader downloader = new ContentDownloader(download.GetSizePropVal(), saved, monitor);
            builds.GetContent(Repository, download.ContentId, monitor, downloader);
            Assert.Equal(zip, saved.ToArray());
            // A null StreamException means the downloader recorded no stream error.
            Assert.Null(downloader.StreamException);

            RecordedRequest fetch = Server.Requests.Last(r => r.Path.StartsWith("resource/content/", StringComparison.Ordinal));
            // The last content fetch the server saw asks for the download's own content id.
            Assert.Equal("resource/content/" + download.ContentId, fetch.Path);
        }

        [Fact]
        public void ARowOfAPersonalBuildGivesBackTheDefinitionId()
        {
            BuildResultWrapper personal = builds.GetBuildResultsWithReducedProfile(Repository, nightly, true)[0];
            // Only the flag changes; the row rebuilt from the wrapper must still give back the
            // definition id.
            personal.PersonalBuild = true;
            var row = com.ibm.team.build.data.BuildResultViewObject.UpdateBuildResultViewObject(personal, new com.ibm.team.build.data.BuildResultViewObject());

            Assert.Equal("nightly", row.GetBuildResultWrapper().BuildDefinitonId);
        }

        [Fact]
        public void ARequestNoActiveEngineCanTakeIsRefused()
        {
            BuildRequestCheckingResultDTO idle = builds.BuildRequestCheck(Repository, release);
            Assert.Equal("ERROR", idle.CheckingResult);
            // The inactive engine gives one error code, and the definition with no engine gives
            // another.
            Assert.Equal(new[] { "NO_ENGINES_SUPPORT_REQUESTS" }, idle.ErrorCodes);
            Assert.Equal(new[] { "NO_SUPPORT_ENGINES" }, builds.BuildRequestCheck(Repository, orphan).ErrorCodes);

            TeamRepositoryException refused = Assert.Throws<TeamRepositoryException>(
                () => builds.PostBuildRequest(Repository, "release", false, new List<BuildPropertyData>(), new List<BuildPropertyData>()));
            // The server answers 409 and its message text reaches the exception; no result is
            // recorded.
            Assert.Equal(409, refused.StatusCode.Value);
            Assert.Contains("no active build engine", refused.Message);
            Assert.Empty(Server.Builds.Results(release));

            // Once the engine is active the same request is taken.
            Server.Builds.SetEngineActive(idleEngine, true);
            builds.PostBuildRequest(Repository, "release", false, new List<BuildPropertyData>(), new List<BuildPropertyData>());
            // The same post now leaves exactly one result, not yet started.
            Assert.Equal("NOT_STARTED", Assert.Single(Server.Builds.Results(release)).State);
        }

        [Fact]
        public void DownloadsWithoutALabelSortFirstAndEqualToThemselves()
        {
            // The editor's download list sorts by label, then by name, when no sort column is set.
            com.ibm.team.build.data.DownloadItem unlabelled = Download("setup.log", null), app = Download("app.zip", "a"), log = Download("build.log", "b");
            var sorter = new com.ibm.team.build.ui.editors.buildresult.DownloadItemSorter();
            // A null label must compare equal to itself.
            Assert.Equal(0, sorter.Compare(unlabelled, unlabelled));

            var downloads = new List<com.ibm.team.build.data.DownloadItem> { log, unlabelled, app };
            downloads.Sort(sorter);
            // Traced: the null label sorts first, then labels a and b, which put app.zip before
            // build.log.
            Assert.Equal(new[] { "setup.log", "app.zip", "build.log" }, downloads.Select(d => d.Name).ToArray());
        }

        private static com.ibm.team.build.data.DownloadItem Download(string name, string label)
        {
            // Only name and label vary; the other arguments are the same for every item.
            return new com.ibm.team.build.data.DownloadItem("https://server/ccm", name, null, label, null, 1, 0, null, com.ibm.team.build.data.URLType.ContentURI);
        }
    }
}
