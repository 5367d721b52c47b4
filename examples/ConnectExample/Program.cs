// The core jobs of a repository connection, with this program as the host: it starts the server
// stand-in, sets up the client environment as the Visual Studio package does (the parts that are
// not Visual Studio's), creates the connection, logs in, shows the current user and the server,
// lists the project areas with their team areas, then runs the work item, build, plan, report and
// feed jobs on data it gives the stand-in (ClientJobs) and logs out.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using RepositoryServerStub;

namespace ConnectExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The preferences (saved connections) and the log go to a folder of this run only.
            string dataFolder = Path.Combine(Path.GetTempPath(), "ConnectExample-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (RepositoryServer server = new RepositoryServer())
                {
                    server.AddUser("alice", "secret", "Alice Example", "alice@example.org");
                    server.AddUser("bob", "hunter2", "Bob Example", "bob@example.org");
                    string projectArea = server.AddProjectArea("Example Project", "The project of the example");
                    string teamArea = server.AddTeamArea(projectArea, "Example Team");
                    server.AddMember(projectArea, "alice", "Developer");
                    server.AddMember(teamArea, "alice", "Developer");
                    server.Start();
                    Console.WriteLine("Repository server stand-in at " + server.RootUri);

                    // The host's part, as TeamArtifactPackage does it where it is not Visual
                    // Studio's: the application's preferences store before any client class
                    // reads it, then the log.
                    ClientEnvironment.CurrentApplicationPreferencesStore = new ExamplePreferencesStore(dataFolder);
                    Logger log = Logger.DefaultInstance;
                    Process.GetCurrentProcess().EnableRaisingEvents = true;

                    Run(server, projectArea, teamArea);
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Failed: " + e);
                return 1;
            }
            finally
            {
                if (Directory.Exists(dataFolder))
                    Directory.Delete(dataFolder, true);
            }
        }

        private static void Run(RepositoryServer standIn, string projectAreaId, string teamAreaId)
        {
            string repositoryUri = standIn.RootUri + "/";
            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();

            // Add a repository connection (it is saved in the preferences).
            TeamRepositoryConnectionInfo info = new TeamRepositoryConnectionInfo
            {
                RepositoryURI = repositoryUri,
                Name = "Example repository",
                LoginDisplayName = "alice",
                Password = "secret",
                SavePassword = true,
            };
            ITeamRepository repository = client.CreateNewRepositoryConnection(info);
            Console.WriteLine("Connection added: " + repository.ConnectionInfo.DisplayName + " -> " + repository.ConnectionInfo.RepositoryURI);

            // Log in as a connection's login does it: the login with the host's login handler,
            // then, after a clean login, the check of the server licence's expiry.
            repository.Login(new ConsoleLoginHandler(), new NullProgressMonitor());
            if (repository.State != TeamRepositoryState.LOGGED_IN || repository.ErrorState != TeamRepositoryErrorState.NO_ERROR)
                throw new InvalidOperationException("Not logged in: " + repository.ErrorMessage);
            Console.WriteLine("Logged in as " + repository.ConnectionInfo.LoginDisplayName);
            LicensesInfo2DTO licences = client.GetServerLicenseInfo(repository, new NullProgressMonitor());
            Console.WriteLine("Server licence: " + (licences != null && licences.ServerLicense != null
                ? "expires " + licences.ServerLicense.ExpirationTime
                : "none reported, no expiry warning"));

            Contributor user = client.GetCurrentLoggedInContributor(repository);
            Console.WriteLine("Current user: " + (user != null ? user.UserId + " (" + user.Name + ", " + user.EmailAddress + ")" : "unknown"));

            ServerInformation server = repository.ServerInfo;
            Console.WriteLine("Server: version " + server.Version + ", build " + server.BuildId + ", public URI " + server.PublicUri
                + ", database " + (server.IsDatabaseAvailable ? "available" : "not available") + ", repository id " + repository.RepositoryId);

            IProcessClient processClient = ProcessFactory.GetProcessClient();
            List<ProjectAreaWorkingCopy> projectAreas = processClient.GetAllProjectAreas(repository, new NullProgressMonitor());
            Console.WriteLine("Project areas: " + projectAreas.Count);
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                Console.WriteLine("  " + projectArea.DTO.Name + (string.IsNullOrEmpty(projectArea.DTO.Summary) ? "" : ": " + projectArea.DTO.Summary));
                foreach (TeamAreaWorkingCopy teamArea in processClient.GetTeamAreaHierarchyForProjectArea(projectArea, new NullProgressMonitor()))
                    Console.WriteLine("    team area " + teamArea.Name);
            }

            // The jobs of the work item, build, plan, report and feed clients, in the project area.
            ClientJobs.Seed(standIn, projectAreaId, teamAreaId);
            ProjectAreaWorkingCopy example = projectAreas.Find(p => p.DTO.ItemId == projectAreaId);
            ClientJobs.WorkItems(example, user.ItemId);
            ClientJobs.Builds(example);
            ClientJobs.Plans(example);
            ClientJobs.Reports(example);
            ClientJobs.Feeds(example);

            repository.Logout();
            Console.WriteLine("Logged out: " + (repository.State == TeamRepositoryState.LOGGED_OUT ? "yes" : "no"));
        }
    }
}
