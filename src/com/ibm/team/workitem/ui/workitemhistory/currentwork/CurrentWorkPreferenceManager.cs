using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core;

namespace com.ibm.team.workitem.ui.workitemhistory.currentwork
{
    /// <summary>
    /// Current Work Preference Manager.
    /// This class handles storage and retreival of current work item entries
    /// from the preferences.
    /// </summary>
    public class CurrentWorkPreferenceManager : AbstractPersistenceManager
    {
        private const string DEFAULT_WORKITEMHISTORY_PREFS = "activework.prefs";
        private const string REPOSITORYURI = "repositoryuri";
        private const string SANDBOX = "sandbox";
        private const string NOSANDBOXSET = "no_sandbox_set";
        private const string DESCRIPTION = "description";
        private const string ITEMID = "itemid";
        private const string TIMESTAMP = "time";
        private const string WIID = "wiid";
        private const string LOCATIONURI = "locationuri";
        private const string PROJECTAREAID = "projectareaid";
        private const string CURRENTITEM = "currentitem";
        private const string ENABLED = "enabled";
        private String fileName;

      
        /// <summary>
        /// User Preferences, that will be used to store all the
        /// Work items.
        /// </summary>
	    private UserPreferences currentWorkPreferences;

        /// <summary>
        /// Private default constructor. Uses the default 
        /// file for storing the preferences.
        /// </summary>
        internal CurrentWorkPreferenceManager()
        {
            fileName = DEFAULT_WORKITEMHISTORY_PREFS;
            InitializePreferences(fileName);
        }

