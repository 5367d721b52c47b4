/*
 * Checks the order in which the build tree data provider lists the children of a project area's
 * build definitions node. The constructor seeds folders and definitions on the server before
 * logging in. The test then gives the provider the top-level definitions and folders that the
 * build client returns. It reads back both the item list and the map from definitions to items.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using Tests.clients;
using Tests.core;
using Xunit;

namespace Tests.ArtifactsUi
{
    // The Builds node of the team artifacts navigator: the children of Build Definitions.
    [Collection(RepositoryClientCollection.Name)]
    public class BuildsNodeTests : ClientTestBase
    {
        public BuildsNodeTests()
        {
            string folder = Server.Builds.AddFolder(ProjectAreaId, "Release builds");
            Server.Builds.AddDefinition(ProjectAreaId, "nightly", "Every night");
            Server.Builds.AddDefinition(TeamAreaId, "continuous", "On each delivery");
            // This definition is placed inside the "Release builds" folder, so it is not a
            // top-level definition and must not appear among the children below.
            Server.Builds.AddDefinition(ProjectAreaId, "release", "The release", folder, null);
            Server.Builds.AddFolder(ProjectAreaId, "Archive");
            // Connect comes last because the base class expects all seeding to be finished before
            // the server starts and alice logs in.
            Connect();
        }

        [Fact]
        public void ListsFoldersFirstThenDefinitionsEachByName()
        {
            ProjectAreaWorkingCopy projectArea = OpenProjectArea();
            BuildTreeViewDataProvider provider = new BuildTreeViewDataProvider(projectArea);
            IEnumerable<BuildDefinitionWrapper> definitions;
            IEnumerable<BuildFolderWrapper> folders;
            BuildClient.DefaultInstance.GetTopLevelDefinitions(Repository, ProjectAreaId, out definitions, out folders, new NullProgressMonitor());
            Dictionary<string, BuildTreeViewItem> byDefinition;

            var children = provider.GetBuildTreeViewItems(null, projectArea, definitions, folders, out byDefinition, new NullProgressMonitor())
                .Cast<BuildTreeViewItem>().ToList();

            // Folders come first, by name ("Archive" before "Release builds"), then definitions by
            // name. "continuous" belongs to the team area, yet it is listed here too.
            Assert.Equal(new[] { "Archive", "Release builds", "continuous", "nightly" }, children.Select(c => c.Name));
            Assert.Equal(new[] { BuildTreeItemType.BUILD_FOLDER, BuildTreeItemType.BUILD_FOLDER, BuildTreeItemType.BUILD_DEFINITION, BuildTreeItemType.BUILD_DEFINITION },
                children.Select(c => c.Type).ToArray());
            // The names are sorted before comparing because the test does not rely on the order of
            // the dictionary's values.
            Assert.Equal(new[] { "continuous", "nightly" }, byDefinition.Values.Select(c => c.Name).OrderBy(n => n));
        }
    }
}
