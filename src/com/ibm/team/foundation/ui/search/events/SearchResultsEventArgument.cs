using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.foundation.ui.search.events
{
    /// <summary>
    /// This class provides information about the result of a search operation and the repository where this search operation was applied to.
    /// </summary>
    public class SearchResultsEventArgument : EventArgs
    {
        /// <summary>
        /// the list of results as search result objects
        /// </summary>
        private List<ISearchResultObject> _objectList;

        /// <summary>
        /// Returns the list of result objects, which are implementing the ISearchResultObject interface. 
        /// </summary>
        public List<ISearchResultObject> ObjectList
        {
            // The list is handed over as given, not copied. It may be null if the caller passed
            // null.
            get { return _objectList; }
            private set { _objectList = value; }
        }


        private string _repositoryUrl;

        /// <summary>
        /// Returns the Url of the repository where the search was applied to. Since search operations are always repository wide, the return value
        /// of this property represents the repository of the user defined search scope.
        /// </summary>
        public String RepositoryURL
        {
            get { return _repositoryUrl; }
            private set { _repositoryUrl = value; }
        }
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="repositoryURL">the Url of the searched repository</param>
        /// <param name="objectList">the list of result objects</param>
        public SearchResultsEventArgument(String repositoryURL, List<ISearchResultObject> objectList)
        {
            // Both values are set only here. The private setters keep the argument unchanged after
            // construction, although the list's contents can still change.
            ObjectList = objectList;
            RepositoryURL = repositoryURL;
        }
    }
}