        private void InitializePreferences(string fileName)
        {
            currentWorkPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        /// <summary>
        /// Constructor that takes file name as the input.
        /// </summary>
        /// <param name="fileName">file name, where the work items are store</param>
        public CurrentWorkPreferenceManager(String fileName)
        {
            this.fileName = fileName;
            InitializePreferences(fileName);
        }
        /// <summary>
        /// Save the preferences.
        /// </summary>
	    public override void Save()
        {
            currentWorkPreferences.Save();
        }

        /// <summary>
        /// This function gets all the current work items in the system,
        /// should be used mainly while the Application starts, to restore
        /// all the work items.
        /// </summary>
        /// <returns>Current Work items in the system</returns>
        internal Dictionary<CompositeKey, WorkItemHistoryWrapper> GetCurrentWorkItems()
        {
            //Get all the preferences and enumerate the current work items
            UserPreference[] currentPrefs = currentWorkPreferences.GetPreferences(CURRENTITEM);
            // Keyed by repository and sandbox, so at most one current work item is kept for each
            // pair.
            Dictionary<CompositeKey, WorkItemHistoryWrapper> WorkItems = new Dictionary<CompositeKey, WorkItemHistoryWrapper>();
            for (int counter = 0; counter < currentPrefs.Length; counter++)
            {
                String repoUrl = currentPrefs[counter].Get(REPOSITORYURI);
                String id = currentPrefs[counter].Get(ITEMID);
                String description = currentPrefs[counter].Get(DESCRIPTION);
                String timeStamp = currentPrefs[counter].Get(TIMESTAMP);
                String wiId = currentPrefs[counter].Get(WIID);
                String locationURI = currentPrefs[counter].Get(LOCATIONURI);
                String pareaId = currentPrefs[counter].Get(PROJECTAREAID);
                String sandbox = currentPrefs[counter].Get(SANDBOX);

                // Entries saved without a sandbox are skipped here and never restored.
                if (sandbox != null)
                {
                    int intWiId = -1;

                    if (wiId != null)
                    {
                        // A non-numeric stored id throws a FormatException and aborts loading
                        // every entry. A missing id is left at -1.
                        intWiId = int.Parse(wiId);
                    }
                    CompositeKey repoSandbox = new CompositeKey { RepoURL = repoUrl, Sandbox = sandbox };
                    WorkItemHistoryWrapper w = new WorkItemHistoryWrapper(repoUrl, id, description, intWiId, locationURI, timeStamp);
                    w.ProjectAreaItemId = pareaId;
                    // Add throws if two stored entries share the same repository and sandbox, so
                    // the store must hold no duplicates.
                    WorkItems.Add(repoSandbox, w);
                }
            } return WorkItems;
        }

        /// <summary>
        /// Unlike GetCurrentWorkItems, this reads no sandbox and accepts entries without one.
        /// </summary>
        internal WorkItemHistoryWrapper GetCurrentWorkItem(UserPreference currentPref)
        {
            String repoUrl = currentPref.Get(REPOSITORYURI);
            String id = currentPref.Get(ITEMID);
            String description = currentPref.Get(DESCRIPTION);
            String timeStamp = currentPref.Get(TIMESTAMP);
            String wiId = currentPref.Get(WIID);
            String locationURI = currentPref.Get(LOCATIONURI);
            String pareaId = currentPref.Get(PROJECTAREAID);

            int intWiId = -1;

            if (wiId != null)
            {
                intWiId = int.Parse(wiId);
            }
            WorkItemHistoryWrapper w = new WorkItemHistoryWrapper(repoUrl, id, description, intWiId, locationURI, timeStamp);
            w.ProjectAreaItemId = pareaId;
            return w;
        }

        /// <summary>
        /// Store entry in the preferences.
        /// </summary>
        /// <param name="entry">Entry being stored</param>
        internal void StoreCurrentWorkItemEntry(WorkItemHistoryWrapper entry, String currentSandbox)
        {

            // Removing the old entry first keeps the repository and sandbox pair unique, which
            // GetCurrentWorkItems depends on.
            if (CurrentEntryExists(entry, currentSandbox))
            {
                //Called to replace the current work item for the same repository and sandbox.
                DeleteCurrentEntryinPreference(entry, currentSandbox);
            }

            //Add the values to the current work user preference.
            UserPreference pref = new UserPreference(CURRENTITEM, entry.RepositoryURL + " " + currentSandbox);
            pref.Put(DESCRIPTION, entry.Summary);
            pref.Put(TIMESTAMP, entry.TimeStamp);
            pref.Put(REPOSITORYURI, entry.RepositoryURL);
            pref.Put(ITEMID, entry.ItemId);
            // Stored as text and parsed back with int.Parse when loading.
            pref.Put(WIID, entry.Id.ToString());
            if (currentSandbox != null)
            {
                pref.Put(SANDBOX, currentSandbox);
            }
            if (entry.ProjectAreaItemId != null)
            {
                pref.Put(PROJECTAREAID, entry.ProjectAreaItemId);
            }
            pref.Put(LOCATIONURI, entry.WorkItemLocation);

            currentWorkPreferences.AddPreference(pref);
            //Save the preferences
            currentWorkPreferences.Save();
        }

        /// <summary>
        /// Check to see if the entry already exists in the preference.
        /// </summary>
        private bool CurrentEntryExists(WorkItemHistoryWrapper entry, String currentSandbox)
        {
            String repositoryUrl = entry.RepositoryURL;
            // Only entries with a non-null sandbox can match, so entries stored with a null
            // sandbox are never detected or replaced.
            if (GetMatchingCurrentPreference(repositoryUrl, currentSandbox) != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Get the matching Current preference when the repositor URL 
        /// and sandbox are input.
        /// </summary>
        /// <param name="entryRepositoryURI">URI to be looked up for</param>
        /// <returns>Matched UserPreference, Null if there are no UserPreferences with this URI</returns>
        private UserPreference GetMatchingCurrentPreference(String entryRepositoryURI, String currentsandbox)
        {            
            UserPreference[] currentPrefs = currentWorkPreferences.GetPreferences(CURRENTITEM);
            for (int i = 0; i < currentPrefs.Length; i++)
            {
                String repoURI = currentPrefs[i].Get(REPOSITORYURI);
                String currentsand = currentPrefs[i].Get(SANDBOX);
                // A null currentsandbox never matches, because a stored sandbox is required to be
                // non-null.
                if ((repoURI != null) && (repoURI.Equals(entryRepositoryURI))  &&  (currentsand != null) &&  (currentsand.Equals(currentsandbox)))
                {
                    return currentPrefs[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns an empty list when nothing matches, never null.
        /// </summary>
        public List<UserPreference> GetMatchingCurrentPreferenceForSandbox(String currentsandbox)
        {

            UserPreference[] currentPrefs = currentWorkPreferences.GetPreferences(CURRENTITEM);
            List<UserPreference> matchedPrefs = new List<UserPreference>();
            
            for (int i = 0; i < currentPrefs.Length; i++)
            {
                
                String currentsand = currentPrefs[i].Get(SANDBOX);
                if ((currentsand != null) && (currentsand.Equals(currentsandbox)))
                {
                    matchedPrefs.Add(currentPrefs[i]);
                }
            }
            return matchedPrefs;
        }

        /// <summary>
        /// Delete the entry in the preference.
        /// </summary>
        internal void DeleteCurrentEntryinPreference(WorkItemHistoryWrapper entry, String currentSandbox)
        {
            //Loop thru all the preferences.
            //Look for preferences with the Repository URI and the sandbox
            UserPreference[] currentPrefs = currentWorkPreferences.GetPreferences(CURRENTITEM);
            // Removes every match, not just the first, so duplicates are cleared as well.
            for (int i = 0; i < currentPrefs.Length; i++)
            {
                String repoURI = currentPrefs[i].Get(REPOSITORYURI);
                String currentsand = currentPrefs[i].Get(SANDBOX);
                if ((repoURI != null) && (repoURI.Equals(entry.RepositoryURL)) && (currentsand != null) && (currentsand.Equals(currentSandbox)))
                {
                    //Found a matching preference, remove it.
                    currentWorkPreferences.RemovePreference(currentPrefs[i]);
                }
            }
            // Saves even when nothing was removed.
            currentWorkPreferences.Save();
        }

        /// <summary>
        /// Removes the entries for this repository in all sandboxes, including those saved without
        /// a sandbox.
        /// </summary>
        internal void DeleteCurrentEntryinPreference(string repositoryUrl)
        {
            //Loop thru all the preferences.
            //Look for preferences with the Repository URI
            UserPreference[] currentPrefs = currentWorkPreferences.GetPreferences(CURRENTITEM);
            for (int i = 0; i < currentPrefs.Length; i++)
            {
                String repoURI = currentPrefs[i].Get(REPOSITORYURI);
                if ((repoURI != null) && (repoURI.Equals(repositoryUrl)))
                {
                    //Found a matching preference, remove it.
                    currentWorkPreferences.RemovePreference(currentPrefs[i]);
                }
            }
            currentWorkPreferences.Save();
        }

        /// <summary>
        /// Delete the entry in the preference
        /// for sandbox switch 
        /// </summary>
        internal void DeleteCurrentEntryinPreferenceForSandbox(string sandbox)
        {
            //Loop thru all the preferences.
            //Look for preferences with the sandbox
            UserPreference[] currentPrefs = currentWorkPreferences.GetPreferences(CURRENTITEM);
            // Removes the entries for this sandbox across all repositories.
            for (int i = 0; i < currentPrefs.Length; i++)
            {
                String currentsand = currentPrefs[i].Get(SANDBOX);
                if ((currentsand != null) && (currentsand.Equals(sandbox)))
                {
                    //Found a matching preference, remove it.
                    currentWorkPreferences.RemovePreference(currentPrefs[i]);
                }
            }
            currentWorkPreferences.Save();
        }

        /// <summary>
        /// Matches on the repository and sandbox values read from pref, not on the object itself,
        /// so a copy of a stored entry also works. A pref with no sandbox matches nothing.
        /// </summary>
        internal void DeleteEntryinPreference(UserPreference pref)
        {
            if (pref == null)
            {
                return;
            }

            //Loop thru all the preferences.
            //Look for preferences with the Repository URI and the sandbox
            UserPreference[] currentPrefs = currentWorkPreferences.GetPreferences(CURRENTITEM);
            for (int i = 0; i < currentPrefs.Length; i++)
            {
                String repoURI = currentPrefs[i].Get(REPOSITORYURI);
                String currentsand = currentPrefs[i].Get(SANDBOX);
                if ((repoURI != null) && (repoURI.Equals(pref.Get(REPOSITORYURI))) && (currentsand != null) && (currentsand.Equals(pref.Get(SANDBOX))))
                {
                    //Found a matching preference, remove it.
                    currentWorkPreferences.RemovePreference(currentPrefs[i]);
                }
            }
            currentWorkPreferences.Save();
        }

        private static object lockinstance = new object();
    }
}
