/*
 * Once the feeds framework reports it is initialized, gives every source control event category
 * the deliver icon and registers one display filter over those same categories. CATEGORIES is the
 * only list both steps read, so a category added there gets an icon and passes the filter
 * together. CreateInstance has to run before FeedsInitialized is raised, because a C# event
 * handler subscribed later is not called for an event that was already raised.
 */
using System;

using com.ibm.team.feeds;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.impl;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.feeds {
    /// <summary>
    /// Contributes the source control filter of the feeds: delivery, stream, snapshot and lock
    /// news. Creating the instance subscribes to FeedsInitialized; the filter is registered when
    /// that event fires.
    /// </summary>
    public class ScmFeedFilterProvider {
        /// <summary>
        /// Set once by CreateInstance; a second instance would subscribe again and register the
        /// icons and the filter twice.
        /// </summary>
        private static ScmFeedFilterProvider INSTANCE;

        /// <summary>
        /// CategoryFilter matches these with Array.IndexOf, an exact ordinal string comparison
        /// against the category of the most recent item.
        /// </summary>
        private static readonly string[] CATEGORIES =
        {
            ScmEventConstants.EVENT_CATEGORY_DELIVERY,
            ScmEventConstants.EVENT_CATEGORY_BASELINEDELIVERY,
            ScmEventConstants.EVENT_CATEGORY_SNAPSHOT_ADD,
            ScmEventConstants.EVENT_CATEGORY_SNAPSHOT_REMOVE,
            ScmEventConstants.EVENT_CATEGORY_NEWSTREAM,
            ScmEventConstants.EVENT_CATEGORY_DELETESTREAM,
            ScmEventConstants.EVENT_CATEGORY_STREAM_PROPERTYCHANGES,
            ScmEventConstants.EVENT_CATEGORY_STREAM_COMPONENTADDITION,
            ScmEventConstants.EVENT_CATEGORY_STREAM_COMPONENTREMOVAL,
            ScmEventConstants.EVENT_CATEGORY_STREAM_COMPONENTREPLACED,
            ScmEventConstants.EVENT_CATEGORY_LOCK_ACQUIRE,
            ScmEventConstants.EVENT_CATEGORY_LOCK_RELEASE
        };

        private ScmFeedFilterProvider() {
            FeedsEventMediator.DefaultInstance.FeedsInitialized += new EventHandler<EventArgs>(ContributeFilters);
        }

        public static void CreateInstance() {
            if (INSTANCE == null) {
                INSTANCE = new ScmFeedFilterProvider();
            }
        }

        private void ContributeFilters(object sender, EventArgs args) {
            Uri imageUri = SCMImageCollection.GetImageUri(SCMImageCollection.ACTION_DELIVER_RESOURCE);
            foreach (string category in CATEGORIES) {
                FeedsIconRegistry.INSTANCE.AddImage(category, imageUri);
            }
            FeedsFilterRegistry.INSTANCE.AddFilter(new ItemViewerFilter(new CategoryFilter(), "com.ibm.team.feed.ui.internal.itemview.scm.Filter",
                ScmUIResources.ScmFilterName, ItemViewerFilter.GROUP_DISPLAY, true, imageUri));
        }

        /// <summary>
        /// Includes a news bin whose most recent item has one of the source control categories.
        /// </summary>
        private class CategoryFilter : IFilter {
            public bool Include(object item) {
                NewsitemAggregationBin bin = item as NewsitemAggregationBin;
                // An item that is not a bin, or a bin with no most recent item, is excluded. Only
                // the newest item counts, so a bin whose latest item is a lock release passes
                // whatever its older items are.
                NewsItemWrapper mostRecent = (bin == null) ? null : bin.GetMostRecent();
                return mostRecent != null && Array.IndexOf(CATEGORIES, mostRecent.Handle.getCategory()) >= 0;
            }

            public bool Exclude(object item) {
                return !Include(item);
            }
        }
    }
}
