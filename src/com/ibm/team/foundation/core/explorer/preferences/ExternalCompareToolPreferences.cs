using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.explorer.resources;

namespace com.ibm.team.foundation.core.explorer.preferences
{
	/// <summary>
	/// Holds the compare tool preferences. 
	/// </summary>
	public class ExternalCompareToolPreferences
	{
		/// <summary>
		/// The three CompareAction values; -1 sits apart from 0 and 1 so "ask the user" cannot be
		/// taken for either fixed choice.
		/// </summary>
		public const int PROMPT_USER_FOR_EDITOR = -1;
		public const int OPEN_DEFAULT_COMPARE_TOOL = 0;
		public const int DONT_OPEN_DEFAULT_TOOL = 1;

		/// <summary>
		/// Static lookup used only for display names; it holds fresh default objects, so user edits
		/// to a tool never change the names shown.
		/// </summary>
		private static IComparetoolPreferences[] defaultList = { new CustomToolPreferences(), new BeyondComparePreferences(), new DiffMergePreferences(), new KDiff3Preferences(),
            new P4MergeComparePreferences(), new WinMergePreferences(), new ClearCaseMergePreferences() };

		/// <summary>
		/// Indicates whether or not the user wants to use a different toll to edit the files </summary>
		public bool UseExternalEditor { get; set; }

		/// <summary>
		/// Sets the name of the tool the user wants to use to compare the files
		/// </summary>
		private string toolToUse;
		public string CurrentToolName
		{
            get { return toolToUse; }
			set
			{
				this.toolToUse = value;
                // Setting the name also re-resolves CurrentTool from CurrentComparePreferences, so
                // this must run after that list is filled or CurrentTool becomes null.
                CurrentTool = GetDefaultTool(value);
			}
		}

		/// <summary>
		/// Indicates what to do when the user opens a file to edit </summary>
		public int CompareAction;

		/// <summary>
		/// Contains the preferences for the "Beyond Compare" tool.
		/// </summary>
		public BeyondComparePreferences BCPreferences { get; set; }

		/// <summary>
		/// Contains the preferences for the "KDiff3" tool.
		/// </summary>
		public KDiff3Preferences KDiff3Preferences { get; set; }

		/// <summary>
		/// Contains the preferences for the "P4Merge" tool.
		/// </summary>
		public P4MergeComparePreferences P4MPreferences { get; set; }

		/// <summary>
		/// Contains the preferences for the "Winmerge" tool.
		/// </summary>
		public WinMergePreferences WMPreferences { get; set; }

		/// <summary>
		/// Contains the preferences for the "ClearCase" tool.
		/// </summary>
		public ClearCaseMergePreferences CCMPreferences { get; set; }

		/// <summary>
		/// Contains the preferences for the "DiffMerge" tool.
		/// </summary>
		public DiffMergePreferences DMPreferences { get; set; }

		/// <summary>
		/// Contains the preferences for the "Custom" tool.
		/// </summary>
		public CustomToolPreferences CustomPreferences { get; set; }

        /// <summary>
		/// Contains the preferences for the "No Tool" selected tool.
		/// </summary>
		public EmptyToolPreferences EmptyToolPreferences { get; set; }

        /// <summary>
        /// Currently used Compare tool preferences.
        /// </summary>
        public IComparetoolPreferences CurrentTool { get; private set; }


        /// <summary>
        /// Filled by FillWithDefaultValues; each call adds eight more entries, so a second call
        /// leaves duplicates and lookups return the first match.
        /// </summary>
        public List<IComparetoolPreferences> CurrentComparePreferences = new List<IComparetoolPreferences>();

		/// <summary>
		/// Resets all editor preferences.
		/// </summary>
		public void ResetEditorPreferences()
		{
			CompareAction = OPEN_DEFAULT_COMPARE_TOOL;
			UseExternalEditor = false;
            // Empty string matches EmptyToolPreferences by name once the list is filled, so
            // CurrentTool becomes the "no tool" entry.
            CurrentToolName = string.Empty;
		}

		/// <summary>
		/// Fills this object's dependent preferences with default values.
		/// </summary>
		public void FillWithDefaultValues()
		{
			CompareAction = OPEN_DEFAULT_COMPARE_TOOL;
			UseExternalEditor = false;
            BCPreferences = new BeyondComparePreferences();
            KDiff3Preferences = new KDiff3Preferences();
            P4MPreferences = new P4MergeComparePreferences();
            DMPreferences = new DiffMergePreferences();
			WMPreferences = new WinMergePreferences();
			CCMPreferences = new ClearCaseMergePreferences();
			CustomPreferences = new CustomToolPreferences();
            EmptyToolPreferences = new EmptyToolPreferences();
            CurrentComparePreferences.Add(BCPreferences);
            CurrentComparePreferences.Add(KDiff3Preferences);
            CurrentComparePreferences.Add(P4MPreferences);
            CurrentComparePreferences.Add(DMPreferences);
            CurrentComparePreferences.Add(WMPreferences);
            CurrentComparePreferences.Add(CCMPreferences);
            CurrentComparePreferences.Add(CustomPreferences);
            CurrentComparePreferences.Add(EmptyToolPreferences);
            // Set last so the lookup runs against the list just filled.
            CurrentToolName = string.Empty;
		}

        /// <summary>
        /// Returns a copy of the list with the entry of the same name replaced by selectedTool; if
        /// no name matches, selectedTool is appended at the end.
        /// </summary>
        public IList<IComparetoolPreferences> GetList(IComparetoolPreferences selectedTool)
        {
            List<IComparetoolPreferences> retVal = new List<IComparetoolPreferences>();
            bool isChanged = false;
            foreach (IComparetoolPreferences item in CurrentComparePreferences)
            {
                if (item.Name == selectedTool.Name)
                {
                    retVal.Add(selectedTool);
                    isChanged = true;
                }
                else
                {
                    retVal.Add(item);
                }
            }
            if (!isChanged)
            {
                retVal.Add(selectedTool);
            }
            return retVal;
        }

        /// <summary>
        /// Looks up the display name among the built-in defaults; an unknown tool falls back to its
        /// Name.
        /// </summary>
        public static string GetDisplayName(IComparetoolPreferences selectedTool)
        {
            foreach (IComparetoolPreferences item in defaultList)
            {
                if (item.Name == selectedTool.Name)
                {
                    return item.DisplayName;
                }
            }
            return selectedTool.Name;
        }

        /// <summary>
        /// Falls back to the passed tool itself when no entry of that name is in the list, so the
        /// result is never null for a non-null argument.
        /// </summary>
        public IComparetoolPreferences GetDefaultTool(IComparetoolPreferences selectedTool)
        {
            IComparetoolPreferences retVal = GetDefaultTool(selectedTool.Name);
            if (retVal == null)
            {
                retVal = selectedTool;
            }
            return retVal;
        }

        /// <summary>
        /// Exact, case-sensitive name match; returns null when nothing matches, and a null toolName
        /// throws.
        /// </summary>
        public IComparetoolPreferences GetDefaultTool(string toolName)
        {
            foreach (IComparetoolPreferences item in CurrentComparePreferences)
            {
                if (toolName.Equals(item.Name))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
