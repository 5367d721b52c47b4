using System;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using RepositoryServerStub;
using Tests.core;
using Xunit;

namespace Tests.clients
{
    /// <summary>
    /// A server stand-in with two users (alice, bob), a project area with a team area, and a
    /// connection that alice logs in with. A test class seeds the stand-in in its constructor and
    /// then calls <see cref="Connect"/>; Dispose logs out, forgets the connection and stops the
    /// stand-in.
    /// </summary>
    public abstract class ClientTestBase : IDisposable
    {
        protected readonly RepositoryServer Server = new RepositoryServer();
        protected readonly string ProjectAreaId;
        protected readonly string TeamAreaId;
        protected readonly string AliceItemId;
        protected readonly string BobItemId;

        protected ITeamRepository Repository { get; private set; }

        protected ClientTestBase()
        {
            AliceItemId = Server.AddUser("alice", "secret", "Alice Arden", "alice@example.org");
            BobItemId = Server.AddUser("bob", "hunter2", "Bob Bryce", "bob@example.org");
            ProjectAreaId = Server.AddProjectArea("Project One", "The first project", null);
            TeamAreaId = Server.AddTeamArea(ProjectAreaId, "Team A");
            Server.AddMember(ProjectAreaId, "alice", "Developer");
            Server.AddMember(TeamAreaId, "alice", "Developer");
            Server.AddMember(TeamAreaId, "bob", "Developer");
        }

        /// <summary>Starts the stand-in and logs alice in.</summary>
        protected void Connect()
        {
            Server.Start();
            Repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = Server.RootUri + "/",
                Name = "Stand-in",
                AuthType = ConnectionInformation.AuthenticationType.BASIC,
                LoginDisplayName = "alice",
                Password = "secret",
            });
            Repository.Login(new ScriptedUser(), new NullProgressMonitor());
            Assert.Equal(TeamRepositoryState.LOGGED_IN, Repository.State);
        }

        /// <summary>The project area as the process client opens it.</summary>
        protected ProjectAreaWorkingCopy OpenProjectArea()
        {
            return ProcessFactory.GetProcessClient().GetProjectAreaByUUID(Repository, ProjectAreaId, new NullProgressMonitor());
        }

        public virtual void Dispose()
        {
            try
            {
                if (Repository != null)
                {
                    if (Repository.State == TeamRepositoryState.LOGGED_IN)
                        Repository.Logout();
                    TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(Repository);
                }
            }
            finally
            {
                Server.Stop();
            }
        }
    }
}
