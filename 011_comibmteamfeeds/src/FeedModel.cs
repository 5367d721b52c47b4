/*
 * Tracks the feed channels a user subscribes to, along with two in-memory sets of read news item
 * ids: one keyed by channel and one keyed by repository id. Changes are mirrored into a
 * FeedPersistenceManager, which saves them. The shared instance is built lazily under a lock. Its
 * private constructor loads channels and read items from preferences, then subscribes to the feeds
 * mediator for channel and news-status events. It also forwards repository-added and
 * project-area-connected events to that mediator, but only for repositories or project areas that
 * the persistence manager reports as new. The public constructor loads from a named preference
 * file and subscribes to nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.feeds.model;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.vs.@internal.service.dto;
using HashSet = System.Collections.Generic.HashSet<string>;
using com.ibm.team.feeds.events;

namespace com.ibm.team.feeds {
    public class FeedModel {

        /// <summary>
        /// The live channel collection; GetChannel searches it, and SetChannels or
        /// RemoveAllChannels replace or empty it.
        /// </summary>
        private Channels fChannels;
        /// <summary>
        /// Created with a reference back to this model, and used for every load, preference edit
        /// and Save.
        /// </summary>
        private FeedPersistenceManager persistenceManager;
        /// <summary>
        /// Shared instance guarded by lockinstance; it stays null if the private constructor
        /// throws.
        /// </summary>
        private static FeedModel instance;
        private FeedsRepositoryEventListener contributions;
        /// <summary>
        /// Serializes changes to fChannels and readItemsTable and calls to Save; Monitor locks are
        /// reentrant, so StorePreferences can be called while already holding it.
        /// </summary>
        private readonly object lockfeed =new object ();
        /// <summary>
        /// Read item ids per channel, keyed by the Channel object itself, so lookups rely on
        /// Channel equality rather than on the URL.
        /// </summary>
        private Dictionary<Channel, HashSet> readItemsTable = new Dictionary<Channel, HashSet>();
        

        private FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
        private static object lockinstance = new object();

        /// <summary>
        /// Read item ids per repository id, filled by NewsStatusChangeHandler and AddReadNewsItems;
        /// access to it does not take lockfeed.
        /// </summary>
        private Dictionary<string, HashSet> readItemsMasterTable = new Dictionary<string, HashSet>();

        /// <summary>
        /// fChannels is created before the persistence manager is built and loads preferences. Only
        /// after loading does the instance subscribe to mediator, repository and process events.
        /// </summary>
        private FeedModel()
        {
           
            contributions = new FeedsRepositoryEventListener();
            FeedFilterContributor.CreateInstance();

            fChannels = FeedFactory.DefaultInstance().CreateChannels();
            persistenceManager = new FeedPersistenceManager(this);
            persistenceManager.LoadFeedFromPreferences();
            persistenceManager.LoadReadItemsFromPreference();
            mediator.ChannelAdded += AddChannel;
            mediator.ChannelRemoved += RemoveChannel;
            mediator.NewsStatusChanged += NewsStatusChangeHandler;
            ITeamRepositoryEventMediator teamRepositoryEventMediator = TeamPlatform.GetTeamRepositoryEventMediator();
            teamRepositoryEventMediator.RepositoryAdded += new EventHandler<RepositoryOperationEventArgs>(this.RepositoryAdded);
            
            IProcessEventMediator processEventMediator = ProcessEventMediator.DefaultInstance;
            processEventMediator.ProjectAreasConnected += new EventHandler<ProjectAreaOperationEventArgs>(this.ProjectAreaConnected);
        }

        /// <summary>
        /// Unlike DefaultInstance, this constructor creates no repository listener or filter
        /// contributor and hooks no events, so it only holds what it loads from the given file.
        /// </summary>
        public FeedModel(String preferenceFileName)
        {
            fChannels = FeedFactory.DefaultInstance().CreateChannels();
            persistenceManager = new FeedPersistenceManager(preferenceFileName, this);
            persistenceManager.LoadFeedFromPreferences();
            persistenceManager.LoadReadItemsFromPreference();
        }
       
        /// <summary>
        /// The null check sits inside the lock, so concurrent first calls create only one instance.
        /// If construction throws, the error is traced and null is returned, and the next call
        /// tries again.
        /// </summary>
        public static FeedModel DefaultInstance
        {
            get
            {
                    lock (lockinstance)
                    {
                        if (instance == null)
                        {
                            try
                            {
                                instance = new FeedModel();
                            }
                            catch (Exception t)
                            {
                                RTCTrace.Msg(TraceLevel.Error, "FeedModel: Default instance could not be created. Feeds will not be available - " + t);
                            }
                        }
                    }
                return instance;
            }
        }

        #region teamrepository_listeners
        /// <summary>
        /// The repository URI is passed as the repository id for the newness check. Because
        /// IsNewRepository answers true on error, a persistence failure still forwards the event.
        /// </summary>
        private void RepositoryAdded(object sender, RepositoryOperationEventArgs e)
        {
            ITeamRepository repository = e.repository;
            if (IsNewRepository(repository.ConnectionInfo.RepositoryURI))
            {
                FeedsEventMediator.DefaultInstance.OnNewRepositoryAdded(e);
            }
        }
        /// <summary>
        /// Builds a filtered copy holding only project areas the persistence manager reports as
        /// new, keyed by the parent repository URI and the DTO item id. One event is raised for the
        /// whole batch, and none when the batch is empty.
        /// </summary>
        private void ProjectAreaConnected(object sender, ProjectAreaOperationEventArgs e)
        {
            List<ProjectAreaWorkingCopy> projectAreasWorkingCopies = e.GetProjectAreas();
            List<ProjectAreaWorkingCopy> projectAreasWorkingCopiesAdded = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy project in projectAreasWorkingCopies)
            {
                if (IsNewProjectArea(project.Parent.ConnectionInfo.RepositoryURI, ((RepoItemDTO)project.DTO).ItemId))
                {
                    projectAreasWorkingCopiesAdded.Add (project);
                }
            }
            if(projectAreasWorkingCopiesAdded.Count > 0)
            {
                FeedsEventMediator.DefaultInstance.OnProjectAreaConnected(new ProjectAreaOperationEventArgs(projectAreasWorkingCopiesAdded));
            }
        }
        #endregion
        internal FeedPersistenceManager PreferencePersistenceManager
        {
            get
            {
                return persistenceManager;
            }
        }

        /// <summary>
        /// Get a reference to the Channels object
        /// </summary>
        /// <returns>Channels object</returns>
        public Channels GetChannels()
        {
            return fChannels;
        }
        /// <summary>
        /// Gets a Channel instance corresponding to a particular url.
        /// </summary>
        /// <param name="link">url of the registered channel</param>
        /// <returns>
        /// Channel instance corresponding to the url or null if it does not exist
        /// </returns>
        public Channel GetChannel (String link) {
            // A null or empty link is traced and returns null without searching.
            if (string.IsNullOrEmpty(link)) {
				RTCTrace.Msg (TraceLevel.Info, "FeedModel::GetChannel: got a null Channel URI");
				return null;
			}

			// Linear scan using exact, case-sensitive string equality; the first channel whose URL
			// matches is returned.
			foreach (Channel chan in fChannels.GetInternalContents()) {
				if (chan.getUrl ().Equals (link)) {
					return chan;
				}
			}
            //If we reach here, there is no such channel. Return null.
            return null;
        }

        /// <summary>
        /// Replace the current list of Channels with a new
        /// user-managed list, or with an empty list if none is given.
        /// </summary>
        /// <param name="newChannels">new Channels instance</param>
        public void SetChannels(com.ibm.team.feeds.model.Channels newChannels)
        {
			// A null argument resets to a fresh empty collection. readItemsTable and preferences
			// are left unchanged either way.
			if (newChannels != null) {
				fChannels = newChannels;
			} else {
				fChannels = FeedFactory.DefaultInstance ().CreateChannels ();
			}
        }
        /// <summary>
        /// It will be mostly used for external event publication
        /// </summary>    
        /// <param name="args">event data holding the channel to be added</param>
        public void AddChannel(object sender, ChannelEventArgs args)
        {
            try
            {
                lock (lockfeed)
                {
                    AddItemToTable(args.Channel, args.ReadItems);
                    persistenceManager.AddChannelPreference(args.Channel);
                    if (args.Store)
                    {
                        StorePreferences();
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::AddChannel: Error adding channel preference " + e);
            }

        }
        /// <summary>
        /// Adds a channel to the main feed
        /// </summary>
        /// <param name="channel">channel of the RSS feed</param>
        public void AddChannel(Channel channel, HashSet readitems, bool store)
        {

            try
            {
                lock (lockfeed)
                {
                    if (GetChannel(channel.getUrl()) == null)
                    {
                        fChannels.GetInternalContents().Add(channel);
                        AddItemToTable(channel, readitems);
                        if (store)
                        {
                            persistenceManager.AddChannelPreference(channel);
                            StorePreferences();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::AddChannel: Error adding channel preference " + e);
            }
        }
        /// <summary>
        /// Gets or creates the repository's read set, applies the newly read ids, persists them and
        /// saves, then does the same for newly unread ids. An event carrying both arrays therefore
        /// saves twice. For example, ReadNews holding items with ids a and b adds both to the set
        /// and passes ["a","b"] to AddReadItemToPreference. Only StorePreferences takes lockfeed
        /// here.
        /// </summary>
        public void NewsStatusChangeHandler(object sender, NewsEventArgs args)
        {
            NewsItem[] newsItems = args.ReadNews;
            NewsItem[] unreadNewsItems = args.UnreadNews;
            try
            {
                HashSet newstable;
                // The master table is keyed by the channel's repository id, not by the channel, so
                // every channel of one repository shares the same set.
                string repositoryid = args.Channel.Info.RepositoryId;
                if (readItemsMasterTable.ContainsKey(repositoryid))
                {//item exists , marked at least once before
                    newstable = readItemsMasterTable[repositoryid];
                }
                else
                {//first time
                    newstable = new HashSet();
                    readItemsMasterTable.Add(repositoryid, newstable);
                }

                if (newsItems != null && newsItems.Length > 0)
                {
                    MarkNewsItemsRead(newstable, newsItems);
                    String[] newsitemids = new String[newsItems.Length];
                    for (int count = 0; count < newsItems.Length; count++)
                    {
                        newsitemids[count] = newsItems[count].getId();
                    }
                    persistenceManager.AddReadItemToPreference(repositoryid, newsitemids);
                    StorePreferences();
                }
                if (unreadNewsItems != null && unreadNewsItems.Length > 0)
                {
                    MarkNewsItemsUnread(newstable, unreadNewsItems);
                    String[] newsitemids = new String[unreadNewsItems.Length];
                    for (int count = 0; count < unreadNewsItems.Length; count++)
                    {
                        newsitemids[count] = unreadNewsItems[count].getId();
                    }
                    persistenceManager.RemoveReadItemFromPreference(repositoryid, newsitemids);
                    StorePreferences();
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::MarkNewsItemRead: Error adding marked newsitem to read items master table" + e);
            }
        }
        /// <summary>
        /// It will be mostly used for external event publication
        /// </summary>    
        /// <param name="args">event data holding the channel to be removed</param>
        public void RemoveChannel(object sender, ChannelEventArgs args)
        {
            try
            {
                lock (lockfeed)
                {
                    RemoveItemFromTable(args.Channel);
                    persistenceManager.RemoveChannelPreference(args.Channel);
                    if (args.Store)
                    {
                        StorePreferences();
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::RemoveChannel: Error removing channel preference " + e);
            }

        }
        /// <summary>
        /// Edits a channel in the main feed
        /// </summary>
        /// <param name="channel">channel of the RSS feed</param>
        public void EditChannel(Channel channel, Boolean store)
        {
            // Edit is a remove followed by an add through the event handlers, each under its own
            // lock, so another thread can see the channel missing in between. The re-added entry
            // takes the ReadItems this args carries, replacing the previous set.
            ChannelEventArgs args = new ChannelEventArgs(channel, store);
            RemoveChannel(this, args);
            AddChannel(this, args);
        }
        /// <summary>
        /// Removes an existing channel from the main feed
        /// </summary>
        /// <param name="channel">channel of the RSS feed</param>
        public void RemoveChannel(Channel channel, Boolean store)
        {
            try
            {
                lock (lockfeed)
                {
                    fChannels.GetInternalContents().Remove(channel);
                    RemoveItemFromTable(channel);
                    if (store)
                    {
                        persistenceManager.RemoveChannelPreference(channel);
                        StorePreferences();
                    }

                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::RemoveChannel: Error removing channel preference " + e);
            }
        }
        /// <summary>
        /// Removes all existing channels from the main feed
        /// </summary>
        public void RemoveAllChannels()
        {
            try
            {
                lock (lockfeed)
                {
                    fChannels.GetInternalContents().Clear();
                    readItemsTable.Clear();
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::RemoveAllChannels: Error removing channel preference " + e);
            }
        }
        /// <summary>
        /// Stores the current configuration of channels to persistent store.        
        /// </summary>
        public void StorePreferences()
        {
            lock(lockfeed)
                persistenceManager.Save();
        }
        /// <summary>
        /// The given set is stored by reference, so later MarkNewsRead and MarkNewsUnread calls
        /// change the caller's set. A second add for the same channel replaces the first set.
        /// </summary>
        private void AddItemToTable(Channel channel, HashSet readitems)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable[channel] = readitems;
            }
            else
            {
                readItemsTable.Add (channel, readitems);
            }

        }
        private void RemoveItemFromTable(Channel channel)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable.Remove(channel);
            }
            
        }

        public void MarkNewsRead(Channel channel, NewsItem newsitem)
        {
            MarkNewsRead(channel, newsitem.getId());
        }
        /// <summary>
        /// Channels without a table entry are ignored. The change is in memory only, is not
        /// persisted, and takes no lock.
        /// </summary>
        public void MarkNewsRead(Channel channel, String newsitemId)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable[channel].Add(newsitemId);
            }
        }
        /// <summary>
        /// Mirror of MarkNewsRead: unknown channels are ignored and nothing is persisted.
        /// </summary>
        public void MarkNewsUnread(Channel channel, String newsitemId)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable[channel].Remove(newsitemId);
            }
        }
        /// <summary>
        /// Adds each item's id to the given set, which is normally a repository's master-table set;
        /// an id already present is not added again. It does not persist anything.
        /// </summary>
        public void MarkNewsItemsRead(HashSet newstable, NewsItem[] readItems)
        {
            foreach (NewsItem marked in readItems)
            {
                if (!newstable.Contains(marked.getId()))
                {
                    newstable.Add(marked.getId());
                }
            }

        }
        /// <summary>
        /// Removes each item's id from the given set when present; ids not in the set are skipped.
        /// </summary>
        public void MarkNewsItemsUnread(HashSet newstable, NewsItem[] unreadItems)
        {
            foreach (NewsItem marked in unreadItems)
            {
                if (newstable.Contains(marked.getId()))
                {
                    newstable.Remove(marked.getId());
                }
            }
        }
        /// <summary>
        /// Replaces, by reference, any set already held for this repository.
        /// </summary>
        public void AddReadNewsItems(string repositoryId, HashSet newstable)
        {
            if (readItemsMasterTable.ContainsKey(repositoryId))
            {
                readItemsMasterTable[repositoryId] = newstable;
            }
            else
            {
                readItemsMasterTable.Add(repositoryId, newstable);
            }
        }
        /// <summary>
        /// Empties only the in-memory repository table; saved read items stay in preferences.
        /// </summary>
        public void RemoveAllReadItems()
        {
            readItemsMasterTable.Clear();
        }
        /// <summary>
        /// For an unknown channel, a new empty set is returned without being stored, so additions
        /// to it are not kept.
        /// </summary>
        public HashSet GetReadItems(Channel channel)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                return readItemsTable[channel];
            }
            return new HashSet();
        }
        /// <summary>
        /// Unlike GetReadItems, a missing entry is created and stored, so the returned set is the
        /// live one that NewsStatusChangeHandler updates.
        /// </summary>
        public HashSet GetReadItemsTable(string repositoryId)
        {
            HashSet newstable;
            if (readItemsMasterTable.ContainsKey(repositoryId))
            {//item exists , marked at least once before
                newstable = readItemsMasterTable[repositoryId];
            }
            else
            {//first time
                newstable = new HashSet();
                readItemsMasterTable.Add(repositoryId, newstable);
            }
            return newstable;
        }
        /// <summary>
        /// Failures are traced, not thrown. No Save is triggered here, so the removal is written
        /// only by a later StorePreferences.
        /// </summary>
        public void DeleteProjectAreaNode(string repositoryId, string projectAreaId)
        {
            try
            {
                persistenceManager.DeleteProjectAreaNode(repositoryId, projectAreaId);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::DeleteProjectAreaNode: Error removing project area node from preference " + e);
            }
        }
        /// <summary>
        /// Same pattern as DeleteProjectAreaNode: errors are traced, and saving is left to a later
        /// StorePreferences.
        /// </summary>
        public void DeleteRepositoryNode(string repositoryId)
        {
            try
            {
                persistenceManager.DeleteRepositoryNode(repositoryId);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::DeleteRepositoryNode: Error removing repository node from preference " + e);
            }
        }
        /// <summary>
        /// When the persistence lookup throws, the repository is treated as new and true is
        /// returned.
        /// </summary>
        public bool IsNewRepository(string repositoryId)
        {
            try
            {
                return persistenceManager.IsNewRepository(repositoryId);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::IsNewRepository: Error occurred in determining if repository node exists in preference: " + e);
            }
            return true;
        }
        /// <summary>
        /// When the lookup throws, the project area counts as new, so ProjectAreaConnected forwards
        /// it.
        /// </summary>
        public bool IsNewProjectArea(string repositoryId, string projectAreaId)
        {
            try
            {
                return persistenceManager.IsNewProjectArea(repositoryId, projectAreaId);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::IsNewProjectArea: Error occurred in determining if Project Area node exists in preference: " + e);
            }
            return true;
        }
     
    }
}
