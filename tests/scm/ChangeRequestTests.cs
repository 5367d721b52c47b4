using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The change request links of change sets (OSLC): removing one takes its back link off the
    // change request, through the repository's proxy, and the link off the change set.
    [Collection(RepositoryClientCollection.Name)]
    public class ChangeRequestTests
    {
        [Fact]
        public void RemovesAChangeRequestLinkAndItsBackLinkAfterAnOAuthSignIn()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string url = standIns.Repository.ConnectionInfo.RepositoryURI;
                string changeSet = standIns.Server.Scm.CommitFiles(standIns.Stream, standIns.Component, "alice", "Fix", new Dictionary<string, string> { { "App/readme.txt", "Fixed\n" } });
                string otherChangeSet = url + "resource/itemOid/com.ibm.team.scm.ChangeSet/_other";
                string changeRequest = standIns.Server.ChangeRequests.Add("Defect 7", url + "resource/itemOid/com.ibm.team.scm.ChangeSet/" + changeSet, otherChangeSet);
                standIns.Server.Scm.LinkChangeRequest(changeSet, changeRequest, "Defect 7");
                standIns.Server.ChangeRequests.RequireOAuth = true;

                // What the handler does: the change sets with their links, and the links picked.
                ScmChangeSetList changeSets = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(standIns.Repository)
                    .GetModeledRestServiceInterface<IScmRichClientRestService>()
                    .postGetChangeSets(new ParmsGetChangeSets { changeSetItemIds = new[] { changeSet }, includeOslcLinks = true }, null);
                List<ScmOslcLink> links = changeSets.ChangeSets.SelectMany(cs => cs.OslcLinks).ToList();
                RemoveChangeRequestOperation operation = new RemoveChangeRequestOperation(null, changeSets, links, url, "Remove");

                // The change request server wants a sign-in first; nothing is removed yet.
                OslcLoginFailedException e = Assert.Throws<OslcLoginFailedException>(() => operation.Run(null));
                Assert.Equal(changeRequest, e.itemURL);
                Assert.Equal(new[] { changeRequest }, standIns.Server.Scm.ChangeRequestsOf(changeSet));

                // The browser signs in at the page named; the retry carries its tokens.
                operation.Suffix = ChangeRequestUtils.GetOAuthTokens(e.URL, SignIn(e.URL));
                Assert.True(operation.Run(null));
                Assert.Equal(new[] { otherChangeSet }, standIns.Server.ChangeRequests.BackLinks(changeRequest));
                Assert.Empty(standIns.Server.Scm.ChangeRequestsOf(changeSet));
            }
        }

        private static string SignIn(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("alice:secret"));
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                return response.Headers["Set-Cookie"];
            }
        }
    }
}
