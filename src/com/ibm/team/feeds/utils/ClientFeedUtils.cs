/*
 * Caches, per repository URI, the contributor logged in there and that contributor's user id, and
 * uses them to tell how the current user relates to a news item. The constructor seeds both caches
 * from repositories already logged in, then subscribes to repository events: login adds entries,
 * logout or removal drops them, and a change of connection properties replaces them. Lookups start
 * from a news item's default-repository-URL attribute, resolve the repository and its contributor,
 * and compare the contributor's item id with the owner, creator, modifier, subscriber and consumer
 * attributes. Writes to the caches happen under fgLock, and Dispose clears both caches and
 * detaches the handlers.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.feeds.model;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds.utils
{
    public class ClientFeedUtils
    {
        /// <summary>
        /// Shared instance, created by the first read of INSTANCE.
        /// </summary>
        private static ClientFeedUtils fgInstance;
        /// <summary>
        /// Guards writes to both caches; read and the three event handlers take it before changing
        /// either dictionary.
        /// </summary>
        private readonly object fgLock = new object();
        /// <summary>
        /// Keyed by ConnectionInfo.RepositoryURI; a contributor is stored even when its UserId is
        /// null.
        /// </summary>
        private readonly Dictionary<String, Contributor> fRepoToContributorId;
        /// <summary>
        /// Gets an entry only when the contributor's UserId is non-null, so it can hold fewer keys
        /// than fRepoToContributorId.
        /// </summary>
        private readonly Dictionary<String, String> fRepoToContributorUserId;

        /// <summary>
        /// The dictionaries must exist before read fills them; read covers repositories already
        /// logged in, and the listeners attached afterwards cover later changes.
        /// </summary>
        protected ClientFeedUtils ()
        {
            fRepoToContributorId = new Dictionary<String, Contributor>();
            fRepoToContributorUserId = new Dictionary<String, String>();
            read();
            initListeners();
        }

        /// <summary>
        /// The first access runs the constructor, which queries the connected repositories and
        /// subscribes to repository events; later accesses return the same object.
        /// </summary>
        public static ClientFeedUtils INSTANCE
        {
            get
            {
                if (fgInstance == null)
                {
                    fgInstance = new ClientFeedUtils();
                }
                return fgInstance;
            }
        }

        /// <summary>
        /// Checks the relations in a fixed priority, owner, creator, modifier, subscribers, then
        /// consumers, and returns the first match; a user who is both creator and subscriber gets
        /// SUBJREL_CREATOR. It returns SUBJREL_UNKNOWN when the item has no repository URL, no
        /// contributor is found, or nothing matches.
        /// </summary>
        public String getRelation(NewsItem newsItem)
        {
            String userItemId = GetCurrentContributorId(newsItem);
            if (userItemId == null)
            {
                return FeedsConstants.SUBJREL_UNKNOWN;
            }

            String relation;
            relation = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI,
                                                        FeedsConstants.CUSTOM_TAG_OWNER);
            if (relation != null)
            {
                if (userItemId.Equals(relation))
                {
                    return FeedsConstants.SUBJREL_OWNER; //$NON-NLS-1$
                }
            }

            relation = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI,
                                                   FeedsConstants.CUSTOM_TAG_CREATOR);
            if (relation != null)
            {
                if (userItemId.Equals(relation))
                {
                    return FeedsConstants.SUBJREL_CREATOR; //$NON-NLS-1$
                }
            }

            relation = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI,
                                                   FeedsConstants.CUSTOM_TAG_MODIFIER);
            if (relation != null)
            {
                if (userItemId.Equals(relation))
                {
                    return FeedsConstants.SUBJREL_MODIFIER; //$NON-NLS-1$
                }
            }

            // Subscriber ids sit under indexed tags formed by appending the index to the tag name;
            // a count of "2" checks index 0 and index 1. Int32.Parse throws FormatException on
            // non-numeric text, and a count of zero or less checks nothing.
            String count = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI,
                                                       FeedsConstants.CUSTOM_TAG_SUBSCRIBER_COUNT);
            if (count != null)
            {
                int number = Int32.Parse(count);
                for (int i = 0; i < number; i++)
                {
                    relation = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI,
                                                           FeedsConstants.CUSTOM_TAG_SUBSCRIBER_INDEXED + i);
                    if (relation != null)
                    {
                        if (userItemId.Equals(relation))
                        {
                            return FeedsConstants.SUBJREL_SUBSCRIBER; //$NON-NLS-1$
                        }
                    }
                }
            }

            // Same indexed scan as for subscribers, but over consumer tags; it is reached only
            // when no earlier relation matched.
            count = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI,
                                                FeedsConstants.CUSTOM_TAG_CONSUMER_COUNT);
            if (count != null)
            {
                int number = Int32.Parse(count);
                for (int i = 0; i < number; i++)
                {
                    relation = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI,
                                                           FeedsConstants.CUSTOM_TAG_CONSUMER_INDEXED + i);
                    if (relation != null)
                    {
                        if (userItemId.Equals(relation))
                        {
                            return FeedsConstants.SUBJREL_CONSUMER; //$NON-NLS-1$
                        }
                    }
                }
            }

            return FeedsConstants.SUBJREL_UNKNOWN;
        }

        /// <summary>
        /// Compares only the creator attribute, so an owner or modifier who is not the creator gets
        /// false.
        /// </summary>
        public bool IsCreator(NewsItem newsItem)
        {
            String userItemId = GetCurrentContributorId(newsItem);
            if (userItemId == null)
            {
                return false;
            }

            String relation;
            relation = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI,
                                                   FeedsConstants.CUSTOM_TAG_CREATOR);
            if (relation != null)
            {
                if (userItemId.Equals(relation))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares only the modifier attribute; a missing repository URL, contributor or attribute
        /// gives false.
        /// </summary>
        public bool IsModifier(NewsItem newsItem)
        {
            String userItemId = GetCurrentContributorId(newsItem);
            if (userItemId == null)
            {
                return false;
            }

            String relation;

            relation = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI,
                                                   FeedsConstants.CUSTOM_TAG_MODIFIER);
            if (relation != null)
            {
                if (userItemId.Equals(relation))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Detaching the handlers stops later repository events from refilling the caches after
        /// they are cleared.
        /// </summary>
        public void Dispose()
        {
            fRepoToContributorId.Clear();
            fRepoToContributorUserId.Clear();
            removeListeners();
        }

        /// <summary>
        /// Only repositories in LOGGED_IN state with a non-null contributor are cached.
        /// Dictionary.Add throws ArgumentException if two connected repositories report the same
        /// RepositoryURI.
        /// </summary>
        private void read()
        {
            lock (fgLock)
            {
                ITeamRepository[] connectedTeamRepositories = TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories();
                foreach (ITeamRepository teamRepository in connectedTeamRepositories)
                {
                    if (teamRepository.State == TeamRepositoryState.LOGGED_IN)
                    {
                        Contributor contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(teamRepository);
                        if (contributor != null)
                        {
                            fRepoToContributorId.Add(teamRepository.ConnectionInfo.RepositoryURI, contributor);
                            String contributorUserId = contributor.UserId;
                            if (contributorUserId != null)
                            {
                                fRepoToContributorUserId.Add(teamRepository.ConnectionInfo.RepositoryURI, contributorUserId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Login maps to AddContributor, logout and removal both map to RemoveContributor, and a
        /// connection-properties change maps to ReplaceContributor.
        /// </summary>
        private void initListeners()
        {
            ITeamRepositoryEventMediator eventMediator = TeamPlatform.GetTeamRepositoryEventMediator();

            eventMediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(AddContributor);
            eventMediator.RepositoryLoggedOut += new EventHandler<RepositoryOperationEventArgs>(RemoveContributor);
            eventMediator.RepositoryRemoved += new EventHandler<RepositoryOperationEventArgs>(RemoveContributor);
            eventMediator.RepositoryConnectionPropertiesChanged += new EventHandler<RepositoryOperationEventArgs>(ReplaceContributor);
        }

        private void removeListeners()
        {
            ITeamRepositoryEventMediator eventMediator = TeamPlatform.GetTeamRepositoryEventMediator();

            // Unsubscribing with the same method groups builds equal delegates (same target and
            // method), so each -= removes the handler added in initListeners.
            eventMediator.RepositoryLoggedIn -= AddContributor;
            eventMediator.RepositoryLoggedOut -= RemoveContributor;
            eventMediator.RepositoryRemoved -= RemoveContributor;
            eventMediator.RepositoryConnectionPropertiesChanged -= ReplaceContributor;
        }

        /// <summary>
        /// Queries the contributor outside the lock, then adds to each cache only if the key is
        /// absent, so an existing entry is kept rather than overwritten. A null contributor leaves
        /// both caches unchanged.
        /// </summary>
        private void AddContributor(object sender, RepositoryOperationEventArgs args)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ClientFeedUtils : Entering AddContributor event handler");
            ITeamRepository teamRepository = args.repository;
            String repositoryUri = teamRepository.ConnectionInfo.RepositoryURI;
            Contributor contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(teamRepository);

            if (contributor != null)
            {
                // Update both caches
                lock (fgLock)
                {
                    if (!fRepoToContributorId.ContainsKey(repositoryUri))
                    {
                        fRepoToContributorId.Add(repositoryUri, contributor);
                    }
                    if (!fRepoToContributorUserId.ContainsKey(repositoryUri) && contributor.UserId != null)
                    {
                        fRepoToContributorUserId.Add(repositoryUri, contributor.UserId);
                    }
                }
            }
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ClientFeedUtils : Exiting AddContributor event handler");
        }

        /// <summary>
        /// Drops both entries for the repository; Dictionary.Remove on a missing key returns false
        /// without throwing.
        /// </summary>
        private void RemoveContributor(object sender, RepositoryOperationEventArgs args)
        {
            ITeamRepository teamRepository = args.repository;
            String repositoryUri = teamRepository.ConnectionInfo.RepositoryURI;

            // Update both caches
            lock (fgLock)
            {
                fRepoToContributorId.Remove(repositoryUri);
                fRepoToContributorUserId.Remove(repositoryUri);
            }
        }

        /// <summary>
        /// Removes first and re-queries inside the lock, so a new contributor overwrites the old
        /// one. If the query returns null, the repository stays absent from both caches.
        /// </summary>
        private void ReplaceContributor(object sender, RepositoryOperationEventArgs args)
        {
            ITeamRepository teamRepository = args.repository;
            String repositoryUri = teamRepository.ConnectionInfo.RepositoryURI;

            // Update both caches
            lock (fgLock)
            {
                fRepoToContributorId.Remove(repositoryUri);
                fRepoToContributorUserId.Remove(repositoryUri);

                Contributor contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(teamRepository);
                if (contributor != null)
                {
                    fRepoToContributorId.Add(repositoryUri, contributor);
                    if(contributor.UserId != null)
                        fRepoToContributorUserId.Add(repositoryUri, contributor.UserId);
                }
            }
        }

        /// <summary>
        /// Reads the default repository URL attribute under the namespace written literally here
        /// and returns the ItemId of that repository's current contributor, or null if the
        /// attribute or contributor is missing.
        /// </summary>
        public String GetCurrentContributorId(NewsItem newsItem)
        {
            // First get the repository url
            String repositoryUrl = newsItem.getCustomAttribute("http://www.ibm.com/jazz/0.1.0/syndication",
                                                               FeedsConstants.CUSTOM_TAG_DEFAULT_REPOSITORY_URL);
            if (repositoryUrl == null)
            {
                return null;
            }

            Contributor contributor = GetCurrentContributorForRepository(repositoryUrl);
            if (contributor == null)
            {
                return null;
            }
            else
            {
                return contributor.ItemId;
            }
        }

        /// <summary>
        /// Prefers the contributor's UserId. Only when no contributor is found does it fall back to
        /// the repository's LoginDisplayName, looked up through
        /// TeamRepositoryClient.DefaultInstance. A contributor whose UserId is null yields null
        /// without that fallback.
        /// </summary>
        public String GetCurrentUserForRepository(String repositoryURL)
        {
            String userId = null;
            Contributor contributor = GetCurrentContributorForRepository(repositoryURL);
            if (contributor != null)
            {
                userId = contributor.UserId;
            }
            else
            {
                ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);
                if (teamRepository != null)
                {
                    userId = teamRepository.ConnectionInfo.LoginDisplayName;
                }
            }
            return userId;
        }


        /// <summary>
        /// The cache is keyed by the resolved repository's own RepositoryURI rather than the URL
        /// passed in. Only a LOGGED_IN repository yields a contributor: a cached one if present,
        /// otherwise a fresh query whose result is not stored, so a repository that is not logged
        /// in gives null even if an entry remains.
        /// </summary>
        private Contributor GetCurrentContributorForRepository(String repositoryURL)
        {
            // Look up the repository by its url
            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);

            if (teamRepository == null)
            {
                return null;
            }

            String repositoryUri = teamRepository.ConnectionInfo.RepositoryURI;

            Contributor contributor = null;
            if (teamRepository.State == TeamRepositoryState.LOGGED_IN)
            {
                if (fRepoToContributorId.ContainsKey(repositoryUri))
                {
                    return fRepoToContributorId[repositoryUri];
                }

                contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(teamRepository);
            }
            return contributor;
        }

    }
}
