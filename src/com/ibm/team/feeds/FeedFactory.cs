namespace com.ibm.team.feeds
{
    using System.ServiceModel.Syndication;
    
    using com.ibm.team.feeds.impl;
    using com.ibm.team.feeds.model;
    using com.ibm.team.process.common;
    using com.ibm.team.repository.common;

    /// <summary>
    /// A utility class for creating Model objects.
    /// </summary>
    public class FeedFactory
    {
        /// <summary>
        /// Lazily created without locking, so concurrent first calls may create more than one
        /// instance.
        /// </summary>
        private static FeedFactory instance;

        /// <summary>
        /// Gets the Feed factory instance.
        /// </summary>
        /// <returns>Feed factory instance</returns>
        public static FeedFactory DefaultInstance()
        {
            if ( instance == null )
            {
                instance = new FeedFactory();
            }

            return instance;
        }

        /// <summary>
        /// Creates the new Channel.
        /// </summary>
        /// <returns> the Channel </returns>
        public Channel CreateChannel()
        {
            ChannelImpl channel = new ChannelImpl();
            return channel;
        }

        /// <summary>
        /// Creates the new Channels.
        /// </summary>
        /// <returns> the Channels </returns>
        public Channels CreateChannels()
        {
            Channels channels = new ChannelsImpl();
 
            return channels;
        }

        /// <summary>
        /// Creates the new NewsItem.
        /// </summary>
        /// <returns> the NewsItem </returns>
        public NewsItem CreateNewsItem()
        {
            // The empty SyndicationItem gives the news item a non-null backing item to fill in
            // later.
            NewsItem newsItem = new NewsItemImpl(new SyndicationItem());
            return newsItem;
        }

        /// <summary>
        /// Create a new news item.
        /// </summary>
        /// <param name="item">
        /// The actual feed item.
        /// </param>
        /// <returns> the NewsItem </returns>
        public NewsItem CreateNewsItem(SyndicationItem item)
        {
            NewsItem newsItem = new NewsItemImpl(item);      
            
            return newsItem;
        } 

        /// <summary>
        /// Adds a feed for a project area.
        /// </summary>
        /// <param name="projectArea">The project area.</param>
        /// <param name="channel">Resulting Channel object.</param>
        public void AddProjectAreaFeed(ProjectAreaWorkingCopy projectArea, out Channel channel)
        {

            ITeamRepository repository = projectArea.Parent;

            // The created channel is returned through the out parameter and also registered with
            // the feed manager for the project area's repository.
            channel = FeedHelper.CreateFeedForProjectArea(repository, projectArea.DTO);

            FeedManager.getDefault().AddFeedToRepository(repository, channel);
        
        }


        /// <summary>
        /// Adds a feed for a team area.
        /// </summary>
        /// <param name="teamArea">The team area.</param>
        /// <param name="channel">Resulting Channel object.</param>
        public void AddTeamAreaFeed(TeamAreaWorkingCopy teamArea, out Channel channel)
        {
            ITeamRepository repository = teamArea.Repository;

            // Uses the team area's repository both to create the feed and to register it.
            channel = FeedHelper.CreateFeedForTeamArea(repository, teamArea);

            FeedManager.getDefault().AddFeedToRepository(repository, channel);            
        }

        /// <summary>
        /// Adds a team area feed.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="projectAreaId">The project area id.</param>
        /// <param name="teamAreaId">The team area id.</param>
        /// <param name="teamAreaName">Name of the team area.</param>
        public void AddTeamAreaFeed(ITeamRepository repository, string projectAreaId, string teamAreaId, string teamAreaName)
        {
            // Builds a default feed from ids and a name, for callers that have no team area
            // working copy.
            Channel channel = FeedHelper.CreateDefaultTeamAreaFeed(repository, projectAreaId, teamAreaId, teamAreaName);
            FeedManager.getDefault().AddFeedToRepository(repository, channel);
        }
   
        /// <summary>
        /// Adds a build definition feed.
        /// </summary>
        public void AddBuildDefinitionFeed()
        {
        }       
    }
}
