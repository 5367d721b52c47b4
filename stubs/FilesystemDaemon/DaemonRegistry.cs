// Stand-in for the local source-control daemon: its entry in the daemon registry folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// The registry folder the client reads to find a running daemon for a sandbox:
    /// <c>SCM_CONFIG_DIRECTORY</c>, else <c>%LOCALAPPDATA%\jazz-scm\daemons</c>, else
    /// <c>%USERPROFILE%\.jazz-scm\daemons</c>. A daemon has a folder there with <c>location</c>
    /// (the port as 4 bytes, high byte first, then the 16 key bytes), <c>sandboxes</c> (one path a
    /// line) and <c>alivelock</c>, which it holds open while it runs. The file
    /// <c>known-sandboxes</c> beside the folders lists every sandbox a daemon ever loaded, so that
    /// any daemon can bring a sandbox up to date after a change to its workspace.
    /// </summary>
    internal sealed class DaemonRegistry
    {
        private const string KnownSandboxesFile = "known-sandboxes";

        private readonly string folder;
        private FileStream alive;

        private DaemonRegistry(string folder)
        {
            this.folder = folder;
        }

        public static string RegistryFolder
        {
            get
            {
                string configured = Environment.GetEnvironmentVariable("SCM_CONFIG_DIRECTORY");
                if (!string.IsNullOrEmpty(configured))
                    return configured;
                string localData = Environment.GetEnvironmentVariable("LOCALAPPDATA");
                if (!string.IsNullOrEmpty(localData))
                    return Path.Combine(localData, "jazz-scm", "daemons");
                string profile = Environment.GetEnvironmentVariable("USERPROFILE")
                    ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                return Path.Combine(profile, ".jazz-scm", "daemons");
            }
        }

        public static DaemonRegistry Enter(DaemonHost host)
        {
            string folder = Path.Combine(RegistryFolder, "daemon-" + host.Port + "-" + host.Key.Substring(0, 8));
            DaemonRegistry registry = new DaemonRegistry(folder);
            try
            {
                Directory.CreateDirectory(folder);
                byte[] location = new byte[20];
                location[0] = (byte)(host.Port >> 24);
                location[1] = (byte)(host.Port >> 16);
                location[2] = (byte)(host.Port >> 8);
                location[3] = (byte)host.Port;
                Array.Copy(host.KeyBytes, 0, location, 4, 16);
                File.WriteAllBytes(Path.Combine(folder, "location"), location);
                File.WriteAllLines(Path.Combine(folder, "sandboxes"), host.Sandbox != null ? new[] { host.Sandbox } : new string[0]);
                registry.alive = new FileStream(Path.Combine(folder, "alivelock"), FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
                if (host.Sandbox != null)
                    Remember(host.Sandbox);
            }
            catch (IOException)
            {
                // Without a registry entry the client simply starts another daemon next time.
            }
            catch (UnauthorizedAccessException)
            {
            }
            return registry;
        }

        public void Leave()
        {
            try
            {
                if (alive != null)
                    alive.Dispose();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>Adds a sandbox to the sandboxes every daemon knows.</summary>
        public static void Remember(string sandbox)
        {
            try
            {
                Directory.CreateDirectory(RegistryFolder);
                if (KnownSandboxes().Contains(sandbox, StringComparer.Ordinal))
                    return;
                using (FileStream stream = new FileStream(Path.Combine(RegistryFolder, KnownSandboxesFile), FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                using (StreamWriter writer = new StreamWriter(stream))
                    writer.WriteLine(sandbox);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>Every sandbox a daemon loaded, that still has its metadata.</summary>
        public static List<string> KnownSandboxes()
        {
            string file = Path.Combine(RegistryFolder, KnownSandboxesFile);
            if (!File.Exists(file))
                return new List<string>();
            try
            {
                return File.ReadAllLines(file).Where(l => l.Length > 0).Distinct(StringComparer.Ordinal).ToList();
            }
            catch (IOException)
            {
                return new List<string>();
            }
        }
    }
}
