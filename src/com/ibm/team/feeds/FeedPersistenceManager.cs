/*
 * Saves the feed subscriptions of a FeedModel to a preferences file and restores them. The file is
 * a tree: repository nodes hold project area nodes, which hold team area nodes, and channel nodes
 * can sit at any of these levels; external channels sit under one separate web node.
 * LoadFeedFromPreferences clears the model and walks the tree to rebuild its channels, and
 * LoadReadItemsFromPreference moves read-item markers from repository nodes into the model and
 * then strips them from the file. The add and remove methods change only the in-memory tree, so a
 * caller must call Save afterwards, while LoadReadItemsFromPreference and the two node-deletion
 * methods save on their own. Channel nodes are keyed by URL, are written by
 * PrepareChannelNodeForStore and are read back by SetChannelPropertiesFromPref, so those two
 * methods must stay in step key by key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.utils;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Keeps feed subscriptions and read-item markers in a preferences tree with repository, then
    /// project area, then team area, then channel, plus one web node that holds external channels.
    /// </summary>
    public class FeedPersistenceManager : AbstractPersistenceManager
    {
        #region Tags
        private const string NEWSITEM = "newsitem";

        /// <summary>
        /// Node types for the three nested levels. Each such node also stores its own id under
        /// ITEMID, and the Get*Node lookups compare against that stored value, not against the node
        /// key.
        /// </summary>
        private const string REPOSITORY = "repository";
        private const string PROJECT_AREA = "projectArea";
        private const string TEAM_AREA = "teamArea";

        private const string WEB = "web";

        private const string ID_EXTERNAL = "external";

        private const string COLOR = "color";

        /// <summary>
        /// Keys for the channel's Info fields, written into every channel node so a channel can be
        /// rebuilt from its own node without reading its parents.
        /// </summary>
        private const string REPOSITORY_ID = "repositoryId";
        private const string REPOSITORY_NAME = "repositoryName";
        private const string PROJECT_AREA_ID = "projectAreaId";
        private const string TEAM_AREA_ID = "teamAreaId";

        private const string FEED_TYPE = "feedType";
        private const string IS_EXTERNAL_FEED = "isExternalFeed";

        /// <summary>
        /// Keys for external feed authentication. The value under AUTH_PASSWORD is the encrypted
        /// form, never the plain password.
        /// </summary>
        private const string AUTH_USERNAME = "username";
        private const string AUTH_PASSWORD = "password";
        private const string IS_AUTH_NEEDED = "isAuthRequired";
        #endregion

        private string DEFAULT_FEEDS_PREFS = "feeds.prefs";
        /// <summary>
        /// Name of the preferences file this manager was created for; it is only used to load the
        /// tree in the constructors.
        /// </summary>
        private string fileName;
        /// <summary>
        /// The preference tree that every method reads and changes; calling Save on it is what
        /// writes the file.
        /// </summary>
        private UserPreferences feedPreferences;
        
        /// <summary>
        /// Channel node type and the keys of its stored properties. These are instance fields, but
        /// nothing in this class reassigns them, so they act as constants.
        /// </summary>
        private string CHANNEL = "channel";
        private String TITLE = "title";

        private String IS_AUTO_UPDATE = "isAutoUpdate";
        private String IS_ITEMS_LIMIT = "isItemsLimit";
        private String IS_AGE_LIMIT = "isAgeLimit";
        private String IS_LOAD_ON_STARTUP = "isLoadOnStartup";
        private String UPDATE_INTERVAL = "updateInterval";
        private String ITEMS_LIMIT = "itemsLimit";
        private String AGE_LIMIT = "ageLimit";

        private String URL = "url";
        private String LEVEL = "level";
        private String ITEMID = "itemid";

        /// <summary>
        /// Node type for a read-item marker, stored as a child of a repository node and keyed by
        /// the item id.
        /// </summary>
        private String READITEM = "readitem";

        /// <summary>
        /// Filled by LoadFeedFromPreferences and LoadReadItemsFromPreference; the add and remove
        /// methods here change only the file tree and do not touch the model.
        /// </summary>
        private FeedModel fModel;

        /// <summary>
        /// Uses the default preferences file name. Both constructors load the tree at once, so
        /// every other method can assume feedPreferences is set.
        /// </summary>
        internal FeedPersistenceManager(FeedModel model) {
            fileName = DEFAULT_FEEDS_PREFS;
            this.fModel = model;
            InitializePreferences(this.fileName);
        }

        /// <summary>
        /// Feed persistence manager constructor
        /// </summary>
        public FeedPersistenceManager(String fileName, FeedModel model) {
            this.fileName = fileName;
            this.fModel = model;
            InitializePreferences(fileName);
        }

        private void InitializePreferences(String fileName) {
            this.feedPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        /// <summary>
        /// Rebuilds the model's channels from the file, walking the repository subtrees first and
        /// then the external web node.
        /// </summary>
        public void LoadFeedFromPreferences() {
            FeedFactory factory = FeedFactory.DefaultInstance();
            // All top-level repository nodes; an empty file gives an empty array and, after the
            // clear below, an empty model.
            UserPreference[] repositories = this.feedPreferences.GetPreferences(REPOSITORY);

            // The model is cleared first, so loading twice replaces channels instead of
            // duplicating them.
            this.fModel.RemoveAllChannels();

            foreach (UserPreference repo in repositories) {
                RecursivelyLoadChannels(repo);
            }

            // The web node is created by AddAsExternalChannel, so a file that never held an
            // external channel has none.
            UserPreference webNode = GetWebNode();
            if (webNode != null) {
                RecursivelyLoadChannels(webNode);
            }
        }

        /// <summary>
        /// A channel node is a leaf and stops the descent; any other node type is walked for
        /// channel children at any depth, so repository, project area and team area nodes are all
        /// covered.
        /// </summary>
        private void RecursivelyLoadChannels(UserPreference pref) {
            FeedFactory factory = FeedFactory.DefaultInstance();
            if (pref.Type == CHANNEL) {
                Channel channel = factory.CreateChannel();
                // Parsing throws on any missing or malformed stored value, and the whole channel
                // node is then deleted from the file and saved, so one bad entry is dropped
                // instead of blocking the load.
                try {
                    SetChannelPropertiesFromPref(channel, pref);
                }
                catch (Exception e) {
                    RTCTrace.Msg(TraceLevel.Warning, "Failed to load preferences for channel " + channel.getTitle() + ". Removing preferences for this feed from feeds preference file. :: " + e);
                    RemovePreference(pref);
                    Save();
                    return;
                }
                // Channels restored from the file start with an empty read set; read items are
                // loaded separately by LoadReadItemsFromPreference.
                this.fModel.AddChannel(channel, new HashSet<String>(), false);
                return;
            }
            // Read-item markers under a repository are visited here too; they are written without
            // children, so walking them adds nothing.
            UserPreference[] childPreferences = pref.GetAllChildPreferences();
            foreach (UserPreference childPref in childPreferences) {
                RecursivelyLoadChannels(childPref);
            }
        }

        /// <summary>
        /// Failures are logged and swallowed, so callers such as the load path and
        /// DeleteRepositoryNode go on to Save either way.
        /// </summary>
        private void RemovePreference(UserPreference pref) {
            try {
                this.feedPreferences.RemovePreference(pref);
            }
            catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Warning, "FeedPersistenceManager::RemovePreference(): Error removing feed preference " + e);
            }
        }

        /// <summary>
        /// Replaces the model's read items with those in the file, passing one set per repository.
        /// </summary>
        public void LoadReadItemsFromPreference() {
            UserPreference[] repositories = this.feedPreferences.GetPreferences(REPOSITORY);
            this.fModel.RemoveAllReadItems();
            foreach (UserPreference repo in repositories) {
                try {
                    UserPreference[] readItemsPref = repo.GetAllChildPreferencesOfType(READITEM);
                    HashSet<string> readItemsSet = new HashSet<string>();
                    foreach (UserPreference ri in readItemsPref) {
                        // A duplicate item id collapses into a single entry of the set.
                        readItemsSet.Add(ri.Get(ITEMID));
                    }
                    // Read items are keyed by the repository node's stored item id; a failure for
                    // one repository is logged and the other repositories still load.
                    this.fModel.AddReadNewsItems(repo.Get(ITEMID), readItemsSet);
                }
                catch (Exception ex) {
                    RTCTrace.Msg(TraceLevel.Error, "LoadReadItemsFromPreference: Error in loading read news items from preferences" + ex);
                }
            }
            // Read items are moved into the model and then stripped from the file, so the file
            // only holds read markers added since the last load, and calling this twice in a row
            // loads an empty set the second time.
            UnloadReadItemsFromPreference();
        }

        /// <summary>
        /// Removes every read-item child under each repository node and saves once at the end; a
        /// failed update on one repository is logged and the rest still run.
        /// </summary>
        private void UnloadReadItemsFromPreference() {
            UserPreference[] repositories = this.feedPreferences.GetPreferences(REPOSITORY);
            foreach (UserPreference repo in repositories) {
                UserPreference[] readItemsPref = repo.GetAllChildPreferencesOfType(READITEM);
                foreach (UserPreference ri in readItemsPref) {
                    // The loop walks the returned array rather than the node's own children, so
                    // removing children from repo inside it does not disturb the iteration.
                    repo.RemoveChildPreference(ri);
                }
                try {
                    this.feedPreferences.UpdatePreference(repo);
                }
                catch (Exception ex) {
                    RTCTrace.Msg(TraceLevel.Error, "UnloadReadItemsFromPreference: Error in unloading read news items from preferences" + ex);
                }
            }
            Save();
        }

        /// <summary>
        /// An unknown repository id gives an empty collection rather than null, so callers can
        /// iterate the result without checking it.
        /// </summary>
        public Channels GetChannelsUnderRepository(String repositoryId) {
            Channels channels = FeedFactory.DefaultInstance().CreateChannels();
            UserPreference repoNode = null;
            repoNode = GetRepositoryNode(repositoryId);
            if (repoNode != null) {
                UserPreference[] prefs = GetChannelNodesUnderRepository(repoNode);
                return CreateChannels(prefs);
            }
            return channels;
        }

        /// <summary>
        /// The repository and the project area must both exist; if either is missing, an empty
        /// collection comes back.
        /// </summary>
        public Channels GetChannelsUnderProjectArea(String repositoryId, String projectAreaId) {
            Channels channels = FeedFactory.DefaultInstance().CreateChannels();
            UserPreference repoNode = GetRepositoryNode(repositoryId);
            if (repoNode != null) {
                UserPreference projectAreaNode = GetProjectAreaNode(projectAreaId, repoNode);
                if (projectAreaNode != null) {
                    UserPreference[] prefs = GetChannelNodesUnderProjectArea(projectAreaNode);
                    return CreateChannels(prefs);
                }
            }
            return channels;
        }

        public Channels GetChannelsUnderTeamArea(String repositoryId, String projectAreaId, String teamAreaId) {
            Channels channels = FeedFactory.DefaultInstance().CreateChannels();
            UserPreference repoNode = GetRepositoryNode(repositoryId);
            if (repoNode != null) {
                UserPreference projectAreaNode = GetProjectAreaNode(projectAreaId, repoNode);
                if (projectAreaNode != null) {
                    UserPreference teamAreaNode = GetTeamAreaNode(teamAreaId, projectAreaNode);
                    // A missing team area node gives null prefs, and CreateChannels returns an
                    // empty collection for that.
                    UserPreference[] prefs = GetChannelNodesUnderTeamArea(teamAreaNode);
                    return CreateChannels(prefs);
                }
            }
            return channels;
        }

        /// <summary>
        /// Routes by IsExternalFeed: external channels go under the web node keyed by URL, and all
        /// others go into the repository tree at their Info level.
        /// </summary>
        public void AddChannelPreference(Channel channel) {
            if (channel.IsExternalFeed) {
                AddAsExternalChannel(channel);
                return;
            }
            AddAsInternalChannel(channel);
        }

        /// <summary>
        /// Adds an internal repository feed
        /// </summary>
        public void AddAsInternalChannel(Channel channel) {
            try {
                if (channel.Info == null || String.IsNullOrEmpty(channel.Info.RepositoryId)) {
                    RTCTrace.Msg(TraceLevel.Info, "Failed to store channel preferences. Channel Info or repository ID can not be null");
                    return;
                }
                // Missing ancestor nodes are created on the way down, each with its id also stored
                // under ITEMID so that later lookups by id find it.
                UserPreference repoNode = GetRepositoryNode(channel.Info.RepositoryId);
                UserPreference newNode = null;
                // newNode records the highest node created in this call; it is only assigned and
                // is not read afterwards.
                if (repoNode == null) {
                    repoNode = new UserPreference(REPOSITORY, channel.Info.RepositoryId);
                    repoNode.Put(ITEMID, channel.Info.RepositoryId);
                    this.feedPreferences.AddPreference(repoNode);
                    newNode = repoNode;
                }

                UserPreference prefForStore = PrepareChannelNodeForStore(channel);
                // Only the four levels listed store the channel; for any other Level value the
                // switch stores nothing, though a repository node created above stays in the tree.
                switch (channel.Info.Level) {
                    case Level.REPOSITORY:
                    case Level.DEFAULT:
                        // Removing before adding replaces an older copy of the same channel, so
                        // saving an edited channel does not leave a duplicate.
                        repoNode.RemoveChildPreference(prefForStore);
                        repoNode.AddChildPreference(prefForStore);
                        if (newNode == null) {
                            newNode = repoNode;
                        }
                        break;
                    case Level.PROJECT_AREA:
                        UserPreference projectAreaNode = GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);
                        if (projectAreaNode == null) {
                            projectAreaNode = new UserPreference(PROJECT_AREA, channel.Info.ProjectAreaId);
                            projectAreaNode.Put(ITEMID, channel.Info.ProjectAreaId);
                            repoNode.AddChildPreference(projectAreaNode);
                            if (newNode == null) {
                                newNode = projectAreaNode;
                            }
                        }
                        projectAreaNode.RemoveChildPreference(prefForStore);
                        projectAreaNode.AddChildPreference(prefForStore);
                        break;
                    case Level.TEAM_AREA:
                        // A team area channel needs both ancestors, so a missing project area is
                        // created first and the team area is then created under it.
                        UserPreference projectAreaNodeForTeam = GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);
                        if (projectAreaNodeForTeam == null) {
                            projectAreaNodeForTeam = new UserPreference(PROJECT_AREA, channel.Info.ProjectAreaId);
                            projectAreaNodeForTeam.Put(ITEMID, channel.Info.ProjectAreaId);
                            repoNode.AddChildPreference(projectAreaNodeForTeam);
                            if (newNode == null) {
                                newNode = projectAreaNodeForTeam;
                            }
                        }

                        UserPreference teamAreaNode = GetTeamAreaNode(channel.Info.TeamAreaId, projectAreaNodeForTeam);
                        if (teamAreaNode == null) {
                            teamAreaNode = new UserPreference(TEAM_AREA, channel.Info.TeamAreaId);
                            teamAreaNode.Put(ITEMID, channel.Info.TeamAreaId);
                            projectAreaNodeForTeam.AddChildPreference(teamAreaNode);
                            if (newNode == null) {
                                newNode = teamAreaNode;
                            }
                        }
                        teamAreaNode.RemoveChildPreference(prefForStore);
                        teamAreaNode.AddChildPreference(prefForStore);
                        break;
                }
                // Only the in-memory tree is updated here; nothing reaches disk until Save is
                // called.
                feedPreferences.UpdatePreference(repoNode);
            }
            catch (Exception e) {
                // The failure is logged rather than thrown, so the caller gets no sign that the
                // channel was not stored, and nodes added before the failure stay in the tree.
                RTCTrace.Msg(TraceLevel.Error, "AddChannelPreference: Failed to add Channel preferences to file: " + e);
            }
        }

        /// <summary>
        /// Unlike the internal path, this has no try/catch, so an exception here reaches the caller
        /// of AddChannelPreference.
        /// </summary>
        private void AddAsExternalChannel(Channel channel) {
            UserPreference webNode = GetWebNode();
            if (webNode == null) {
                // One web node with the fixed external id is created on first use and holds every
                // external channel.
                webNode = new UserPreference(WEB, ID_EXTERNAL);
                this.feedPreferences.AddPreference(webNode);
            }
            UserPreference prefForStore = PrepareChannelNodeForStore(channel);
            // External channels are keyed by URL under the single web node, so adding the same URL
            // again replaces the earlier entry.
            UserPreference existing = webNode.GetChildPreference(CHANNEL, channel.getUrl());
            if (existing != null) {
                webNode.RemoveChildPreference(existing);
            }
            webNode.AddChildPreference(prefForStore);
            feedPreferences.UpdatePreference(webNode);
        }

        /// <summary>
        /// Errors are logged and swallowed, so callers cannot tell whether the file was written.
        /// </summary>
        public override void Save() {
            try {
                this.feedPreferences.Save();
            } catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Warning, "FeedPersistenceManager::Save(): Error storing feed preference " + e);
            }
        }

        /// <summary>
        /// Uses the same routing as AddChannelPreference, so a channel is removed from the same
        /// place it was stored.
        /// </summary>
        public void RemoveChannelPreference(Channel channel) {
            if (channel.IsExternalFeed) {
                RemoveExternalChannelPreference(channel);
                return;
            }
            RemoveInternalChannelPreference(channel);
        }

        public void RemoveInternalChannelPreference(Channel channel) {
            try {
                // Assumes the repository and area nodes exist; if one is missing the null
                // dereference is caught below and only logged.
                UserPreference repoNode = GetRepositoryNode(channel.Info.RepositoryId);
                UserPreference channelNode;
                switch (channel.Info.Level) {
                    case Level.REPOSITORY:
                    case Level.DEFAULT:
                        // The lookup uses the channel URL as the key, matching how
                        // PrepareChannelNodeForStore names channel nodes.
                        channelNode = repoNode.GetChildPreference(CHANNEL, channel.getUrl());
                        repoNode.RemoveChildPreference(channelNode);
                        break;
                    case Level.PROJECT_AREA:
                        UserPreference projectAreaNode = GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);
                        channelNode = projectAreaNode.GetChildPreference(CHANNEL, channel.getUrl());
                        projectAreaNode.RemoveChildPreference(channelNode);
                        break;
                    case Level.TEAM_AREA:
                        UserPreference projectArea = GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);
                        UserPreference teamAreaNode = GetTeamAreaNode(channel.Info.TeamAreaId, projectArea);
                        channelNode = teamAreaNode.GetChildPreference(CHANNEL, channel.getUrl());
                        teamAreaNode.RemoveChildPreference(channelNode);
                        break;
                }
                // The repository node is passed even for project and team area removals, since
                // those nodes hang beneath it.
                feedPreferences.UpdatePreference(repoNode);
            }
            catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Error, "RemoveChannelPreference: Failed to save Channel preferences to file: " + e);
            }
        }

        private void RemoveExternalChannelPreference(Channel channel) {
            try {
                UserPreference webNode = GetWebNode();
                if (webNode != null) {
                    UserPreference prefForRemoval = webNode.GetChildPreference(CHANNEL, channel.getUrl());
                    if (prefForRemoval != null) {
                        webNode.RemoveChildPreference(prefForRemoval);
                        feedPreferences.UpdatePreference(webNode);
                    }
                }
            }
            catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Error, "RemoveChannelPreference: Failed to save Channel preferences to file: " + e);
            }
        }

        /// <summary>
        /// Marks items of one repository as read by adding child markers keyed by item id. Like the
        /// other add methods, this changes the tree only in memory until Save.
        /// </summary>
        public void AddReadItemToPreference(String repositoryId, String[] itemIds) {
            bool updated = false;
            UserPreference repositoryNode = GetRepositoryNode(repositoryId);
            // An id already marked read is skipped, and the tree is only updated when at least one
            // new marker was added.
            foreach (string itemid in itemIds) {
                try {
                    // A null repository node makes each iteration throw, and every item is logged
                    // and skipped.
                    UserPreference readItem = repositoryNode.GetChildPreference(READITEM, itemid);
                    if (readItem == null) {
                        updated = true;
                        readItem = new UserPreference(READITEM, itemid);
                        readItem.Put(ITEMID, itemid);
                        repositoryNode.AddChildPreference(readItem);
                    }
                }
                catch (Exception e) {
                    RTCTrace.Msg(TraceLevel.Error, "AddReadItemToPreference: Failed to add read item to preferences file: " + e);
                }
            }

            // When the repository node is null, every iteration throws before setting updated, so
            // this update is skipped.
            if (updated) {
                try {
                    feedPreferences.UpdatePreference(repositoryNode);
                }
                catch (Exception e) {
                    RTCTrace.Msg(TraceLevel.Error, "AddReadItemToPreference: Failed to add read item to preferences file: " + e);
                }
            }
        }

        /// <summary>
        /// Mirrors AddReadItemToPreference. For example, with ids {a, b} where only a is marked, a
        /// is removed, updated becomes true, and b is ignored.
        /// </summary>
        public void RemoveReadItemFromPreference(String repositoryId, String[] itemIds) {
            bool updated = false;
            UserPreference repositoryNode = GetRepositoryNode(repositoryId);
            foreach(String itemId in itemIds) {
                try {
                    UserPreference readItemPreference = repositoryNode.GetChildPreference(READITEM, itemId);
                    if (readItemPreference != null) {
                        updated = true;
                        repositoryNode.RemoveChildPreference(readItemPreference);
                    }
                }
                catch (Exception e) {
                    RTCTrace.Msg(TraceLevel.Error, "RemoveReadItemFromPreference: Failed to remove read item from preferences file: " + e);
                }
            }

            if (updated) {
                try {
                    feedPreferences.UpdatePreference(repositoryNode);
                }
                catch (Exception e) {
                    RTCTrace.Msg(TraceLevel.Error, "RemoveReadItemFromPreference: Failed to UpdatePreference in preferences file: " + e);
                }
            }
        }

        /// <summary>
        /// Hands off to the preference store's own delete; errors are logged and no Save follows
        /// here.
        /// </summary>
        public void DeletePreferences() {
            try {
                this.feedPreferences.DeletePreferences();
            }
            catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Error, "DeletePreferences: Failed to delete user preferences: " + e);
            }
        }

        /// <summary>
        /// Dropping a project area node also drops every team area and channel under it, and the
        /// change is saved at once.
        /// </summary>
        public void DeleteProjectAreaNode(String repositoryId, String projectAreaId) {
            UserPreference repoNode = GetRepositoryNode(repositoryId);
            if (repoNode != null) {
                UserPreference delPref = GetProjectAreaNode(projectAreaId, repoNode);
                if (delPref != null) {
                    repoNode.RemoveChildPreference(delPref);
                    this.feedPreferences.UpdatePreference(repoNode);
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Removes the repository with all its channels and read markers, then saves.
        /// </summary>
        public void DeleteRepositoryNode(String repositoryId) {
            // RemovePreference logs and swallows its own errors, so Save runs even if the removal
            // failed.
            UserPreference repoNode = GetRepositoryNode(repositoryId);
            if (repoNode != null) {
                RemovePreference(repoNode);
                this.Save();
            }
        }

        /// <summary>
        /// True whenever no repository node carries this id, which includes the case where no
        /// channel of that repository has been stored yet.
        /// </summary>
        public bool IsNewRepository(String repositoryId) {
            UserPreference repositoryPreference = GetRepositoryNode(repositoryId);
            return (repositoryPreference == null);
        }

        /// <summary>
        /// A missing repository also counts as a new project area.
        /// </summary>
        public bool IsNewProjectArea(String repositoryId, String projectAreaId) {
            UserPreference repoNode = GetRepositoryNode(repositoryId);
            if (repoNode != null) {
                UserPreference projectAreaNode = GetProjectAreaNode(projectAreaId, repoNode);
                return (projectAreaNode == null);
            }
            return true;
        }

        /// <summary>
        /// Returns null for a null node; CreateChannels treats a null array as empty.
        /// </summary>
        private UserPreference[] GetChannelNodesUnderRepository(UserPreference repositoryNode) {
            if (repositoryNode == null) {
                return null;
            }
            return repositoryNode.GetAllChildPreferencesOfType(CHANNEL);
        }

        private UserPreference[] GetChannelNodesUnderProjectArea(UserPreference projectAreaNode) {
            if (projectAreaNode == null) {
                return null;
            }
            return projectAreaNode.GetAllChildPreferencesOfType(CHANNEL);
        }

        private UserPreference[] GetChannelNodesUnderTeamArea(UserPreference teamAreaNode) {
            if (teamAreaNode == null) {
                return null;
            }
            return teamAreaNode.GetAllChildPreferencesOfType(CHANNEL);
        }

        /// <summary>
        /// The null returns let GetProjectAreaNode and GetTeamAreaNode be chained from a missing
        /// parent and simply yield null.
        /// </summary>
        private UserPreference[] GetProjectAreasNodesUnderRepository(UserPreference repoNode) {
            if (repoNode == null) {
                return null;
            }
            return repoNode.GetAllChildPreferencesOfType(PROJECT_AREA);
        }

        private UserPreference[] GetTeamAreaNodesUnderProjectArea(UserPreference projectAreaNode) {
            if (projectAreaNode == null) {
                return null;
            }
            return projectAreaNode.GetAllChildPreferencesOfType(TEAM_AREA);
        }

        /// <summary>
        /// Matches when the trimmed stored id equals repositoryId exactly; returns null when no
        /// repository matches.
        /// </summary>
        private UserPreference GetRepositoryNode(String repositoryId) {
            this.feedPreferences.GetPreferences(REPOSITORY);
            foreach (UserPreference pref in this.feedPreferences.GetPreferences(REPOSITORY)) {
                String repoId = pref.Get(ITEMID);
                // Example: a stored id " abc " matches the argument "abc", but the argument " abc
                // " matches nothing, because only the stored side is trimmed.
                if (repoId.Trim().Equals(repositoryId)) {
                    return pref;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the node by both type and the fixed external id; callers treat a null result as
        /// meaning no web node exists yet.
        /// </summary>
        private UserPreference GetWebNode() {
            return this.feedPreferences.GetPreferences(WEB, ID_EXTERNAL);
        }

        private UserPreference GetProjectAreaNode(String projectAreaId, UserPreference repoNode) {
            UserPreference[] prefs = GetProjectAreasNodesUnderRepository(repoNode);
            if (prefs != null) {
                foreach (UserPreference paPref in prefs) {
                    // Stored ids are trimmed before an exact comparison; the argument itself is
                    // not trimmed.
                    if (paPref.Get(ITEMID).Trim().Equals(projectAreaId)) {
                        return paPref;
                    }
                }
            }
            return null;
        }

        private UserPreference GetTeamAreaNode(String teamAreaId, UserPreference projectAreaNode) {
            UserPreference[] prefs = GetTeamAreaNodesUnderProjectArea(projectAreaNode);
            if (prefs != null) {
                foreach (UserPreference taPref in prefs) {
                    // Team area ids are matched the same way as project area ids: the stored side
                    // is trimmed and the comparison is exact.
                    if (taPref.Get(ITEMID).Trim().Equals(teamAreaId)) {
                        return taPref;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads back every key that PrepareChannelNodeForStore writes. A missing key or a value
        /// that fails to parse throws here, and RecursivelyLoadChannels treats that as a corrupt
        /// entry. For example, a flag stored as "True" by bool.ToString parses back with
        /// Boolean.Parse.
        /// </summary>
        private void SetChannelPropertiesFromPref(Channel channel, UserPreference pref) {
            channel.setUrl(pref.Get(URL));
            channel.setTitle(pref.Get(TITLE));
            channel.IsAutoUpdate = Boolean.Parse(pref.Get(IS_AUTO_UPDATE));
            channel.IsLimitItem = Boolean.Parse(pref.Get(IS_ITEMS_LIMIT));
            channel.IsLimitAge = Boolean.Parse(pref.Get(IS_AGE_LIMIT));
            channel.IsLoadOnStartup = Boolean.Parse(pref.Get(IS_LOAD_ON_STARTUP));

            // UpdateInterval and ItemLimit go through int.Parse and AgeLimit through long.Parse,
            // so a stored value outside those ranges throws OverflowException and the entry is
            // dropped on load.
            channel.setUpdateInterval(int.Parse(pref.Get(UPDATE_INTERVAL)));
            channel.setItemLimit(int.Parse(pref.Get(ITEMS_LIMIT)));
            channel.setAgeLimit(long.Parse(pref.Get(AGE_LIMIT)));

            // The colour is stored as an HTML colour string by ToHtml in
            // PrepareChannelNodeForStore and read back by FromHtml.
            channel.setColor(System.Drawing.ColorTranslator.FromHtml(pref.Get(COLOR)));
            System.Drawing.ColorTranslator.FromHtml(pref.Get(COLOR));
            // Level and FeedType are stored by enum name, so renaming an enum member makes older
            // entries fail to parse.
            channel.Info.Level = (Level)Enum.Parse(typeof(Level), pref.Get(LEVEL));
            // The Info ids are restored so that a loaded channel can later be removed from, or
            // stored back to, the same node path.
            channel.Info.RepositoryId = pref.Get(REPOSITORY_ID);
            channel.Info.RepositoryName = pref.Get(REPOSITORY_NAME);
            channel.Info.ProjectAreaId = pref.Get(PROJECT_AREA_ID);
            channel.Info.TeamAreaId = pref.Get(TEAM_AREA_ID);

            channel.FeedType = (FeedTypes) Enum.Parse(typeof(FeedTypes), pref.Get(FEED_TYPE));
            channel.IsExternalFeed = Boolean.Parse(pref.Get(IS_EXTERNAL_FEED));
            channel.ExternalAuthenticationNeeded = Boolean.Parse(pref.Get(IS_AUTH_NEEDED));
            channel.Username = pref.Get(AUTH_USERNAME);
            // The password is stored encrypted and decrypted here; PrepareChannelNodeForStore
            // encrypts it and stores an empty string when it is null.
            channel.Password = DataEncryption.DecryptPassword(pref.Get(AUTH_PASSWORD));
            // Every restored channel starts with the unable-to-connect error until it is
            // refreshed.
            channel.setLastError(FeedsLibraryResources.LoadManager_UNABLE_CONNECT);
        }

        /// <summary>
        /// Builds a detached channel node that holds every property SetChannelPropertiesFromPref
        /// reads back, so adding or renaming a key must be done in both methods.
        /// </summary>
        private UserPreference PrepareChannelNodeForStore(Channel channel) {
            // The node key is the channel URL, which is what the lookups by URL in the add and
            // remove methods rely on.
            UserPreference prefForStore = new UserPreference(CHANNEL, channel.getUrl());

            prefForStore.Put(TITLE, channel.getTitle());

            // Booleans are written as "True" or "False" by ToString, which Boolean.Parse accepts
            // on load.
            prefForStore.Put(IS_AUTO_UPDATE, channel.IsAutoUpdate.ToString());
            prefForStore.Put(IS_ITEMS_LIMIT, channel.IsLimitItem.ToString());
            prefForStore.Put(IS_LOAD_ON_STARTUP, channel.IsLoadOnStartup.ToString());
            prefForStore.Put(IS_AGE_LIMIT, channel.IsLimitAge.ToString());

            prefForStore.Put(UPDATE_INTERVAL, channel.getUpdateInterval().ToString());
            prefForStore.Put(ITEMS_LIMIT, channel.getItemLimit().ToString());
            prefForStore.Put(AGE_LIMIT, channel.getAgeLimit().ToString());

            // ColorTranslator.ToHtml writes known colours by name and others as #RRGGBB, dropping
            // alpha, so a translucent colour comes back opaque after FromHtml.
            prefForStore.Put(COLOR, System.Drawing.ColorTranslator.ToHtml(channel.getColor()));
            // Enum values are stored by name, matching the Enum.Parse calls on load.
            prefForStore.Put(LEVEL, channel.Info.Level.ToString());
            prefForStore.Put(REPOSITORY_ID, channel.Info.RepositoryId);
            prefForStore.Put(REPOSITORY_NAME, channel.Info.RepositoryName);
            prefForStore.Put(PROJECT_AREA_ID, channel.Info.ProjectAreaId);
            prefForStore.Put(TEAM_AREA_ID, channel.Info.TeamAreaId);

            prefForStore.Put(FEED_TYPE, channel.FeedType.ToString());
            prefForStore.Put(IS_EXTERNAL_FEED, channel.IsExternalFeed.ToString());
            prefForStore.Put(IS_AUTH_NEEDED, channel.ExternalAuthenticationNeeded.ToString());

            // store secure password
            prefForStore.Put(AUTH_USERNAME, channel.Username ?? String.Empty);
            prefForStore.Put(AUTH_PASSWORD, com.ibm.team.foundation.core.encryption.DataEncryption.EncryptPassword(channel.Password ?? String.Empty));
            // The URL is stored both as the node key and under the URL key; loading reads it from
            // the URL key.
            prefForStore.Put(URL, channel.getUrl());
            return prefForStore;
        }

        /// <summary>
        /// Unlike the load path, a malformed entry makes this throw to the caller instead of being
        /// removed.
        /// </summary>
        private Channels CreateChannels(UserPreference[] preferences) {
            Channels channels = FeedFactory.DefaultInstance().CreateChannels();
            if (preferences != null) {
                foreach (UserPreference pref in preferences) {
                    // Each channel is built from its node alone; no parent node is consulted.
                    Channel channel = FeedFactory.DefaultInstance().CreateChannel();
                    SetChannelPropertiesFromPref(channel, pref);
                    channels.GetInternalContents().Add(channel);
                }
            }
            return channels;
        }

        /// <summary>
        /// Finds the node that would hold a channel at its Info level, treating LOGIN like
        /// REPOSITORY. A missing ancestor gives null, because each lookup accepts a null parent and
        /// returns null for it.
        /// </summary>
        private UserPreference SearchParentForChannel(Channel channel) {
            switch (channel.Info.Level) {
                case Level.REPOSITORY: 
                case Level.LOGIN: 
                case Level.DEFAULT:
                    return GetRepositoryNode(channel.Info.RepositoryId);
                case Level.PROJECT_AREA:
                    UserPreference repositoryPreference = GetRepositoryNode(channel.Info.RepositoryId);
                    return GetProjectAreaNode(channel.Info.ProjectAreaId, repositoryPreference);
                case Level.TEAM_AREA:
                    UserPreference reposPreference = GetRepositoryNode(channel.Info.RepositoryId);
                    UserPreference areaPreference = GetProjectAreaNode(channel.Info.ProjectAreaId, reposPreference);
                    return GetTeamAreaNode(channel.Info.TeamAreaId, areaPreference);
            }
            return null;
        }
    }
}
