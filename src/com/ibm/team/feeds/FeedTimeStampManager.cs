using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// This class keeps track of feed timestamps.
    /// 
    /// It uses xml as the storage format and the user preferences store infrastructure.
    /// </summary>
    public class FeedTimeStampManager
    {
        // The name of the xml file to be used for the timestamp store
        private const string DEFAULT_FILE_NAME = "feed_timestamps.xml";

        // The default replacement value for the user.
        private const string USER_VARIABLE = "{$user}";
        // Element name of the feed element
        private const string FEED = "feed";
        // Element name the id element
        private const string ID = "id";
        // Element name of the timestamp element
        private const string TIMESTAMP = "timestamp";


        /// <summary>
        /// Created lazily on the first read of Instance.
        /// </summary>
        private static FeedTimeStampManager instance;
        private readonly UserPreferences feedTimeStamps;

        /** 
         * @return an instance to the feed timestamp manager
         */
        public static FeedTimeStampManager Instance
        {
            get
            {
                return instance == null ? instance = new FeedTimeStampManager() : instance;
            }
        }

        /// <summary>
        /// Private constructor to hide standard constructor
        /// </summary>
        private FeedTimeStampManager() : this(DEFAULT_FILE_NAME)
        {
        }

        /// <summary>
        /// Private constructor to hide standard constructor
        /// </summary>
        /// <param name="fileName">the xml file to be used to store the timestamps</param>
        private FeedTimeStampManager(string fileName)
        {
            // Entries are stored as "feed" nodes keyed by id in the named preferences file.
            // UpdateTimeStamp checks the result for null before use.
            this.feedTimeStamps = UserPreferences.GetCurrentPreferences(fileName);
        }

        /// <summary>
        /// Updates the timestamp of the feed described by the given feeds url.
        /// </summary>
        /// <param name="feedUrl">url of the feed to change the timestamp for</param>
        /// <param name="user">the value for a user replacement variable</param>
        /// <param name="timestamp">the actual timestamp</param>
        public void UpdateTimeStamp(string feedUrl, string user, string timestamp)
        {
            // A null or empty user skips the update, even for URLs without the placeholder.
            if (String.IsNullOrEmpty(user))
            {
                return;
            }

            if (feedTimeStamps != null)
            {
                // The id is the URL with the placeholder replaced, so each user gets its own
                // entry, e.g. "feeds?u={$user}" with "u1" gives "feeds?u=u1".
                string id = GetIdFromUrl(feedUrl, user);
                UserPreference node = feedTimeStamps.GetPreferences(FEED, id);
                if (node != null)
                {
                    UpdateExistingTimeStamp(node, timestamp);
                }
                else
                {
                    AddNewTimeStamp(id, timestamp);
                }

                // The store is written to disk after every update, whether the entry was new or
                // existing.
                feedTimeStamps.Save();
            }
        }


        /// <summary>
        /// Retrieve the timestamp for the given news item and the given contributor. Returns Date(0) if the given entry could not be determined.
        /// </summary>
        /// <param name="feedUrl">url of the news item to get the timestamp for</param>
        /// <param name="contributor">name of the contributor to get the timestamp for</param>
        /// <returns>the timestamp for the given news item  new Date(0) if given entry could not be determined</returns>
        public DateTime GetLastDownloadTime(string feedUrl, string contributor)
        {
            // Zero ticks means "never downloaded". It is returned when there is no entry or the
            // value is empty.
            DateTime date = new DateTime(0);

            string id = GetIdFromUrl(feedUrl, contributor);
            UserPreference entry = feedTimeStamps.GetPreferences(FEED, id);

            if (entry != null)
            {
                String timestamp = entry.Get(TIMESTAMP);
                if (!String.IsNullOrEmpty(timestamp))
                {
                    long ticks;
                    // Timestamps are stored as DateTime tick counts in text. On bad text, TryParse
                    // leaves ticks at 0, so the result is the same as for no entry.
                    Int64.TryParse(timestamp, out ticks);
                    date = new DateTime(ticks);
                }
            }

            return date;
        }

        /// <summary>
        /// Returns the id of te feed described by the given url
        /// </summary>
        /// <param name="feedUrl">url of the feed to get the id for</param>
        /// <param name="user">value of the user variable used for replacement</param>
        /// <returns>the id of the feed described by the given url</returns>
        private static string GetIdFromUrl(string feedUrl, string user)
        {
            // Only the exact text "{$user}" is replaced, and every occurrence is replaced.
            if (feedUrl.Contains(USER_VARIABLE))
            {
                return feedUrl.Replace(USER_VARIABLE, user);
            }
            return feedUrl;
        }

        /// <summary>
        /// Updates an existing node in the in memory dom and saves this dom to disk afterwards.
        /// </summary>
        /// <param name="node">node to be updated</param>
        /// <param name="timestamp">the new timestamp value</param>
        private void UpdateExistingTimeStamp(UserPreference node, string timestamp)
        {
            // Remove followed by Put replaces the value; UpdatePreference then stores the node,
            // and the caller saves.
            node.Remove(TIMESTAMP);
            node.Put(TIMESTAMP, timestamp);
            feedTimeStamps.UpdatePreference(node);
        }

        /// <summary>
        /// Creates a new xml element on the in memory dom and saves this dom to disk afterwards.
        /// </summary>
        /// <param name="id">idof the new feed element</param>
        /// <param name="timestamp">timestamp of the new feed element</param>
        private void AddNewTimeStamp(string id, string timestamp)
        {
            UserPreference feedTimeStamp = new UserPreference(FEED, id);
            feedTimeStamp.Put(TIMESTAMP, timestamp);
            feedTimeStamps.AddPreference(feedTimeStamp);
        }
    }

}
