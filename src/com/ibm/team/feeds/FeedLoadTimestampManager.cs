/*
 * Keeps one process-wide manager whose handler loads the UserPreferences for a timestamp file,
 * feed_timestamp.xml by default. The Instance property creates that shared object on first access.
 * The public constructor instead builds an independent manager for another file name, which
 * Instance never returns.
 */
using System;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.feeds {
    public class FeedLoadTimestampManager {

        private const String DEFAULT_FILENAME = "feed_timestamp.xml"; 

        private static FeedLoadTimestampManager instance;

        private TimestampPersistenceHandler handler;

        public static FeedLoadTimestampManager Instance {
            get {
                // The first read stores a new default-file manager in instance, and every later
                // read returns that same object.
                return instance == null ? (instance = new FeedLoadTimestampManager()) : instance;
            }
        }

        private FeedLoadTimestampManager() : this(DEFAULT_FILENAME) {
        }

        public FeedLoadTimestampManager(String filename) {
            this.handler = new TimestampPersistenceHandler(filename);
        }
	                      

        /// <summary>
        /// Inner Class for the Timestamp Preference
        /// </summary>
        class TimestampPersistenceHandler {
            private UserPreferences timestampPreference;

            public TimestampPersistenceHandler(string filename) {
                // Preferences are loaded once here, when the handler is created, and kept for the
                // handler's lifetime.
                timestampPreference = UserPreferences.GetCurrentPreferences(filename);
            }
        }
    }
}
