using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.feeds.rest;
using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Registry for all filters. It takes care of all filters added to the feed main view.
    /// </summary>
    public class FeedsFilterRegistry
    {
        /// <summary>
        /// Created once, during type initialization, so every caller gets the same registry.
        /// </summary>
        public static readonly FeedsFilterRegistry INSTANCE = new FeedsFilterRegistry();

        /// <summary>
        /// list containing all inclusion filters (GROUP_DISPLAY)
        /// </summary>
        private List<ItemViewerFilter> inclusionFilters;

        /// <summary>
        /// list containing all exclusion filters (GROUP_HIDE || GROUP_SEARCH)
        /// </summary>
        private List<ItemViewerFilter> exclusionFilters;

        /// <summary>
        /// list containing all scope filters (GROUP_SCOPE)
        /// </summary>
        private List<ItemViewerFilter> scopeFilters;

        /// <summary>
        /// categories for which this client recognizes an icon. Include only needs to filter on categories.
        /// </summary>
        private HashSet<string> knownCategories;

        /// <summary>
        /// lock object to secure registry operations
        /// </summary>
        object lockregistry = new Object();

        /// <summary>
        /// lock object to secure categories operations
        /// </summary>
        object lockcategories = new Object();

        /// <summary>
        /// private constructor to hide standard constructor
        /// </summary>
        private FeedsFilterRegistry()
            : base()
        {
            // Filters are split into three lists by Group. A filter whose group is not scope,
            // display, hide or search is never stored by AddFilter.
            inclusionFilters = new List<ItemViewerFilter>();
            exclusionFilters = new List<ItemViewerFilter>();
            scopeFilters = new List<ItemViewerFilter>();

            knownCategories = new HashSet<String>();
        }

        /// <summary>
        /// Adds the given filter to the filter registry.
        /// </summary>
        /// <param name="filter"> the filter to be added</param>
        public void AddFilter(ItemViewerFilter filter)
        {
            // do not add twice
            if (filter != null && !ExistsFilter(filter))
            {
                // Null filters and filters already present are ignored. The group decides the
                // target list, and scope is tested first.
                lock (lockregistry)
                {
                    if (ItemViewerFilter.GROUP_SCOPE == filter.Group)
                    {
                        scopeFilters.Add(filter);
                    }
                    else if (ItemViewerFilter.GROUP_DISPLAY == filter.Group)
                    {
                        inclusionFilters.Add(filter);
                    }
                    else if (ItemViewerFilter.GROUP_HIDE == filter.Group || ItemViewerFilter.GROUP_SEARCH == filter.Group)
                    {
                        exclusionFilters.Add(filter);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the given filter from the filter registry.
        /// </summary>
        /// <param name="filter"> the filter to be removed</param>
        /// <returns>true if the filter was removed</returns>
        public bool RemoveFilter(ItemViewerFilter filter)
        {
            if (filter != null)
            {
                lock (lockregistry)
                {
                    // check for groupID of filter first before check whether filter exists (significantly faster)
                    if (ItemViewerFilter.GROUP_SCOPE == filter.Group)
                    {
                        // Any group other than scope or display is removed from the exclusion
                        // list. The result is false when the filter was not in that list.
                        return scopeFilters.Remove(filter);
                    }
                    else if (ItemViewerFilter.GROUP_DISPLAY == filter.Group)
                    {
                        return inclusionFilters.Remove(filter);
                    }
                    else
                    {
                        return exclusionFilters.Remove(filter);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a category to the list of known categories.
        /// </summary>
        /// <param name="category"> the category to be added</param>
        internal void AddToKnownCategories(string category)
        {
            // This uses its own lock, separate from lockregistry, so category updates and filter
            // updates do not wait on each other.
            lock (lockcategories)
            {
                if (!knownCategories.Contains(category))
                {
                    knownCategories.Add(category);
                }
            }
        }

        /// <summary>
        /// Returns the inclusion filters.
        /// </summary>
        public List<ItemViewerFilter> InclusionFilters
        {
            // Returns the registry's own list, not a copy. Changes made through it, or later by
            // AddFilter, are seen by every holder, and reading it does not take lockregistry.
            get
            {
                return inclusionFilters;
            }
        }

        /// <summary>
        /// Returns the exclusion filters.
        /// </summary>
        public List<ItemViewerFilter> ExclusionFilters
        {
            get
            {
                return exclusionFilters;
            }
        }

        /// <summary>
        /// Returns the scope filters.
        /// </summary>
        public List<ItemViewerFilter> ScopeFilters
        {
            get
            {
                return scopeFilters;
            }
        }

        /// <summary>
        /// Returns all known categories.
        /// </summary>
        public HashSet<string> KnownCategories
        {
            // The live set, filled by FeedsIconRegistry.AddImage when isFilterAssociated is true.
            get
            {
                return knownCategories;
            }
        }

        /// <summary>
        /// Returns the filter with the given id and filtertype.
        /// </summary>
        /// <param name="id">id of the filter to be returned</param>
        /// <param name="filterType">type of the filter to be returned</param>
        /// <returns>filter with the given id and type or null if such a filter could not be found</returns>
        public ItemViewerFilter GetFilterById(String id, int filterType)
        {
            // An unrecognized filterType leaves list null, and the method returns null. Ids are
            // compared by exact Equals.
            List<ItemViewerFilter> list = null;
            if (filterType == ItemViewerFilter.GROUP_SCOPE)
            {
                list = scopeFilters;
            }
            else if (filterType == ItemViewerFilter.GROUP_DISPLAY)
            {
                list = inclusionFilters;
            }
            else if (filterType == ItemViewerFilter.GROUP_HIDE || filterType == ItemViewerFilter.GROUP_SEARCH)
            {
                list = exclusionFilters;
            }

            if (list != null)
            {
                foreach (ItemViewerFilter filter in list)
                {
                    if (filter.Id.Equals(id))
                    {
                        return filter;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks whether the given filter exists already.
        /// </summary>
        /// <param name="filter">the filter to be checked</param>
        /// <returns>true if the filter exists already</returns>
        private bool ExistsFilter(ItemViewerFilter filter)
        {
            if (filter == null)
            {
                return false;
            }

            // The list is chosen by IsExclusionFilter, not by Group. IndexOf relies on the
            // filter's own Equals.
            if (filter.IsExclusionFilter)
            {
                int index = exclusionFilters.IndexOf(filter);
                if (index > -1)
                {
                    return true;
                }
            }
            else
            {
                int index = inclusionFilters.IndexOf(filter);
                if (index > -1)
                {
                    return true;
                }
            }

            return false;
        }
    }


}
