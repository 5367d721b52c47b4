/*
 * Registers the feed view's standard filters, category icons and skip-open categories once the
 * feeds component reports that it is initialised. CreateInstance makes the single instance, whose
 * constructor subscribes to the mediator's FeedsInitialized event. The handler calls Configure,
 * which fills FeedsFilterRegistry, FeedsIconRegistry and the FeedManager's skip list. Nothing is
 * registered until that event is raised, so CreateInstance has to run before it.
 */
namespace com.ibm.team.feeds
{
    using System;

    using com.ibm.team.feeds.events;
    using com.ibm.team.feeds.filters;
    using com.ibm.team.feeds.resources;
    using com.ibm.team.foundation.ui.filters;
    using com.ibm.team.process.common;
    using com.ibm.team.feeds.impl;
    using System.Windows.Threading;
    
    /// <summary>
    /// Provides filters to feeds, after Feeds component is initialized.
    /// </summary>
    public class FeedFilterContributor
    {
        /// <summary>
        /// Holds the single instance; CreateInstance creates it at most once, so the event handler
        /// is subscribed only once.
        /// </summary>
        private static FeedFilterContributor INSTANCE;

        /// <summary>
        /// Instatiates it's singleton.
        /// </summary>
        public static void CreateInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new FeedFilterContributor();
            }
        }

        private FeedFilterContributor()
        {
            FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
            // Subscribing is the only work done at construction; each time FeedsInitialized is
            // raised, Configure runs and adds every filter, icon and skip category again.
            mediator.FeedsInitialized += new EventHandler<EventArgs>(ContributeFilters);
        }

        private void ContributeFilters(Object sender, EventArgs args)
        {
            Configure();
        }

        private void Configure()
        {
            FeedsFilterRegistry registry = FeedsFilterRegistry.INSTANCE;
            // Registration order: the two hide-group exclusion filters first, then the
            // process-change and messages display filters, then the other-items display filter and
            // the modified-by-me exclusion filter.
            registry.AddFilter(this.CreateUnreadItemsFilter());
            registry.AddFilter(this.CreateOldItemsFilter());

            // The process filter is a display filter built from the process change event
            // categories and is enabled by default.
            registry.AddFilter(
                this.CreateDisplayFilter("com.ibm.team.process.filter", FeedsLibraryResources.TeamProcessChanges, ProcessEventCategories.CHANGE_EVENT_CATEGORIES, true, FeedImagePool.GetImageUri("processspec_obj.gif")));
            // The messages filter matches a single category, the same id that gets the messages
            // icon below.
            registry.AddFilter(
                this.CreateDisplayFilter("com.ibm.team.message.filter", FeedsLibraryResources.MessagesAtMe, new String[] { "com.ibm.team.feeds.messagesAtMe" }, true, FeedImagePool.GetImageUri("messagesatme.gif")));
            registry.AddFilter(this.CreateOtherItemsFilter());
            registry.AddFilter(this.CreateModifiedByMeFilter());
            
            FeedsIconRegistry iconRegistry = FeedsIconRegistry.INSTANCE;
                   
            // Most category ids are mapped to an icon with the two-argument AddImage; the three
            // interop event ids pass false as an extra argument and share one icon.
            iconRegistry.AddImage("com.ibm.team.feeds.messagesAtMe", FeedImagePool.GetImageUri("messagesatme.gif"));
            iconRegistry.AddImage("com.ibm.team.interop.event.error", FeedImagePool.GetImageUri("proxy_obj.gif"), false);
            iconRegistry.AddImage("com.ibm.team.interop.event.info", FeedImagePool.GetImageUri("proxy_obj.gif"), false);
            iconRegistry.AddImage("com.ibm.team.interop.event.success", FeedImagePool.GetImageUri("proxy_obj.gif"), false);
            iconRegistry.AddImage("com.ibm.team.process.service.currentIterationChanged", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.processCustomizationChanged", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.projectAreaCreated", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.projectAreaDeleted", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.processSpecificationChanged", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.teamAreaCreated", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.teamAreaDeleted", FeedImagePool.GetImageUri("processspec_obj.gif"));

            // Skip categories are registered last, after all filters and icons.
            CategoriesToSkipOpenItem();
        }

        /// <summary>
        /// Wraps a DisplayFilter over the given categories in a display-group ItemViewerFilter;
        /// IsExclusionFilter is not set here.
        /// </summary>
        private ItemViewerFilter CreateDisplayFilter(string id, string name, string[] categories, bool isEnabledByDefault, Uri imageUri)
        {
            DisplayFilter displayFilter = new DisplayFilter(categories);

            return new ItemViewerFilter((IFilter)displayFilter, id, name, ItemViewerFilter.GROUP_DISPLAY, isEnabledByDefault, imageUri);
        }

        // This will be used when TextSearch is also added.
        private ItemViewerFilter CreateTextToSearchFilter()
        {
            // An empty search text and a false enabled-by-default flag make this search-group
            // inclusion filter start inactive, with no icon.
            IFilter textFilter = new TextToSearchFilter { SearchText = string.Empty }; 

            var result =  new ItemViewerFilter(
                textFilter, 
                "com.ibm.team.feed.ui.internal.itemview.SearchTextFilter", 
                FeedsLibraryResources.SearchFilterText, 
                ItemViewerFilter.GROUP_SEARCH, 
                false, 
                null)
            {
                IsExclusionFilter = false
            };

            return result;
        }

        /// <summary>
        /// Old items are hidden through an exclusion filter in the hide group that is disabled by
        /// default and has no icon.
        /// </summary>
        private ItemViewerFilter CreateOldItemsFilter()
        {            
            IFilter filter = new OldItemsFilter ();
            ItemViewerFilter result = new ItemViewerFilter(filter, 
              "com.ibm.team.feed.ui.internal.itemview.OldItemFilter", 
              FeedsLibraryResources.OldItemFilterText, 
              ItemViewerFilter.GROUP_HIDE, 
              false , 
              null) 
            {  
                IsExclusionFilter = true
            };
            return result;
        }

        /// <summary>
        /// Read items are handled the same way as old items: a hide-group exclusion filter,
        /// disabled by default and without an icon.
        /// </summary>
        private ItemViewerFilter CreateUnreadItemsFilter()
        {            
            IFilter filter = new UnreadItemsFilter ();
            ItemViewerFilter result = new ItemViewerFilter(filter, 
              "com.ibm.team.feed.ui.internal.itemview.ReadItemFilter", 
              FeedsLibraryResources.ReadItemFilterText, 
              ItemViewerFilter.GROUP_HIDE, 
              false , 
              null)
            { 
                    
                IsExclusionFilter = true
            };
            return result;
        }

        /// <summary>
        /// Items modified by the current user get a hide-group exclusion filter, also disabled by
        /// default.
        /// </summary>
        private ItemViewerFilter CreateModifiedByMeFilter()
        {            
            IFilter filter = new ModifiedByMeFilter ();
            ItemViewerFilter result = new ItemViewerFilter(filter, 
              "com.ibm.team.feed.ui.internal.ModifiedFilter", 
              FeedsLibraryResources.MODIFIED_BY_ME, 
              ItemViewerFilter.GROUP_HIDE, 
              false , 
              null)
            {
                
                IsExclusionFilter = true
            };
            return result;
        }

        /// <summary>
        /// This display-group filter is an inclusion filter that is enabled by default and shows
        /// the news icon.
        /// </summary>
        private ItemViewerFilter CreateOtherItemsFilter()
        {
            IFilter filter = new OtherItemsFilter();
            ItemViewerFilter result = new ItemViewerFilter(
                filter,
                "com.ibm.team.feed.ui.internal.OtherItemsFilter",
                FeedsLibraryResources.OtherItemsFilterText,
                ItemViewerFilter.GROUP_DISPLAY,
                true,
                FeedImagePool.GetImageUri(FeedImagePool.NEWS_ICON))
            {
                IsExclusionFilter = false
            };
 
            return result;
        } 

        /// <summary>
        /// Items in these categories are registered with the feed manager as ones to skip when an
        /// item is opened; the first three are the same interop ids given icons in Configure.
        /// </summary>
        private void CategoriesToSkipOpenItem()
        {
            FeedManager manager = FeedManager.getDefault();
            manager.AddSkipItemCategory("com.ibm.team.interop.event.error"); // NEVER CHANGE ME!
            manager.AddSkipItemCategory("com.ibm.team.interop.event.info"); // NEVER CHANGE ME!
            manager.AddSkipItemCategory("com.ibm.team.interop.event.success"); // NEVER CHANGE ME!
            manager.AddSkipItemCategory("com.ibm.team.reports.eventCategory.createTemplate");
            manager.AddSkipItemCategory("com.ibm.team.reports.eventCategory.modifyTemplate");
            manager.AddSkipItemCategory("com.ibm.team.reports.eventCategory.deleteTemplate");
            manager.AddSkipItemCategory("com.ibm.team.reports.eventCategory.deleteReport");
        }

        public static void ClearFeedFilters()
        {
        }
    }
}
