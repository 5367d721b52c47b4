/*
 * Fetches team repositories from the filesystem REST client and indexes them by repository item
 * id, keeping the first repository seen for each id. A lookup by UUID runs a full fetch and
 * rebuilds the map on every call.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.util
{
    public class FilesystemRepositoryUtils
    {
        /// <summary>
        /// Returns null when no repository has the given id, including when the fetch returned
        /// nothing.
        /// </summary>
        public static TeamRepositoryDTO GetRepositoryByUUID(String repositoryUUID, IProgressMonitor monitor)
        {
            IDictionary<String, TeamRepositoryDTO> repositoriesMap = GetRepositoriesByUUID(monitor);

            if (repositoriesMap.ContainsKey(repositoryUUID))
            {
                return repositoriesMap[repositoryUUID];
            }

            return null;
        }

        public static IDictionary<String, TeamRepositoryDTO> GetRepositoriesByUUID(IProgressMonitor monitor)
        {
            // When the fetch returns null, an empty map is returned rather than null.
            IDictionary<String, TeamRepositoryDTO> repositoriesMap = new Dictionary<String, TeamRepositoryDTO>(1);
            TeamRepositoryDTO[] repositories = GetRepositories(monitor);

            if (repositories != null)
            {
                foreach (TeamRepositoryDTO repository in repositories)
                {
                    // Currently, getTeamRepositories returns a repository for each configuration. This means that the repository from each config
                    // would be returned and thus overwrite each other. We only want to cache or return the first repository.
                    if (!repositoriesMap.ContainsKey(repository.RepositoryItemIdId))
                    {
                        repositoriesMap[repository.RepositoryItemIdId] = repository;
                    }
                }
            }

            return repositoriesMap;
        }

        private static TeamRepositoryDTO[] GetRepositories(IProgressMonitor monitor)
        {
            // Of the 50 progress units, 10 go to obtaining the client and 40 to fetching the
            // repositories.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingRepositories, 50);
            IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));

            try
            {
                // With no client available, the method falls through to return null, which callers
                // see as an empty map.
                if (fsClient != null)
                {
                    return fsClient.getTeamRepositories(new SubProgressMonitor(monitor, 40)).Repositories;
                }
            }
            finally
            {
                monitor.Done();
            }

            return null;
        }
    }
}
