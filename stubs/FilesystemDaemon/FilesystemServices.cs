// Stand-in for the local source-control daemon: the service calls it answers, and its repository
// sessions.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// The methods of <c>IFilesystemRestClient</c> the client calls, answered from the sandboxes on
    /// disk and the repositories the daemon is logged in to. The DTO members are those of the
    /// client's classes (namespace <c>com.ibm.team.filesystem.rest.client.*</c>). Each part of this
    /// class registers one group of methods.
    /// </summary>
    internal static partial class FilesystemServices
    {
        public const string Service = "com.ibm.team.filesystem.client.rest.IFilesystemRestClient";

        private const string CoreNamespace = "com.ibm.team.filesystem.rest.client.core";

        public static void Register(DaemonHost host, DaemonState state)
        {
            // TeamRepositoryDTO postLogin(ParmsLogin): opens the daemon's session with the
            // repository with these credentials; a wrong password is a fault.
            host.Post(Service, "login", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                string url = (string)parms["repositoryUrl"];
                if (string.IsNullOrEmpty(url))
                    throw DaemonFault.BadParameter("A repository URL is needed.");
                int timeout;
                int.TryParse((string)parms["connectionTimeoutInSeconds"], out timeout);
                RepositoryConnection connection = state.Login(new RepositoryConnection(url,
                    (string)parms["userId"], (string)parms["password"], (string)parms["name"], timeout));
                if (!connection.LoggedIn)
                    throw new DaemonFault(401, "com.ibm.team.repository.common.AuthenticationFailedException",
                        connection.LastError ?? "Authentication failed", new JObject(new JProperty("repositoryURI", connection.RepositoryUrl)));
                return Reply.Object(CoreNamespace + ".TeamRepositoryDTO", TeamRepository(connection));
            }));

            // void postLogout(ParmsLogout): ends the daemon's session with the repository.
            host.Post(Service, "logout", call => Locked(state, () =>
            {
                state.Logout(call.Get("repositoryUrl"));
                return Reply.Void();
            }));

            // TeamRepositoriesDTO getTeamRepositories(): every repository the daemon knows.
            host.Get(Service, "teamRepositories", call => Locked(state, () =>
                Reply.Object(CoreNamespace + ".TeamRepositoriesDTO", new JObject(new JProperty("repositories",
                    new JArray(state.Repositories.Select(TeamRepository).Cast<object>().ToArray()))))));

            // TeamRepositoryDTO getTeamRepository(ParmsTeamRepository)
            host.Get(Service, "teamRepository", call => Locked(state, () =>
            {
                RepositoryConnection connection = state.FindRepository(call.Get("repositoryUrl"));
                if (connection == null)
                    throw DaemonFault.NotLoggedIn(RepositoryConnection.Normalize(call.Get("repositoryUrl")));
                return Reply.Object(CoreNamespace + ".TeamRepositoryDTO", TeamRepository(connection));
            }));

            RegisterWorkspaces(host, state);
            RegisterSandboxes(host, state);
            RegisterChanges(host, state);
            RegisterFlow(host, state);
            RegisterBaselines(host, state);
            RegisterLocks(host, state);
            RegisterChangeSets(host, state);
            RegisterPatches(host, state);
            RegisterPorts(host, state);
            RegisterWorkItemFlow(host, state);
            RegisterChangeExplorer(host, state);
            RegisterShare(host, state);
        }

        /// <summary>Runs a call under the daemon's lock: calls are served one at a time.</summary>
        private static JObject Locked(DaemonState state, Func<JObject> body)
        {
            lock (state.Sync)
            {
                return body();
            }
        }

        private static JObject TeamRepository(RepositoryConnection connection)
        {
            return new JObject(
                new JProperty("connectionTimeout", connection.TimeoutSeconds),
                new JProperty("errorStateAuth", !connection.LoggedIn && connection.LastError != null),
                new JProperty("errorStateIO", false),
                new JProperty("errorStateNone", connection.LoggedIn || connection.LastError == null),
                new JProperty("lastError", connection.LastError),
                new JProperty("name", connection.Name),
                new JProperty("repositoryId", connection.RepositoryId),
                new JProperty("repositoryURI", connection.GivenUrl),
                new JProperty("stateLoggedIn", connection.LoggedIn),
                new JProperty("stateLoggingIn", false),
                new JProperty("stateLoggedOut", !connection.LoggedIn),
                new JProperty("stateLoggingOut", false),
                new JProperty("userId", connection.UserId),
                new JProperty("ContributorItemIdLoggedInContributor", connection.ContributorItemId));
        }
    }
}
