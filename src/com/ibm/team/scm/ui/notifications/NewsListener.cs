using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.filesystem.ui;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.notifications
{
    /// <summary>
    /// Listens for newly added feed news and, for delivery and baseline-delivery items only, shows
    /// a popup and can refresh the open pending changes view.
    /// </summary>
    public class NewsListener
    {
        /// <summary>
        /// Only items in these two categories are ever considered; every other category is dropped
        /// before any disk or server work.
        /// </summary>
        private static readonly HashSet<String> CATEGORIES = new HashSet<String>
            {
                com.ibm.team.scm.common.events.ScmEventConstants.EVENT_CATEGORY_DELIVERY,
                com.ibm.team.scm.common.events.ScmEventConstants.EVENT_CATEGORY_BASELINEDELIVERY,
            };

        private const string WORKSPACE_ATTRIBUTE_NAME = "Workspace";
        private static NewsListener instance;
        private readonly Dictionary<String, Workspace> WorkspaceCache;

        /// <summary>
        /// Creates the single listener at most once, so repeat calls never subscribe a second
        /// handler to the mediator.
        /// </summary>
        public static void InitNewsListener()
        {
            if (instance == null)
            {
                instance = new NewsListener();
            }
        }

        private NewsListener()
        {
            WorkspaceCache = new Dictionary<String, Workspace>();
            // The subscription is never removed, so the listener and its workspace cache live for
            // the rest of the session.
            FeedsEventMediator.DefaultInstance.NewsStatusChanged += OnNewsStatusChanged;
        }

        /// <summary>
        /// A null AddedNews list means nothing to do; an empty one falls through and yields no
        /// notifiable events.
        /// </summary>
        private void OnNewsStatusChanged(object sender, NewsEventArgs args)
        {
            NewsItem[] newsItemList = args.AddedNews;
            if (newsItemList == null) return;

            // Cache the download times of channels we care about to avoid reading it multiple times off disk
            Dictionary<string, DateTime> downloadTimeCache = new Dictionary<string, DateTime>(5);
            List<NewsItem> notifiableEvents = new List<NewsItem>();

            try
            { 
                foreach (NewsItem n in newsItemList)
                {
                    // The category test runs first so that IsEventNew, which may read the download
                    // time off disk, only runs for relevant items.
                    if (CATEGORIES.Contains(n.getCategory()) && IsEventNew(n, downloadTimeCache))
                    {
                        notifiableEvents.Add(n);
                    }
                }
                // The cache is per event, so download times are read fresh for each batch of news.
                downloadTimeCache = null; // Release memory
                
                if (notifiableEvents.Count > 0)
                {
                    // All new items of one batch go out together, which lets a single popup cover
                    // several deliveries.
                    ProcessDeliverEvents(notifiableEvents, args.Dispatcher);
                }
            }
            catch (Exception e)
            {
                // We don't want to crash because of a problem in event processing, because then no other subscribers will get any events if they got one
                // Log and ignore
                string msg = "Error processing news items. Notification skipped for these events";
                RTCTrace.Msg(TraceLevel.Warning, msg + e);
            }
        }

        private void ProcessDeliverEvents(IList<NewsItem> items, Dispatcher dispatcher)
        {
            // The workspace comes from the first item only; the whole batch is assumed to belong
            // to that workspace.
            Workspace workspace = GetWorkspace(items);

            // With no workspace id, no repository or no workspace from the server, no popup is
            // shown and no refresh happens.
            if (workspace != null)
            {
                DeliverEventNotification deliverNotification = new DeliverEventNotification(items, workspace, dispatcher);
                deliverNotification.DisplayPopup();

                // The pending changes refresh is opt-in and happens only after the popup has been
                // raised.
                if (ScmPreferences.Instance.SyncPCWithFeedsDeliverEvents)
                {
                    AbstractPendingChangesControl pendingChangesView = PendingChangesView();
                    if (pendingChangesView != null)
                    {
                        pendingChangesView.RefreshIfRequired(workspace);
                    }
                }
            }   
        }

        /// <summary>
        /// Returns null for a null or empty collection, or when the workspace cannot be resolved.
        /// </summary>
        private Workspace GetWorkspace(ICollection<NewsItem> newsItems)
        {
            Workspace workspace = null;

            if (newsItems == null || newsItems.Count < 1)
            {
                return null;
            }

            NewsItem item =  newsItems.ElementAt(0);
            string workspaceId = ExtractWorkspaceId(item);
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(item.getChannel().Info.RepositoryId);

            if (!string.IsNullOrEmpty(workspaceId) && repository != null) {
                workspace = GetWorkspaceFromWorkspaceId(repository, workspaceId);
            }

            return workspace;
        }

        /// <summary>
        /// Treats an item as the user's own when no current contributor is known, or when the
        /// modifier attribute matches that contributor.
        /// </summary>
        private bool IsMine(NewsItem newsItem)
        {
            string currentContributorId = ClientFeedUtils.INSTANCE.GetCurrentContributorId(newsItem);
            if (currentContributorId == null)
            {
                return true;
            }

            string modifierId = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_MODIFIER);
            if (currentContributorId.Equals(modifierId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if a newsItem was received after the last time a feed was downloaded.
        /// It uses the current user of the item's repository and the feed's URI to determine the download time.
        /// If the download time is not currently in the cache, that time will be fetched and added to the cache and returned.
        /// If the download time is in the cache then it will be returned.
        /// </summary>
        /// <param name="newsItem">NewsItem to check</param>
        /// <param name="downloadTimeCache">A cache from URI to last download time</param>
        private bool IsEventNew(NewsItem newsItem, Dictionary<string, DateTime> downloadTimeCache)
        {
            String feedUri = newsItem.getChannel().getUrl();
            DateTime feedTime;

            if (downloadTimeCache.ContainsKey(feedUri))
            {
                feedTime = downloadTimeCache[feedUri];
            }
            else
            {
                string currentUser = ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(newsItem.getChannel().Info.RepositoryId);
                DateTime lastDownloadTime = FeedTimeStampManager.Instance.GetLastDownloadTime(feedUri, currentUser);
                // Converted to UTC so it compares against the item's UtcDateTime; mixing local and
                // UTC times would shift the cut-off by the zone offset.
                feedTime = lastDownloadTime.ToUniversalTime();
                downloadTimeCache.Add(feedUri, feedTime);

            }
            // Strictly later only: an item stamped exactly at the last download time counts as
            // old.
            return newsItem.LastUpdatedDate.UtcDateTime.CompareTo(feedTime) > 0;
        }

        private string ExtractWorkspaceId(NewsItem newsItem)
        {
            string workspaceUuid = newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, WORKSPACE_ATTRIBUTE_NAME);
            return workspaceUuid;
        }

        private Workspace GetWorkspaceFromWorkspaceId(ITeamRepository repository, String workspaceId)
        {
            Workspace workspace = null;

            if (!string.IsNullOrEmpty(workspaceId))
            {
                // Cached workspaces are never evicted or refreshed, so later changes to a
                // workspace are not seen here.
                if (WorkspaceCache.ContainsKey(workspaceId)) {
                    return WorkspaceCache[workspaceId];
                }

                ScmClient scmClient = ScmClient.DefaultInstance;
                // A blocking server call with no progress reporting, made on the thread that
                // raised the news event.
                com.ibm.team.scm.rest.dto.WorkspaceDTO workspaceDTO = scmClient.GetWorkspace(repository, workspaceId, new NullProgressMonitor());
                if (workspaceDTO != null ) {
                    
                    workspace = workspaceDTO.Workspace;  // Just caching only the workspace for now
                    // Checked again before Add so a duplicate key can never throw here.
                    if (!WorkspaceCache.ContainsKey(workspaceId)) {
                        WorkspaceCache.Add(workspaceId, workspace);
                    }
                }
            }

            return workspace;
        }

        /// <summary>
        /// Fetch current instance of pending changes view if open.
        /// Not capable of opening the view, hence returns only if open.
        /// </summary>
        /// <returns>AbstractPendingChangesControl of the open pc view.</returns>
        private AbstractPendingChangesControl PendingChangesView()
        {
            // Null when the view is not open; callers must check.
            return FilesystemClientUIEnvironment.CurrentPendingChangesView;
        }       
    }
}
