/*
 * Static helpers that act on feed channels for the rest of the program. They forward add, delete,
 * edit and refresh requests to the FeedManager singleton or the FeedsEventMediator, mark a
 * channel's news as read and announce it, and build new project-area and team-area channels. Each
 * channel builder gets a channel from FeedFactory and composes its URL by appending a service path
 * and query parameters from FeedsConstants to the repository URI. It then sets the title and level
 * info and finishes with SetFeedDefaultProperties. The class keeps no state of its own; all shared
 * state lives in the singletons it calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;

using com.ibm.team.feeds.model;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.resources;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;

namespace com.ibm.team.feeds {
    public class FeedHelper {

        
        public static Uri getModelURI(String relativeUri) {
            return getModelURI(relativeUri, "data.xml");
        }
        
        public static Uri getModelURI(String relativeUri, String filename) {
            return null;
        }
        

        public static FeedModel LoadFeedModel(Uri storageUri,Uri backupUri) {
            return null;
        }
        
        public static void StoreFeedModel(Uri uri) {
            
        }

        /// <summary>
        /// Marks every news item in the channel read, lowers the unread count, raises one
        /// status-changed event and reapplies the channel filter. A null channel is ignored and
        /// raises no event.
        /// </summary>
        public static void MarkAllNewsRead(Channel channel)
        {
            if (channel == null) return;
            NewsEventArgs args = new NewsEventArgs(channel);
            

            // The unread items to report are collected before anything is marked read. If this
            // were done afterwards, every isIsRead check would be true and the list would be
            // empty.
            List<NewsItem> items = new List<NewsItem>();

            // Only the most recent item of each aggregation bin counts: a bin contributes when it
            // is non-empty and its newest wrapper exists and is unread. For example, three bins
            // whose newest items are unread, read and unread give a list of two.
            foreach (NewsitemAggregationBin binItem in channel.AggregatedNewsItems.GetAllElements())
            {
                NewsItemWrapper m = binItem.GetMostRecent();
                if (binItem.GetItems().Count > 0 && m != null && !m.Handle.isIsRead())
                {
                    items.Add(binItem.GetMostRecent().Handle);
                }
            }

            // This pass walks the channel's own contents rather than the bins, so items are marked
            // read whether or not they were collected above.
            foreach (NewsItem newsItem in channel.getInternalContents())
            {
                if (!newsItem.isIsRead())
                {
                    newsItem.setIsRead(true);
                }
            }

            ((ChannelImpl)channel).increaseUnreadCount(-1 * items.Count); //reset unread count
            args.ReadNews = items.ToArray();
            args.IsMarkedAllRead = true;
            FeedManager.getDefault().fireNewsStatusChangedEvent(args);

            // The filter runs last, after items are marked and listeners notified, so it works on
            // the updated read flags.
            channel.FilterManager.ApplyFilter();
        }

        public static void DeleteFeed(Channel channel)
        {
            // A null channel is ignored rather than passed to the manager; AddFeed and RefreshFeed
            // follow the same rule.
            if (channel == null) return;
            FeedManager.getDefault().removeChannel(channel);
        }

        public static void AddFeed(Channel channel)
        {
            if (channel != null)
            {
                FeedManager.getDefault().addChannel(channel);
            }
        }
        
    
        /// <summary>
        /// Unlike the neighbouring helpers, this method has no null check; the channel is handed to
        /// the manager as given.
        /// </summary>
        public static void EditChannel(Channel channel)
        {
            FeedManager.getDefault().editChannel(channel);
        }

        public static void RefreshFeedsFolder()
        {
            // The mediator is called with null event arguments, so its handlers cannot rely on
            // them.
            FeedsEventMediator.DefaultInstance.OnRefreshFeeds(null);
        }


        public static void RefreshFeed(Channel channel)
        {
            if (channel == null) return;
            FeedManager.getDefault().loadNews(channel);
        }
        
        #region Default Feed Creation

        /// <summary>
        /// Creates an empty set of feeds for a new connection.
        /// </summary>
        /// <param name="repository"></param>
        /// <returns></returns>
        public static Channels CreateDefaultFeedsOnNewConnection(ITeamRepository repository)
        {

            Channels items = FeedFactory.DefaultInstance().CreateChannels();
            return items;
        }


        /// <summary>
        /// Creates an empty set of feeds on logon.
        /// </summary>
        /// <param name="repository"></param>
        /// <returns></returns>
        public static Channels CreateDefaultFeedsOnLogon(ITeamRepository repository)
        {
            // Gives the same result as CreateDefaultFeedsOnNewConnection; each call yields a
            // separate collection from the factory.
            Channels items = FeedFactory.DefaultInstance().CreateChannels();            
            return items;
        }

        /// <summary>
        /// Returns a new collection holding exactly one channel, the project area feed built from
        /// dto.
        /// </summary>
        public static Channels CreateDefaultFeedsOnProjArea(ITeamRepository repository, com.ibm.team.vs.@internal.service.dto.ProjectAreaDTO dto)
        {
            Channels items = FeedFactory.DefaultInstance().CreateChannels();

            items.GetInternalContents().Add(CreateDefaultProjectAreaFeed(repository, dto));

            return items;
        }

        /// <summary>
        /// Create a feed for project area
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="dto"></param>
        /// <returns></returns>
        public static Channel CreateFeedForProjectArea(ITeamRepository repository, com.ibm.team.vs.@internal.service.dto.ProjectAreaDTO dto)
        {
            // Unlike CreateDefaultFeedsOnProjArea, this returns the bare channel without wrapping
            // it in a collection.
            Channel item = CreateDefaultProjectAreaFeed(repository, dto);

            return item;
        }

        /// <summary>
        /// Create a feed for team area
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="taDto"></param>
        /// <returns></returns>
        public static Channel CreateFeedForTeamArea(ITeamRepository repository, TeamAreaWorkingCopy taDto)
        {
            // taDto.Parent.DTO supplies the owning project area, so taDto and its Parent must be
            // non-null or a NullReferenceException follows.
            Channel item = CreateDefaultTeamAreaFeed(repository, taDto.Parent.DTO, taDto);
 
            return item;
        }

        public static void RemoveFeedsOnDeleteConnection(ITeamRepository repository)
        {
        }

        public static void FireFeedsInitializedEvent()
        {
            // Listeners receive a new, empty EventArgs rather than null.
            FeedsEventMediator.DefaultInstance.OnFeedsInitialized(new EventArgs());
        }


        private static Channel CreateDefaultWorkitemFeed(ITeamRepository repository)
        {
            Channel item = FeedFactory.DefaultInstance().CreateChannel();

            StringBuilder builder = new StringBuilder(FeedsConstants.SERVICE);
            builder.Append(FeedsConstants.URI_SEPARATOR);
            builder.Append(FeedsConstants.FEED_SERVICE_NAME);
            builder.Append(FeedsConstants.URI_PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.ITEM_TYPE_NAME + "=" + FeedsConstants.PROVIDER_WORKITEM);  
            builder.Append(FeedsConstants.PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.USER_NAME + "=" + FeedsConstants.USER_PARAMETER);

            String uri = repository.ConnectionInfo.RepositoryURI + builder.ToString();
            item.setUrl(uri);

            // Set the title.
            item.setTitle(FeedsLibraryResources.Title_Workitem_Feed);

            // Set the feed info object.
            item.Info.Level = Level.REPOSITORY;
            item.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            item.Info.RepositoryName = repository.ConnectionInfo.Name;

            ((ChannelImpl)item).ChildIcon = FeedImagePool.GetImageUri(FeedsConstants.WORKITEM_ICON);

            SetFeedDefaultProperties(item);

            return item;
        }


        private static Channel CreateDefaultBuildFeed(ITeamRepository repository)
        {
            Channel item = FeedFactory.DefaultInstance().CreateChannel();

            StringBuilder builder = new StringBuilder(FeedsConstants.SERVICE);
            builder.Append(FeedsConstants.URI_SEPARATOR);
            builder.Append(FeedsConstants.FEED_SERVICE_NAME);
            builder.Append(FeedsConstants.URI_PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.PROVIDER_NAME + "=" + FeedsConstants.PROVIDER_BUILD);
            builder.Append(FeedsConstants.PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.USER_NAME + "=" + FeedsConstants.USER_PARAMETER);

            String uri = repository.ConnectionInfo.RepositoryURI + builder.ToString();
            item.setUrl(uri);

            // Set the title.
            item.setTitle(FeedsLibraryResources.Title_Build_Feed);

            // Set the feed info object.
            item.Info.Level = Level.REPOSITORY;
            item.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            item.Info.RepositoryName = repository.ConnectionInfo.Name;

            ((ChannelImpl)item).ChildIcon = FeedImagePool.GetImageUri(FeedsConstants.BUILD_ICON);

            SetFeedDefaultProperties(item);

            return item;
        }


        private static Channel CreateDefaultScmFeed(ITeamRepository repository)
        {
            Channel item = FeedFactory.DefaultInstance().CreateChannel();
            
            StringBuilder builder = new StringBuilder(FeedsConstants.SERVICE);
            builder.Append(FeedsConstants.URI_SEPARATOR);
            builder.Append(FeedsConstants.FEED_SERVICE_NAME);
            builder.Append(FeedsConstants.URI_PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.PROVIDER_NAME + "=" + FeedsConstants.PROVIDER_SCM);
            builder.Append(FeedsConstants.PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.USER_NAME + "=" + FeedsConstants.USER_PARAMETER);

            String uri = repository.ConnectionInfo.RepositoryURI + builder.ToString();
            item.setUrl(uri);

            // Set the title.
            item.setTitle(String.Format(FeedsLibraryResources.Title_Scm_Feed, repository.ConnectionInfo.DisplayName));

            // Set the feed info object.
            item.Info.Level = Level.LOGIN;
            item.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            item.Info.RepositoryName = repository.ConnectionInfo.Name;

            SetFeedDefaultProperties(item);

            return item;
                        
        }

        /// <summary>
        /// Builds a channel for one project area. The name is URL-encoded with
        /// FeedsUtils.EncodeURLPart, while the item id is appended as it stands. The name also
        /// fills the title's format placeholder, and the id is stored in Info.ProjectAreaId.
        /// </summary>
        private static Channel CreateDefaultProjectAreaFeed(ITeamRepository repository, com.ibm.team.vs.@internal.service.dto.ProjectAreaDTO dto)
        {
            
            Channel item = FeedFactory.DefaultInstance().CreateChannel();
            
            // The URL is RepositoryURI followed by SERVICE, URI_SEPARATOR, FEED_SERVICE_NAME and
            // URI_PARAMETER_SEPARATOR. After that come name=value pairs joined by
            // PARAMETER_SEPARATOR: provider, project area name, project area id and the user
            // placeholder.
            StringBuilder builder = new StringBuilder(FeedsConstants.SERVICE);
            builder.Append(FeedsConstants.URI_SEPARATOR);
            builder.Append(FeedsConstants.FEED_SERVICE_NAME);
            builder.Append(FeedsConstants.URI_PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.PROVIDER_NAME + "=" + FeedsConstants.PROVIDER_TEAM);
            builder.Append(FeedsConstants.PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.PROJECT_AREA_NAME + "=" + FeedsUtils.EncodeURLPart(dto.Name));
            builder.Append(FeedsConstants.PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.PROJECT_AREA_ID + "=" + dto.ItemId);
            builder.Append(FeedsConstants.PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.USER_NAME + "=" + FeedsConstants.USER_PARAMETER);

            String uri = repository.ConnectionInfo.RepositoryURI + builder.ToString();
            item.setUrl(uri);

            // Set the title.
            item.setTitle(String.Format(FeedsLibraryResources.Title_ProjectArea_Feed, dto.Name));

            // Set the feed info object.
            item.Info.Level = Level.PROJECT_AREA;
            item.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            item.Info.RepositoryName = repository.ConnectionInfo.Name;
            item.Info.ProjectAreaId = dto.ItemId;
            
            SetFeedDefaultProperties(item);

            return item;
        }

        /// <summary>
        /// Create a feed for a team area using IDs
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="projectAreaId"></param>
        /// <param name="teamAreaId"></param>
        /// <param name="teamAreaName"></param>
        /// <returns></returns>
        public static Channel CreateDefaultTeamAreaFeed(ITeamRepository repository, String projectAreaId, String teamAreaId, String teamAreaName)
        {
            Channel item = FeedFactory.DefaultInstance().CreateChannel();

            StringBuilder builder = new StringBuilder(FeedsConstants.SERVICE);
            builder.Append(FeedsConstants.URI_SEPARATOR);
            builder.Append(FeedsConstants.FEED_SERVICE_NAME);
            builder.Append(FeedsConstants.URI_PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.PROVIDER_NAME + "=" + FeedsConstants.PROVIDER_TEAM);
            builder.Append(FeedsConstants.PARAMETER_SEPARATOR);
            // Only the team area id goes into the URL. The project area id is recorded in Info
            // alone, and teamAreaName is used only for the title.
            builder.Append(FeedsConstants.TEAM_AREA_ID + "=" + teamAreaId);
            builder.Append(FeedsConstants.PARAMETER_SEPARATOR);
            builder.Append(FeedsConstants.USER_NAME + "=" + FeedsConstants.USER_PARAMETER);

            String uri = repository.ConnectionInfo.RepositoryURI + builder.ToString();
            item.setUrl(uri);

            // Set the title.
            item.setTitle(String.Format(FeedsLibraryResources.Title_TeamArea_Feed, teamAreaName));

            // Set the feed info object.
            item.Info.Level = Level.TEAM_AREA;
            item.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            item.Info.RepositoryName = repository.ConnectionInfo.Name;
            item.Info.ProjectAreaId = projectAreaId;
            item.Info.TeamAreaId = teamAreaId;

            SetFeedDefaultProperties(item);

            return item;
        }

        /// <summary>
        /// Create a feed for a team area
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="paDto"></param>
        /// <param name="dto"></param>
        /// <returns></returns>
        private static Channel CreateDefaultTeamAreaFeed(ITeamRepository repository, com.ibm.team.vs.@internal.service.dto.ProjectAreaDTO paDto, TeamAreaWorkingCopy dto)
        {
            // Takes the project area id from paDto and both the id and the name from the working
            // copy, then calls the string-based overload, so both entry points build identical
            // channels.
            return CreateDefaultTeamAreaFeed(repository, paDto.ItemId, dto.ItemId, dto.Name);
        }


        /// <summary>
        /// Every channel built in this class gets these defaults: automatic updates on, loading at
        /// startup on, an item limit of 1000 in force, and the age limit off with a value of 0. The
        /// update interval is set to 10, in whatever unit setUpdateInterval uses.
        /// </summary>
        private static void SetFeedDefaultProperties(Channel channel)
        {
            channel.IsAutoUpdate = true;
            channel.IsLoadOnStartup = true;
            channel.IsLimitItem = true;
            channel.IsLimitAge = false;
            channel.setUpdateInterval(10);
            channel.setItemLimit(1000);
            channel.setAgeLimit(0);
        }

        #endregion

    }
}
