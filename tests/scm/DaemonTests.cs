using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.service.fsdaemon;
using com.ibm.team.filesystem.service.rest;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The daemon job: the client starts the local daemon (the stand-in, found through the install
    // registry's third-party folder), reads its port and key, and logs it in to the repositories
    // the client is logged in to.
    [Collection(RepositoryClientCollection.Name)]
    public class DaemonTests
    {
        [Fact]
        public void StartsTheDaemonAndLogsItInToTheRepository()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(null);

                TeamRepositoriesDTO repositories = client.getTeamRepositories(null);
                TeamRepositoryDTO repository = Assert.Single(repositories.Repositories);
                Assert.True(repository.StateLoggedIn);
                Assert.Equal(standIns.Server.RepositoryId, repository.RepositoryId);
                Assert.Equal("alice", repository.UserId);
                Assert.Equal(standIns.Server.GetUserItemId("alice"), repository.ContributorItemIdLoggedInContributor);
            }
        }

        [Fact]
        public void ANotificationWhoseBodyEndsTheChunkIsKeptForTheNextChunk()
        {
            NotificationParser parser = new NotificationParser();
            parser.Parse("k x 2 {}");
            parser.Parse("\n");
            Assert.True(parser.Notifications.ContainsKey("k"));
        }
    }
}
