// Stand-in for the local source-control daemon: what it holds while it runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// The daemon's sessions with repositories (opened by <c>postLogin</c>) and its sandbox. A
    /// sandbox's own state is on disk (see <see cref="Sandbox"/>), so any daemon can work on it.
    /// Calls are served one at a time.
    /// </summary>
    internal sealed class DaemonState
    {
        public readonly object Sync = new object();
        private readonly Dictionary<string, RepositoryConnection> repositories = new Dictionary<string, RepositoryConnection>(StringComparer.OrdinalIgnoreCase);

        public DaemonState(string sandboxRoot, NotificationChannel channel)
        {
            SandboxRoot = sandboxRoot;
            Channel = channel;
        }

        /// <summary>The sandbox the daemon was started for, or null.</summary>
        public string SandboxRoot { get; private set; }

        public NotificationChannel Channel { get; private set; }

        public IList<RepositoryConnection> Repositories
        {
            get { return repositories.Values.ToList(); }
        }

        public RepositoryConnection FindRepository(string repositoryUrl)
        {
            RepositoryConnection connection;
            return repositories.TryGetValue(RepositoryConnection.Normalize(repositoryUrl), out connection) ? connection : null;
        }

        /// <summary>The logged-in session with the repository; a NotLoggedIn fault naming it when there is none.</summary>
        public RepositoryConnection Repository(string repositoryUrl)
        {
            if (string.IsNullOrEmpty(repositoryUrl))
                throw DaemonFault.BadParameter("A repository URL is needed.");
            RepositoryConnection connection = FindRepository(repositoryUrl);
            if (connection == null || !connection.LoggedIn)
                throw DaemonFault.NotLoggedIn(RepositoryConnection.Normalize(repositoryUrl));
            return connection;
        }

        /// <summary>The logged-in session with the repository that has this id, or null.</summary>
        public RepositoryConnection RepositoryById(string repositoryId)
        {
            return repositories.Values.FirstOrDefault(r => r.LoggedIn && r.RepositoryId == repositoryId);
        }

        public RepositoryConnection Login(RepositoryConnection connection)
        {
            repositories[connection.RepositoryUrl] = connection;
            connection.Login();
            return connection;
        }

        public void Logout(string repositoryUrl)
        {
            RepositoryConnection connection = FindRepository(repositoryUrl);
            if (connection != null)
                connection.Logout();
        }

        /// <summary>
        /// The sandboxes this daemon works on: its own, and every sandbox a daemon loaded that
        /// still has its metadata.
        /// </summary>
        public List<Sandbox> KnownSandboxes()
        {
            List<string> roots = DaemonRegistry.KnownSandboxes();
            if (SandboxRoot != null && !roots.Contains(SandboxRoot, StringComparer.Ordinal))
                roots.Insert(0, SandboxRoot);
            return roots.Select(Sandbox.Open).Where(s => s != null).ToList();
        }
    }
}
