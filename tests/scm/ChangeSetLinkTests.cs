/*
 * Links change sets to work items and to change requests through the client operations. The work
 * item test links two items, checks the labels the sandbox shows, expects a 404 for an unknown
 * item, and removes one link known only by its location. The two change request tests make the
 * change request server ask for OAuth first. The first run throws with the page to sign in at, a
 * direct request with basic credentials signs in there, and the tokens from its cookie are put
 * into the operation's Suffix for the retry. The retry then changes both the change set's link and
 * the back link on the change request. The last test parses a change set web address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.handlers.web;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.workitem.ui.explorer.attributes;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The links of change sets: to work items of the repository, and to change requests (OSLC),
    // where adding or removing one also adds or takes off its back link on the change request,
    // through the repository's proxy.
    [Collection(RepositoryClientCollection.Name)]
    public class ChangeSetLinkTests
    {
        [Fact]
        public void LinksWorkItemsToAChangeSetAndRemovesOneByItsLocation()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string url = standIns.Repository.ConnectionInfo.RepositoryURI;
                string sandbox = standIns.NewSandbox("links");
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream), null, null);
                // The change goes onto the stream after the sandbox was loaded, so the sandbox
                // sees it as incoming.
                string changeSet = standIns.Server.Scm.CommitFiles(standIns.Stream, standIns.Component, "alice", "Fix", new Dictionary<string, string> { { "App/readme.txt", "Fixed\n" } });
                string defect = standIns.Server.WorkItems.AddWorkItem(standIns.ProjectArea, "defect", "Fix the readme", "alice");
                string task = standIns.Server.WorkItems.AddWorkItem(standIns.ProjectArea, "task", "Review the readme", "alice");

                // The summaries carry only item ids; that is all the operation is given.
                List<WorkItemSummary> picked = new List<WorkItemSummary> { new WorkItemSummary { ItemId = defect }, new WorkItemSummary { ItemId = task } };
                Assert.True(new AddWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(url, standIns.Stream, changeSet, null) }, picked).Run(null));
                // Both work items are linked, in the order they were picked.
                Assert.Equal(new[] { defect, task }, standIns.Server.Scm.WorkItemsOf(changeSet));

                // The sandbox shows the links (here on the incoming change set) by number and summary.
                ChangeSetSyncDTO incoming = Assert.Single(Assert.Single(Assert.Single(FilesystemClient.DefaultInstance.GetSyncView(sandbox, null).Workspaces).Components).IncomingChangeSetsAfterBasis);
                // Each link's label is the work item number, a colon and its summary.
                Assert.Equal(new[] { standIns.Server.WorkItems.Get(defect).Id + ": Fix the readme", standIns.Server.WorkItems.Get(task).Id + ": Review the readme" },
                    incoming.WorkItems.Select(w => w.Label).ToArray());

                // A work item the repository doesn't have is not found.
                List<WorkItemSummary> unknown = new List<WorkItemSummary> { new WorkItemSummary { ItemId = "_NoSuchWorkItem000000000" } };
                // A work item id the repository doesn't have fails the whole operation with HTTP
                // status 404.
                TeamRepositoryException e = Assert.Throws<TeamRepositoryException>(() =>
                    new AddWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(url, standIns.Stream, changeSet, null) }, unknown).Run(null));
                Assert.Equal(404, e.StatusCode);

                // A work item known by its location is looked up by the number it ends in; only
                // the one named is removed.
                string location = url + "resource/itemName/com.ibm.team.workitem.WorkItem/" + standIns.Server.WorkItems.Get(task).Id;
                // The first link carries an item id and the second only a location, which is how
                // the task is known here.
                List<WorkItemDataInChangeset> linked = new List<WorkItemDataInChangeset> { new WorkItemDataInChangeset { WorkItemItemId = defect }, new WorkItemDataInChangeset { Location = location } };
                Assert.True(new RemoveWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(url, standIns.Stream, changeSet, linked) }, new List<string> { location }).Run(null));
                // Only the defect's link remains.
                Assert.Equal(new[] { defect }, standIns.Server.Scm.WorkItemsOf(changeSet));
            }
        }

        [Fact]
        public void RemovesAChangeRequestLinkAndItsBackLinkAfterAnOAuthSignIn()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string url = standIns.Repository.ConnectionInfo.RepositoryURI;
                string changeSet = standIns.Server.Scm.CommitFiles(standIns.Stream, standIns.Component, "alice", "Fix", new Dictionary<string, string> { { "App/readme.txt", "Fixed\n" } });
                // A second change set address gives the change request a back link that has to
                // survive the removal.
                string otherChangeSet = url + "resource/itemOid/com.ibm.team.scm.ChangeSet/_other";
                string changeRequest = standIns.Server.ChangeRequests.Add("Defect 7", url + "resource/itemOid/com.ibm.team.scm.ChangeSet/" + changeSet, otherChangeSet);
                // The forward link is added, and OAuth is required only after that, so that this
                // setup needs no sign-in.
                standIns.Server.Scm.LinkChangeRequest(changeSet, changeRequest, "Defect 7");
                standIns.Server.ChangeRequests.RequireOAuth = true;

                // What the handler does: the change sets with their links, and the links picked.
                ScmChangeSetList changeSets = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(standIns.Repository)
                    .GetModeledRestServiceInterface<IScmRichClientRestService>()
                    .postGetChangeSets(new ParmsGetChangeSets { changeSetItemIds = new[] { changeSet }, includeOslcLinks = true }, null);
                // All change request links of the fetched change sets are flattened into one list,
                // the links the operation removes.
                List<ScmOslcLink> links = changeSets.ChangeSets.SelectMany(cs => cs.OslcLinks).ToList();
                RemoveChangeRequestOperation operation = new RemoveChangeRequestOperation(null, changeSets, links, url, "Remove");

                // The change request server wants a sign-in first; nothing is removed yet.
                OslcLoginFailedException e = Assert.Throws<OslcLoginFailedException>(() => operation.Run(null));
                // itemURL names the change request that refused the call, while URL is the sign-in
                // page used below.
                Assert.Equal(changeRequest, e.itemURL);
                // The failed run left the forward link on the change set.
                Assert.Equal(new[] { changeRequest }, standIns.Server.Scm.ChangeRequestsOf(changeSet));

                // The browser signs in at the page named; the retry carries its tokens.
                operation.Suffix = ChangeRequestUtils.GetOAuthTokens(e.URL, SignIn(e.URL));
                // The same operation object runs again with the tokens in Suffix.
                Assert.True(operation.Run(null));
                // Only this change set's back link is taken off; the other change set's back link
                // stays.
                Assert.Equal(new[] { otherChangeSet }, standIns.Server.ChangeRequests.BackLinks(changeRequest));
                Assert.Empty(standIns.Server.Scm.ChangeRequestsOf(changeSet));
            }
        }

        [Fact]
        public void AddsAChangeRequestLinkAndItsBackLinkAfterAnOAuthSignIn()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string url = standIns.Repository.ConnectionInfo.RepositoryURI;
                string changeSet = standIns.Server.Scm.CommitFiles(standIns.Stream, standIns.Component, "alice", "Fix", new Dictionary<string, string> { { "App/readme.txt", "Fixed\n" } });
                // The back link written onto the change request is this change set address.
                string changeSetUri = url + "resource/itemOid/com.ibm.team.scm.ChangeSet/" + changeSet;
                string changeRequest = standIns.Server.ChangeRequests.Add("Defect 7");
                standIns.Server.ChangeRequests.RequireOAuth = true;

                // What the handler does with the change request picked.
                AssociateChangeRequestOperation.Arguments arguments = new AssociateChangeRequestOperation.Arguments
                {
                    SourceRepo = url,
                    ChangesetIDs = new[] { changeSet },
                    changesetUri = new[] { changeSetUri },
                    changesetComment = new[] { "Fix" },
                    OslcLinks = new[] { new AssociateChangeRequestOperation.Arguments.OslcData { Label = "Defect 7", OslcLink = changeRequest } },
                };
                AssociateChangeRequestOperation operation = new AssociateChangeRequestOperation(arguments);

                // The change request server wants a sign-in before the back link is written.
                OslcLoginFailedException e = Assert.Throws<OslcLoginFailedException>(() => operation.Run(null));
                Assert.Equal(changeRequest, e.itemURL);
                // The failed run wrote no back link.
                Assert.Empty(standIns.Server.ChangeRequests.BackLinks(changeRequest));

                // The browser signs in at the page named; the retry carries its tokens.
                operation.Suffix = ChangeRequestUtils.GetOAuthTokens(e.URL, SignIn(e.URL));
                Assert.True(operation.Run(null));
                // After the sign-in both directions exist: the change set's address on the change
                // request and the change request on the change set.
                Assert.Equal(new[] { changeSetUri }, standIns.Server.ChangeRequests.BackLinks(changeRequest));
                Assert.Equal(new[] { changeRequest }, standIns.Server.Scm.ChangeRequestsOf(changeSet));

                // Linking again (a new pick of the same change request) adds neither link twice.
                Assert.True(new AssociateChangeRequestOperation(arguments) { Suffix = operation.Suffix }.Run(null));
                // A second run with the same arguments and tokens leaves a single link in each
                // direction.
                Assert.Single(standIns.Server.Scm.ChangeRequestsOf(changeSet));
                Assert.Single(standIns.Server.ChangeRequests.BackLinks(changeRequest));
            }
        }

        [Fact]
        public void AChangeSetWebLinkWhoseQueryStartsWithTheWorkspaceGivesTheWorkspace()
        {
            string changeSetId, workspaceId;
            // The change set id is the last segment of the path, and the workspace id comes from
            // the workspace value in the query.
            WebMenuUtil.GetParametersFromURL("https://host/ccm/resource/itemOid/com.ibm.team.scm.ChangeSet/_cs1?workspace=_ws1", out changeSetId, out workspaceId);
            Assert.Equal("_cs1", changeSetId);
            Assert.Equal("_ws1", workspaceId);
        }

        /// <summary>
        /// Requests the sign-in page with basic credentials of the test user and returns the raw
        /// Set-Cookie header, from which GetOAuthTokens builds the Suffix together with the page
        /// address.
        /// </summary>
        private static string SignIn(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // The basic scheme sends the user name and password joined by a colon, UTF-8 encoded
            // and then Base64 encoded.
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("alice:secret"));
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // The header is returned as received. If the response sets no cookie, the indexer
                // gives null.
                return response.Headers["Set-Cookie"];
            }
        }
    }
}
