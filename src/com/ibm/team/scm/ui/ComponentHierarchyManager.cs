using System;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Tells whether the server of a repository keeps component hierarchies (subcomponents), so
    /// that the menus and wizards offer the hierarchy actions only where they work. The answer
    /// comes from the server version the repository reported when it logged in.
    /// </summary>
    public class ComponentHierarchyManager
    {
        /// <summary>
        /// The first server version that keeps component hierarchies.
        /// </summary>
        private static readonly Version MINIMUM_SERVER_VERSION = new Version(6, 0);

        private static readonly object instanceLock = new object();
        private static ComponentHierarchyManager instance;

        private ComponentHierarchyManager()
        {
        }

        /// <summary>
        /// Creates the shared instance, once; the package calls this at start.
        /// </summary>
        public static void CreateInstance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new ComponentHierarchyManager();
                }
            }
        }

        public static ComponentHierarchyManager Instance
        {
            get
            {
                CreateInstance();
                return instance;
            }
        }

        /// <summary>
        /// Whether the server of the repository keeps component hierarchies; false for a
        /// repository that is not known or has not reported its version.
        /// </summary>
        public bool IsComponentHierarchyEnabled(string repositoryUrl)
        {
            if (string.IsNullOrEmpty(repositoryUrl))
            {
                return false;
            }
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);
            if (repository == null || repository.ServerInfo == null)
            {
                return false;
            }
            Version serverVersion = ParseVersion(repository.ServerInfo.Version);
            return serverVersion != null && serverVersion >= MINIMUM_SERVER_VERSION;
        }

        /// <summary>
        /// The major and minor numbers of a version text such as "6.0.4" or "6.0.4.1"; null when
        /// the text does not start with them.
        /// </summary>
        internal static Version ParseVersion(string versionText)
        {
            if (string.IsNullOrEmpty(versionText))
            {
                return null;
            }
            string[] parts = versionText.Trim().Split('.');
            int major, minor = 0;
            if (!int.TryParse(parts[0], out major))
            {
                return null;
            }
            if (parts.Length > 1 && !int.TryParse(parts[1], out minor))
            {
                minor = 0;
            }
            return new Version(major, minor);
        }
    }
}
