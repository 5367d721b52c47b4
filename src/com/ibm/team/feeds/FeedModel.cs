/*
 * Keeps the feed channel list and two sets of read-item ids: one per channel and one per
 * repository id. Both stay in step with a preference store through FeedPersistenceManager.
 * DefaultInstance builds a lazily created shared instance that loads channels and read items from
 * preferences and then subscribes to channel, news-status, repository and project-area events.
 * Channel add and remove calls update the in-memory tables, record the change with the persistence
 * manager, and call StorePreferences to save when asked. Repository and project-area events are
 * passed on to FeedsEventMediator only when the persistence manager reports the item as new.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.Xml.XPath;
using System.Windows;

using Microsoft.Win32;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

using com.ibm.team.feeds.model;
using com.ibm.team.feeds.events;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;

namespace com.ibm.team.feeds
{
    public class FeedModel
    {
        /// <summary>
        /// Guards channel-table and preference changes; StorePreferences takes it again inside
        /// AddChannel and RemoveChannel, which works because C# locks are re-entrant on the same
        /// thread.
        /// </summary>
        private readonly Object lockfeed = new Object();
        /// <summary>
        /// Read item ids per channel, keyed by the Channel object itself, so lookups depend on
        /// Channel's equality; the stored sets are the caller's own instances, not copies.
        /// </summary>
        private Dictionary<Channel, HashSet<String>> readItemsTable = new Dictionary<Channel, HashSet<String>>();
        private FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;

        private Channels fChannels;
        private FeedPersistenceManager persistenceManager;

        private static FeedModel instance;
        private static object lockinstance = new object();
        /// <summary>
        /// Read item ids keyed by repository id, used by NewsStatusChangeHandler and the
        /// persistence manager.
        /// </summary>
        private Dictionary<String, HashSet<String>> readItemsMasterTable = new Dictionary<String, HashSet<String>>();

        private FeedsRepositoryEventListener contributions;

        /// <summary>
        /// Collection and persistence manager are set up before loading, and event handlers are
        /// attached only after both loads, so loading does not trigger AddChannel or
        /// NewsStatusChangeHandler through the mediator.
        /// </summary>
        private FeedModel()
        {
            contributions = new FeedsRepositoryEventListener();
            FeedFilterContributor.CreateInstance();
            fChannels = FeedFactory.DefaultInstance().CreateChannels();
                  
            persistenceManager = new FeedPersistenceManager(this);
            persistenceManager.LoadFeedFromPreferences();
            persistenceManager.LoadReadItemsFromPreference();

            mediator.ChannelAdded += new EventHandler<ChannelEventArgs>(AddChannel);
            mediator.ChannelRemoved += new EventHandler<ChannelEventArgs>(RemoveChannel);
            mediator.NewsStatusChanged += new EventHandler<NewsEventArgs>(NewsStatusChangeHandler);

            //Handling RepositoryEvent
            ITeamRepositoryEventMediator teamrepoeventmediator = TeamPlatform.GetTeamRepositoryEventMediator();
            teamrepoeventmediator.RepositoryAdded += RepositoryAdded;

            //Handling Process Area Event
            IProcessEventMediator processEventMediator = ProcessEventMediator.DefaultInstance;         
            processEventMediator.ProjectAreasConnected += ProjectAreaConnected;

        }

        /// <summary>
        /// Builds an instance backed by the given preference file; unlike the shared instance, it
        /// subscribes to no events.
        /// </summary>
        public FeedModel(String preferenceFileName)
        {
            fChannels = FeedFactory.DefaultInstance().CreateChannels();

            persistenceManager = new FeedPersistenceManager(preferenceFileName, this);
            persistenceManager.LoadFeedFromPreferences();
            persistenceManager.LoadReadItemsFromPreference();

        }

        /// <summary>
        /// Created once under lockinstance; if the constructor throws, the error is traced and null
        /// is returned, and instance stays null so the next access tries again.
        /// </summary>
        public static FeedModel DefaultInstance
        {
            get
            {
                lock (lockinstance)
                {
                    if (Object.ReferenceEquals(instance, null))
                    {
                        try
                        {
                            instance = new FeedModel();
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error,
                                "FeedModel: Default instance could not be created. Feeds will not be available - " + e);
                        }
                    }
                    return instance;
                }

            }
        }

        /// <summary>
        /// Uses the connection's repository URI as the repository id; a failure inside
        /// IsNewRepository counts as new, so the event is still raised.
        /// </summary>
        private void RepositoryAdded(Object sender, RepositoryOperationEventArgs e)
        {
            ITeamRepository repo = e.repository;
            if (this.IsNewRepository(repo.ConnectionInfo.RepositoryURI))
            {
                FeedsEventMediator.DefaultInstance.OnNewRepositoryAdded(e);
            }
        }


        /// <summary>
        /// Filters the connected project areas down to those with no node in preferences yet and
        /// raises one event carrying only those; if all are known, no event is raised.
        /// </summary>
        private void ProjectAreaConnected(Object sender, ProjectAreaOperationEventArgs e)
        {
                List<ProjectAreaWorkingCopy> projectAreas = e.GetProjectAreas();
                List<ProjectAreaWorkingCopy> newProjectAreaList = new List<ProjectAreaWorkingCopy>();

            foreach(ProjectAreaWorkingCopy pa in projectAreas)
            {
                // Each project area is identified by its parent repository URI plus the item id
                // from its RepoItemDTO; a DTO of another type makes the cast throw, and nothing
                // here catches it.
                if (this.IsNewProjectArea(pa.Parent.ConnectionInfo.RepositoryURI, ((RepoItemDTO)pa.DTO).ItemId))
                {
                    newProjectAreaList.Add(pa);
                }
            }

                if (newProjectAreaList.Count > 0)
                {
                    FeedsEventMediator.DefaultInstance.OnProjectAreaConnected(new ProjectAreaOperationEventArgs(newProjectAreaList));
                }
        }
        
       /**
         * Allows access to the object used to act as the persistence manager
         */
        internal FeedPersistenceManager PreferencePersistenceManager
        {
            get { return persistenceManager; }
        }

        /**
         * Gets the master Channels for the feed model
         */
        public com.ibm.team.feeds.model.Channels  GetChannels()
        {
            return fChannels;
        }

        /**
         * Gets the channel with the given httpLink
         */
        public Channel GetChannel(string link)
        {
            // A null or empty link is traced at Info level and yields null, as does a link with no
            // matching channel.
            if (String.IsNullOrEmpty(link))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info,
                            "FeedModel::GetChannel: got a null Channel URI");
                return null;
            }

            // Linear scan that returns the first channel whose URL Equals the link; AddChannel
            // relies on this to reject a second channel with the same URL.
            for (int i = 0; i < fChannels.GetInternalContents().Count; ++i)
            {
                Channel channel = fChannels.GetInternalContents()[i];
                if (channel.getUrl().Equals(link))
                { //got a channel from  the list with the httpLink             
                    return channel;
                }
            }
            return null;
        }

        /**
         * Replaces the current feedModel hiearchy  with a given feedModel representation....Error Guard for a
         * null imput
*/

        public void SetChannels(Channels newChannels)
        {
            // A null argument becomes a fresh empty collection, so fChannels is never left null.
            if (newChannels != null)
            {
                fChannels = newChannels;
            }
            else
            {
                fChannels = FeedFactory.DefaultInstance().CreateChannels();
            }
        }

     /********************************************************************************
      *                The channel handling methods follow
      ********************************************************************************/
  
        public  void AddChannel(Object sender, ChannelEventArgs args)
        {
           try
            {
                lock (lockfeed)
                {
                    // Replaces any read set already held for this channel with args.ReadItems.
                    AddItemToTable( args.Channel,args.ReadItems);
                    persistenceManager.AddChannelPreference(args.Channel);
                    if (args.Store)
                    {
                        StorePreferences();
                    }
                }

            }
            catch (Exception e)
            {
                
               RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                   "FeedModel::AddChannel: Error adding channel preference " + e);
            }
        }

        /// <summary>
        /// Adds the channel to the list only if no channel with the same URL exists; on a
        /// duplicate, readitems and store are ignored. Preferences are touched only when store is
        /// true.
        /// </summary>
        public void AddChannel(Channel channel, HashSet<String> readitems, bool store)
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

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "FeedModel::AddChannel: Error adding channel preference " + e);
            }
        }

        /// <summary>
        /// Runs without lockfeed. For example, ReadNews with ids "a" and "b" adds both to the
        /// repository's set, records ["a","b"] in preferences and saves. UnreadNews then removes
        /// its ids and saves again, so a call carrying both lists saves twice.
        /// </summary>
        public void NewsStatusChangeHandler(Object sender, NewsEventArgs args)
        {
            NewsItem[] readNewsItems = args.ReadNews;
            NewsItem[] unreadNewsItems = args.UnreadNews;

            try
            {
                HashSet<String> newstable;

                String repountryId = args.Channel.Info.RepositoryId;
                // Creates and registers an empty set the first time a repository id is seen, so
                // later calls share it.
                if (readItemsMasterTable.ContainsKey(repountryId))
                {
                    newstable = readItemsMasterTable[repountryId];
                }
                else
                {
                    newstable = new HashSet<string>();
                    readItemsMasterTable.Add(repountryId, newstable);
                }

                if (readNewsItems != null && readNewsItems.Length > 0)
                {
                    MarkNewsItemsRead(newstable, readNewsItems);

                    String[] readItemNames = new String[readNewsItems.Length];
                    for (int i=0; i<readNewsItems.Length; i++)
                    {
                        readItemNames[i]=readNewsItems[i].getId();
                    }

                    persistenceManager.AddReadItemToPreference(repountryId,readItemNames);
                    StorePreferences();
                }

                if (unreadNewsItems!=null && unreadNewsItems.Length >0)
                {
                    MarkNewsItemsUnread(newstable, unreadNewsItems);

                    String[] unreadItemNames = new String[unreadNewsItems.Length];
                    for (int i = 0; i < unreadNewsItems.Length; i++)
                    {
                        unreadItemNames[i] = unreadNewsItems[i].getId();
                    }

                    persistenceManager.RemoveReadItemFromPreference(repountryId, unreadItemNames);
                    StorePreferences();
               }

            }
            catch (Exception e)
            {

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "FeedModel::MarkNewsItemRead: Error adding marked newsitem to read items master table" + e);
            }

        }



        /// <summary>
        /// Mediator counterpart of AddChannel: clears the channel's read set and always removes its
        /// preference, saving only when args.Store is set; fChannels is left unchanged.
        /// </summary>
        public void RemoveChannel(Object sender, ChannelEventArgs args)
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
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "FeedModel::RemoveChannel: Error removing channel preference " + e);
            }

        }

        /// <summary>
        /// Runs the remove and add handlers in that order with the same arguments, so the channel's
        /// read set and preference entry are replaced rather than duplicated.
        /// </summary>
        public void EditChannel(Channel channel, bool store)
        {   
            ChannelEventArgs args = new ChannelEventArgs(channel, store);
            RemoveChannel(this, args);
            AddChannel(this, args);
        }

        /// <summary>
        /// List removal drops the first matching channel, and nothing happens if it is absent.
        /// Preferences are removed and saved only when store is true.
        /// </summary>
        public void RemoveChannel(Channel channel, bool store)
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
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "FeedModel::RemoveChannel: Error removing channel preference " + e);

            }
        }

        /// <summary>
        /// Clears only the in-memory list and per-channel read sets; preferences and the
        /// per-repository table are untouched and nothing is saved.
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
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "FeedModel::RemoveAllChannels: Error removing channel preference " + e);

            }
        }

        public void StorePreferences()
        {
            lock (lockfeed)
            {
                persistenceManager.Save();
            }
        }


        /// <summary>
        /// Overwrites an existing entry or adds a new one, so a channel never has more than one
        /// read set.
        /// </summary>
        private void AddItemToTable(Channel channel, HashSet<String> readitems)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable[channel] = readitems;
            }
            else 
            {
                readItemsTable.Add(channel, readitems);
            }
        }

        private void RemoveItemFromTable(Channel channel)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable.Remove(channel);
            }
        }

        /// <summary>
        /// Marks only channels already in the table; an unknown channel is ignored. Changes go into
        /// the caller's original set.
        /// </summary>
        public void MarkNewsRead( Channel channel, NewsItem newsitem )
        {
            MarkNewsRead(channel, newsitem.getId());

        }

        public void MarkNewsRead(Channel channel, String newsitemId)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                 readItemsTable[channel].Add(newsitemId);

            }
        }

        /// <summary>
        /// Removes the id from the channel's set; an unknown channel or id changes nothing, and
        /// nothing is persisted here.
        /// </summary>
        public void MarkNewsUnread(Channel channel, String newsitemId)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable[channel].Remove(newsitemId);

            }
        }

        /// <summary>
        /// Adds each item's id to the given set, so an id already present stays as one entry.
        /// </summary>
        public void MarkNewsItemsRead(HashSet<String> newstable, NewsItem[] readItems)
        {

            foreach (NewsItem readitem in readItems)
            {
                if (!newstable.Contains(readitem.getId()))
                {
                    newstable.Add(readitem.getId());
                }
            }
        }

        /// <summary>
        /// Removes each item's id if present; ids not in the set are skipped.
        /// </summary>
        public void MarkNewsItemsUnread(HashSet<String> newstable, NewsItem[] unreadItems)
        {

            foreach (NewsItem unreaditem in unreadItems)
            {
                if (newstable.Contains(unreaditem.getId()))
                {
                    newstable.Remove(unreaditem.getId());
                }
            }
        }


        /// <summary>
        /// Replaces any set already held for the repository, so the caller's set becomes the shared
        /// one.
        /// </summary>
        public void AddReadNewsItems(String repositoryId, HashSet<String> newstable)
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
        /// Empties only the per-repository table; per-channel sets and stored preferences remain.
        /// </summary>
        public void RemoveAllReadItems()
        {
            readItemsMasterTable.Clear();
        }

        /// <summary>
        /// An unknown channel gets a new empty set that is not stored, so changes to it are not
        /// kept.
        /// </summary>
        public HashSet<String> GetReadItems(Channel channel)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                return readItemsTable[channel];

            }

            return new HashSet<string>();

        }

        /// <summary>
        /// Unlike GetReadItems, an unknown repository gets a new empty set that is stored, so later
        /// changes through the returned set are kept.
        /// </summary>
        public HashSet<String> GetReadItemsTable(String repositoryId)
        {
            if (readItemsMasterTable.ContainsKey(repositoryId))
            {
                return readItemsMasterTable[repositoryId];

            }
            else
            {
                HashSet<String> readItems = new HashSet<String>();

                readItemsMasterTable.Add(repositoryId, readItems);

                return readItems;
            }
        }


        /// <summary>
        /// Only asks the persistence manager to drop the node; no StorePreferences call is made
        /// here, and failures are only traced.
        /// </summary>
        public void DeleteProjectAreaNode(String repositoryId, String projectAreaId)
        {
            try
            {
                this.persistenceManager.DeleteProjectAreaNode(repositoryId, projectAreaId);
            }
            catch (Exception e)
            {

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "FeedModel::DeleteProjectAreaNode: Error removing project area node from preference " + e);

            }
        }

        /// <summary>
        /// Same pattern as DeleteProjectAreaNode, for a whole repository node; errors are traced
        /// and not rethrown.
        /// </summary>
        public void DeleteRepositoryNode(String repositoryId)
        {
            try
            {
                this.persistenceManager.DeleteRepositoryNode(repositoryId);
            }
            catch (Exception e)
            {

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "FeedModel::DeleteRepositoryNode: Error removing repository node from preference " + e);

            }
        }

        /// <summary>
        /// Returns true when the persistence manager throws, so an error counts as new.
        /// </summary>
        public bool IsNewRepository(String repositoryId)
        {
            try
            {
                return this.persistenceManager.IsNewRepository(repositoryId);
            }
            catch (Exception e)
            {

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "FeedModel::IsNewRepository: Error occurred in determining if repository node exists in preference: " + e);
            }

            return true;
        }

        /// <summary>
        /// Falls back to true on error, so ProjectAreaConnected then treats the project area as
        /// new.
        /// </summary>
        public bool IsNewProjectArea(String repositoryId, String projectAreaId)
        {
            try
            {
                return this.persistenceManager.IsNewProjectArea(repositoryId,projectAreaId);
            }
            catch (Exception e)
            {

               RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "FeedModel::IsNewProjectArea: Error occurred in determining if Project Area node exists in preference: " + e);
            }
            
            return true;
        }
    }
}
