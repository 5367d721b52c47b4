/*
 * Bundles the search text, the repository and the progress monitor into one object, which the
 * searcher's Search command receives as its parameter and unpacks into a search.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    /**
     * A holder class to provide necessary input for the Search logic
     */
    public class AccessGroupSearchCriteria
    {
        public string SearchString { get; set; }

        public IProgressMonitor Monitor { get; set; }
        public ITeamRepository Repository { get; set; }

        public AccessGroupSearchCriteria(string searchCriteria, ITeamRepository repository, IProgressMonitor monitor)
        {
            Repository = repository;
            SearchString = searchCriteria;
            Monitor = monitor;
        }
    }
}
