/*
 * Loads a workspace into a fresh sandbox, reads the item id of App/readme.txt from its resource
 * properties, and wraps that item with a state id the repository lacks, so
 * AnnotationUtils.TestAnnotation must fail with a TeamRepositoryException when it fetches the
 * base.
 */
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.repository;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.ScmViews
{
    // Annotating a file: the repository's blame, then the blame calculator on the local text
    // against the base state fetched from the repository.
    [Collection(RepositoryClientCollection.Name)]
    public class AnnotationTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets its own server and sandbox, and
        /// Dispose tears them down after it.
        /// </summary>
        private readonly ScmStandIns standIns = new ScmStandIns();

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void AFailedFetchOfTheBaseFileIsReportedAsThatError()
        {
            string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            string sandbox = standIns.NewSandbox("annotate");
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            string readme = Path.Combine(sandbox, "App", "readme.txt");
            // Only ItemId is used from these properties, to point the wrapper at the loaded file.
            ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, readme, null);
            WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(standIns.Repository.ConnectionInfo.RepositoryURI, workspace, "Alice Dev", null, null, false);
            // The base state is not in the repository, so fetching it fails.
            FileItemWrapper wrapper = new FileItemWrapper(new ComponentWrapper(workspaceWrapper, standIns.Component, "Core"), properties.ItemId, "readme.txt", "_noSuchState");

            IList<string> result;
            // ThrowsAny also accepts subclasses of TeamRepositoryException; result is never filled
            // because the call throws.
            Assert.ThrowsAny<TeamRepositoryException>(() => AnnotationUtils.Instance.TestAnnotation(wrapper, readme, false, null, out result));
        }
    }
}
