/*
 * Persists a history of sandboxes, each stored as a "sandboxentry" preference keyed by the
 * lower-cased sandbox name, with child preferences for a component filter, a show-flow-targets
 * flag and tracked workspaces. Every read and edit goes through a cached UserPreferences object
 * loaded for one file name. Most writing methods change the cache and then call MergeAndSave,
 * which reloads the file, merges it with the cache by entry id and timestamp, and saves. Removals
 * call Save directly. Entries are matched by id case-insensitively throughout. DefaultInstance
 * gives a shared manager for the default file, and the public constructor opens any other file.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.filesystem.common.events;

#endregion

namespace com.ibm.team.filesystem.common.preferences
{
    public class SandboxHistoryPersistenceManager : AbstractPersistenceManager
	{
		#region private strings
		/// <summary>
		/// These are the element names and attribute keys written to the preferences file, so
		/// renaming one leaves entries already on disk unmatched under the new name.
		/// </summary>
		string TIMESTAMP = "time";
		string DEFAULT_SANDBOX_HISTORY_PREFS = "sandbox.prefs";
		string HISTORYENTRY = "sandboxentry";
		string DISPLAYNAME = "displayname";
		string COMPONENTIDS = "componentids";
		string COMPONENTIDDATA = "componentiddata";
		string PREDEFINEDFILTER = "predefinedfilter";
		string SANDBOXFILTER = "sandboxfilter";
		string TRACKEDWORKSPACE = "workspace";
		string TRACKEDWORKSPACEREPOSITORY = "repository";
		string TRACKEDWORKSPACEID = "workspaceid";
		string SHOWFLOWTARGETS = "showflowtargets";
		string SHOW = "show";
		#endregion

		#region static related methods and data.
		private static object lockinstance = new object();

        private static object lockInstance = new object();
        static SandboxHistoryPersistenceManager instance = null;
		/// <summary>
		/// The instance is created on first use under lockInstance, so concurrent callers share a
		/// single manager bound to "sandbox.prefs".
		/// </summary>
		public static SandboxHistoryPersistenceManager DefaultInstance
		{
			get
			{
                lock (lockInstance)
                {
                    //If we've not got an instance for the preferences file of interest then create one and save it off.
                    if (instance == null)
                    {
                        instance = new SandboxHistoryPersistenceManager();

                    }
                }
                return instance;
			}
		}
        #endregion

		/// <summary>
		/// The file name is kept so that later refreshes and merges reload the same file.
		/// </summary>
		string fileName;
		/// <summary>
		/// This is the cache that every query reads and every edit changes before it is saved.
		/// </summary>
		UserPreferences sandboxHistoryPreferences;

		private SandboxHistoryPersistenceManager()
		{
			fileName = DEFAULT_SANDBOX_HISTORY_PREFS;
			InitializePreferences(fileName);
		}

		private void InitializePreferences(string fileName)
		{
			this.sandboxHistoryPreferences = UserPreferences.GetCurrentPreferences(fileName);
		}

		/// <summary>
		/// Opens a manager for a given preferences file; unlike DefaultInstance, each call makes a
		/// separate instance with its own cache.
		/// </summary>
		public SandboxHistoryPersistenceManager(String fileName)
		{
			this.fileName = fileName;
			InitializePreferences(fileName);
		}

		/// <summary>
		/// Builds the list newest first. When an entry has no display name, its id, which is the
		/// lower-cased name, is used instead. InsertHistoryEntryByTime then places each entry by
		/// its stored time string.
		/// </summary>
		public List<SandboxWorkingCopy> GetSandboxHistory()
		{
			//need to refresh preferences from file
			InitializePreferences(fileName);

			UserPreference[] historyList = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
			
			List<SandboxWorkingCopy> sandboxEntries = new List<SandboxWorkingCopy>();
			
			for (int i =0; i < historyList.Length; i++)
			{
				String displayName = historyList[i].Get(DISPLAYNAME);
                if (string.IsNullOrEmpty(displayName))
                {
                    displayName = historyList[i].Id;
                }

				SandboxWorkingCopy sandboxEntry = new SandboxWorkingCopy(displayName, historyList[i].Get(TIMESTAMP));				
				InsertHistoryEntryByTime(sandboxEntries, sandboxEntry);
			}
			return sandboxEntries;
		}

		/// <summary>
		/// The cache is emptied first, and each entry then goes through the single-entry overload,
		/// which merges and saves after every entry. One more merge and save follows the loop.
		/// </summary>
		public void StoreSandboxHistoryEntry(List<SandboxWorkingCopy> historyList)
		{
			this.sandboxHistoryPreferences.ClearPreferences();
			foreach (SandboxWorkingCopy entry in historyList)
			{
				StoreSandboxHistoryEntry(entry);
			}
			MergeAndSave();
		}

		/// <summary>
		/// Replaces the cached entry for this sandbox with one carrying its current time and
		/// display name. It keeps the tracked-workspace and filter children of any earlier entry,
		/// but only its first show-flow-targets child. Every earlier match is deleted before the
		/// new entry is added, so at most one entry per name is left in the cache.
		/// </summary>
		public void StoreSandboxHistoryEntry(SandboxWorkingCopy sandbox)
		{

			UserPreference historyEntry;
            UserPreference[] attachedTrackedWorkspaces = null;
            UserPreference[] attachedFilters = null;
            UserPreference[] attachedShowFlowFilter = null;


			if (HistoryEntryExists(sandbox, out historyEntry))
			{
                //get all the child preferences.
                attachedTrackedWorkspaces = historyEntry.GetAllChildPreferencesOfType(TRACKEDWORKSPACE);
                attachedFilters = historyEntry.GetAllChildPreferencesOfType(SANDBOXFILTER);
                attachedShowFlowFilter = historyEntry.GetAllChildPreferencesOfType(SHOWFLOWTARGETS);
				DeleteHistoryEntryinPreference(sandbox);
			}
			
			//add a new entry
			UserPreference pref = new UserPreference(HISTORYENTRY, sandbox.DisplayName.ToLower());
			pref.Put(TIMESTAMP, sandbox.LastUsedTime);
			pref.Put(DISPLAYNAME, sandbox.DisplayName);

            //reattach all the child prefs that were previously attached.
            if (attachedTrackedWorkspaces != null && attachedTrackedWorkspaces.Length != 0)
            {
                for (int i = 0; i < attachedTrackedWorkspaces.Length; i++)
                {
                    pref.AddChildPreference(attachedTrackedWorkspaces[i]);
                }
            }

            if (attachedFilters != null && attachedFilters.Length != 0)
            {
                for (int i = 0; i < attachedFilters.Length; i++)
                {
                    pref.AddChildPreference(attachedFilters[i]);
                }
            }

            if (attachedShowFlowFilter != null && attachedShowFlowFilter.Length != 0)
            {
                // Only the first show-flow-targets child is carried over, which is the one
                // GetShowFlowTargetsForSandbox reads.
                UserPreference childPref = attachedShowFlowFilter[0];
                pref.AddChildPreference(childPref);
            }

            this.sandboxHistoryPreferences.UpdatePreference(pref);
			MergeAndSave();
		}

		/// <summary>
		/// Deletes each listed entry from the cache and saves without merging. MergeAndSave keeps
		/// entries found only on disk, so merging here would bring the deleted entries back from
		/// the file.
		/// </summary>
		public void RemoveSandboxHistoryEntry(List<SandboxWorkingCopy> historyList)
		{
			foreach (SandboxWorkingCopy entry in historyList)
			{
				DeleteHistoryEntryinPreference(entry);
			}
			Save();
		}

		public void RemoveSandboxHistoryEntry(SandboxWorkingCopy historyEntry)
		{
			DeleteHistoryEntryinPreference(historyEntry);
            // The event mediator is notified before the file is written; the list overload raises
            // no such event.
            FilesystemEventMediator.DefaultInstance.OnSandboxRemoved(historyEntry.DisplayName);
			Save();
		}
		
		/*
		 * Deletes preferences on disk as well as cache object.
		 */
		public void DeletePreferences()
		{
			sandboxHistoryPreferences.DeletePreferences();
		}
		/*
		 * Clears the cached preferences but doesn't update the file on disk until the next Save is called.
		 */
		public void ClearPreferences()
		{
			sandboxHistoryPreferences.ClearPreferences();
		}

		public override void Save()
		{
			sandboxHistoryPreferences.Save();
		}

		private void MergeAndSave()
		{
			MergeAndSave(this.HISTORYENTRY);
		}

		/// <summary>
		/// Merges the file's entries of the given type with the cache and writes the result. For an
		/// id found in both, the cached entry is kept, and it takes the disk time when its own time
		/// is not greater. Entries found only on disk and entries found only in the cache are both
		/// kept. For example, a cache time of "20" against a disk time of "30" gives the cached
		/// entry with "30". A cache time of "40" against "30" is skipped in the first pass, and the
		/// second pass adds it with "40".
		/// </summary>
		private void MergeAndSave(String prefType)
		{
			try
			{
				UserPreference[] currentPreferences = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
				// The file is reloaded so the merge compares the cache against what is on disk
				// now.
				UserPreferences filePreferences = UserPreferences.ReloadCurrentPreferences(this.fileName);
				UserPreference[] diskPreferences = filePreferences.GetPreferences(prefType);

				List<UserPreference> mergedPrefs = new List<UserPreference>();

				if (diskPreferences != null)
				{
					foreach (UserPreference diskPref in diskPreferences)
					{
						UserPreference currentPref = GetMatchingEntryFromPreferenceList(diskPref);
						if (currentPref != null)
						{
							String diskPrefTime = diskPref.Get(TIMESTAMP);
							String currentPrefTime = currentPref.Get(TIMESTAMP);
							// Times are compared as text with CompareTo, not as numbers.
							if (currentPrefTime.CompareTo(diskPrefTime) <= 0)
							{
								currentPref.Put(TIMESTAMP, diskPrefTime);
								mergedPrefs.Add(currentPref);
							}
						}
						else
						{
							mergedPrefs.Add(diskPref);
						}
					}

					// Second pass: any cached entry with no id match in the merged list, whether
					// it is new or newer than the disk copy, is added.
					foreach (UserPreference currentPref in currentPreferences)
					{
						bool found = false;
						String currentPrefId = currentPref.Id;

						for (int i = 0; i < mergedPrefs.Count; i++)
						{
							if (currentPrefId != null && String.Equals(currentPrefId, mergedPrefs[i].Id, StringComparison.OrdinalIgnoreCase))
							{
								found = true;
								break;
							}
						}

						if (!found)
						{
							mergedPrefs.Add(currentPref);
						}
					}
				}
				else
				{
					// When the file holds no entries of this type, the cached entries are written
					// as they are.
					mergedPrefs.AddRange(currentPreferences);
				}

				// Writing each merged entry back into the cache also brings entries that were
				// found only on disk into memory.
				foreach (UserPreference pref in mergedPrefs)
				{
					this.sandboxHistoryPreferences.UpdatePreference(pref);
				}

				this.sandboxHistoryPreferences.Save();
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception saving sandbox history " + e);
			}
		}

		#region private helper methods
		/// <summary>
		/// Keeps the list ordered newest first. For example, if an entry has time "5" and the new
		/// one has "7", the new one is inserted before the first such older entry.
		/// </summary>
		private void InsertHistoryEntryByTime(List<SandboxWorkingCopy> historyList, SandboxWorkingCopy data)
		{
			//insert before the first entry that is older than the current data
			for (int i = 0; i < historyList.Count; i++)
			{
				// String.Compare orders the times as text, and an entry with an equal time goes
				// after the existing one. For example, with times "9" and "5" and a new time of
				// "7", "9" is passed over, "5" compares lower, and "7" is inserted at index 1,
				// giving "9", "7", "5".
				if (String.Compare(historyList[i].LastUsedTime, data.LastUsedTime) < 0)
				{
					historyList.Insert(i, data);
					return;
				}
			}

			//otherwise add item to end of list
			historyList.Add(data);
		}

		/// <summary>
		/// Removes every cached entry whose id equals the display name case-insensitively, not just
		/// the first one.
		/// </summary>
		private void DeleteHistoryEntryinPreference(SandboxWorkingCopy entry)
		{
			UserPreference[] historyList = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
			for (int i = 0; i < historyList.Length; i++)
			{
				String id = historyList[i].Id;
                if (id != null && String.Equals(id, entry.DisplayName, StringComparison.OrdinalIgnoreCase))
				{
					sandboxHistoryPreferences.RemovePreference(historyList[i]);
				}
			}
		}

        private bool HistoryEntryExists(SandboxWorkingCopy entry, out UserPreference historyEntry)
		{
			String displayName = entry.DisplayName;
			historyEntry = GetMatchingPreference(displayName);
			if (historyEntry != null)
				return true;
			return false;
		}

        /// <summary>
        /// Returns the first cached entry whose id matches case-insensitively, or null if there is
        /// none; entries with null ids are skipped.
        /// </summary>
        private UserPreference GetMatchingPreference(String sandboxDisplayName)
		{
			UserPreference[] historyList = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
			for (int i=0; i< historyList.Length; i++)
			{
				String id = historyList[i].Id;
                if (id != null && String.Equals(id, sandboxDisplayName, StringComparison.OrdinalIgnoreCase))
				{
					return historyList[i];
				}
			}
			return null;
		}

        /// <summary>
        /// Finds the cached counterpart of a disk entry by its id.
        /// </summary>
        private UserPreference GetMatchingEntryFromPreferenceList(UserPreference entry)
		{
			String displayName = entry.Id;
			return GetMatchingPreference(displayName);
		}
        #endregion Private Methods


		/// <summary>
		/// Stores a sandbox's component filter as a child of its history entry. A non-zero
		/// predefined filter is stored alone; otherwise each component id becomes its own child,
		/// and with neither an empty filter child is stored. If no entry matches the sandbox name,
		/// nothing is attached, but the merge and save still run.
		/// </summary>
		public void AddFilterDataToSandbox(FilterStorageData data)
		{
			String displayName = data.Sandbox;
			int preDefinedFilter = data.PreDefinedFilter;
			String[] itemIds = data.ComponentItemIds;

            // Create the new Pref
            UserPreference sandboxFilterPref = new UserPreference(SANDBOXFILTER, SANDBOXFILTER);
			if (preDefinedFilter != 0)
			{
				sandboxFilterPref.Put(PREDEFINEDFILTER, preDefinedFilter.ToString());
			}
			else if (itemIds != null && itemIds.Length != 0)
			{
				foreach (string itemid in itemIds)
				{
					UserPreference pref1 = new UserPreference(COMPONENTIDS, itemid);
					pref1.Put(COMPONENTIDDATA, itemid);
					sandboxFilterPref.AddChildPreference(pref1);
				}
			}

            //We mush add the preference to the sandbox
			UserPreference[] historyList = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);

			for (int i = 0; i < historyList.Length; i++)
			{
                String id = historyList[i].Id;
                if (id.Equals(displayName, StringComparison.OrdinalIgnoreCase))
                {
					// The new preference is passed to RemoveChildPreference before it is added; it
					// has the same type and id as any filter this method stored earlier.
					historyList[i].RemoveChildPreference(sandboxFilterPref);
                    historyList[i].AddChildPreference(sandboxFilterPref);
                    sandboxHistoryPreferences.UpdatePreference(historyList[i]);
                    break;
                }
			}

			MergeAndSave();
			sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
		}

		/// <summary>
		/// Reads the cache without reloading the file. The result starts with filter 0 and no
		/// component ids. For each matching entry and each filter child, a stored predefined filter
		/// replaces the value, so the last one read wins, and component ids from all children are
		/// collected.
		/// </summary>
		public FilterStorageData GetFilterDataForSandbox(string sandbox)
		{
			List<string> ids = new List<string>();
			FilterStorageData filterData = new FilterStorageData(sandbox, ids.ToArray(), 0);

			UserPreference[] historyList = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);

			for (int i = 0; i < historyList.Length; i++)
			{
				String id = historyList[i].Id;

                if (id.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
				{
					UserPreference[] filterPrefs = historyList[i].GetAllChildPreferencesOfType(SANDBOXFILTER);
					if (filterPrefs != null && filterPrefs.Length != 0)
					{
						foreach (var childPref in filterPrefs)
						{
							String preFilter = childPref.Get(PREDEFINEDFILTER);
							if (!string.IsNullOrEmpty(preFilter))
							{
								// Int32.Parse throws on text that is not an integer, and nothing
								// in this method catches it.
								filterData.PreDefinedFilter = Int32.Parse(preFilter);
							}

							//Handle SHOW_EXPLICIT Case.
							UserPreference[] compIdFilters = childPref.GetAllChildPreferencesOfType(COMPONENTIDS);
							if (compIdFilters != null && compIdFilters.Length > 0)
							{
								foreach (var componentPref in compIdFilters)
								{
									String compId = componentPref.Get(COMPONENTIDDATA);
									ids.Add(compId);
								}
							}
						}
					}
				}
			}

			// The object was built with an empty array copied from ids, so the collected ids have
			// to be set again here.
			filterData.ComponentItemIds = ids.ToArray();
			
			return filterData;
		}

		/// <summary>
		/// Replaces the sandbox's show-flow-targets child in the cache, then merges and saves; when
		/// no entry matches, no child is stored.
		/// </summary>
		public void SetShowFlowTargetsForSandbox(string sandbox, Boolean showAllFlowTargets)
		{
            UserPreference pref = new UserPreference(SHOWFLOWTARGETS, SHOWFLOWTARGETS);
			// Boolean.ToString writes "True" or "False", which Boolean.Parse in
			// GetShowFlowTargetsForSandbox reads back.
			pref.Put(SHOW, showAllFlowTargets.ToString());

            //add the pref to the sandbox.
			UserPreference[] historyList = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
			for (int i = 0; i < historyList.Length; i++)
			{
				String id = historyList[i].Id;
				if (id.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
				{
					historyList[i].RemoveChildPreference(pref);
                    historyList[i].AddChildPreference(pref);
					this.sandboxHistoryPreferences.UpdatePreference(historyList[i]);
					break;
				}
			}

			MergeAndSave();
			sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
		}

		/// <summary>
		/// Returns false when no entry matches, when the entry has no such child, or when the value
		/// is empty. Otherwise it parses the first child's value with Boolean.Parse. The loop does
		/// not stop at a match, so the last matching entry that has a value wins.
		/// </summary>
		public Boolean GetShowFlowTargetsForSandbox(string sandbox)
		{
			Boolean showAllFlowTargets = false;

            //find the matching sandbox whose pref we need to read.
			UserPreference[] historyList = this.sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);

			for (int i = 0; i < historyList.Length; i++)
			{
				String sandboxName = historyList[i].Id;

				if (sandboxName.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
				{
					UserPreference[] filterPrefs = historyList[i].GetAllChildPreferencesOfType(SHOWFLOWTARGETS);
					if (filterPrefs != null && filterPrefs.Length != 0)
					{
						var childPref = filterPrefs[0];
						String show = childPref.Get(SHOW);
						if (!string.IsNullOrEmpty(show))
						{
							showAllFlowTargets = Boolean.Parse(show);
						}
					}
				}
			}
			return showAllFlowTargets;
		}

		public void AddTrackedWorkspaceToSandbox(TrackedWorkspaceData trackedWorkspace)
		{
			String sandbox = trackedWorkspace.Sandbox;
			// The child id joins the repository URI and workspace id with a colon; for example,
			// "repoA" and "ws1" give "repoA:ws1", and RemoveTrackedWorkspaceFromSandbox builds the
			// same key.
			String id = trackedWorkspace.RepositoryURI + ":" + trackedWorkspace.WorkspaceId;
			UserPreference pref = new UserPreference(TRACKEDWORKSPACE, id);
			pref.Put(TRACKEDWORKSPACEREPOSITORY, trackedWorkspace.RepositoryURI);
			pref.Put(TRACKEDWORKSPACEID, trackedWorkspace.WorkspaceId);

			UserPreference[] historyList = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);

			for (int i = 0; i < historyList.Length; i++)
			{
				String existingSandboxId = historyList[i].Id;
				if (existingSandboxId.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
				{
					historyList[i].AddChildPreference(pref);
					this.sandboxHistoryPreferences.UpdatePreference(historyList[i]);
					break;
				}
			}
			MergeAndSave();
		}

		public void RemoveTrackedWorkspaceFromSandbox(TrackedWorkspaceData trackedWorkspace)
		{
			String id = trackedWorkspace.RepositoryURI + ":" + trackedWorkspace.WorkspaceId;
			// The preference passed for removal carries only the type and the "uri:id" id, built
			// the same way as in AddTrackedWorkspaceToSandbox, and none of the stored values.
			UserPreference pref = new UserPreference(TRACKEDWORKSPACE, id);

			UserPreference[] historyList = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);

			for (int i = 0; i < historyList.Length; i++)
			{
				String sandboxId = historyList[i].Id;
				if (sandboxId.Equals(trackedWorkspace.Sandbox, StringComparison.OrdinalIgnoreCase))
				{
					historyList[i].RemoveChildPreference(pref);
					this.sandboxHistoryPreferences.UpdatePreference(historyList[i]);
					break;
				}
			}
			MergeAndSave();
		}

		/// <summary>
		/// Reads only the first matching entry and stops there; each result carries the sandbox
		/// string passed in, not the stored name. The list is empty when no entry matches or the
		/// entry has no tracked workspaces.
		/// </summary>
		public List<TrackedWorkspaceData> GetAllTrackedWorkspacesForSandbox(string sandbox)
		{
			List<TrackedWorkspaceData> data = new List<TrackedWorkspaceData>();
			UserPreference[] historyList = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);

			for (int i = 0; i < historyList.Length; i++)
			{
				String id = historyList[i].Id;

                if (id.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
				{
					UserPreference[] filterPrefs = historyList[i].GetAllChildPreferencesOfType(TRACKEDWORKSPACE);
					if (filterPrefs == null || filterPrefs.Length == 0)
						break;

					foreach (var childPref in filterPrefs)
					{
						String repoId = childPref.Get(TRACKEDWORKSPACEREPOSITORY);
						String ws = childPref.Get(TRACKEDWORKSPACEID);
						TrackedWorkspaceData wsdata = new TrackedWorkspaceData(sandbox, repoId, ws);
						data.Add(wsdata);
					}
					break;
				}
			}
			return data;
		}

		/// <summary>
		/// Keeps only the sandbox's tracked workspaces whose repository URI equals repositoryUri
		/// case-insensitively.
		/// </summary>
		public List<TrackedWorkspaceData> GetTrackedRepositoryWorkspacesForSandbox(string sandbox, String repositoryUri)
		{
			List<TrackedWorkspaceData> data = GetAllTrackedWorkspacesForSandbox(sandbox);
			List<TrackedWorkspaceData> repoData = new List<TrackedWorkspaceData>();
			foreach (TrackedWorkspaceData trackedWorkspaceData in data)
			{
                if (trackedWorkspaceData.RepositoryURI.Equals(repositoryUri, StringComparison.OrdinalIgnoreCase))
				{
					repoData.Add(trackedWorkspaceData);
				}
			}
			return repoData;
		}
	}
}
