using System.Collections.ObjectModel;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.search.data
{
    /// <summary>
    /// A search the search view runs: Compute fills SearchEntries, and Description names the
    /// search.
    /// </summary>
    public interface ISearchInput
    {
        string Description { get; }

        ObservableCollection<ISearchResultObject> SearchEntries { get; }

        /// <summary>
        /// Runs the search; called on a worker thread.
        /// </summary>
        void Compute(IProgressMonitor monitor);
    }
}
