/*
 * Downloads feed channels and reloads each one on a timer. LoadChannel cancels any pending run and
 * downloads through a FeedCreator cached per channel. It hands the parsed items to the
 * FeedManager, then schedules the next run on a per-channel OperationRunner whose callback calls
 * LoadChannel again. The parser map and the runner map each have their own lock, and the two locks
 * are taken one after the other, never nested. CancelChannel and dispose drop channels from both
 * maps and cancel their runners.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.utils;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using System.ServiceModel.Syndication;
using System.Linq.Expressions;
using com.ibm.team.feeds.impl;
using System.Diagnostics;

namespace com.ibm.team.feeds
{
    public class LoadManager
    {
        private FeedManager fNewsManager;

        /// <summary>
        /// Guards fChannelToFeedParser; the parsing itself runs outside this lock.
        /// </summary>
        private object feedParserLock = new object();

        /// <summary>
        /// One FeedCreator per channel, created on the first download and reused on later loads
        /// until CancelChannel removes it or dispose clears the map.
        /// </summary>
        private Dictionary<Channel, FeedCreator> fChannelToFeedParser;

        private object operationRunnerLock = new object();

        /// <summary>
        /// One runner per channel; unschedule cancels a runner but leaves it in the map so schedule
        /// can reuse it.
        /// </summary>
        private Dictionary<Channel, OperationRunner<Channel, object>> fOperationRunners;

        public LoadManager(FeedManager newsManager)
        {
            fNewsManager = newsManager;
            fChannelToFeedParser = new Dictionary<Channel, FeedCreator>();
            fOperationRunners = new Dictionary<Channel, OperationRunner<Channel, object>>();
        }

        /// <summary>
        /// Tears a channel down: forgets its parser, cancels any pending reload, drops its runner
        /// and disposes the channel. The cast throws InvalidCastException if the channel is not a
        /// ChannelImpl, and a null channel is ignored.
        /// </summary>
        public void CancelChannel(Channel channel)
        {
            if (channel == null) return;

            lock (feedParserLock)
            {
                fChannelToFeedParser.Remove(channel);
            }
            unschedule(channel);
            lock (operationRunnerLock)
            {
                fOperationRunners.Remove(channel);
            }
            ((ChannelImpl)channel).Dispose();
        }

        public void LoadChannel(Channel channel, IProgressMonitor monitor)
        {
            // Cancels any pending timed run, since this load schedules the next one itself further
            // down.
            unschedule(channel);

            // Within this class the loading flag is cleared only by the completion callback that
            // schedule registers.
            channel.setIsLoading(true);
            FeedManager.getDefault().fireChannelStatusChangedEvent(new ChannelEventArgs(channel, false));

            try
            {
                // One unit of work; Done runs in the finally block even if download throws.
                monitor.BeginWork("" , 1);
                this.download(channel, monitor);
            } finally {
                monitor.Done();
            }

            // Positive intervals are minutes and negative ones are seconds: 5 gives 5*1000*60 =
            // 300000 ms, and -30 gives 30*1000 = 30000 ms. An interval of 0 schedules nothing, so
            // the channel reloads only when LoadChannel is called again.
            if (channel.getUpdateInterval() > 0)
            {
                schedule(channel, channel.getUpdateInterval() * 1000 * 60);
            }
            else if (channel.getUpdateInterval() < 0)
            {
                schedule(channel, channel.getUpdateInterval() * -1 * 1000);
            }            
           
            try
            {
                // Blocks the calling thread for one second after scheduling; any exception from
                // the sleep is swallowed.
                System.Threading.Thread.Sleep(1000);
            }
            catch {}
        }

        /// <summary>
        /// Fetches and parses a channel's feed and passes its items to the FeedManager. Every
        /// exception is caught here and recorded on the channel instead of reaching LoadChannel.
        /// </summary>
        private void download(Channel channel, IProgressMonitor monitor)
        {
            try
            {
                FeedCreator feedParser = null;

                // Gets or creates the channel's parser under the lock, so concurrent loads of one
                // channel share a single FeedCreator and Add never meets a duplicate key.
                lock (feedParserLock)
                {
                    if (fChannelToFeedParser.ContainsKey(channel))
                    {
                        feedParser = fChannelToFeedParser[channel];
                    }
                    if (feedParser == null)
                    {
                        feedParser = new FeedCreator(channel, this);
                        fChannelToFeedParser.Add(channel, feedParser);
                    }
                }

                SyndicationFeed feed = feedParser.parseFeed(monitor);

                // Only an empty title or one of the two placeholder texts is replaced by the
                // feed's own title; a title set any other way is kept.
                if (String.IsNullOrEmpty(channel.getTitle()) ||
                        FeedsLibraryResources.LoadManager_NO_TITLE.Equals(channel.getTitle()) ||
                            FeedsLibraryResources.LoadManager_LOADING.Equals(channel.getTitle())) {

                        
                    channel.setTitle(feed.Title.Text);
                    FeedManager.getDefault().fireChannelEditedEvent(new ChannelEventArgs(channel,true));
                }

                List<NewsItem> news = new List<NewsItem>();

                // Each syndication item is wrapped as a NewsItemImpl, and the whole batch goes to
                // AddNews in one call.
                foreach (SyndicationItem item in feed.Items)
                {
                    NewsItem wrapper = new NewsItemImpl(item);
                    news.Add(wrapper);
                }

                this.fNewsManager.AddNews(channel, news);
                // Records the load time as DateTime.Now.Ticks in text form, keyed by feed URL and
                // by the current user of the channel's repository; this runs only after a
                // successful parse.
                FeedTimeStampManager.Instance.UpdateTimeStamp(channel.getUrl(), ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(channel.Info.RepositoryId), (DateTime.Now.Ticks.ToString()));

            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Failed to parse feed" + e.ToString());
                // On failure an empty or still-loading title becomes the no-title text. A title
                // that already is the no-title text stays as it is and fires no further edited
                // event.
                if (String.IsNullOrEmpty(channel.getTitle()) || FeedsLibraryResources.LoadManager_LOADING.Equals(channel.getTitle())) {
                    channel.setTitle(FeedsLibraryResources.LoadManager_NO_TITLE);
                    FeedManager.getDefault().fireChannelEditedEvent(new ChannelEventArgs(channel, true));
                }

                // Detailed error message, useful for diagnostics
                String oldError = formatException(e);

                // Stores the full exception text, stack trace included, as the channel's last
                // error.
                channel.setLastError(oldError);
            }
           
        }
        private String formatException(Exception e)
        {
            return e.ToString();
        }

        /// <summary>
        /// Gets or creates the channel's runner, replacing a null map entry, and cancels whatever
        /// that runner has pending. For a positive delay it then schedules LoadChannel to run again
        /// after that many milliseconds.
        /// </summary>
        private void schedule(Channel channel, int timeInMillisec)
        {
            OperationRunner<Channel, object> runner;
            lock (operationRunnerLock) {
                if (fOperationRunners.ContainsKey(channel) ) {
                    runner = fOperationRunners[channel];
                    if ( runner == null ) {
                        runner = new OperationRunner<Channel, Object>(new HiddenProgressViewer());
                        fOperationRunners[channel] = runner;
                    }
                }
                else {
                    runner = new OperationRunner<Channel, Object>(new HiddenProgressViewer());
                    fOperationRunners.Add(channel, runner);
                }

            }
            
            if (runner != null && runner.CanCancel)
            {
                runner.Cancel();
            }
            if (timeInMillisec > 0)
            {
                // The work delegate reloads the channel, which in turn schedules the following
                // run. The completion delegate ignores its result, cancel and error arguments,
                // clears the loading flag and fires a status event.
                runner.Schedule(timeInMillisec, delegate(Channel c, IProgressMonitor monitor) {
                    LoadChannel(c, monitor);
                    return null; },
                    channel,
                     delegate(Channel ch, Object result, bool isCancelled, Exception error)
                     {
                         ch.setIsLoading(false);
                         FeedManager.getDefault().fireChannelStatusChangedEvent(new ChannelEventArgs(ch, false));
                     }
                     );
            }
        }
        /// <summary>
        /// Cancels a channel's pending run if it can be cancelled, keeping the runner in the map; a
        /// channel with no runner is left alone.
        /// </summary>
        public void unschedule(Channel channel)
        {
            OperationRunner<Channel, Object> runner;
            lock (operationRunnerLock) {
                if (fOperationRunners.ContainsKey(channel)) {
                    runner = fOperationRunners[channel];
                    if (runner != null && runner.CanCancel) {
                        runner.Cancel();
                    }
                }
            }
       }

        /// <summary>
        /// Cancels every runner, then empties both maps; the channels themselves are not disposed
        /// here.
        /// </summary>
        public void dispose()
        {
            lock (operationRunnerLock) {
                foreach (OperationRunner<Channel, Object> runner in fOperationRunners.Values) {
                    if (runner != null && runner.CanCancel) {
                        runner.Cancel();
                    }
                }
                fOperationRunners.Clear();
            }

            lock (feedParserLock) {
                fChannelToFeedParser.Clear();
            }
        }
    }
}
