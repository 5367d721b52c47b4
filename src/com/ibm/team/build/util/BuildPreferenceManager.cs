using System.Diagnostics;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using System;

namespace com.ibm.team.build.util {
    /// <summary>
    /// Stores build preferences in one "build" entry of the build.prefs file.
    /// </summary>
    class BuildPreferenceManager {
      private const string PREF_FILE="build.prefs";
      private const string STORE_KEY="build";

        private const string VAL_TRUE="true";
      private const string VAL_FALSE="false";

      #region internal utils
        /// <summary>
        /// Internal API to get the preference from the preference store, creating it if needed
        /// </summary>
        /// <param name="preferenceKey">Key in the store</param>
        /// <returns>The preference holding this key</returns>
        private static UserPreference GetPreference(string preferenceKey)
        {
          UserPreferences prefs = UserPreferences.GetCurrentPreferences(PREF_FILE);
          // there is no need to store more than one build preference, so
          // simply ignore the case where there is more than one preference
          // in the store.
          UserPreference pref;
          UserPreference[] preferences = prefs.GetPreferences(STORE_KEY);

          // First use creates and saves the entry with this key set to empty; only the first entry
          // is ever read.
          if (preferences.Length == 0) {
            pref = new UserPreference(STORE_KEY);
            pref.Put(preferenceKey, string.Empty);
            prefs.AddPreference(pref);
            prefs.Save();
          } else {
            pref = preferences[0];
          }

          return pref;
        }
        private static void UpdatePreferences(UserPreference preference)
        {
          UserPreferences prefs = UserPreferences.GetCurrentPreferences(PREF_FILE);
          try {
            prefs.UpdatePreference(preference);
            prefs.Save();
          } catch(Exception e) {
            // Save failures are only traced; the in-memory value may differ from the file.
            RTCTrace.Msg(TraceLevel.Warning,
                      "Problems saving the preference store: " + e);
          }
        }
      #endregion
        ///<summary>
        /// Set the preference in the preference store
        /// </summary>
        /// <param name="preferenceKey">Key in the store</param>
        /// <param name="val">Value of the preference</param>
        public static void SetPreference(string preferenceKey,string val)
        {
          // Empty keys or values are ignored, so a value can never be reset to empty through this
          // method.
          if(!string.IsNullOrEmpty(preferenceKey) &&
            !string.IsNullOrEmpty(val))
          {
            UserPreference pref = GetPreference(preferenceKey);
            pref.Put(preferenceKey,val);
            UpdatePreferences(pref);
          }
        }

        ///<summary>
        /// Get the value of the preference from the preference store
        /// </summary>
        /// <param name="preferenceKey">Key in the store</param>
        /// <returns> The value of the preference</returns>
        public static string GetPreferenceValue(string preferenceKey)
        {
          if (!string.IsNullOrEmpty(preferenceKey))
          {
            UserPreference pref = GetPreference(preferenceKey);
            return pref.Get(preferenceKey);
          } else
          {
            // Null marks an empty key, unlike the empty string a new preference holds.
            return null;
          }
        }

        public static bool IsTrueValue(string value) { 
            // Case-insensitive, so "True" counts; null and anything else are false.
            return (value != null && value.Equals(VAL_TRUE, 
                StringComparison.InvariantCultureIgnoreCase)); 
        }
    }
  }
