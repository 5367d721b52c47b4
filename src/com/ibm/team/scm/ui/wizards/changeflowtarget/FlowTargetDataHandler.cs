/*
 * Builds the candidate list for a flow-target search. Local matches come from the workspace's
 * current flow targets, filtered by name or owner. Repository matches come from a server query of
 * up to 100 workspaces and streams. Repository entries already matched locally are dropped by item
 * ID, and the two sets are merged around the shared separator entry. GetStream and GetWorkspace
 * then split a merged list by kind, keeping the separator in both.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    class FlowTargetDataHandler
    {
        ScmClient scmclient = ScmClient.DefaultInstance;

        public List<WorkspaceViewModel> PerformSearch(String searchText, ITeamRepository repository, WorkspaceDTO workspaceDto,
                                                        IProgressMonitor monitor)
        {
            List<WorkspaceViewModel> localMatches = new List<WorkspaceViewModel>();
            List<WorkspaceViewModel> repositoryMatches = new List<WorkspaceViewModel>();

            if (workspaceDto != null)
            {
                // Local matches exist only when a workspace DTO is supplied.
                PerformLocalSearch(searchText, workspaceDto, localMatches);
            }

            // A null or empty search skips the server, so only local matches are returned.
            if (searchText != null && searchText != String.Empty)
            {
                PerformRepositorySearch(searchText, repository, repositoryMatches, monitor);
            }

            // Deduplicates by item ID, so a target already shown from the local list is not
            // repeated.
            repositoryMatches.RemoveAll((match) =>
            {
                foreach (WorkspaceViewModel workspace in localMatches)
                    if (workspace.Workspace.ItemId.Equals(match.Workspace.ItemId))
                        return true;
                return false;
            });

            return MergeSearchResults(localMatches, repositoryMatches);

        }

        private List<WorkspaceViewModel> PerformLocalSearch(string searchText, WorkspaceDTO workspaceDto, List<WorkspaceViewModel> localMatches)
        {
            if (searchText == null)
            {
                searchText = String.Empty;
            }

            // Wildcards are stripped because local matching compares plain text, so "dev*" becomes
            // "dev".
            searchText = searchText.Replace("?", String.Empty);
            searchText = searchText.Replace("*", String.Empty);

            Workspace[] workspaces = workspaceDto.FlowTargets;

            if (workspaces == null)
            {
                // No flow targets means no local matches, and the caller's list is returned
                // unchanged.
                return localMatches;
            }

            WorkspaceViewModel workspaceModel;
            foreach (Workspace workspace in workspaces)
            {
                workspaceModel = new WorkspaceViewModel(workspace);
                if (workspaceModel.NameContainsText(searchText) || workspaceModel.OwnerContainsText(searchText))
                {
                    localMatches.Add(workspaceModel);
                }
            }

            return localMatches;
        }

        private List<WorkspaceViewModel> PerformRepositorySearch(string searchText, ITeamRepository repository,
                                                            List<WorkspaceViewModel> repositoryMatches,
                                                            IProgressMonitor monitor)
        {

            if (searchText == null)
            {
                searchText = String.Empty;
            }

            // A trailing wildcard is appended for the server query: "dev" becomes "dev*", and
            // "dev*" stays as is.
            if (!searchText.EndsWith("*"))
            {
                searchText += "*";
            }

            WorkspaceListDTO list = scmclient.GetWorkspacesAndStreamsBasedOnCriteria(
                            repository, searchText, 100, monitor);

            if (list != null)
            {
                // A null list or null items yields no repository matches.
                if (list.Items == null)
                {
                    return repositoryMatches;
                }

                foreach (WorkspaceListItemDTO item in list.Items)
                {
                    repositoryMatches.Add(new WorkspaceViewModel(item.Workspace));
                }
            }

            return repositoryMatches;
        }

        private List<WorkspaceViewModel> MergeSearchResults(List<WorkspaceViewModel> localMatches, List<WorkspaceViewModel> repositoryMatches)
        {
            WorkspaceViewModel separator = ChangeFlowTargetConstants.DUMMY_WORKSPACE;

            //First insert the separator between the two sets which will be at the zero-th position
            if (repositoryMatches.Count > 0)
            {
                repositoryMatches.Insert(0, separator);

                foreach (WorkspaceViewModel workspaceModel in localMatches)
                {
                    // Inserting each local match at the front reverses their order. Locals [A, B]
                    // and repository [R] give [B, A, separator, R].
                    repositoryMatches.Insert(0, workspaceModel);
                }
                return repositoryMatches;
            }

            return localMatches;
        }

        public List<WorkspaceViewModel> GetStream(List<WorkspaceViewModel> itemsCollection, List<WorkspaceViewModel> allStreams)
        {
            WorkspaceViewModel separator = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
            if (itemsCollection != null)
            {
                foreach (WorkspaceViewModel item in itemsCollection)
                {
                    // The separator is compared by reference, and it is kept so the filtered list
                    // still shows the divider.
                    if (item.Workspace.Stream || (object)item == (object)separator)
                        allStreams.Add(item);
                }
            }

            // Matches are appended to the caller's list, and that same list is returned.
            return allStreams;
        }

        public List<WorkspaceViewModel> GetWorkspace(List<WorkspaceViewModel> itemsCollection, List<WorkspaceViewModel> allWorkspaces)
        {
            WorkspaceViewModel separator = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
            if (itemsCollection != null)
            {
                foreach (WorkspaceViewModel item in itemsCollection)
                {
                    // Same filter as GetStream, inverted to keep non-stream workspaces plus the
                    // separator.
                    if (!item.Workspace.Stream || (object)item == (object)separator)
                        allWorkspaces.Add(item);
                }
            }

            return allWorkspaces;
        }
    }
}
