using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.json;
using com.ibm.team.process.client;
using com.ibm.team.repository;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.transport
{
    // What the HTTP engine behind the REST interfaces keeps of a fault reply beyond its status,
    // exception class and message (which the client tests check): the request it answers, which
    // the error's details show the user, and the fault's error data, from which the client learns
    // which repository the daemon wants a login for. Through the repository and daemon clients
    // against the two stand-ins.
    [Collection(RepositoryClientCollection.Name)]
    public class RestEngineTests : IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void AFaultKeepsItsRequestAndItsErrorData()
        {
            // A parameter that needs encoding reaches the server whole.
            TeamRepositoryException notFound = Assert.Throws<TeamRepositoryException>(
                () => AdminClient.DefaultInstance.GetContributorByUUID(standIns.Repository, "_no such&item", null));
            Assert.Equal("Item not found: Contributor with id _no such&item", notFound.Message);
            Assert.Equal(standIns.Server.RootUri + "/service/com.ibm.team.repository.service.internal.IAdminRestService/contributorByUUID?uuid=_no+such%26item",
                notFound.RequestURI);

            string other = standIns.Server.RootUri + "/other";
            TeamRepositoryException notLoggedIn = Assert.Throws<TeamRepositoryException>(
                () => FilesystemClient.DefaultInstance.GetCurrentContributor(other, null));
            Assert.Equal("com.ibm.team.repository.common.NotLoggedInException", notLoggedIn.RemoteExceptionType);
            Assert.Equal(other, Assert.IsType<JSONObject>(notLoggedIn.ErrorData).Get("repositoryURI"));
            Assert.Equal(other, notLoggedIn.RemoteRepositoryUri);
        }
    }
}
