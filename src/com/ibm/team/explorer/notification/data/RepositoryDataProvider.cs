/*
 * Keeps one shared instance, made on first use, that lists the repository connections of the team
 * platform's client, copied into a new list on each call.
 */
using System.Collections.Generic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.explorer.notification.data
{
    /// <summary>
    /// The repository connections the tray menu works on.
    /// </summary>
    internal sealed class RepositoryDataProvider
    {
        private static readonly object LockObj = new object();
        private static RepositoryDataProvider _instance;

        public static RepositoryDataProvider DefaultInstance
        {
            get
            {
                // The lock makes threads that read the instance at the same time all get the same
                // object.
                lock (LockObj)
                {
                    if (_instance == null)
                    {
                        _instance = new RepositoryDataProvider();
                    }
                    return _instance;
                }
            }
        }

        private RepositoryDataProvider()
        {
        }

        /// <summary>
        /// Every repository connection the client knows, logged in or not.
        /// </summary>
        public IList<ITeamRepository> GetRepositories()
        {
            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            // A new list on each call, so callers can change it without touching the client's own
            // collection.
            return new List<ITeamRepository>(client.GetTeamRepositories());
        }
    }
}
