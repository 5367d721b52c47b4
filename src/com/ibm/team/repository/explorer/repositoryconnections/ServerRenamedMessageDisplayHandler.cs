/*
 * Remembers, for the life of the process, which repository URL strings have already been reported,
 * through a single lazily created shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    public class ServerRenamedMessageDisplayHandler
    {
        private static object lockInstance = new object();
        private static ServerRenamedMessageDisplayHandler instance = null;
        /// <summary>
        /// The lock means only one instance is created even when several threads ask for it at
        /// once.
        /// </summary>
        public static ServerRenamedMessageDisplayHandler DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ServerRenamedMessageDisplayHandler();
                    }
                }

                return instance;
            }
        }

        private List<string> renamedRepositories = new List<string>();

        /// <summary>
        /// Checks and records in one call. The first call with "x" stores it and returns false;
        /// every later call with "x" returns true. Matching is exact, case-sensitive string
        /// equality.
        /// </summary>
        public bool IsMessageDisplayedForRepository(string url)
        {
            if (renamedRepositories.Contains(url))
            {
                return true;
            }

            renamedRepositories.Add(url);
            return false;
        }
    }
}
