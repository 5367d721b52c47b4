using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.explorer.admin;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.client;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using RepositoryServerStub;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    /// <summary>
    /// The host's part for the source-control jobs, and the two stand-ins they talk to. Once per
    /// run it puts the daemon stand-in where the client looks for the daemon
    /// (&lt;third-party folder&gt;\scmtools\eclipse\scm.exe, the "3rd Party" folder beside the
    /// client's assembly, where the client's default install registry finds it) and points the
    /// daemon registry (SCM_CONFIG_DIRECTORY) at a folder of the run. Each instance starts a
    /// repository stand-in with two users, a project area, a stream "Main" with a component "Core"
    /// holding a few files, and logs alice in; Dispose stops the daemons the client started, logs
    /// out and stops the stand-in.
    /// </summary>
    internal sealed class ScmStandIns : IDisposable
    {
        private static readonly object InstallLock = new object();
        private static string thirdPartyFolder;

        public readonly RepositoryServer Server = new RepositoryServer();
        public readonly string ProjectArea;
        public readonly string Component;
        public readonly string Stream;
        public readonly ITeamRepository Repository;
        private readonly List<string> sandboxes = new List<string>();

        public ScmStandIns()
        {
            InstallDaemon();
            Server.AddUser("alice", "secret", "Alice Arden", "alice@example.org");
            Server.AddUser("bob", "hunter2", "Bob Bryce", "bob@example.org");
            ProjectArea = Server.AddProjectArea("Project One");
            Server.AddMember(ProjectArea, "alice", "Developer");
            Server.AddMember(ProjectArea, "bob", "Developer");
            Component = Server.Scm.AddComponent("Core", "alice");
            Stream = Server.Scm.AddStream(ProjectArea, "Main", Component);
            Server.Scm.CommitFiles(Stream, Component, "bob", "Initial content", new Dictionary<string, string>
            {
                { "App/readme.txt", "Hello\n" },
                { "App/src/main.c", "int main() { return 0; }\n" },
            });
            Server.Start();

            TeamRepositoryConnectionInfo connectionInfo = new TeamRepositoryConnectionInfo();
            connectionInfo.RepositoryURI = Server.RootUri + "/";
            connectionInfo.UserName = "alice";
            Repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(connectionInfo);
            Repository.Login(new ScriptedUser { Password = "secret" });
            Assert.Equal(TeamRepositoryState.LOGGED_IN, Repository.State);
        }

        /// <summary>A new empty folder of the run for a sandbox; its daemon is stopped at the end.</summary>
        public string NewSandbox(string name)
        {
            string path = Path.Combine(ClientTestEnvironment.DataFolder, "sandboxes", name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(path);
            sandboxes.Add(path);
            return path;
        }

        public void Dispose()
        {
            try
            {
                foreach (string sandbox in sandboxes)
                    FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
                FSServiceInterfaceManager.DefaultInstance.Disconnect(FileSystemConstants.NO_CFA, null);
                if (Repository.State == TeamRepositoryState.LOGGED_IN)
                    Repository.Logout();
                TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(Repository);
            }
            finally
            {
                Server.Stop();
            }
        }

        /// <summary>The third-party folder holding scmtools\eclipse\scm.exe (the daemon stand-in).</summary>
        public static string ThirdPartyFolder
        {
            get
            {
                InstallDaemon();
                return thirdPartyFolder;
            }
        }

        private static void InstallDaemon()
        {
            lock (InstallLock)
            {
                if (thirdPartyFolder != null)
                    return;
                // As an install has it: a "3rd Party" folder beside the client's assembly (the
                // runner's shadow copy of it, if it makes one).
                string folder = Path.Combine(Path.GetDirectoryName(typeof(ClientEnvironment).Assembly.Location), "3rd Party");
                string eclipse = Path.Combine(folder, "scmtools", "eclipse");
                Directory.CreateDirectory(eclipse);
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                File.Copy(Path.Combine(bin, "FilesystemDaemon.exe"), Path.Combine(eclipse, "scm.exe"), true);
                File.Copy(Path.Combine(bin, "Newtonsoft.Json.dll"), Path.Combine(eclipse, "Newtonsoft.Json.dll"), true);

                // What the host does on Windows anyway: a user profile, and the daemon registry.
                string registry = Path.Combine(ClientTestEnvironment.DataFolder, "daemons");
                Directory.CreateDirectory(registry);
                Environment.SetEnvironmentVariable("SCM_CONFIG_DIRECTORY", registry);
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("USERPROFILE")))
                    Environment.SetEnvironmentVariable("USERPROFILE", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
                // What the source-control package sets from its auto-lock options page: no automatic
                // locks, and a prompt where locks are held.
                if (com.ibm.team.scm.client.ScmClient.DefaultInstance.AutoLockOptions == null)
                    com.ibm.team.scm.client.ScmClient.DefaultInstance.AutoLockOptions = new DataAutoLockOptions(null, null, null, null, null, false);
                thirdPartyFolder = folder;
            }
        }
    }
}
