using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    /// <summary>
    /// Carries the inputs of one workspace or stream search; the constructors only store them.
    /// </summary>
    public class ParmsSearchCriteria
    {
        /// <summary>
        /// All searches related to Workspaces or Streams give a SearchString. This is what is typically 
        /// given to the query. Most searches use this.
        /// </summary>
        public String SearchString { get; set; }
		/// <summary>
		/// Needed to know what type of search to execute. Is it a PUBLIC or REPOSITORY workspace/stream search?
		/// </summary>
        public SelectionType RadioSelectionType { get; set; }
		/// <summary>
		/// The progress monitor that will receive updates during the query.
		/// </summary>
        public IProgressMonitor Monitor { get; set; }
        /// <summary>
        /// The repository the search runs against.
        /// </summary>
        public ITeamRepository Repository { get; set; }

        /// <summary>
        /// Item IDs of workspaces to ignore in the search, such as those that were already selected.
        /// </summary>
        public List<String> ignoreWorkspaces { get; set; }



        /// <summary>
        /// With this overload ignoreWorkspaces is null, so consumers must accept null as well as an
        /// empty list.
        /// </summary>
        public ParmsSearchCriteria(String searchCriteria, SelectionType type,
            ITeamRepository repository, IProgressMonitor monitor) : 
            this(searchCriteria, type, repository, null, monitor){}

            public ParmsSearchCriteria(String searchCriteria, SelectionType type,
            ITeamRepository repository, List<String> ignoreWorkspaces, IProgressMonitor monitor)
        {
            Repository = repository;
            SearchString = searchCriteria;
            RadioSelectionType = type;
            this.ignoreWorkspaces = ignoreWorkspaces;
            Monitor = monitor;
        }
    }
}
