/*
 * Runs the process client from ProcessFactory against an in-process repository server. The
 * constructor seeds two users and two project areas, one of them archived. It also seeds a team
 * tree of three areas with memberships, starts the server and logs alice in on a new connection.
 * Some tests connect a project area, which registers it with the client and raises
 * ProjectAreasConnected. Dispose then disconnects, logs out if still logged in, removes the
 * connection and stops the server. The collection attribute puts the class in the shared
 * repository client collection, so xUnit runs it one test at a time with the others there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.usercontrols.processareapicker;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;
using RepositoryServerStub;
using Tests.core;
using Xunit;

namespace Tests.process
{
    // The process jobs "list project areas" and "open a project area and its team areas", through
    // the process client the program gets from ProcessFactory, against the server stand-in.
    [Collection(RepositoryClientCollection.Name)]
    public class ProcessClientTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server, seed data
        /// and logged-in connection.
        /// </summary>
        private readonly RepositoryServer server = new RepositoryServer();
        /// <summary>
        /// These hold the item ids the server returns when the areas are added, and the tests
        /// compare results against them.
        /// </summary>
        private readonly string projectOne;
        private readonly string projectTwo;
        private readonly string teamA;
        private readonly string teamA1;
        private readonly string teamB;
        private readonly ITeamRepository repository;
        private readonly IProcessClient processClient = ProcessFactory.GetProcessClient();

        public ProcessClientTests()
        {
            server.AddUser("alice", "secret", "Alice Arden", "alice@example.org");
            server.AddUser("bob", "hunter2", "Bob Bryce", "bob@example.org");
            projectOne = server.AddProjectArea("Project One", "The first project", "Where the work happens");
            // Project Two has no description and is then archived, so the listing tests can tell
            // active areas from archived ones.
            projectTwo = server.AddProjectArea("Project Two", "The old project", null);
            server.SetArchived(projectTwo, true);
            teamA = server.AddTeamArea(projectOne, "Team A");
            // Team A1 is added under Team A rather than under the project, which gives the team
            // tree a second level.
            teamA1 = server.AddTeamArea(teamA, "Team A1");
            teamB = server.AddTeamArea(projectOne, "Team B");
            // Alice is in Project One and, with two roles, in Team A, while bob is only in Team
            // A1; the contributor and picker tests depend on this layout.
            server.AddMember(projectOne, "alice", "Project Admin");
            server.AddMember(teamA, "alice", "Developer", "Scrum Master");
            server.AddMember(teamA1, "bob", "Developer");
            // The server starts only after all seed data is in place, so the first request already
            // sees every area and member.
            server.Start();

            TeamRepositoryConnectionInfo connectionInfo = new TeamRepositoryConnectionInfo();
            // A slash is appended to the server's root, and RepositoryURI later serves as the key
            // for IsProjectAreaConnected.
            connectionInfo.RepositoryURI = server.RootUri + "/";
            connectionInfo.UserName = "alice";
            repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(connectionInfo);
            // The scripted user answers the password prompt; if login fails here, the assertion
            // fails every test in its constructor.
            repository.Login(new ScriptedUser { Password = "secret" });
            Assert.Equal(TeamRepositoryState.LOGGED_IN, repository.State);
        }

        public void Dispose()
        {
            try
            {
                // Areas are disconnected before logout, while the connection is still logged in,
                // so a test that connected one leaves none behind.
                processClient.DisconnectProjectAreas(processClient.GetConnectedProjectAreas(repository));
                // A test may end logged out, and the guard skips a second logout in that case.
                if (repository.State == TeamRepositoryState.LOGGED_IN)
                    repository.Logout();
                // The connection is removed from the client that created it, so the next test's
                // new connection doesn't sit beside it.
                TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(repository);
            }
            finally
            {
                // The finally block stops the server even when disconnecting, logging out or
                // removing throws.
                server.Stop();
            }
        }

        [Fact]
        public void ListsTheProjectAreasOfTheRepository()
        {
            List<ProjectAreaWorkingCopy> all = processClient.GetAllProjectAreas(repository, null);

            // With no flags both areas come back in the order they were added, archived Project
            // Two included.
            Assert.Equal(new[] { "Project One", "Project Two" }, all.Select(pa => pa.DTO.Name).ToArray());
            Assert.All(all, pa => Assert.Same(repository, pa.Parent));
            ProjectAreaWorkingCopy one = all[0];
            Assert.Equal(projectOne, one.DTO.ItemId);
            Assert.Equal("The first project", one.DTO.Summary);
            Assert.Equal("Where the work happens", one.DTO.Description);
            Assert.False(one.DTO.Archived);
            Assert.True(all[1].DTO.Archived);
            // The display name joins the connection's display name and the area name with ": ",
            // for example "<connection>: Project One".
            Assert.Equal(repository.ConnectionInfo.DisplayName + ": Project One", one.DisplayName);

            // With this flag only the unarchived area is returned: Project One, not Project Two.
            List<ProjectAreaWorkingCopy> active = processClient.GetAllProjectAreas(repository, true, null);
            Assert.Equal(new[] { projectOne }, active.Select(pa => pa.DTO.ItemId).ToArray());

            // With these two flags only the archived area comes back, and its request is the one
            // checked below.
            List<ProjectAreaWorkingCopy> archived = processClient.GetAllProjectAreas(repository, false, true, null);
            Assert.Equal(new[] { projectTwo }, archived.Select(pa => pa.DTO.ItemId).ToArray());

            // This takes the last allProjectAreas request, which came from the archived-only call
            // just above.
            RecordedRequest last = server.Requests.Last(r => r.Path.EndsWith("/allProjectAreas", StringComparison.Ordinal));
            Assert.Equal("GET", last.HttpMethod);
            Assert.Equal("alice", last.UserId);
            Assert.Contains(new KeyValuePair<string, string>("onlyArchivedProjects", "true"), last.Parameters);
        }

        [Fact]
        public void OpensAProjectAreaAndItsTeamAreas()
        {
            List<ProjectAreaWorkingCopy> connectedEvents = new List<ProjectAreaWorkingCopy>();
            // The handler collects every area the event reports and is unsubscribed in finally,
            // because the mediator is a shared default instance.
            EventHandler<ProjectAreaOperationEventArgs> onConnected = (sender, e) => connectedEvents.AddRange(e.GetProjectAreas());
            ProcessEventMediator.DefaultInstance.ProjectAreasConnected += onConnected;
            try
            {
                ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(repository, projectOne, null);
                Assert.Equal("Project One", projectArea.DTO.Name);
                Assert.Equal(new[] { "alice" }, projectArea.DTO.Members.Select(m => m.UserId).ToArray());
                Assert.Equal(new[] { "Project Admin" }, projectArea.DTO.Members[0].Roles);
                // A fetched area isn't connected until ConnectProjectAreas is called.
                Assert.False(processClient.IsProjectAreaConnected(projectArea));

                processClient.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { projectArea });

                // Connecting raised the event once, and it carried just this area.
                Assert.Equal(new[] { projectArea }, connectedEvents);
                Assert.Equal(ProjectAreaState.CONNECTED, projectArea.State);
                Assert.True(processClient.IsProjectAreaConnected(repository.ConnectionInfo.RepositoryURI, projectOne));
                Assert.Same(projectArea, processClient.GetConnectedProjectArea(repository, projectOne));
                // Once the area is connected, this lookup returns the connected instance itself
                // rather than a new copy.
                Assert.Same(projectArea, processClient.GetProjectAreaByUUID(repository, projectOne, false, null));
                Assert.Contains(projectArea, processClient.GetConnectedProjectAreas(repository));
                Assert.Contains(projectArea, processClient.GetLoggedInProjectAreas());

                // The tree view: the team areas below the project area, then those below Team A.
                List<TeamAreaWorkingCopy> topLevel = processClient.GetTeamAreaHierarchyForProjectArea(projectArea, null);
                // Only the direct children of the project come back, in the order they were added;
                // Team A1 is left out because it is nested.
                Assert.Equal(new[] { "Team A", "Team B" }, topLevel.Select(ta => ta.Name).ToArray());
                Assert.All(topLevel, ta => Assert.Same(projectArea, ta.Parent));
                Assert.Same(repository, topLevel[0].Repository);

                List<TeamAreaWorkingCopy> belowTeamA = processClient.GetTeamAreaHierarchyForTeamArea(topLevel[0], null);
                Assert.Equal(new[] { teamA1 }, belowTeamA.Select(ta => ta.ItemId).ToArray());
                // A leaf team area yields an empty list, not null.
                Assert.Empty(processClient.GetTeamAreaHierarchyForTeamArea(belowTeamA[0], null));

                // Every team area of the project, kept on the project area.
                List<TeamAreaWorkingCopy> all = processClient.GetTeamAreasForProjectArea(projectArea, null);
                // The flat list includes the nested Team A1 between its parent and Team B.
                Assert.Equal(new[] { teamA, teamA1, teamB }, all.Select(ta => ta.ItemId).ToArray());
                // Besides returning the list, the call stores it on the project area, and the
                // logout test relies on that.
                Assert.Equal(all.Select(ta => ta.ItemId), projectArea.teamAreas.Select(ta => ta.ItemId));

                // One team area with its members.
                TeamAreaDTO teamArea = processClient.GetTeamAreaByUUID(repository, teamA, null);
                Assert.Equal("Team A", teamArea.Name);
                ContributorDTO member = Assert.Single(teamArea.Members);
                Assert.Equal("Alice Arden", member.Name);
                Assert.Equal(new[] { "Developer", "Scrum Master" }, member.Roles);
                // Only the direct member of Team A1 is returned, not alice from the parent Team A.
                List<ContributorWorkingCopy> contributors = processClient.GetContributorsForTeamArea(repository, teamA1, null);
                Assert.Equal(new[] { "bob" }, contributors.Select(c => c.UserId).ToArray());
                Assert.Equal(server.GetUserItemId("bob"), contributors[0].ItemId);

                // The project area of a nested team area is the connected one.
                Assert.Same(projectArea, processClient.GetProjectAreaForTeamArea(repository, teamA1, null));

                processClient.DisconnectProjectAreas(new List<ProjectAreaWorkingCopy> { projectArea });
                Assert.False(processClient.IsProjectAreaConnected(projectArea));
                // After disconnecting, the lookup returns null instead of throwing.
                Assert.Null(processClient.GetConnectedProjectArea(repository, projectOne));
            }
            finally
            {
                ProcessEventMediator.DefaultInstance.ProjectAreasConnected -= onConnected;
            }
        }

        [Fact]
        public void ExpandingATeamAreaInThePickerShowsItsUsers()
        {
            ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(repository, projectOne, null);
            processClient.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { projectArea });
            TeamAreaWorkingCopy teamArea = processClient.GetTeamAreaHierarchyForProjectArea(projectArea, null)[0];
            // With ShowUsers set, expanding a team area lists its members as well as its child
            // team areas.
            ProcessAreaDataProvider provider = new ProcessAreaDataProvider { ShowUsers = true };

            List<ProcessAreaTreeItem> children = provider.PopulateChildrenTeamAreas(
                new ProcessAreaTreeItem(teamArea.Name, ProcessAreaTreeItemType.TEAMAREA, teamArea), null).Cast<ProcessAreaTreeItem>().ToList();

            // The child team area comes first, then the member, whose node carries the contributor
            // as its handle.
            Assert.Equal(new[] { "Team A1", "Alice Arden" }, children.Select(c => c.Name).ToArray());
            Assert.Equal(ProcessAreaTreeItemType.CONTRIBUTOR, children[1].Type);
            Assert.Equal("alice", ((ContributorWorkingCopy)children[1].Handle).UserId);
        }

        [Fact]
        public void ConnectedProjectAreasFollowLogoutAndLogin()
        {
            ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(repository, projectOne, null);
            processClient.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { projectArea });
            processClient.GetTeamAreasForProjectArea(projectArea, null);
            // Three team areas are loaded: Team A, Team A1 and Team B.
            Assert.Equal(3, projectArea.teamAreas.Count);

            // Logging out moves the area to LOGGED_OUT and empties its team areas; logging back in
            // restores CONNECTED.
            repository.Logout();
            Assert.Equal(ProjectAreaState.LOGGED_OUT, projectArea.State);
            Assert.Empty(projectArea.teamAreas);
            Assert.Empty(processClient.GetLoggedInProjectAreas());

            repository.Login(new ScriptedUser { Password = "secret" });
            Assert.Equal(ProjectAreaState.CONNECTED, projectArea.State);
            Assert.Contains(projectArea, processClient.GetLoggedInProjectAreas());
        }

        [Fact]
        public void FindsTheContributorsOfTheRepository()
        {
            // The pattern "ali*" over name and user id matches alice only, not bob.
            List<ContributorWorkingCopy> found = processClient.GetContributors("ali*", ContributorSearchField.NAME_AND_USER_ID,
                false, false, false, null, repository, null);

            ContributorWorkingCopy alice = Assert.Single(found);
            Assert.Equal("alice", alice.UserId);
            Assert.Equal("Alice Arden", alice.Name);
            Assert.Equal("alice@example.org", alice.EmailAddress);
            Assert.Same(repository, alice.Repository);
            // A contributor's process areas are the ones they are a member of, with project areas
            // and team areas told apart by Type.
            Assert.Equal(new[] { "Project One", "Team A" }, alice.ProcessAreas.Select(pa => pa.Name).ToArray());
            Assert.Equal(new[] { ProcessAreaWorkingCopy.PROJECT_AREA, ProcessAreaWorkingCopy.TEAM_AREA }, alice.ProcessAreas.Select(pa => pa.Type).ToArray());

            // The "*" search over all fields would match both users, but passing "alice" leaves
            // her out, so only bob remains.
            List<ContributorWorkingCopy> everyone = processClient.GetContributors("*", ContributorSearchField.ALL_FIELDS,
                false, false, false, "alice", repository, null);
            Assert.Equal(new[] { "bob" }, everyone.Select(c => c.UserId).ToArray());

            ContributorWorkingCopy bob = AdminClient.DefaultInstance.GetContributorByUUID(repository, server.GetUserItemId("bob"), null);
            Assert.Equal("Bob Bryce", bob.Name);
            Assert.Equal("bob@example.org", bob.EmailAddress);
        }

        [Fact]
        public void AnUnknownAreaIdIsReportedByTheServer()
        {
            // An unknown project area id comes back from the server as a 404 carrying the remote
            // ItemNotFoundException type.
            TeamRepositoryException projectError = Assert.ThrowsAny<TeamRepositoryException>(
                () => processClient.GetProjectAreaByUUID(repository, "_noSuchProjectArea0000", null));
            Assert.Equal(404, projectError.StatusCode);
            Assert.Equal("com.ibm.team.repository.common.ItemNotFoundException", projectError.RemoteExceptionType);

            // A project area's id used as a team area id also fails with 404.
            TeamRepositoryException teamError = Assert.ThrowsAny<TeamRepositoryException>(
                () => processClient.GetTeamAreaByUUID(repository, projectOne, null));
            Assert.Equal(404, teamError.StatusCode);

            // For a connected area that doesn't exist, the lookup returns null instead of
            // throwing.
            Assert.Null(processClient.GetConnectedProjectArea(repository, "_noSuchProjectArea0000"));
        }

        [Fact]
        public void AnAreaAddedToTheCustomFilterFirstIsListed()
        {
            TANFilterManager filters = TANFilterManager.GetInstance();

            // Team B is added as a filter under Project One for this repository's id, and the flat
            // list then holds its id.
            filters.AddProcessAreaFilter(repository.RepositoryId, projectOne, teamB, true);

            Assert.Contains(teamB, filters.GetFilterProcessAreaFlatList());
        }
    }
}
