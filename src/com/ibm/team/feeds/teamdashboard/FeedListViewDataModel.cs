/*
 * Holds a feed section's state: channels and filters kept by an EventDataManager, the persisted
 * channel and filter lists handed to a constructor, the refresh interval, and the ShowInitialPage
 * and ShowRelationship flags. InitializeChannelsandFilters builds channels from persisted data or
 * defaults and decides whether the section starts on its initial page.
 * PopulateFeedEntriesFromChannels then turns each selected channel's filtered news bins into
 * FeedListViewInput entries in FeedInputs, grouped by history-bin index. Labels come from the feed
 * type's label provider, or are built locally when there is none. The remaining methods expose the
 * selected channels and enabled filters, for example when preferences are saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.text;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.view;
using com.ibm.team.feeds.view.javascript;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.feeds.teamdashboard
{
    public class FeedListViewDataModel : INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// Created in both constructors; the filter lists returned by ShowFilters, HideFilters and
        /// ScopeFilters are its own lists, not copies.
        /// </summary>
        private EventDataManager eventmanager;
        /// <summary>
        /// Null when the two-argument constructor is used; InitializeChannelsandFilters treats null
        /// the same as an empty list.
        /// </summary>
        List<PersistedEventChannelInfo> persistedEventChannels;
        /// <summary>
        /// Read only when persisted channels exist; otherwise the filters come from the manager's
        /// defaults.
        /// </summary>
        List<PersistedFilterOptionsInfo> persistedEventFilters;
        #endregion

        /// <summary>
        /// Chooses which branch of InitializeChannelsandFilters runs.
        /// </summary>
        public bool IsnewsSection { get; private set; }

        #region public Members

        // The input data collection displayed in the article list box.      	     
        public WorkerThreadObservableCollection<FeedListViewInput> FeedInputs { get; private set; }

        /// <summary>
        /// RefreshInterval starts at 1 whatever refreshInterval is passed, and ShowRelationship
        /// keeps its default false here, unlike the other constructor.
        /// </summary>
        public FeedListViewDataModel(int refreshInterval, bool isNews)
        {
            RefreshInterval = 1;
            FeedInputs = new WorkerThreadObservableCollection<FeedListViewInput>();
            IsnewsSection = isNews;
            ShowInitialPage = false;
            eventmanager = new EventDataManager();
        }

        public FeedListViewDataModel(int refreshInterval, List<PersistedEventChannelInfo> channels, List<PersistedFilterOptionsInfo> filters, bool isNews)
        {
            RefreshInterval = 1;
            FeedInputs = new WorkerThreadObservableCollection<FeedListViewInput>();
            IsnewsSection = isNews;
            ShowInitialPage = false;
            eventmanager = new EventDataManager();
            this.persistedEventChannels = channels;
            this.persistedEventFilters = filters;
            // News sections hide relationships; any other section shows them.
            ShowRelationship = (!isNews);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(String propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion


        /// <summary>
        /// Measured in minutes; the view multiplies it by 60000 to get the scheduler delay in
        /// milliseconds.
        /// </summary>
        public int RefreshInterval { get; set; }


        public List<ItemViewerFilter> ShowFilters
        {
            get { return eventmanager.ShowFilters; }
        }


        public List<ItemViewerFilter> HideFilters
        {
            get { return eventmanager.HideFilters; }
        }


        public List<ItemViewerFilter> ScopeFilters
        {
            get { return eventmanager.ScopeFilters; }
        }

        public bool ShowInitialPage { get; set; }

        public bool ShowRelationship { get; set; }

        #region ChannelInitialization Methdods
        /// <summary>
        /// News sections with nothing persisted get defaults and the initial page, and return
        /// early, skipping the final trace. Otherwise the persisted channels are applied, and the
        /// initial page is shown when no repository is connected or no valid persisted channel was
        /// found. Other sections always add defaults after the persisted data as well.
        /// </summary>
        public void InitializeChannelsandFilters()
        {
            if(IsnewsSection)
            {
                if (persistedEventChannels == null || persistedEventChannels.Count <= 0)
                {
                    ShowInitialPage = true;
                    // News sections load defaults only when nothing is persisted; the boolean
                    // differs from the one used by other sections.
                    eventmanager.InitializeChannelsAndFilterstoDefault(false);
                    RTCTrace.Msg(TraceLevel.Verbose, "Initialized default Channels and Filters for events");
                    return;
                }
                else
                {
                    //Channels are initialized on the basis of persisted data
                    bool isValidChannelfound = eventmanager.InitializeChannelStatusonPersistedData(persistedEventChannels);
                    // For example, valid persisted channels with no connected repository still
                    // give ShowInitialPage true.
                    if (TeamRepositoryClient.DefaultInstance.GetConnectedTeamRepositories().Length > 0)
                    {
                        ShowInitialPage = (!isValidChannelfound);
                    }
                    else
                    {
                        ShowInitialPage = true;
                    }
                    eventmanager.InitializeFiltersOnPersistedData(persistedEventFilters);
                    RTCTrace.Msg(TraceLevel.Verbose, "Initialized persisted Channels and Filters for events");
                }             
            }
            else
            {
                //Channels are initialized on the basis of persisted data
                if (persistedEventChannels != null && persistedEventChannels.Count > 0)
                {
                    //Channels are initialized on the basis of persisted data
                    bool isValidChannelfound = eventmanager.InitializeChannelStatusonPersistedData(persistedEventChannels);

                    if (TeamRepositoryClient.DefaultInstance.GetConnectedTeamRepositories().Length > 0)
                    {
                        ShowInitialPage = (!isValidChannelfound);
                    }
                    else
                    {
                        ShowInitialPage = true;
                    }

                    eventmanager.InitializeFiltersOnPersistedData(persistedEventFilters);
                    RTCTrace.Msg(TraceLevel.Verbose, "Initialized persisted Channels and Filters for events logs");
                }
                else
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "Initialized default Channels and Filters for events");
                }

                //Add the deafult channels Regardless, if this section is to be used for events log
                //if the valid channels are to be displayed, they will be removed from here:
                eventmanager.InitializeChannelsAndFilterstoDefault(true);


                // This check can only turn the flag on: it is set when the manager has no channels
                // or no repository is connected, even if it was false above.
                if (eventmanager.GetChannels().Count <= 0 || TeamRepositoryClient.DefaultInstance.GetConnectedTeamRepositories().Length <= 0)
                {
                    ShowInitialPage = true;
                }
            }

            if (ShowInitialPage)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "Initial Page is true post channel initialization");
            }
        }

        /// <summary>
        /// Channels are updated before filters are re-applied from persisted data.
        /// </summary>
        public void UpdateChannelsOnProjectAreaChange()
        {      
            eventmanager.UpdateChannelsOnProjectChange();
            eventmanager.UpdateFiltersOnPersistedData();
        }

        #endregion

        /// <summary>
        /// A null channel list returns before FeedInputs is cleared, so the old entries stay.
        /// Otherwise entries are collected per selected channel into a map keyed by history-bin
        /// index, then added bin by bin in ascending key order. This orders entries by bin first
        /// and by channel within each bin.
        /// </summary>
        public void PopulateFeedEntriesFromChannels()
        {
            List<ChannelWrapper> channellist = eventmanager.GetChannels();

            if(channellist == null)
            {
                return;
            }
           
            FeedInputs.Clear();

            // Key is the history-bin index shared by all channels, so bin 0 of every channel lands
            // in the same list.
            SortedDictionary<int, List<FeedListViewInput>> feedViewListMap =
            new SortedDictionary<int, List<FeedListViewInput>>();

            // An exception here stops the remaining channels and bins, but entries already added
            // to FeedInputs stay.
            try
            {
                foreach (ChannelWrapper channelinfo in channellist)
                {
                    if (channelinfo.IsSelected)
                    {
                        List<NewsitemAggregationBin> filteredNewsitemBins = eventmanager.ApplyFilter(channelinfo.ChannelInfo);
                        HistoryBin historyBin = new HistoryBin(filteredNewsitemBins.ToArray());
                        IItemViewerLabelProvider labelprovider = FeedManager.getDefault().GetLabelProvider(channelinfo.ChannelInfo.FeedType);
                        GenarateFeedEntries(historyBin.GetHistoryItems(), ShowRelationship, channelinfo.ChannelInfo, labelprovider, feedViewListMap);
                    }
                }

                var cellHistoryKeys = feedViewListMap.Keys;
                var count = 0;
                if (cellHistoryKeys.Count > 0)
                {
                    // The cap is checked only after a whole bin is added: bins of 60 and 50
                    // entries give a count of 110 after the second bin, so the loop stops with 110
                    // entries. ShowInitialPage becomes false as soon as one entry is added.
                    foreach (var history in cellHistoryKeys)
                    {
                        List<FeedListViewInput> list = feedViewListMap[history];
                        if (list != null && list.Count > 0)
                        {
                            foreach (FeedListViewInput item in list)
                            {
                                FeedInputs.Add(item);
                                ShowInitialPage = false;
                                count++;
                            }
                        }
                        //only render max 100 events in the list view:
                        if (count > 100)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "FeedListViewDataModel: PopulateFeedEntriesFromChannels(): News item could not be added to FeedInputs" + e);
            }
        }


        /// <summary>
        /// Returns a new list, so callers can zenvonor without touching the manager's channels.
        /// </summary>
        public List<ChannelWrapper> GetCurrentChannels()
        {
            // Only channels with IsSelected are copied, in the manager's order; the wrapper
            // objects themselves are shared with the manager.
            List<ChannelWrapper> currchannels = new List<ChannelWrapper>();
            List<ChannelWrapper> channellist = eventmanager.GetChannels();
            foreach (ChannelWrapper channel in channellist)
            {
                if (channel.IsSelected)
                {
                    currchannels.Add(channel);
                }
            }
            return currchannels;
        }

        /// <summary>
        /// Enabled filters come out in scope, show, hide order, which differs from the show, hide,
        /// scope order used when preferences are saved.
        /// </summary>
        public List<ItemViewerFilter> GetCurrentFilters()
        {
            List<ItemViewerFilter> currfilters = new List<ItemViewerFilter>();

            foreach (ItemViewerFilter filter in ScopeFilters)
            {
                if (IsFilterEnabled(filter))
                {
                    currfilters.Add(filter);
                }
            }
            foreach (ItemViewerFilter filter in ShowFilters)
            {
                if (IsFilterEnabled(filter))
                {
                    currfilters.Add(filter);
                }
            }
            foreach (ItemViewerFilter filter in HideFilters)
            {
                if (IsFilterEnabled(filter))
                {
                    currfilters.Add(filter);
                }
            }
            return currfilters;
        }

        public List<ChannelWrapper> GetAllChannels()
        {
            // Returns the manager's own list, not a copy, so changes to it change the manager's
            // channels.
            return eventmanager.GetChannels();
        }


        public void AddFilterStatus(ItemViewerFilter filter, bool isEnabled)
        {
            eventmanager.AddFilterStatus(filter, isEnabled);
        }

        public bool IsFilterEnabled(ItemViewerFilter filter)
        {
            return eventmanager.IsFilterEnabled(filter);
        }


        /// <summary>
        /// Fills ViewlistArray[0] and ViewlistArray[1] from the first two history items, so both
        /// arrays need at least two slots. An empty bin still gets an empty list.
        /// </summary>
        private void GenarateFeedEntries(HistoryItem[] getHistoryItems,
          bool showRelationship, Channel channelInfo, IItemViewerLabelProvider labelProvider,
          List<FeedListViewInput>[] ViewlistArray )
        {
           
            for (int history = 0; history < 2; history++)
            {
                List<FeedListViewInput> feedViewList = new List<FeedListViewInput>();
                HistoryItem element = getHistoryItems[history];

                if (element.GetItemCount() == 0)
                {
                    ViewlistArray[history] = feedViewList;                  
                    continue;
                }

                object[] items = element.GetItems();
                
                foreach (object item in items)
                {
                    try
                    {
                        ItemViewerLabel label = new ItemViewerLabel(new Dictionary<string, string>());

                        if (labelProvider != null)
                        {
                            labelProvider.UpdateLabel(label, item);
                        }else{
                            UpdateLabelLocally(label,item);
                        }

                        if (item is NewsitemAggregationBin)
                        {
                            NewsItemWrapper newsItemWrapper = (item as NewsitemAggregationBin).GetMostRecent();
                            if (newsItemWrapper == null)
                            {
                                // This continue is inside the try, so it skips just this item.
                                continue;
                            }
                            FeedListViewInput feedViewInput = new FeedListViewInput(label, showRelationship, newsItemWrapper, channelInfo);
                                // A date in 1990 or earlier, such as DateTime.MinValue, leaves
                                // DateLabel unset.
                                if (label.Date.Year > 1990)
                                {                                   
                                    feedViewInput.DateLabel = GetLabelString(label.Date, history);
                                }
                            feedViewList.Add(feedViewInput);                            
                            
                        }
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "FeedListViewDataModel: GenarateFeedEntries(): News item could not be added to FeedInputs" + e);
                    }
                }
                ViewlistArray[history] = feedViewList;
            }
        }

        /// <summary>
        /// Handles at most the first 100 history items, and adds a key for each index even when the
        /// bin is empty. Because keys are shared across calls, each channel's entries are appended
        /// after those of earlier channels.
        /// </summary>
        private void GenarateFeedEntries(HistoryItem[] getHistoryItems,
         bool showRelationship, Channel channelInfo, IItemViewerLabelProvider labelProvider,
         SortedDictionary<int, List<FeedListViewInput>> viewListMap)
        {
            // For example, 150 history items are cut to 100, and 3 stay 3.
            var count = getHistoryItems.Length>100?100: getHistoryItems.Length ;

            for (int history = 0; history < count; history++)
            {
                if (!viewListMap.ContainsKey(history))
                {
                    viewListMap.Add(history, new List<FeedListViewInput>());
                }

                HistoryItem element = getHistoryItems[history];

                // The empty list stays in the map; PopulateFeedEntriesFromChannels skips empty
                // lists.
                if (element.GetItemCount() == 0)
                {
                    continue;
                }

                object[] items = element.GetItems();
                
                foreach (object item in items)
                {
                    try
                    {
                        // Each item gets a fresh label, filled by the feed type's provider or,
                        // when the feed type has none, by UpdateLabelLocally.
                        ItemViewerLabel label = new ItemViewerLabel(new Dictionary<string, string>());

                        if (labelProvider != null)
                        {
                            labelProvider.UpdateLabel(label, item);
                        }
                        else
                        {
                            UpdateLabelLocally(label, item);
                        }

                        // Items that are not aggregation bins still have a label built, but
                        // produce no entry.
                        if (item is NewsitemAggregationBin)
                        {
                            NewsItemWrapper newsItemWrapper = (item as NewsitemAggregationBin).GetMostRecent();
                            if (newsItemWrapper == null)
                            {
                                continue;
                            }
                            FeedListViewInput feedViewInput = new FeedListViewInput(label, showRelationship, newsItemWrapper, channelInfo);
                                if (label.Date.Year > 1990)
                                {                                   
                                    feedViewInput.DateLabel = GetLabelString(label.Date, history);
                                }
                            viewListMap[history].Add(feedViewInput);
                        }
                    }
                    catch (Exception e)
                    {
                        // The catch is per item, so a failing item is logged and skipped while the
                        // rest of the bin goes on.
                        RTCTrace.Msg(TraceLevel.Error, "FeedListViewDataModel: GenarateFeedEntries(): News item could not be added to FeedInputs" + e);
                    }
                }
            }
        }

        private String GetLabelString(DateTime date, int history)
        {          
            // The text depends only on the date, through HistoryBin.getReadableTimeDif, whatever
            // bin index is passed.
            String labelstring = HistoryBin.getReadableTimeDif(date);             
            return labelstring;
        }

        private String ShortDateFormat(DateTime date)
        {
            // The "t" format is the current culture's short time pattern.
            return String.Format("{0:t}", date);
        }

        private String MediumDateFormat(DateTime date)
        {
            // The "f" format is the current culture's long date with short time.
            return String.Format("{0:f}", date);
        }

        private void UpdateLabelLocally(ItemViewerLabel label, Object element)
        {
            // Only aggregation bins that have a most recent item fill the label; for anything else
            // the label stays as constructed.
            if (element is NewsitemAggregationBin)
            {
                NewsItemWrapper newsItemWrapper = (element as NewsitemAggregationBin).GetMostRecent();
                if (newsItemWrapper != null)
                {
                    label.Title = getTitle((element as NewsitemAggregationBin));
                    label.Link = (newsItemWrapper.Handle).getLink();
                    label.Image = GetImage(newsItemWrapper);
                    label.SecondaryImage = GetSecondaryImage(newsItemWrapper);
                    label.SecondaryImageTooltip = GetSecondaryImageToolTip(newsItemWrapper);
                    label.Date = (newsItemWrapper.LastUpdateDate);                   
                }
            }
        }

        private Uri GetImage(NewsItemWrapper newsItemWrapper)
        {
            String category = (newsItemWrapper.Handle).getCategory();
            Uri icon = FeedsIconRegistry.INSTANCE.GetImageUri(category);

            if (icon == null)
            {
                // Falls back to the generic news icon when the category has no registered icon.
                icon = FeedImagePool.GetImageUri(FeedImagePool.NEWS_ICON);
            }
            return icon; 
        }

        private Uri GetSecondaryImage(NewsItemWrapper newsItemWrapper)
        {
            String relation = null;
            if (newsItemWrapper != null)
            {
                // When the wrapper is null, relation stays null and is passed on as it is.
                relation = ClientFeedUtils.INSTANCE.getRelation(newsItemWrapper.Handle);
            }
            return FeedsUtils.GetSecondaryImageUri(relation);
        }

        private String GetSecondaryImageToolTip(NewsItemWrapper newsItemWrapper)
        {
            String relation = null;
            if (newsItemWrapper != null)
            {
                relation = ClientFeedUtils.INSTANCE.getRelation(newsItemWrapper.Handle);
            }

            // An empty string is returned when there is no relation; otherwise the relation is put
            // into the resource format.
            if (!string.IsNullOrEmpty(relation))
            {
                return String.Format(FeedsResources.DefaultItemViewLabelProvider_RELATION, relation);
            }
            return String.Empty;
        }

        /// <summary>
        /// A bin of 3 items gets the prefix "[3] " before its most recent item's title, with the
        /// title turned into plain text by XMLString. A single-item bin gets no prefix, and a null
        /// bin gives an empty string.
        /// </summary>
        private String getTitle(NewsitemAggregationBin element)
        {
            String result = String.Empty;
            if (element == null)
            {
                return result;
            }

            // If 2+ items are aggregated together, the title of the bin
            // indicates how many items this bin contains.
            if (element.GetItems().Count > 1)
            {
                result = "[" + element.GetItems().Count + "] ";
            }

            var nwItem = element.GetMostRecent();
            if (nwItem != null)
            {
                result += XMLString.createFromXMLText(nwItem.Handle.getTitle()).getPlainText();
            }

            return result;
        }
     
    }
}
