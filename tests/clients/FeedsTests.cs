/*
 * Runs the feeds library end to end against a recorded test server: the constructor adds four
 * events and connects, and each test then calls Subscribe, which sets the shared channel field.
 * OnNews keeps only the news events of that channel. It locks the list both where it adds and
 * where the tests read it. WaitForNews polls the channel until enough items have arrived and
 * loading has stopped. Dispose detaches the handler and removes the channel if it is still
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.process.common;
using RepositoryServerStub;
using Tests.core;
using Xunit;

namespace Tests.clients
{
    // The feed jobs through the feeds library against the stand-in: subscribe to the feed of a
    // project area, read its news, read only what is new on a later load, mark it read, and
    // unsubscribe.
    [Collection(RepositoryClientCollection.Name)]
    public class FeedsTests : ClientTestBase
    {
        private readonly FeedManager feeds = FeedManager.getDefault();
        private readonly string otherProject;
        private readonly List<NewsEventArgs> newsEvents = new List<NewsEventArgs>();
        /// <summary>
        /// Set by Subscribe. OnNews filters by it and Dispose removes it, so every test must call
        /// Subscribe first.
        /// </summary>
        private Channel channel;

        public FeedsTests()
        {
            otherProject = Server.AddProjectArea("Project Two");
            DateTime now = DateTime.UtcNow;
            // Only this event and the next one have the "team" provider and this project area.
            // They are one and two hours old, so the feed lists them newest first: Defect 1, then
            // Team A.
            Server.Feeds.AddEvent("team", "com.ibm.team.process.service.teamAreaCreated", "Team A was created", "<b>Team A</b> joins Project One",
                "alice", ProjectAreaId, TeamAreaId, TeamAreaId, now.AddHours(-2));
            Server.Feeds.AddEvent("team", "com.ibm.team.workitem.workItemChange", "Defect 1 was changed", "Summary changed",
                "bob", ProjectAreaId, null, "_workItem000000000000001", now.AddHours(-1));
            // Differs from the previous event only in its project area, so the feed's
            // project_area_id filter must leave it out.
            Server.Feeds.AddEvent("team", "com.ibm.team.workitem.workItemChange", "Defect 7 was changed", "In another project",
                "bob", otherProject, null, "_workItem000000000000007", now.AddMinutes(-30));
            // Its "build" provider keeps it out of the team feed, even though it is the newest
            // event of this project area.
            Server.Feeds.AddEvent("build", "com.ibm.team.build.category.BuildResultChanged", "nightly finished", "OK",
                "alice", ProjectAreaId, null, null, now.AddMinutes(-10));
            Connect();
            // The mediator is process-wide, so without the removal in Dispose, handlers of earlier
            // test instances would still receive events.
            FeedsEventMediator.DefaultInstance.NewsStatusChanged += OnNews;
        }

        private void OnNews(object sender, NewsEventArgs e)
        {
            lock (newsEvents)
            {
                // Ignores other channels and events that add no news, so each load with new items
                // yields exactly one entry.
                if (e.Channel == channel && e.AddedNews != null && e.AddedNews.Length > 0)
                    newsEvents.Add(e);
            }
        }

        public override void Dispose()
        {
            FeedsEventMediator.DefaultInstance.NewsStatusChanged -= OnNews;
            // The getChannel check is needed because MarksTheNewsReadAndUnsubscribes has already
            // deleted its feed.
            if (channel != null && feeds.getChannel(channel.getUrl()) != null)
                feeds.removeChannel(channel);
            base.Dispose();
        }

        /// <summary>Waits until the channel holds this many news items and is done loading.</summary>
        private void WaitForNews(int count)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Both conditions matter: after the second load, three items must be present and that
            // load must have finished.
            while (channel.getAllItems().Length < count || channel.isLoading())
            {
                // Fails after 20 seconds and shows the channel's last error, which usually tells
                // why the items never came.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20),
                    "The feed has " + channel.getAllItems().Length + " items, not " + count + "; last error: " + channel.getLastError());
                Thread.Sleep(50);
            }
        }

        private Channel Subscribe()
        {
            ProjectAreaWorkingCopy projectArea = OpenProjectArea();
            channel = FeedHelper.CreateFeedForProjectArea(Repository, projectArea.DTO);
            feeds.AddFeedToRepository(Repository, channel);
            return channel;
        }

        [Fact]
        public void SubscribesToTheFeedOfAProjectAreaAndReadsItsNews()
        {
            Subscribe();

            Assert.Same(channel, feeds.getChannel(channel.getUrl()));
            Assert.Equal(Repository.ConnectionInfo.RepositoryURI, channel.Info.RepositoryId);
            Assert.Equal(Level.PROJECT_AREA, channel.Info.Level);
            Assert.Equal(ProjectAreaId, channel.Info.ProjectAreaId);
            // Two items, because only the first two seeded events belong to this feed.
            WaitForNews(2);

            // The news of the project area's team provider, newest first as the feed has them.
            NewsItem[] news = channel.getAllItems();
            Assert.Equal(new[] { "Defect 1 was changed", "Team A was created" }, news.Select(n => n.getTitle()).ToArray());
            Assert.Equal("com.ibm.team.workitem.workItemChange", news[0].getCategory());
            Assert.Equal("_workItem000000000000001", news[0].getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, "itemId"));
            Assert.Equal(BobItemId, news[0].getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_MODIFIER));
            Assert.Equal("<b>Team A</b> joins Project One", news[1].getDescription());
            Assert.All(news, n => Assert.Same(channel, n.getChannel()));
            Assert.All(news, n => Assert.False(n.isIsRead()));
            Assert.Equal(2, channel.getUnreadCount());
            Assert.Null(channel.getLastError());
            // One bin per news item here, since the two items are aggregated separately.
            Assert.Equal(2, channel.AggregatedNewsItems.GetAllElements().Length);

            NewsEventArgs added;
            lock (newsEvents)
                added = Assert.Single(newsEvents);
            // The single event of the first load added exactly the channel's items, in the same
            // order.
            Assert.Equal(news.Select(n => n.getId()), added.AddedNews.Select(n => n.getId()));

            // The request named the project area and the logged-in user.
            RecordedRequest request = Server.Requests.Last(r => r.Path == FeedServices.FeedServicePath);
            Assert.Equal("alice", request.UserId);
            Assert.Contains(new KeyValuePair<string, string>("project_area_id", ProjectAreaId), request.Parameters);
            Assert.Contains(new KeyValuePair<string, string>("user", "alice"), request.Parameters);
        }

        [Fact]
        public void ALaterLoadAddsOnlyTheNewNews()
        {
            Subscribe();
            WaitForNews(2);
            // Has no description and no explicit time, unlike the seeded events.
            Server.Feeds.AddEvent("team", "com.ibm.team.workitem.workItemChange", "Defect 2 was created", null, "alice", ProjectAreaId);

            feeds.loadNews(channel);
            WaitForNews(3);

            // Sorted by date here rather than relying on where the later load puts its item among
            // the others.
            Assert.Equal(new[] { "Defect 2 was created", "Defect 1 was changed", "Team A was created" },
                channel.getAllItems().OrderByDescending(n => n.LastUpdatedDate).Select(n => n.getTitle()).ToArray());
            lock (newsEvents)
            {
                // One event per load: the first event added two items, the second added one.
                Assert.Equal(2, newsEvents.Count);
                Assert.Equal(new[] { "Defect 2 was created" }, newsEvents[1].AddedNews.Select(n => n.getTitle()).ToArray());
            }
            // The second request asked only for news since the newest one it had.
            RecordedRequest second = Server.Requests.Last(r => r.Path == FeedServices.FeedServicePath);
            string since = second.Parameters.Single(p => p.Key == "since").Value;
            // An unset date would format as the minimum DateTime; any other value shows the date
            // came from the news already held.
            Assert.NotEqual("0001-01-01T00:00:00Z", since);
        }

        [Fact]
        public void ABinHoldsUnreadNewsUntilItsNewsAreRead()
        {
            Subscribe();
            WaitForNews(2);

            // Before marking, every bin holds an unread item, so the check after marking proves
            // the read state reaches the bins.
            Assert.All(channel.AggregatedNewsItems.GetAllElements(), bin => Assert.True(bin.containsUnread()));
            FeedHelper.MarkAllNewsRead(channel);
            Assert.All(channel.AggregatedNewsItems.GetAllElements(), bin => Assert.False(bin.containsUnread()));
        }

        [Fact]
        public void MarksTheNewsReadAndUnsubscribes()
        {
            Subscribe();
            WaitForNews(2);
            string[] ids = channel.getAllItems().Select(n => n.getId()).ToArray();

            FeedHelper.MarkAllNewsRead(channel);

            Assert.All(channel.getAllItems(), n => Assert.True(n.isIsRead()));
            Assert.Equal(0, channel.getUnreadCount());
            // The feed model keeps the read items of the repository.
            HashSet<string> read = FeedModel.DefaultInstance.GetReadItemsTable(Repository.ConnectionInfo.RepositoryURI);
            // Every item marked read is recorded under the repository's URI, not only on the items
            // themselves.
            Assert.True(ids.All(read.Contains));

            FeedHelper.DeleteFeed(channel);

            Assert.Null(feeds.getChannel(channel.getUrl()));
            // Deleting the feed also empties the channel object that the test still holds.
            Assert.Empty(channel.getAllItems());
        }

        [Fact]
        public void ANewsNodeCollapsesAndExpandsAgainAfterItsFirstExpand()
        {
            Subscribe();
            WaitForNews(2);
            // Wraps the newest news item as a tree node.
            NewsItemWrapper node = new NewsItemWrapper(null, "news", NewsItemType.NEWSITEM, null, channel.getAllItems()[0], true);

            // The first expand creates the node's children. The collapse and re-expand after it
            // must only toggle the state.
            node.IsExpanded = true;
            node.IsExpanded = false;
            Assert.False(node.IsExpanded);
            node.IsExpanded = true;
            Assert.True(node.IsExpanded);
            // That first expand made exactly one child, which has a file on disk, and the test
            // deletes it.
            File.Delete(((NewsItemWrapper)Assert.Single(node.Children)).FileName);
        }
    }
}
