/*
 * Registers feed channels for build events with the shared feed manager. Creating the singleton
 * subscribes it to the feeds mediator's NewRepositoryAdded event, and each added repository gets a
 * default build feed; AddBuildDefinitionFeed adds a per-definition feed on request. Both paths
 * build a channel URL, look it up in the feed manager, and create, add, refresh and load a channel
 * only when none exists for that URL, so repeated calls reuse the existing channel. CreateChannel
 * gives both kinds the same system-feed settings.
 */
using System;
using System.Text;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.build.resources;
using com.ibm.team.build.client.wrappers;

using com.ibm.team.feeds;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.events;

namespace com.ibm.team.build.feeds
{
    public class BuildFeedConfigurer
    {
        /// <summary>
        /// Holds the single configurer; CreateInstance checks it so the constructor's
        /// NewRepositoryAdded subscription is made by one object.
        /// </summary>
        private static BuildFeedConfigurer Instance;

        private BuildFeedConfigurer()
        {
            FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
            mediator.NewRepositoryAdded += new EventHandler<RepositoryOperationEventArgs>(RepositoryAdded);
        }


        public static void CreateInstance()
        {
            if (Instance == null)
            {
                Instance = new BuildFeedConfigurer();
            }
        }

        /// <summary>
        /// Creates the configurer on first access, which also starts listening for new
        /// repositories.
        /// </summary>
        public static BuildFeedConfigurer DefaultInstance
        {
            get
            {
                CreateInstance();
                return Instance;
            }
        }
        
        private void RepositoryAdded(object sender, RepositoryOperationEventArgs e)
        {
            ITeamRepository repository = e.repository;
            AddDefaultBuildFeed(repository);
        }

        /// <summary>
        /// The URL is the repository URI followed by the feed service path and the build provider
        /// and user query parameters, all taken from FeedsConstants. A channel already registered
        /// under that URL is left untouched, so adding the same repository again creates no
        /// duplicate.
        /// </summary>
        private void AddDefaultBuildFeed(ITeamRepository repository)
        {
            FeedManager manager = FeedManager.getDefault();
            StringBuilder urlBuilder = new StringBuilder(FeedsConstants.SERVICE);
            urlBuilder.Append(FeedsConstants.URI_SEPARATOR);
            urlBuilder.Append(FeedsConstants.FEED_SERVICE_NAME);
            urlBuilder.Append(FeedsConstants.URI_PARAMETER_SEPARATOR);
            urlBuilder.Append(FeedsConstants.PROVIDER_NAME + "=" + FeedsConstants.PROVIDER_BUILD);

            urlBuilder.Append(FeedsConstants.PARAMETER_SEPARATOR);

            urlBuilder.Append(FeedsConstants.USER_NAME + "=" + FeedsConstants.USER_PARAMETER);
            string url = repository.ConnectionInfo.RepositoryURI + urlBuilder.ToString();
            

            Channel channel = manager.getChannel(url);

            if (channel == null)
            {
                channel = CreateChannel(repository, url, FeedsConstants.DEAFULT_BUILD_FEED_TITLE, FeedsConstants.DEAFULT_BUILD_FEED_TITLE);
                manager.addChannel(channel);
                manager.fireRefreshFeedEvent(channel);
                manager.loadNews(channel);
            }
        }

        /// <summary>
        /// Resolves the repository from the definition's RepositoryURL. It then returns the channel
        /// registered for that definition's URL, first creating it with a title and description
        /// formatted from buildDefinitionId when none exists.
        /// </summary>
        public Channel AddBuildDefinitionFeed(string buildDefinitionId, BuildDefinitionWrapper buildDefinitionHandle)
        {
            FeedManager manager = FeedManager.getDefault();
            string repositoryUri = buildDefinitionHandle.RepositoryURL;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUri);

            string url = this.getBuildDefinitionChannelUrl(repositoryUri, buildDefinitionHandle);

            Channel channel = manager.getChannel(url);
            if (channel == null)
            {
                channel = CreateChannel(repository, url, string.Format(BuildUIResources.BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_TITLE, buildDefinitionId),
                                        string.Format(BuildUIResources.BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_DESCRIPTION, buildDefinitionId));
                manager.addChannel(channel);
                manager.fireRefreshFeedEvent(channel);
                manager.loadNews(channel);
            }

            return channel;
        }

        /// <summary>
        /// The pieces are joined with no separator check, so repositoryUri must already end with a
        /// slash. The result then reads &lt;uri&gt;service/&lt;feed
        /// service&gt;?provider=build&amp;buildDefinitionUUID=&lt;ItemId&gt;&amp;user=&lt;user
        /// variable&gt;, and the provider=build part is what BuildNewsListener looks for to
        /// recognise build feeds.
        /// </summary>
        private string getBuildDefinitionChannelUrl(string repositoryUri, BuildDefinitionWrapper buildDefinitionHandle)
        {
            StringBuilder urlBuilder = new StringBuilder();

            urlBuilder.Append(repositoryUri);
            urlBuilder.Append("service/");


            urlBuilder.Append(FeedsConstants.FEED_SERVICE_NAME);
            urlBuilder.Append("?");
            urlBuilder.Append("provider");
            urlBuilder.Append("=");
            urlBuilder.Append(BuildFeedConstants.BUILD_FEED_PROVIDER_ID);

            urlBuilder.Append("&");
            urlBuilder.Append(BuildFeedConstants.QUERY_PARAMETER_BUILD_DEFINITION_UUID);
            urlBuilder.Append("=");
            urlBuilder.Append(buildDefinitionHandle.ItemId);
            urlBuilder.Append("&user=").Append(FeedsConstants.USER_VARIABLE);
            return urlBuilder.ToString();
        }

        /// <summary>
        /// Every build channel is a system-category provider feed bound to its repository at
        /// project-area level, force-downloaded, auto-updated and loaded at startup. It keeps at
        /// most 400 items, and age limiting is switched off, which is why the age limit is 0.
        /// </summary>
        private Channel CreateChannel(ITeamRepository repository, string url, string title, string description)
        {
            Channel channel = FeedFactory.DefaultInstance().CreateChannel();
            channel.setUrl(url);
            channel.setTitle(title);
            channel.setDescription(description);
            channel.setForceDownload(true);
            channel.setCategory(FeedsConstants.SYSTEM_FEED_CATEGORY);
            channel.setUpdateInterval(3);
            channel.IsAutoUpdate = true;
            channel.IsLoadOnStartup = true;
            channel.IsLimitItem = true;
            channel.IsLimitAge = false;
            channel.setItemLimit(400);
            channel.setAgeLimit(0L);
            channel.Info.Level = Level.PROJECT_AREA;
            channel.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            channel.Info.RepositoryName = repository.ConnectionInfo.Name;
            channel.FeedType = FeedsConstants.TYPE_FEED_FROM_PROVIDER;

            return channel;
        }
        
    }
}
