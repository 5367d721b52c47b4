/*
 * Adds build-specific display support to the feed viewer once feeds are initialized. Creating the
 * singleton subscribes it to the mediator's FeedsInitialized event. That handler first registers
 * icons and one display filter for build-result-changed and build-result-deleted news, then
 * registers a label provider for provider feeds. The display filter keeps only aggregation bins
 * whose most recent item has one of the two build categories.
 */
using System;

using com.ibm.team.build.resources;
using com.ibm.team.build.util;

using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model; 
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.view.labelprovider;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.build.feeds;

using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.build.feeds
{
    public class BuildFilterProvider
    {
        /// <summary>
        /// Checked by CreateInstance so the FeedsInitialized subscription is made by one provider.
        /// </summary>
        private static BuildFilterProvider INSTANCE;

        private BuildFilterProvider() 
        {
            FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
            mediator.FeedsInitialized += new EventHandler<EventArgs>(ContributeFilters);
        }

        public static void CreateInstance()
        {
            if(INSTANCE == null)
            {
                INSTANCE = new BuildFilterProvider();
            }
        }

        private void ContributeFilters(object sender, EventArgs args)
        {
            Configure();
            ContributeLabelProvider();
        }


        /// <summary>
        /// Both categories get the builds icon, and a single filter covers both; it is enabled by
        /// default and placed in the display group.
        /// </summary>
        public void Configure()
        {
            FeedsFilterRegistry filterRegistry = FeedsFilterRegistry.INSTANCE;
            FeedsIconRegistry iconRegistry = FeedsIconRegistry.INSTANCE;

            string[] displayCategories = { BuildFeedConstants.BUILD_RESULT_CHANGED_EVENT_CATEGORY, 
                                           "com.ibm.team.build.category.BuildResultDeleted"};
            
            iconRegistry.AddImage(BuildFeedConstants.BUILD_RESULT_CHANGED_EVENT_CATEGORY, BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON));
            iconRegistry.AddImage("com.ibm.team.build.category.BuildResultDeleted", BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON));

            filterRegistry.AddFilter(CreateDisplayFilter("com.ibm.team.feed.ui.internal.itemview.build.Filter", BuildUIResources.BuildFilterName, displayCategories, true, BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON)));
        }


        /// <summary>
        /// Registered for TYPE_FEED_FROM_PROVIDER, the same feed type that BuildFeedConfigurer
        /// assigns to its build channels.
        /// </summary>
        private void ContributeLabelProvider()
        {
            BuildItemViewerLabelProvider provider = new BuildItemViewerLabelProvider();
            FeedManager.getDefault().AddLabelProvider(FeedsConstants.TYPE_FEED_FROM_PROVIDER, provider, true);
        }

        private ItemViewerFilter CreateDisplayFilter(string id, string name, string[] categories, bool isEnabledByDefault, Uri imageUri)
        {
            DisplayFilter filter = new DisplayFilter(categories);
            return new ItemViewerFilter(filter, id, name, ItemViewerFilter.GROUP_DISPLAY, isEnabledByDefault, imageUri);
        }


        /// <summary>
        /// Only the category of a bin's most recent item decides; older items in the bin are
        /// ignored. Items that are not bins, and bins with no most recent item, are never included.
        /// Example: a bin whose newest item is BuildResultDeleted is included even if its earlier
        /// items had other categories.
        /// </summary>
        private class DisplayFilter : IFilter
        {
            private readonly string[] categories;

            public DisplayFilter(string[] categories)
            {
                this.categories = categories;
            }

            public bool Include(object item)
            {
                if (item is NewsitemAggregationBin)
                {
                    NewsitemAggregationBin bin = (NewsitemAggregationBin)item;
                    NewsItemWrapper mostRecent = bin.GetMostRecent();
                    if (mostRecent != null)
                    {
                        foreach (string category in categories)
                        {
                            if (mostRecent.Handle.getCategory().Equals(category))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            /// <summary>
            /// Exact complement of Include, so anything Include rejects is excluded.
            /// </summary>
            public bool Exclude(object item)
            {
                return !Include(item);
            }
        }
    }
}
