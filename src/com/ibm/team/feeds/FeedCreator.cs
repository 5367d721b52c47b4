/*
 * Fetches and parses the syndication feed for one Channel, either from a local file URL or over
 * the network from a team repository or an external server. parseFeed is the entry point: it
 * checks the channel's refresh flag and last error, builds the request URI with PrepareRequestUri,
 * and then either reads the file through ParseLocal or downloads bytes with FetchFeedsData and
 * loads them with XmlParserUtil's reader settings. PrepareRequestUri substitutes the user into the
 * URL and appends since/maxResults query parameters worked out from the items the channel already
 * holds. The last feed produced is kept in fCachedFeed and returned whenever no URI can be built,
 * and fCachedUserId ties that cache to one user, so a change of user clears it along with the
 * channel's news items. When an external feed fails authentication, a login dialog is shown
 * through the feed manager's dispatcher and the fetch is retried with the entered credentials.
 */
namespace com.ibm.team.feeds
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.ServiceModel.Syndication;
    using System.Xml;

    using com.ibm.team.feeds.model;
    using com.ibm.team.feeds.utils;
    using com.ibm.team.feeds.resources;
    using com.ibm.team.foundation.core.exception;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.foundation.core.web;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.client.internalimpl;

    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.wpf;
    using System.Windows.Threading;
    using System.Windows;

    /// <summary>
    /// The "Feed creator" component of the Feeds Library.
    /// </summary>
    public class FeedCreator
    {

        /// <summary>
        /// Parameterless callback type for the code that FetchFeedsData runs on the dispatcher
        /// thread when authentication fails.
        /// </summary>
        private delegate void ShowAuthenticationDialog();

        #region Variables

        /// <summary>
        /// Page size sent as maxResults on incremental fetches, that is, when the channel already
        /// holds an item updated later than DateTime(0) and no full reload was requested.
        /// </summary>
        private const int MAX_RESULTS_PER_REQUEST = 1000;
        /// <summary>
        /// Threshold for the channel's item limit: on a full reload, a limit below this value is
        /// sent as maxResults, while this value itself is never sent.
        /// </summary>
        private const int DEFAULT_RESULTS_PER_REQUEST = 100;

        /// <summary>
        /// Feed last returned by parseFeed or created by returnCached; set back to null when the
        /// user id substituted into the URL changes.
        /// </summary>
        private SyndicationFeed fCachedFeed = null;
        private Channel fChannel;
        private readonly LoadManager fLoadManager;
        /// <summary>
        /// User id last substituted into the URL, or copied from an external channel's credentials;
        /// it is null until the first substitution, so the first user never clears the cache.
        /// </summary>
        private string fCachedUserId = null;
        /// <summary>
        /// Connection settings used only for external feeds; for repository feeds it stays null and
        /// the ITeamRepository connection is used instead.
        /// </summary>
        private readonly WebConnectionInfo webConnectionInfo;

        #endregion

        #region Methods

        /// <summary>
        /// The feed creator.
        /// </summary>
        /// <param name="channel"> the feed definition </param>
        /// <param name="loadManager"> the loader that will wait for us </param>
        public FeedCreator(Channel channel, LoadManager loadManager)
        {
            this.fChannel = channel;
            this.fLoadManager = loadManager;

            // External feeds get their own connection info pointing at the channel URL with empty
            // credentials; FetchFeedsData later copies the channel's user name and password into
            // them.
            if (channel.IsExternalFeed)
            {
                this.webConnectionInfo = new WebConnectionInfo();

                this.webConnectionInfo.ServerUrl = channel.getUrl();
                this.webConnectionInfo.NetworkCredentials = new NetworkCredential();
            }
        }

        /// <summary>
        /// Parses a syndication feed and creates conversions.
        /// </summary>
        /// <param name="monitor">The progress monitor against which to report any progress made.</param>
        /// <returns> A SyndicationFeed object. If no single result, returns a new SyndicationFeed with no items. </returns>
        public SyndicationFeed parseFeed(IProgressMonitor monitor)
        {
            string lastError = fChannel.getLastError();
            // The refresh flag is consumed here, so only the first call after an explicit refresh
            // skips the stored-error check.
            bool refresh = fChannel.isExplicitRefresh();
            fChannel.setExplicitRefresh(false);

            if (!refresh)
            {
                // Without an explicit refresh, a stored authentication error stops the fetch by
                // throwing with a fixed message instead of contacting the server again; an
                // explicit refresh goes ahead and tries again.
                if (lastError != null && lastError.StartsWith(FeedsLibraryResources.MESSAGE_AUTHENTICATION_ERROR))
                {
                    // Ensures that user will be prompted for authentication again
                    throw new Exception("-401");
                }
            }

            // A null URI means the repository id is empty or the repository is missing, not logged
            // in or in an error state; the cached feed, or a new empty one, is returned, and any
            // error set by PrepareRequestUri stays on the channel.
            String uri = PrepareRequestUri();

            if (uri == null)
            {
                return returnCached();
            }

            byte[] result = null;

            SyndicationFeed syndicationFeed = null;
            // Local feeds are read straight from the channel URL by ParseLocal, so the prepared
            // URI with its appended query parameters is not used for them.
            if (isLocalFeed(fChannel)) 
            {
                syndicationFeed = ParseLocal(monitor);
            } 
            else
            {
                // FetchFeedsData gives null on any failed fetch, including a cancelled login, and
                // an empty feed is then produced below.
                result = FetchFeedsData(uri);

                if (result != null) 
                {
                    try
                    {
                        MemoryStream stream = new MemoryStream(result);
                        // Only XmlException is caught around loading, so any other exception
                        // thrown by the reader or by SyndicationFeed.Load propagates to the
                        // caller.
                        XmlReaderSettings settings = XmlParserUtil.GetSafeXmlReaderSettings();


                        XmlReader reader = XmlReader.Create(stream, settings);
                        syndicationFeed = SyndicationFeed.Load(reader);
                        stream.Close();
                    }
                    catch (XmlException e )
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Exception occurred while parsing feed: " + e);                
                    }                
                }
            }

            // A failed fetch or parse still yields an empty feed, which replaces the cache and
            // clears the channel's last error just like a successful load.
            if (syndicationFeed == null)
            {
                syndicationFeed = new SyndicationFeed();
            }

            fCachedFeed = syndicationFeed;
            fChannel.setLastError(null);

            return syndicationFeed;
        }

        /// <summary>
        /// Parses a syndication feed from a local file.
        /// </summary>
        /// <param name="monitor">The progress monitor against which to report any progress made.</param>
        /// <returns> A SyndicationFeed object. If the channel has no URL, returns the cached feed. </returns>
        public SyndicationFeed ParseLocal(IProgressMonitor monitor)
        {
            String lastError = fChannel.getLastError();
            String uri = fChannel.getUrl();

            // A null URL returns the cached feed; otherwise XmlReader opens the URL itself, and
            // reader or parse errors are not caught here.
            if (uri == null) 
            {
                return returnCached();
            }            

            XmlReader reader = XmlReader.Create(uri);
            return SyndicationFeed.Load(reader);
        }

        /// <summary>
        /// Creates an empty feed on demand so callers never receive null, and stores it so later
        /// calls return that same instance until parseFeed replaces it.
        /// </summary>
        private SyndicationFeed returnCached()
        {
            if (fCachedFeed == null)
            {
                SyndicationFeed feed = new SyndicationFeed();
                fCachedFeed = feed;
                return feed;
            }

            return fCachedFeed;
        }

        /// <summary>
        /// Cuts the URL at the first occurrence of the user parameter marker and appends the
        /// URL-encoded user id, so anything after the marker is dropped; if the marker starts at
        /// index 30, the result is the first 30 characters followed by the encoded id. A null or
        /// empty user id, or a marker at index 0 or absent, returns the URL unchanged and leaves
        /// fCachedUserId as it was.
        /// </summary>
        private string ReplaceUserParameter(string url, string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return url;
            }

            int indexOfUser = url.IndexOf(FeedsConstants.USER_PARAMETER);
            if (indexOfUser > 0)
            {
                // A different user id invalidates data fetched for the previous user, so the
                // channel's news items and the cached feed are cleared, except on the first
                // substitution, when no user has been recorded yet.
                if (!userId.Equals(this.fCachedUserId))
                {
                    if (this.fCachedUserId != null)
                    {
                        this.fChannel.clearNewsItems();
                        this.fCachedFeed = null;
                    }

                    this.fCachedUserId = userId;
                }

                String baseString = url.ToString().Substring(0, indexOfUser);
                baseString += FeedsUtils.EncodeURLPart(userId);
                return baseString;
            }

            return url;
        }


        private bool isLocalFeed(Channel channel)
        {
            String url = channel.getUrl();
            if (!String.IsNullOrEmpty(url))
            {
                if (url.StartsWith("file:///"))
                {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Prepare the syndication feed request URI. Replaces parameters and such.
        /// </summary>
        /// <returns> the syndication feed request URI, or null if it cannot be built </returns>
        private String PrepareRequestUri()
        {
            String uri = fChannel.getUrl();

            // Repository feeds need a logged-in repository: an empty repository id gives null
            // without recording an error, a missing repository records a contact failure, and an
            // error state or an uninitialised state records that authentication is required.
            if (!fChannel.IsExternalFeed)
            {
                if (string.IsNullOrEmpty(this.fChannel.Info.RepositoryId))
                {
                    return null;
                }

                ITeamRepository repository = this.GetRepository(this.fChannel.Info.RepositoryId);

                if (repository == null)
                {
                    fChannel.setLastError(FeedsLibraryResources.FailedToContact);
                    return null;
                }

                if (repository.ErrorState != TeamRepositoryErrorState.NO_ERROR)
                {
                    fChannel.setLastError(FeedsLibraryResources.LoadManager_AUTH_REQUIRED);
                    return null;
                }               
             
                if (repository.State != TeamRepositoryState.INITIALIZED)
                {
                    fChannel.setLastError(FeedsLibraryResources.LoadManager_AUTH_REQUIRED);
                    return null;
                }

                // The current user is looked up by the repository's URI and substituted into the
                // URL, which clears the cache if the user has changed.
                String userId = ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(repository.ConnectionInfo.RepositoryURI);
                uri = ReplaceUserParameter(uri, userId);
            }
            else
            {
                // External feeds substitute the channel's configured user name instead of a
                // repository user.
                uri = ReplaceUserParameter(uri, this.fChannel.Username);
            }

            // The suffix starts with '&', so it extends a URL that already carries a query string;
            // it is empty for URLs without the feed service name.
            uri += GetSinceAndMaxResultsParam();
            return uri;
        }

        /// <summary>
        /// Gets the corresponding repository for the given URI.
        /// </summary>
        /// <param name="repositoryUri">The repository URI.</param>
        /// <returns></returns>
        public ITeamRepository GetRepository(string repositoryUri)
        {
            // Returns a repository only when it is already initialised; an empty id, an unknown
            // repository or one in any other state gives null.
            if (!string.IsNullOrEmpty(repositoryUri))
            {
                ITeamRepository result = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUri);
                if (result != null &&
                    result.State == TeamRepositoryState.INITIALIZED)
                {
                    return result;
                }

            }

            return null;
        }

        private byte[] FetchFeedsData(String requestUri)
        {
            byte[] result = null;

            if (fChannel.IsExternalFeed)
            {
                // Credentials are copied only when the channel's user or password differs from the
                // ones currently held by the connection.
                if (fChannel.ExternalAuthenticationNeeded && (this.webConnectionInfo.NetworkCredentials == null
                    || !string.Equals(fChannel.Username, this.webConnectionInfo.NetworkCredentials.UserName)
                    || !string.Equals(fChannel.Password, this.webConnectionInfo.NetworkCredentials.Password)))
                {
                    // With no credentials object on the connection, nothing is copied, but the
                    // user id is still recorded below.
                    if (this.webConnectionInfo.NetworkCredentials != null)
                    {
                        this.webConnectionInfo.NetworkCredentials.UserName = fChannel.Username;
                        this.webConnectionInfo.NetworkCredentials.Password = fChannel.Password;
                    }

                    // Keeps fCachedUserId in step with the credentials in use, so the next
                    // ReplaceUserParameter call with the same name does not clear the feed.
                    this.fCachedUserId = fChannel.Username;
                }

                try
                {
                    // An authentication failure is handled on its own below; every other exception
                    // from Invoke is logged and gives null.
                    result = FeedsUtils.Invoke(null, requestUri, webConnectionInfo);
                }
                catch (WebAuthenticationFailedException)
                {
                    // We are unauthenticated.

                    ShowAuthenticationDialog uiThreadCode = () =>
                    {
                        // Runs on the dispatcher thread. On OK, the entered credentials are stored
                        // on the channel, authentication is flagged as needed, and the fetch is
                        // retried recursively; the retry's result reaches this call through the
                        // captured result variable, and a retry that fails authentication again
                        // shows another dialog.
                        SimpleAuthenticationDialog authDialog = new SimpleAuthenticationDialog(this.webConnectionInfo.ServerUrl, "Feeds");
                        WPFUtil.ShowModalDialog(authDialog);
                        if ((authDialog.DialogResult == true))
                        {
                            fChannel.Username = authDialog.Username;
                            fChannel.Password = authDialog.Password;
                            fChannel.ExternalAuthenticationNeeded = true;

                            result = FetchFeedsData(requestUri);
                        }
                        else
                        {
                            // Cancelling removes the channel from the load manager's schedule so
                            // it is not fetched again, and the result stays null.
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Authentication failed, and user has cancelled authentication dialog. There is no need to load data again, since it will fail anyway. So unscheduling the feed.");
                            this.fLoadManager.unschedule(fChannel);                            
                        }
                    };

                    // Input priority queues the dialog behind pending input on the dispatcher of
                    // the feed manager, and the fetch waits for the dialog and any retry.
                    FeedManager.getDefault().Dispatcher.Invoke(DispatcherPriority.Input, uiThreadCode);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Failed to Invoke GetFeedContent: " + e);
                    result = null;
                }
            }
            else
            {
                // Repository feeds use the repository's own connection, and any exception from
                // Invoke is logged and gives null.
                ITeamRepository repository = this.GetRepository(this.fChannel.Info.RepositoryId);
                try
                {
                    result = FeedsUtils.Invoke(null, requestUri, repository);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Failed to Invoke GetFeedContent: " + e);
                    result = null;                    
                }
            }
     
            return result;
        }

        /// <summary>
        /// Builds the query suffix for incremental fetches. since is the newest LastUpdatedDate
        /// among the channel's items, and maxResults=1000 is added when any item is later than
        /// DateTime(0); with no items, only since at DateTime(0) is sent. For example, items
        /// updated at 10:00 and 11:00 give maxResults=1000 and since set to 11:00 in ISO 8601.
        /// </summary>
        private string GetSinceAndMaxResultsParam()
        {
            if (fChannel.getUrl().IndexOf(FeedsConstants.FEED_SERVICE_NAME) == -1)
            {
                return string.Empty;
            }

            bool maxResults = false;
            NewsItem[] newsItems = fChannel.getAllItems();
            DateTime lastUpdate = new DateTime(0);
            if (!fChannel.ReloadAll)
            {
                foreach (NewsItem newsItem in newsItems)
                {
                    DateTime currentLastUpdate = newsItem.LastUpdatedDate.DateTime;
                    if (lastUpdate.CompareTo(currentLastUpdate) < 0)
                    {
                        maxResults = true;
                        lastUpdate = currentLastUpdate;
                    }
                }
            }
            else
            {
                // A full reload happens once, because the flag is reset here; since stays at
                // DateTime(0) so everything is requested, and an item limit below 100, such as 20,
                // is sent as maxResults=20, while a larger limit sends no maxResults.
                fChannel.ReloadAll = false;
                if (fChannel.IsLimitItem && fChannel.getItemLimit() < DEFAULT_RESULTS_PER_REQUEST)
                {
                    return "&maxResults=" + fChannel.getItemLimit() + "&since=" + DateUtils.FormatTimeISO8601(lastUpdate);
                }
            }

            try
            {
                // A formatting failure is logged, and then no parameters are appended at all.
                return maxResults ? "&maxResults=" + MAX_RESULTS_PER_REQUEST + "&since=" + DateUtils.FormatTimeISO8601(lastUpdate) : "&since=" + DateUtils.FormatTimeISO8601(lastUpdate);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Failed to set since query parameter in feed request: " + e);
            }

            return string.Empty;
        }

        #endregion
    }
}
