using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using System;
using System.Threading;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    /**
     * This is the main class which defines the search logic Job. 
     */
    class AccessGroupSearcher
    {
        private List<AccessGroupItem> _searchResult;


        private ICommand _searchCommand;

        private AccessGroupSearchInputData searchData;

        private String _searchText = string.Empty;

        private String _repository = string.Empty;

        private List<AccessGroupItem> allAccessGroups = null;

        // AccessGroupSearchHandler object performs the actual search logic
        private AccessGroupSearchHandler handler;

        private ScmClient scmclient = ScmClient.DefaultInstance;

        public AccessGroupSearcher(AccessGroupSearchInputData searchData)
        {
            _searchResult = new List<AccessGroupItem>();
            handler = new AccessGroupSearchHandler();
            _searchCommand = new SearchAccessGroupCommand(this);
            this.searchData = searchData;
        }

        private class SearchAccessGroupCommand : ICommand
        {
            private AccessGroupSearcher searchAccessGroup;

            public SearchAccessGroupCommand(AccessGroupSearcher searchStreamAccessGroup)
            {
                this.searchAccessGroup = searchStreamAccessGroup;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                var searchCriteria = parameter as AccessGroupSearchCriteria;
                // Throws if the parameter is not an AccessGroupSearchCriteria, because the cast
                // result is used unchecked.
                this.searchAccessGroup.searchData.SearchRepository = searchCriteria.Repository;
                this.searchAccessGroup.PerformSearch(searchCriteria.SearchString,
                  searchCriteria.Repository, searchCriteria.Monitor);

            }

            /// <summary>
            /// CanExecute is always true, so no change notifications are ever raised.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }
        }

        /**
        * The resultant set that was matched by the Search
        */
        public List<AccessGroupItem> SearchResult
        {
            get { return this._searchResult; }
        }

        /**
      * This method takes the search text and repository and performs the search resulting in a collection of
      * access groups that match the search conditions
      */
        private void PerformSearch(string _searchText, ITeamRepository _repository,
         IProgressMonitor monitor)
        {

            // Compares case-insensitively against the last search; both branches query again, the
            // else branch also records the new text and repository URI.
            if (this._searchText.ToLower().Equals(_searchText.ToLower())
                && this._repository.ToLower().Equals(_repository.ConnectionInfo.RepositoryURI.ToLower()))
            {
                //search criteria and repository are the same, search again to refresh the list
                this.allAccessGroups = handler.PerformSearch(_searchText, _repository, monitor);
            }
            else
            {
                //if  search criteria or repository is not same, we should do fresh searching
                this._searchText = _searchText;
                this._repository = _repository.ConnectionInfo.RepositoryURI;
                // Cleared before the query so a failed search does not leave the previous results
                // in place.
                this.allAccessGroups = null;
                List<AccessGroupItem> result = handler.PerformSearch(_searchText, _repository, monitor);
                this.allAccessGroups = result;
            }
            // Replaces the result list reference, so holders of an earlier SearchResult keep the
            // old list.
            _searchResult = this.GetItemsToDisplay();

        }

        /**
        * this method returns all aecessgroupsmatching the search criteria and selected by user, 
        */
        private List<AccessGroupItem> GetItemsToDisplay()
        {
            // Never returns null; a missing result becomes a stored empty list.
            if (this.allAccessGroups != null)
            {
                return this.allAccessGroups;
            }
            else
            {
                return this.allAccessGroups = new List<AccessGroupItem>();
            }
        }

        private void UpdateResult(List<AccessGroupItem> result)
        {
              _searchResult.Clear();
            foreach (AccessGroupItem entry in result)
                 _searchResult.Add(entry);
               
        }
        public ICommand Search
        {
            get { return this._searchCommand; }
        }
    }
}
