/*
 * Runs an access-group name search against one repository and turns the matches into
 * AccessGroupItem entries sorted by name. PerformSearch opens a 100-unit progress task and skips
 * the server entirely for null or empty text. Otherwise it gives 75 units to
 * PerformRepositorySearch, which appends the matches to the list it is given. Exceptions from the
 * repository call are traced and swallowed, so callers get whatever was collected instead of an
 * exception. GetAccessGroup appends one list onto another.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    /**
     * This class helps to do the actual search logic. 
     */
    class AccessGroupSearchHandler
    {
        private ScmClient scmclient = ScmClient.DefaultInstance;

        private const string STAR = "*";
        private const string QUESTION = "?";
      
        /**
        * This method performs the search using the given search input filters. Search results are returned.
        */
        public List<AccessGroupItem> PerformSearch(string searchText, ITeamRepository repository, IProgressMonitor monitor)
        {
            // BeginWork returns the monitor to report on; the finally block ends that task even
            // when the search throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_ACCESS_GROUPS, 100);
            try
            {
                var repositoryMatches = new List<AccessGroupItem>();

                // Null or empty text returns an empty list without contacting the repository.
                if (!String.IsNullOrEmpty(searchText))
                {
                    this.PerformRepositorySearch(searchText, repository, repositoryMatches, new SubProgressMonitor(monitor, 75));
                }
                return repositoryMatches;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Fills and returns the same list the caller passed in, rather than a new one.
        /// </summary>
        private List<AccessGroupItem> PerformRepositorySearch(string searchText, ITeamRepository repository, List<AccessGroupItem> repositoryMatches, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_ACCESS_GROUPS, 100);
            monitor.Worked(10);
            try
            {
                //do the actual query - but make sure that it ends with a wild card
                if (searchText == null)
                    searchText = string.Empty;

                // Appends a star wildcard unless the text already contains one or ends with a
                // question mark. For example, "dev" becomes "dev*", while "d*v" and "dev?" are
                // sent unchanged. The null check above keeps Contains from throwing.
                if (!searchText.Contains(STAR) && !searchText.EndsWith(QUESTION))
                    searchText = searchText + STAR;

                ScmAccessGroupList scmAccessGroupList = scmclient.GetAccessGroups(repository, (List<string>)null, searchText,
                    new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);

                // A null response, a null array or an empty array leaves the list unchanged and
                // skips the sort.
                if (scmAccessGroupList != null && scmAccessGroupList.AccessGroups != null &&
                    scmAccessGroupList.AccessGroups.Length > 0)
                {
                    foreach (var accessGroup in scmAccessGroupList.AccessGroups)
                    {
                        // Each item records the group's context id, the repository URI and the
                        // group name.
                        repositoryMatches.Add(new AccessGroupItem(new BasicAccessGroupDetails(accessGroup.GroupContextId,
                              repository.ConnectionInfo.RepositoryURI, accessGroup.Name)));
                    }

                    //sort the entries
                    SortItems(repositoryMatches);

                }
                return repositoryMatches;
            }
            catch (Exception e)
            {
                // The exception text is traced, and the list is returned with any entries added
                // before the failure, unsorted.
                RTCTrace.Msg(TraceLevel.Error, "Error fetching access groups in access group picker " + e);
                return repositoryMatches;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static void SortItems(List<AccessGroupItem> itemsCollection)
        {
            itemsCollection.Sort(delegate(AccessGroupItem p1, AccessGroupItem p2)
            {
                // Orders by name with the current-culture string comparison.
                return p1.Name.CompareTo(p2.Name);
            });
        }

         


        /**
 * this method returns all access groupss matching the search criteria and selected by user, 
 */
        public List<AccessGroupItem> GetAccessGroup(List<AccessGroupItem> itemsCollection, List<AccessGroupItem> allAccessGroups)
        {
            // A null source leaves allAccessGroups unchanged; the target list is modified in place
            // and returned, so it must not be null.
            if (itemsCollection != null)
            {
                foreach (AccessGroupItem entry in itemsCollection)
                {
                    allAccessGroups.Add(entry);
                }   
            }
            return allAccessGroups;
        }
    }
}
