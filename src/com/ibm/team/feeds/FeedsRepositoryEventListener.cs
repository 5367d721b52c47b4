using System;
using System.Linq;
using com.ibm.team.feeds.model;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Keeps the feeds of each repository in step with its connection: when it logs in, the feeds
    /// that load on start-up are loaded; when it logs out, they stop reloading; when the
    /// connection is removed, its feeds are unsubscribed.
    /// </summary>
    public class FeedsRepositoryEventListener
    {
        public FeedsRepositoryEventListener()
        {
            ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
            mediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(RepositoryLoggedIn);
            mediator.RepositoryLoggedOut += new EventHandler<RepositoryOperationEventArgs>(RepositoryLoggedOut);
            mediator.RepositoryRemoved += new EventHandler<RepositoryOperationEventArgs>(RepositoryRemoved);
        }

        /// <summary>
        /// The subscribed feeds of the repository (its URI is their repository id).
        /// </summary>
        private static Channel[] ChannelsOf(ITeamRepository repository)
        {
            String repositoryUri = repository.ConnectionInfo.RepositoryURI;
            FeedModel model = FeedModel.DefaultInstance;
            if (model == null)
            {
                return new Channel[0];
            }
            return model.GetChannels().GetInternalContents().ToArray()
                .Where(c => !c.IsExternalFeed && c.Info != null && repositoryUri.Equals(c.Info.RepositoryId))
                .ToArray();
        }

        private void RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            foreach (Channel channel in ChannelsOf(e.repository))
            {
                if (channel.IsLoadOnStartup)
                {
                    FeedManager.getDefault().loadNews(channel);
                }
            }
        }

        private void RepositoryLoggedOut(object sender, RepositoryOperationEventArgs e)
        {
            foreach (Channel channel in ChannelsOf(e.repository))
            {
                FeedManager.getDefault().unscheduleChannel(channel);
            }
        }

        private void RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            foreach (Channel channel in ChannelsOf(e.repository))
            {
                FeedManager.getDefault().removeChannel(channel);
            }
            FeedModel.DefaultInstance.DeleteRepositoryNode(e.repository.ConnectionInfo.RepositoryURI);
        }
    }
}
