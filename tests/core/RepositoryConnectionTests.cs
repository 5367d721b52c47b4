/*
 * Each test starts its own RepositoryServer with one user, alice, and talks to it through the
 * client shared process-wide by TeamPlatform. Every connection a test creates goes into a list, so
 * that Dispose can log it out and remove it from the client before stopping the server.
 * AddConnection builds connection info for that server's URI with a saved password, which writes
 * the entry to the preferences file; SavedConnection parses that file to check what was stored.
 * The tests cover adding and saving, login over basic and form authentication, logout, automatic
 * login in a new application domain, a wrong password, a stopped server, and password saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.client.internalimpl.jazzhub;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.common.jazzhub;
using com.ibm.team.repository.service.rest.internalimpl;
using RepositoryServerStub;
using Xunit;

namespace Tests.core
{
    /// <summary>
    /// The core jobs of a repository connection (add it, log in, read the current user and the
    /// server, log out, log in again automatically from the saved connection) through
    /// <see cref="TeamPlatform"/> and the classes it joins, against the server stand-in.
    /// </summary>
    [Collection(RepositoryClientCollection.Name)]
    public class RepositoryConnectionTests : IDisposable
    {
        /// <summary>
        /// The service path of the licence calls. Tests look for its licenseInfo and
        /// terminateLeases requests among those the server recorded.
        /// </summary>
        private const string LicenseService = "com.ibm.team.repository.service.internal.ILicenseAdminRestService";

        /// <summary>
        /// xUnit builds the class anew for each test, so each test gets its own server, started in
        /// the constructor and stopped in Dispose.
        /// </summary>
        private readonly RepositoryServer server = new RepositoryServer();
        /// <summary>
        /// This client is shared across the process, so any connection left in it would still be
        /// there for later tests.
        /// </summary>
        private readonly ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
        /// <summary>
        /// Every connection made by a test is registered here for cleanup in Dispose.
        /// </summary>
        private readonly List<ITeamRepository> added = new List<ITeamRepository>();

        public RepositoryConnectionTests()
        {
            server.AddUser("alice", "secret", "Alice A", "alice@example.org");
            server.Start();
        }

        public void Dispose()
        {
            // Each connection is logged out and then removed, so the shared client keeps none of
            // this test's connections.
            foreach (ITeamRepository repository in added)
            {
                repository.Logout();
                client.RemoveTeamRepository(repository);
            }
            server.Stop();
        }

        /// <summary>
        /// The server root plus a trailing slash. GetTeamRepository and the saved entry's id are
        /// both matched against this exact string.
        /// </summary>
        private string RepositoryUri
        {
            get { return server.RootUri + "/"; }
        }

        /// <summary>
        /// Every connection saves its password, while autoLogin and authType vary by test. Adding
        /// it to the list registers it for cleanup.
        /// </summary>
        private ITeamRepository AddConnection(string password, bool autoLogin = false,
            ConnectionInformation.AuthenticationType authType = ConnectionInformation.AuthenticationType.BASIC)
        {
            ITeamRepository repository = client.CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = RepositoryUri,
                Name = "Stand-in",
                AuthType = authType,
                LoginDisplayName = "alice",
                Password = password,
                SavePassword = true,
                AutoLogin = autoLogin,
            });
            added.Add(repository);
            return repository;
        }

        [Fact]
        public void AddedConnectionIsKnownAndSavedWithItsPasswordEncrypted()
        {
            ITeamRepository repository = AddConnection("secret", autoLogin: true);

            // A new connection stays INITIAL and sends no request until someone logs in.
            Assert.Equal(TeamRepositoryState.INITIAL, repository.State);
            Assert.Same(repository, client.GetTeamRepository(RepositoryUri));
            Assert.Contains(repository, client.GetTeamRepositories());
            Assert.Empty(server.Requests);

            XmlElement saved = SavedConnection(RepositoryUri);
            Assert.NotNull(saved);
            Assert.Equal("alice", saved.GetAttribute("username"));
            Assert.Equal("True", saved.GetAttribute("autologin"));
            Assert.Equal("True", saved.GetAttribute("savepassword"));
            string password = saved.GetAttribute("password");
            // The password is stored encrypted: neither the attribute nor the whole file contains
            // the plain text, yet DecryptRijndael restores it.
            Assert.NotEqual("secret", password);
            Assert.DoesNotContain("secret", File.ReadAllText(PreferencesFile));
            Assert.Equal("secret", DataEncryption.DecryptRijndael(password));

            // The same URI again gives the same connection, with the new settings.
            ITeamRepository again = client.CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = RepositoryUri,
                LoginDisplayName = "alice",
                Password = "secret",
                SavePassword = false,
            });
            // The same URI yields the same object. AutoLogin, which the new info doesn't set, now
            // reads false both in memory and in the file.
            Assert.Same(repository, again);
            Assert.False(repository.ConnectionInfo.AutoLogin);
            Assert.Equal("False", SavedConnection(RepositoryUri).GetAttribute("autologin"));
        }

        [Theory]
        [InlineData(ConnectionInformation.AuthenticationType.BASIC)]
        [InlineData(ConnectionInformation.AuthenticationType.FORM)]
        public void LoginReadsTheCurrentUserTheServerAndItsLicence(ConnectionInformation.AuthenticationType authType)
        {
            ITeamRepository repository = AddConnection("secret", authType: authType);
            ScriptedUser user = new ScriptedUser();

            repository.Login(user, new NullProgressMonitor());

            Assert.Equal(TeamRepositoryState.LOGGED_IN, repository.State);
            Assert.Equal(TeamRepositoryErrorState.NO_ERROR, repository.ErrorState);
            // ScriptedUser counts how often it was asked. Zero challenges and zero errors mean the
            // saved password was enough.
            Assert.Equal(0, user.Challenges + user.Errors);
            // One login opens exactly one session on the server.
            Assert.Equal(1, server.SessionCount);
            Assert.Contains(repository, client.GetConnectedTeamRepositories());
            Assert.Equal(server.RepositoryId, repository.RepositoryId);
            // Basic credentials open the session with the first request; the form login posts them.
            Assert.Equal(authType == ConnectionInformation.AuthenticationType.FORM,
                server.Requests.Any(r => r.HttpMethod == "POST" && r.Path == "j_security_check" && r.StatusCode == 200));

            // The current contributor is filled from the server's user record, including its item
            // id.
            Contributor current = client.GetCurrentLoggedInContributor(repository);
            Assert.NotNull(current);
            Assert.Equal("alice", current.UserId);
            Assert.Equal("Alice A", current.Name);
            Assert.Equal("alice@example.org", current.EmailAddress);
            Assert.Equal(server.GetUserItemId("alice"), current.ItemId);

            // ServerInfo is already filled by the login. GetServerInformation fetches the same
            // data again on request.
            Assert.Equal(server.Version, repository.ServerInfo.Version);
            Assert.Equal(server.BuildId, repository.ServerInfo.BuildId);
            Assert.Equal(server.RootUri.ToString(), repository.ServerInfo.PublicUri);
            Assert.True(repository.ServerInfo.IsDatabaseAvailable);
            Assert.Equal(server.ServerStateId, repository.ServerInfo.StateId);
            ServerInformation fetched = client.GetServerInformation(repository, new NullProgressMonitor());
            Assert.Equal(server.Version, fetched.Version);

            // The expiry check after a login: the stand-in has no server licence, so no warning.
            LicensesInfo2DTO licences = client.GetServerLicenseInfo(repository, new NullProgressMonitor());
            Assert.NotNull(licences);
            Assert.Null(licences.ServerLicense);
            // The licence call appears in the server's request log with status 200.
            Assert.Contains(server.Requests, r => r.Path == "service/" + LicenseService + "/licenseInfo" && r.StatusCode == 200);
        }

        [Fact]
        public void LogoutEndsTheSessionAndLaterCallsNeedALogin()
        {
            ITeamRepository repository = AddConnection("secret");
            repository.Login(new ScriptedUser(), new NullProgressMonitor());
            Assert.Equal(TeamRepositoryState.LOGGED_IN, repository.State);

            repository.Logout();

            Assert.Equal(TeamRepositoryState.LOGGED_OUT, repository.State);
            // Logout closes the server session and ends the leases through the licence service.
            Assert.Equal(0, server.SessionCount);
            Assert.Contains(server.Requests, r => r.Path == "service/" + LicenseService + "/terminateLeases" && r.StatusCode == 200);
            Assert.Null(client.GetCurrentLoggedInContributor(repository));
            Assert.DoesNotContain(repository, client.GetConnectedTeamRepositories());
            // The password is kept: it is saved.
            Assert.Equal("secret", repository.ConnectionInfo.Password);

            int before = server.Requests.Count;
            Assert.Throws<AuthenticationRequiredException>(() => ContributorClient.GetCurrentContributor(repository, new NullProgressMonitor()));
            Assert.Throws<AuthenticationRequiredException>(() => client.GetServerLicenseInfo(repository, new NullProgressMonitor()));
            // After logout both calls throw AuthenticationRequiredException without reaching the
            // server, so the request count stays the same.
            Assert.Equal(before, server.Requests.Count);
        }

        [Fact]
        public void SavedConnectionIsLoggedInAutomaticallyAtTheNextStart()
        {
            // The connection is saved with auto-login on, and still no request is sent.
            AddConnection("secret", autoLogin: true);
            Assert.Empty(server.Requests);

            // The next start of the program: a new application domain, where nothing of this one
            // is loaded, reads the saved connections from the same preferences folder.
            AppDomain next = AppDomain.CreateDomain("next start", null, new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(new Uri(typeof(NextStart).Assembly.CodeBase).LocalPath),
                ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
            });
            try
            {
                // NextStart derives from MarshalByRefObject, so this is a proxy and AutologinAll
                // runs inside the new domain.
                NextStart start = (NextStart)next.CreateInstanceAndUnwrap(typeof(NextStart).Assembly.FullName, typeof(NextStart).FullName);
                // Both domains use the same data folder, so the new one reads the connection saved
                // in this one.
                string[] result = start.AutologinAll(ClientTestEnvironment.DataFolder, RepositoryUri);

                // The expected answer: the connection is loaded with auto-login and save-password
                // on and the decrypted password. It logs in without error as alice, shows no
                // licence warning, never asks the user, and ends logged out.
                Assert.Equal(new[] { "loaded", "True", "True", "secret", "LOGGED_IN", "NO_ERROR", "alice", "no licence warning", "asked 0", "LOGGED_OUT" }, result);
            }
            finally
            {
                // Unloading in finally drops the domain even when an assertion fails.
                AppDomain.Unload(next);
            }
            // The other domain's logout closed its session. The currentContributor request made as
            // alice proves the login reached the server.
            Assert.Equal(0, server.SessionCount);
            Assert.Contains(server.Requests, r => r.Path.EndsWith("/currentContributor") && r.UserId == "alice" && r.StatusCode == 200);
        }

        [Fact]
        public void WrongPasswordIsRefusedAndTheUserIsAskedAgain()
        {
            // With a wrong saved password the login fails, the user is challenged once, and no
            // session opens.
            ITeamRepository repository = AddConnection("wrong");
            ScriptedUser user = new ScriptedUser();

            repository.Login(user, new NullProgressMonitor());

            Assert.Equal(TeamRepositoryState.LOGGED_OUT, repository.State);
            Assert.Equal(TeamRepositoryErrorState.AUTHENTICATION_FAILED, repository.ErrorState);
            Assert.False(string.IsNullOrEmpty(repository.ErrorMessage));
            Assert.Equal(1, user.Challenges);
            Assert.Equal(0, user.Errors);
            Assert.Equal(0, server.SessionCount);
            Assert.Null(client.GetCurrentLoggedInContributor(repository));

            // What the transport raises for it.
            Assert.Throws<AuthenticationFailedException>(() => RepositoryRestServiceProxy.DefaultInstance.Login(repository, new NullProgressMonitor()));

            // The user gives the right password when asked again.
            user.Password = "secret";
            // The retry challenges the user a second time, and ScriptedUser now answers with the
            // right password.
            repository.Login(user, new NullProgressMonitor());
            Assert.Equal(TeamRepositoryState.LOGGED_IN, repository.State);
            Assert.Equal(2, user.Challenges);
        }

        [Fact]
        public void ServerDownFailsTheLoginWithAConnectionError()
        {
            ITeamRepository repository = AddConnection("secret");
            // The server is stopped before the login, so every request fails to connect.
            // RetryConnection false answers the retry question with no, so the login gives up
            // after one question.
            server.Stop();
            ScriptedUser user = new ScriptedUser { RetryConnection = false };

            repository.Login(user, new NullProgressMonitor());

            Assert.Equal(TeamRepositoryState.LOGGED_OUT, repository.State);
            Assert.Equal(TeamRepositoryErrorState.CONNECTION_FAILED, repository.ErrorState);
            Assert.False(string.IsNullOrEmpty(repository.ErrorMessage));
            Assert.Equal(1, user.RetryQuestions);
            Assert.Null(client.GetCurrentLoggedInContributor(repository));

            // The transport raises RepositoryConnectionException when it can't connect.
            Assert.Throws<RepositoryConnectionException>(() => RepositoryRestServiceProxy.DefaultInstance.Login(repository, new NullProgressMonitor()));
        }

        [Fact]
        public void TurningPasswordSavingOffRemovesTheSavedPassword()
        {
            // The same plain text encrypts to the same attribute, as the next assertion shows.
            // This lets the test search the file for it.
            string saved = DataEncryption.EncryptRijndael("secret");
            AddConnection("secret");
            Assert.Equal(saved, SavedConnection(RepositoryUri).GetAttribute("password"));
            // Adding the connection again with SavePassword false drops the password attribute
            // from the saved entry.
            client.CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = RepositoryUri,
                LoginDisplayName = "alice",
                Password = "secret",
                SavePassword = false,
            });
            Assert.False(SavedConnection(RepositoryUri).HasAttribute("password"));

            // The same for a JazzHub connection, saved in a file of its own.
            string file = "jazzhub-" + Guid.NewGuid().ToString("N") + ".prefs";
            // A unique file name in the preferences folder keeps the JazzHub file of this test
            // apart from every other.
            string path = Path.Combine(Path.GetDirectoryName(PreferencesFile), file);
            JazzHubConnectionPersistenceManager hub = new JazzHubConnectionPersistenceManager(file, null);
            JazzHubConnection connection = new JazzHubConnection(new JazzHubConnectionInfo
            {
                RepositoryURI = RepositoryUri,
                LoginDisplayName = "alice",
                Password = "secret",
                SavePassword = true,
            });
            // Storing with SavePassword true writes the encrypted password. Storing again after
            // turning it off removes it from the file.
            hub.StoreRepository(connection);
            Assert.Contains(saved, File.ReadAllText(path));
            connection.ConnectionInfo.SavePassword = false;
            hub.StoreRepository(connection);
            Assert.DoesNotContain(saved, File.ReadAllText(path));
        }

        [Fact]
        public void SavedSmartCardEntryWithoutAnAliasDoesNotStopTheLoadOfTheOthers()
        {
            string file = "load-" + Guid.NewGuid().ToString("N") + ".prefs";
            UserPreferences store = UserPreferences.GetCurrentPreferences(file);
            // Two entries under distinct URIs: first auth type 2 without its alias key, then type
            // 0. The second entry loads only if loading continues past the first.
            foreach (string authType in new[] { "2", "0" })
            {
                // Auth type 2 is a smart card; its alias key is missing.
                UserPreference entry = new UserPreference("repository", RepositoryUri + authType + "/");
                entry.Put("autologin", "False");
                entry.Put("savepassword", "True");
                entry.Put("connectiontimeout", "480");
                entry.Put("authtype", authType);
                store.AddPreference(entry);
            }

            // The loaded connections join the cleanup list. A count of 2 shows that the entry
            // without an alias is loaded too, not skipped.
            ITeamRepository[] loaded = new TeamRepositoryPersistenceManager(file, (TeamRepositoryClient)client).LoadRepositoriesFromPreferences();
            added.AddRange(loaded);

            Assert.Equal(2, loaded.Length);
        }

        /// <summary>
        /// The client writes repository.prefs in the preferences subfolder of this run's data
        /// folder.
        /// </summary>
        private static string PreferencesFile
        {
            get { return Path.Combine(ClientTestEnvironment.DataFolder, "preferences", "repository.prefs"); }
        }

        /// <summary>
        /// The file is parsed anew on each call, so the latest save is seen. Returns the repository
        /// element whose id equals the URI, or null if there is none.
        /// </summary>
        private static XmlElement SavedConnection(string repositoryUri)
        {
            XmlDocument document = new XmlDocument();
            document.Load(PreferencesFile);
            return document.DocumentElement.ChildNodes.OfType<XmlElement>()
                .FirstOrDefault(e => e.Name == "repository" && e.GetAttribute("id") == repositoryUri);
        }
    }
}
