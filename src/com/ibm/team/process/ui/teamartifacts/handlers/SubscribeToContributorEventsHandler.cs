using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.feeds;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using Trace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    /// <summary>
    /// Handler for subscribing to Contributor events
    /// .e.g. My Team Areas -> Team Area -> Contributor -> Subscribe to Contributor Events
    /// </summary>
    class SubscribeToContributorEventsHandler
    {
        private readonly DependencyObject parentView;
        private readonly ContributorWrapper contributor;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contributor">The contributor wrapper from which to subscribe to events</param>
        /// <param name="treeview">reference to the parent view for Message and Logger display</param>
        public SubscribeToContributorEventsHandler(ContributorWrapper contributor, DependencyObject treeview)
        {
            parentView = treeview;
            this.contributor = contributor;
        }

        /// <summary>
        /// This is the actual implementation of method invokation
        /// </summary>
        public void CmdExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            // A null contributor makes the command a silent no-op, with no message shown.
            if (contributor != null)
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(contributor.RepositoryURL);
                // When no repository matches the contributor's URL, the failure is only traced and
                // the user sees no message.
                if (repository == null)
                {
                    Trace.Msg(TraceLevel.Warning, "Failed to get repository for url: " + contributor.RepositoryURL);
                    Trace.Msg(TraceLevel.Warning, "Contributor feed will not be added");
                    return;
                }
                try
                {
                    // Any exception from building or registering the feed is reported through the
                    // parent view, so it never escapes the routed command.
                    AddContributorFeed(repository, contributor);
                }
                catch (Exception ex)
                {
                    // print exception details
                    com.ibm.team.foundation.ui.ExceptionHandler.Handle(parentView, TeamArtifactsResources.Error_Event_Subscription_Failed, TeamArtifactsResources.Message_Failed_Contributor_Event_Subscription, ex);

                }
            }
        }

        /// <summary>
        /// Determine if this handler can be executed.  This handler is always enable
        /// </summary>
        public void CmdCanExecute (object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is offered for every target, even though execution does nothing without
            // a contributor.
            e.CanExecute = true;
        }

        /// <summary>
        /// Add the contributor feed channel
        /// </summary>
        /// <param name="repository">The ITeamRepository</param>
        /// <param name="contributor">The ContributorWrapper</param>
        /// <exception cref="Exception">Thrown when an exception occurs</exception>
        private static void AddContributorFeed(ITeamRepository repository, ContributorWrapper contributor)
        {
            // Get feed manager
            FeedManager feedManager = FeedManager.getDefault();
            // The channel URL is the repository URI followed by the feed service path, with
            // provider and user name as query parameters; the same contributor always yields the
            // same URL, which is what lets the existence check below find an earlier subscription.
            StringBuilder sb = new StringBuilder(FeedsConstants.SERVICE);
            sb.Append(FeedsConstants.URI_SEPARATOR);
            sb.Append(FeedsConstants.FEED_SERVICE_NAME);
            sb.Append(FeedsConstants.URI_PARAMETER_SEPARATOR);
            sb.Append(FeedsConstants.PROVIDER_NAME + "=" + FeedsConstants.PROVIDER_CONTRIBUTOR);
            sb.Append(FeedsConstants.PARAMETER_SEPARATOR);
            sb.Append(FeedsConstants.USER_NAME + "=" + contributor.UserId);
            
            // Build channel url
            string url = repository.ConnectionInfo.RepositoryURI + sb.ToString();
            
            // See if the feed channel exists
            com.ibm.team.feeds.model.Channel channel = feedManager.getChannel(url);
            // Subscribing twice to the same contributor does nothing, because an existing channel
            // with this URL is left as it is.
            if (channel == null)
            {
                // Create the channel
                channel = CreateChannel(repository, url, String.Format(TeamArtifactsResources.Title_Contributor_Feed, contributor.UserName), String.Format(TeamArtifactsResources.Title_Contributor_Feed, contributor.UserName));
                // Add it to the model's channel list
                feedManager.addChannel(channel);
                // Refresh it so it shows in the UI
                feedManager.fireRefreshFeedEvent(channel);
                // Load it
                feedManager.loadNews(channel);
            }
        }
        
        /// <summary>
        /// Create the contributor feed channel
        /// </summary>
        /// <param name="repository">The ITeamRepository</param>
        /// <param name="url">The URL of the channel</param>
        /// <param name="title">The title of the channel</param>
        /// <param name="description">The description of the channel</param>
        /// <exception cref="Exception">Thrown when an exception occurs</exception>
        private static com.ibm.team.feeds.model.Channel CreateChannel(ITeamRepository repository, string url, string title, string description)
        {
            // Builds a team-level channel that refreshes every 10 units of the feed's update
            // interval and loads on startup.
            com.ibm.team.feeds.model.Channel channel = FeedFactory.DefaultInstance().CreateChannel();
            channel.setUrl(url);
            channel.setTitle(title);
            channel.setDescription(description);
            channel.setForceDownload(true);
            channel.setCategory(FeedsConstants.SYSTEM_FEED_CATEGORY);

            // Item count is capped at 1000 while the age limit is off, so the zero age limit has
            // no effect.
            channel.setUpdateInterval(10);
            channel.IsAutoUpdate = true;
            channel.IsLoadOnStartup = true;
            channel.IsLimitItem = true;
            channel.IsLimitAge = false;
            channel.setItemLimit(1000);
            channel.setAgeLimit(0L);
            channel.Info.Level = com.ibm.team.feeds.model.Level.TEAM;
            // The repository URI doubles as the repository id in the channel info.
            channel.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            channel.Info.RepositoryName = repository.ConnectionInfo.Name;

            return channel;
        }
    }
}
