using System.Collections.Generic;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.ui;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Adds the work item contribution to the Find in Changesets query/search results.
    /// </summary>
    class SearchResultWorkItemMenuContribution : MenuContributionExtension
    {
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        private const string ID = "ChangeSet";

        public SearchResultWorkItemMenuContribution() :
            base(typeof(ISearchResultObject))
        {
        }

        /// <summary>
        /// Returns null when the source control provider service is not registered, so callers must
        /// check the result.
        /// </summary>
        private SearchView Searchview
        {
            get
            {
                SccProviderService sccProviderService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SccProviderService))
                           as SccProviderService;
                        
                if (sccProviderService != null)
                {
                    return sccProviderService.GetSearchView();
                }
                return null;
            }
        }

        /// <summary>
        /// Deliberately empty: search results get no work item entries from this contribution.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // We do not handle the work item related command via SAT in RTC VS 10.
        }
    }

}
