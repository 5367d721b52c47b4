/*
 * Keeps a work item history list and two view settings in a named user preference file. Each
 * history entry is one node of the history entry type, identified by its repository URI plus item
 * id. Storing an entry deletes any node with that pair and adds a fresh one. It then reloads the
 * file and merges the file's history nodes into memory before saving, so entries that exist only
 * in the file survive, and when both sides hold an entry the later timestamp string wins. Reading
 * re-initializes from the file and returns entries newest first. A separate selection node holds
 * the my-assignments and show-resolved flags and is created with false defaults whenever the
 * preferences are loaded without it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.workitemhistory.data
{
    /// <summary>
    /// Manage persistence of work item history entries in preference files
    /// </summary>
    public class WIHistoryPersistenceManager :  AbstractPersistenceManager
    {
        /// <summary>
        /// Name of the preference file, kept so that later merges and reads can go back to the same
        /// file.
        /// </summary>
        private string fileName;
        /// <summary>
        /// In-memory copy of the preferences; edits made here reach disk only through Save or
        /// MergeAndSave.
        /// </summary>
        private com.ibm.team.foundation.core.preferences.UserPreferences workitemHistoryPreferences;
        /// <summary>
        /// File name used by the parameterless constructor.
        /// </summary>
        private string DEFAULT_WORKITEMHISTORY_PREFS = "workitem.prefs";
        /// <summary>
        /// Node type for history entries; the keys below name attributes inside those nodes, and
        /// PROJECTAREAID and STATEGROUP are written only when the entry has them set.
        /// </summary>
        private string HISTORYENTRY = "historyentry";
        private string REPOSITORYURI = "repositoryuri";
        private string DESCRIPTION = "description";
        private string ITEMID = "itemid";
        private string TIMESTAMP = "time";
        private string WIID = "wiid";
        private string LOCATIONURI = "locationuri";
        private string PROJECTAREAID = "projectareaid";
        private string STATEGROUP = "stategroup";
        /// <summary>
        /// Node type for the single view-settings node that holds the MYASSIGNMENTS and
        /// SHOWRESOLVED flags.
        /// </summary>
        private string WORKITEMSELECTION = "workitemselection";
        private string MYASSIGNMENTS = "myassignments";
        private string SHOWRESOLVED = "showresolved";

        /// <summary>
        /// Constructor
        /// </summary>
        public WIHistoryPersistenceManager()
        {
            fileName = DEFAULT_WORKITEMHISTORY_PREFS;
            // Loading also creates the selection node if it is missing, which can save the file
            // during construction.
            this.InitializePreferences(fileName);
        }

        private void InitializePreferences(string fileName)
        {
            this.workitemHistoryPreferences = com.ibm.team.foundation.core.preferences.UserPreferences.GetCurrentPreferences(fileName);
            // Runs on every load so that the selection getters can assume the node exists.
            this.CheckIfControlPrefExists();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName"></param>
        public WIHistoryPersistenceManager(string fileName)
        {
            this.fileName = fileName;
            this.InitializePreferences(fileName);
        }

        public void StoreWorkItemHistoryEntry(List<WorkItemHistoryWrapper> historyList)
        {
            
            // Clearing first means only the given list is written from memory. Entries still in
            // the file from other sessions are added back by the merge, and so are any entries
            // missing from the list. The work item selection node is kept in memory across the
            // clear.
            UserPreference[] selectionPrefs = this.workitemHistoryPreferences.GetPreferences(WORKITEMSELECTION);
            this.workitemHistoryPreferences.ClearPreferences();
            foreach (UserPreference selectionPref in selectionPrefs)
            {
                this.workitemHistoryPreferences.UpdatePreference(selectionPref);
            }
            // Each single-entry store below runs its own merge and save, so the file is reloaded
            // once per entry and once more at the end.
            foreach (WorkItemHistoryWrapper wrapper in historyList)
            {
                this.StoreWorkItemHistoryEntry(wrapper);
            }
            this.MergeAndSave();
        }

        /// <summary>
        /// Deletes each entry's nodes and then saves once; Save is used instead of MergeAndSave
        /// because the merge adds back any file node with no match in memory, which would restore
        /// the entries just removed.
        /// </summary>
        public void RemoveWorkItemHistoryEntry(List<WorkItemHistoryWrapper> historyList)
        {
            foreach (WorkItemHistoryWrapper wrapper in historyList)
            {
                this.DeleteHistoryEntryinPreference(wrapper);
            }
            this.Save();
        }

        public void RemoveWorkItemHistoryEntry(WorkItemHistoryWrapper historyEntry)
        {
            this.DeleteHistoryEntryinPreference(historyEntry);
            this.Save();
        }

        public void DeletePreferences()
        {
            this.workitemHistoryPreferences.DeletePreferences();
        }

        /// <summary>
        /// Only the in-memory copy is emptied; nothing is saved here.
        /// </summary>
        public void ClearPreferences()
        {
            this.workitemHistoryPreferences.ClearPreferences();
        }

        public override void Save()
        {
            this.workitemHistoryPreferences.Save();
        }

        private static object lockinstance = new object();

        private void MergeAndSave()
        {
            this.MergeAndSave(this.HISTORYENTRY);
        }

        /// <summary>
        /// Folds the file's nodes of the given type into memory and then saves. The reloaded copy
        /// is only read, and the only change made to an existing in-memory node is its timestamp.
        /// </summary>
        private void MergeAndSave(string prefType)
        {
            try
            {
                com.ibm.team.foundation.core.preferences.UserPreferences prefCurrent = UserPreferences.ReloadCurrentPreferences(this.fileName);
                com.ibm.team.foundation.core.preferences.UserPreference[] prefs = prefCurrent.GetPreferences(prefType);
                if (prefs != null)
                {
                    foreach (com.ibm.team.foundation.core.preferences.UserPreference prefUI in prefs)
                    {
                        com.ibm.team.foundation.core.preferences.UserPreference pref = this.GetMatchingEntryFromPreferenceList(prefUI, prefType);
                        if (pref != null)
                        {
                            string timeUI = prefUI.Get(TIMESTAMP);
                            string timecurrent = pref.Get(TIMESTAMP);
                            // Timestamps are compared as strings, so a file value replaces the
                            // in-memory one only when it sorts after it; for example, file "20"
                            // against memory "19" copies "20". This follows time order only if the
                            // stored format sorts lexically.
                            if (timecurrent.CompareTo(timeUI) < 0)
                            {
                                pref.Put(TIMESTAMP, timeUI);
                                this.workitemHistoryPreferences.UpdatePreference(pref);
                            }
                        }
                        else
                        {
                            // A file node with no in-memory match, one that this instance neither
                            // loaded nor stored, is adopted as it is.
                            this.workitemHistoryPreferences.AddPreference(prefUI);
                        }
                    }
                }
                // Saves even when the file held no nodes of this type.
                this.workitemHistoryPreferences.Save();
            }
            catch (Exception ex)
            {
                // Failures are only traced, so callers get no exception and in-memory changes may
                // stay unsaved.
                RTCTrace.Msg(TraceLevel.Warning, "Exception saving work item history " + ex);
            }
        }

        /// <summary>
        /// Get stored work item history
        /// </summary>
        /// <returns></returns>
        internal List<WorkItemHistoryWrapper> GetWorkItemHistory()
        {
            // Re-initializes from the named file first, replacing the in-memory reference; this
            // can also write the default selection node.
            this.InitializePreferences(fileName);
            UserPreference[] prefs = this.workitemHistoryPreferences.GetPreferences(HISTORYENTRY);
            List<WorkItemHistoryWrapper> historyList = new List<WorkItemHistoryWrapper>();
            for (int i = 0; i < prefs.Length; i++)
            {
                string repoUri = prefs[i].Get(REPOSITORYURI);
                string itemId = prefs[i].Get(ITEMID);
                string summary = prefs[i].Get(DESCRIPTION);
                string timeStamp = prefs[i].Get(TIMESTAMP);

                string wiid = prefs[i].Get(WIID);
                string locationURI = prefs[i].Get(LOCATIONURI);
                string projectAreaId = prefs[i].Get(PROJECTAREAID);

                // -1 marks a node without a work item id; a non-numeric value makes Int32.Parse
                // throw.
                int id = -1;
                if (wiid != null)
                {
                    id = Int32.Parse(wiid);
                }
                WorkItemHistoryWrapper wrapper = new WorkItemHistoryWrapper(repoUri, itemId, summary, id,
                    locationURI, timeStamp);

                wrapper.ProjectAreaItemId = projectAreaId;
                // A State is always attached so callers can read StateGroup, which keeps its
                // default when the node has no state group.
                wrapper.State = new State(null, null, null, null);
                string stategroup = prefs[i].Get(STATEGROUP);
                if (stategroup != null)
                {
                    wrapper.State.StateGroup = Int32.Parse(stategroup);
                }
                wrapper.Type = new WorkItemType(itemId, "", null, null);
                // Entries are placed in timestamp order rather than in file order.
                this.InsertHistoryEntryByTime(historyList, wrapper);
                
            }
            return historyList;
        }

        /// <summary>
        /// Insert behind entries that are older than we intend to insert.
        /// </summary>
        /// <param name="historyList">existing history list</param>
        /// <param name="data">data to add to history list</param>
        private void InsertHistoryEntryByTime(List<WorkItemHistoryWrapper> historyList, WorkItemHistoryWrapper data)
        {
            // Walks back from the end past every entry whose timestamp sorts before the new one,
            // keeping the list newest first. For example, inserting "2" into ["3","1"] starts at
            // i=2, steps past "1" to i=1, stops at "3", and gives ["3","2","1"]. An equal
            // timestamp goes after the existing ones.
            int i = historyList.Count;
            while (i > 0 && String.Compare(historyList[i - 1].TimeStamp, data.TimeStamp) < 0)
            {
                i--;
            }
            historyList.Insert(i, data);
        }

        internal void StoreWorkItemHistoryEntry(WorkItemHistoryWrapper entry)
        {
            // Removing any existing node for the same repository and item first leaves at most one
            // node per pair in memory.
            if (this.HistoryEntryExists(entry))
            {
                this.DeleteHistoryEntryinPreference(entry);
            }

            // add new preference node
            UserPreference pref = new UserPreference(HISTORYENTRY, entry.ItemId);
            pref.Put(DESCRIPTION, entry.Summary);
            pref.Put(TIMESTAMP, entry.TimeStamp);
            pref.Put(REPOSITORYURI, entry.RepositoryURL);
            pref.Put(ITEMID, entry.ItemId);
            pref.Put(WIID, entry.Id.ToString());
            // Project area and state group are optional here, and GetWorkItemHistory handles their
            // absence.
            if (entry.ProjectAreaItemId != null)
            {
                pref.Put(PROJECTAREAID, entry.ProjectAreaItemId);
            }
            if (entry.State != null)
            {
                int stategrp1 = entry.State.StateGroup;
                pref.Put(STATEGROUP, entry.State.StateGroup.ToString());
            }
            pref.Put(LOCATIONURI, entry.WorkItemLocation);
            this.workitemHistoryPreferences.UpdatePreference(pref);
            // Merging after each store pulls in file-only entries before the save.
            this.MergeAndSave();
        }

        /// <summary>
        /// Remove the preference nodes that match a history entry
        /// </summary>
        /// <param name="entry">history entry</param>
        private void DeleteHistoryEntryinPreference(WorkItemHistoryWrapper entry)
        {
            // Iterates a local array, so removals do not shift the entries being visited. Every
            // node whose repository URI and item id both match is removed, and nodes missing
            // either attribute never match.
            UserPreference[] prefs = this.workitemHistoryPreferences.GetPreferences(HISTORYENTRY);
            for (int i = 0; i < prefs.Length; i++)
            {
                string repoURI = prefs[i].Get(REPOSITORYURI);
                string itemId = prefs[i].Get(ITEMID);
                if (repoURI != null && itemId != null &&
                    repoURI.Equals(entry.RepositoryURL) &&
                    itemId.Equals(entry.ItemId))
                {
                    this.workitemHistoryPreferences.RemovePreference(prefs[i]);
                }
            }
        }

        /// <summary>
        /// Check if a matching pref node already exists for a history entry
        /// </summary>
        /// <param name="entry">history entry</param>
        /// <returns></returns>
        private bool HistoryEntryExists(WorkItemHistoryWrapper entry)
        {
            // Matches on repository URI and item id only; summary and timestamp play no part.
            string repoURI = entry.RepositoryURL;
            string itemId = entry.ItemId;
            if (this.GetMatchingPreference(repoURI, itemId) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if a preference node exists with the specified attributes
        /// </summary>
        /// <param name="entryRepositoryURI"> RepositoryURI to match</param>
        /// <param name="entryItemID"> ItemId to match</param>
        /// <returns></returns>
        private UserPreference GetMatchingPreference(string entryRepositoryURI, string entryItemID)
        {
            return this.GetMatchingPreference(entryRepositoryURI, entryItemID, this.HISTORYENTRY);
        }

        /// <summary>
        /// Check if a preference node exists with the specified attributes
        /// </summary>
        /// <param name="entryRepositoryURI"> RepositoryURI to match</param>
        /// <param name="entryItemID"> ItemId to match</param>
        /// <param name="prefType"> preference type to search</param>
        /// <returns></returns>
        private UserPreference GetMatchingPreference(string entryRepositoryURI, string entryItemID, string prefType)
        {
            // Returns the first node whose repository URI and item id both equal the given values.
            // The comparison is exact and case-sensitive, and null arguments never match.
            UserPreference[] prefs = this.workitemHistoryPreferences.GetPreferences(prefType);
            for (int i = 0; i < prefs.Length; i++)
            {
                string preferenceRepositoryURI = prefs[i].Get(REPOSITORYURI);
                string preferenceItemId = prefs[i].Get(ITEMID);
                if (preferenceRepositoryURI != null && preferenceItemId != null &&
                    preferenceRepositoryURI.Equals(entryRepositoryURI) &&
                    preferenceItemId.Equals(entryItemID))
                {
                    return prefs[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Only history entry nodes have a matching rule. For any other type this returns null, so
        /// MergeAndSave would add every file node of that type.
        /// </summary>
        private UserPreference GetMatchingEntryFromPreferenceList(UserPreference entry, string prefType)
        {
            if (!String.IsNullOrEmpty(prefType) && prefType.Equals(this.HISTORYENTRY))
            {
                string repoURI = entry.Get(REPOSITORYURI);
                string itemId = entry.Get(ITEMID);
                return this.GetMatchingPreference(repoURI, itemId, this.HISTORYENTRY);
            }
            return null;
        }


        #region WorkItemPerspective preference storage

        /// <summary>
        /// Ensures the selection node exists with both flags false, saving at once only when it has
        /// to create the node.
        /// </summary>
        private void CheckIfControlPrefExists()
        {
            com.ibm.team.foundation.core.preferences.UserPreference[] prefs = this.workitemHistoryPreferences.GetPreferences(WORKITEMSELECTION);
            if (prefs.Length > 0)
            {
                return;
            }
            com.ibm.team.foundation.core.preferences.UserPreference pref = new com.ibm.team.foundation.core.preferences.UserPreference(WORKITEMSELECTION,null);
            pref.Put(MYASSIGNMENTS, false.ToString());
            pref.Put(SHOWRESOLVED, false.ToString());
            this.workitemHistoryPreferences.UpdatePreference(pref);
            
            this.Save();
        }

        /// <summary>
        /// Builds a new node under the same type and null key rather than editing the existing one,
        /// then saves without merging.
        /// </summary>
        public void StoreWorkItemPref(bool myAssignments, bool showResolved)
        {
            com.ibm.team.foundation.core.preferences.UserPreference pref = new com.ibm.team.foundation.core.preferences.UserPreference(WORKITEMSELECTION, null);
            pref.Put(MYASSIGNMENTS, myAssignments.ToString());
            pref.Put(SHOWRESOLVED, showResolved.ToString());
            this.workitemHistoryPreferences.UpdatePreference(pref);
            
            this.Save();
        }

       
        /// <summary>
        /// Relies on CheckIfControlPrefExists having created the node; bool.Parse reads the
        /// "True"/"False" text written by bool.ToString and throws on text that is not a boolean.
        /// </summary>
        public bool GetMyAssignments()
        {
            com.ibm.team.foundation.core.preferences.UserPreference pref = this.workitemHistoryPreferences.GetPreferences(WORKITEMSELECTION, null);
            bool b = bool.Parse(pref.Get(MYASSIGNMENTS));
            return b;
        }

        /// <summary>
        /// Same lookup as GetMyAssignments, for the show-resolved flag.
        /// </summary>
        public bool GetShowResolved()
        {
            com.ibm.team.foundation.core.preferences.UserPreference pref = this.workitemHistoryPreferences.GetPreferences(WORKITEMSELECTION, null);
            bool b = bool.Parse(pref.Get(SHOWRESOLVED));
            return b;
        }
        #endregion
    }
}
