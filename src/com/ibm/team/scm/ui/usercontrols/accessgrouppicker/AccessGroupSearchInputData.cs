/*
 * Holds the repository the picker was opened for, a SearchRepository that starts equal to it and
 * that the searcher's command replaces before each search, and a list of cached access groups.
 * CachedAccessGroupTargets filters that list to entries whose repositoryUrl equals the current
 * search repository's URI, building a new list on each read.
 */
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    /**
     * A holder class to provide necessary input for the Search logic
     */
    class AccessGroupSearchInputData
    {
        public ITeamRepository Repository { get; set; }

        public ITeamRepository SearchRepository { get; set; }

        /// <summary>
        /// Stored by reference from the constructor; the getter iterates it without a null check,
        /// so a null list makes every read throw.
        /// </summary>
        private List<BasicAccessGroupDetails> cachedAccessGroupTargetMap;

        public List<BasicAccessGroupDetails> CachedAccessGroupTargets
        {
            get
            {
                var targetsInSearchRepo = new List<BasicAccessGroupDetails>();
                foreach (BasicAccessGroupDetails entry in this.cachedAccessGroupTargetMap)
                {
                    if (entry.repositoryUrl == this.SearchRepository.ConnectionInfo.RepositoryURI)
                    {
                        targetsInSearchRepo.Add(entry);
                    }
                }

                return targetsInSearchRepo;
            }
        }

        public AccessGroupSearchInputData(ITeamRepository repository,
            List<BasicAccessGroupDetails> cachedAccessGroupTargets)
        {
            Repository = repository;
            // Starts equal to Repository, so filtering matches the opening repository until a
            // search assigns another one.
            SearchRepository = repository;
            this.cachedAccessGroupTargetMap = cachedAccessGroupTargets;
        }
    }
}
