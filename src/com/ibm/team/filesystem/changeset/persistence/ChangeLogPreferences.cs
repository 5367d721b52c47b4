/*
 * Persists the change log report options through one shared object backed by one named preference
 * store. Each public property is a thin pair. The setter turns its value into a string and writes
 * it under a fixed key through UserPreferences.SetPreference. The getter calls a private Get
 * method that fetches that key with a built-in default and converts the stored text back. Flags
 * are kept as lowercase "true"/"false", the path and list use the text "null" as an unset marker,
 * and enum-like values are stored by name and mapped back through switch statements with
 * fallbacks. The class keeps no copies of values, so each get goes back through UserPreferences.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.filesystem.changeset.persistence
{
    /// <summary>
    /// Only one instance exists. The constructor has no access modifier, so it is private, and
    /// callers must go through Instance.
    /// </summary>
    public class ChangeLogPreferences
    {
        /// <summary>
        /// Created once during static initialization of the class, so every caller of Instance
        /// shares the same underlying preferences handle.
        /// </summary>
        private static readonly ChangeLogPreferences instance = new ChangeLogPreferences();
        /// <summary>
        /// Name of the preference store. It is passed when the handle is loaded and again on every
        /// get and set call, so all keys below live in this one store.
        /// </summary>
        private const string DEFAULT_REPOSITORY_PREFS = "changelog.prefs";

        
        /// <summary>
        /// Stored spelling of a true flag. Getters compare against it with case-sensitive string
        /// equality, so only this exact text reads as true.
        /// </summary>
        private const string VAL_TRUE = "true";
        
        /// <summary>
        /// Passed as the default for flags that should start off. Any stored text other than
        /// VAL_TRUE also reads as false.
        /// </summary>
        private const string VAL_FALSE = "false";

        /// <summary>
        /// Default template for the contributor text, returned by ContributorName until a value has
        /// been saved. The braced placeholders are returned as literal text by this class.
        /// </summary>
        private const string CONTRIBUTOR_DEFAULT_FORMAT = "{name} <{email}>";
        /// <summary>
        /// .NET custom date format used as the Date default: four-digit year, two-digit month and
        /// day separated by slashes, then a 24-hour clock with seconds.
        /// </summary>
        private const string DATE_DEFAULT_FORMAT = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// Marker text written in place of a null path or list, because the store holds only
        /// strings. Readers turn it back into null.
        /// </summary>
        private const string UNSET_PATH = "null";

        /// <summary>
        /// Default for the re-root depth. It is also the text that the switch in GetReRootDepth
        /// maps to Depth.Disabled.
        /// </summary>
        private const string RE_ROOT_DEPTH_DEFAULT = "Disabled";
        /// <summary>
        /// Default flow direction. The switch in GetShowTargets maps this exact text to
        /// FlowDirection.Both.
        /// </summary>
        private const string FLOW_TARGETS_DEFAULT = "Both";

        /// <summary>
        /// Preference keys. Each one is used for the write in a setter and for the read in its
        /// getter, so renaming a key makes values saved under the old name unreachable.
        /// </summary>
        private const string SAVE_TO_CLIPBOARD = "save_to_clipboard";
        private const string SAVE_TO_FILE = "save_to_file";
        private const string AREA_LOCATION = "area_location";
        private const string INCLUDE_COMPONENTS = "include_components";
        private const string INCLUDE_BASELINES = "include_baselines";
        private const string INCLUDE_BASELINES_CREATOR = "include_baselines_creator";
        private const string INCLUDE_BASELINES_CREATION_DATE = "include_baselines_creation_date";
        private const string INCLUDE_CHANGE_SETS = "include_change_sets";
        private const string INCLUDE_CHANGE_SETS_CREATOR = "include_change_sets_creator";
        private const string INCLUDE_CHANGE_SETS_CREATION_DATE = "include_change_sets_creation_date";
        private const string SHOW_CHILD_WORK_ITEMS = "show_child_work_items";
        private const string INCLUDE_WORK_ITEMS = "include_work_items";
        private const string INCLUDE_FS_CHANGES = "include_fs_changes";
        private const string INCLUDE_VERSION_IDS = "include_version_ids";
        private const string INCLUDE_ITEM_IDS = "include_item_ids";
        private const string HIDE_EMPTY_DIRECTIONS = "hide_empty_directions";
        private const string HIDE_UNCHANGED_COMPS = "hide_unchanged_comps";
        private const string OUTPUT_IN_CSV = "output_in_csv";
        private const string CONTRIBUTOR_NAME = "contributor_name";
        private const string DATE = "date";
        private const string RE_ROOT_DEPTH = "re_root_depth";
        private const string SHOW_FLOW_TARGETS = "show_flow_targets";
        private const string SAVED_AREA_LOCATIONS = "saved_area_locations";

        /// <summary>
        /// Handle loaded once in the constructor and passed to every get and set call, together
        /// with the store name.
        /// </summary>
        private readonly UserPreferences changeLogPreferences;

        ChangeLogPreferences()
        {
            // Loads the named store when the singleton is built. Every later read and write uses
            // this same handle.
            changeLogPreferences = UserPreferences.GetCurrentPreferences(DEFAULT_REPOSITORY_PREFS);
        }

        public static ChangeLogPreferences Instance
        {
            get
            {
                return instance;
            }
        }
       
        /// <summary>
        /// Defaults to on, because GetSaveToClipboard passes VAL_TRUE as the fallback value.
        /// </summary>
        public bool SaveToClipboard
        {
            get
            {
                return GetSaveToClipboard();
            }
            set
            {
                // bool.ToString gives "True" or "False". Lowercasing stores "true" or "false" so
                // the case-sensitive comparison in the getter matches; without it, a saved true
                // would read back as false.
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVE_TO_CLIPBOARD, value.ToString().ToLower());
            }
        }

        private bool GetSaveToClipboard()
        {
            // Asks for the key with VAL_TRUE as the default, then reads the same key from the
            // returned preference. The result is true only when the stored text is exactly
            // VAL_TRUE.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVE_TO_CLIPBOARD, VAL_TRUE);
            return VAL_TRUE.Equals(Preference.Get(SAVE_TO_CLIPBOARD));
        }

        public bool SaveToFile
        {
            get
            {
                return GetSaveToFile();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVE_TO_FILE, value.ToString().ToLower());
            }
        }

        private bool GetSaveToFile()
        {
            // Same pattern as the clipboard flag, but defaulting to VAL_FALSE, so saving to a file
            // is off until set.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVE_TO_FILE, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(SAVE_TO_FILE));
        }

        public string AreaLocation
        {
            get
            {
                return GetAreaLocation();
            }
            set
            {
                // A null path is stored as UNSET_PATH so that "no location" can round-trip through
                // string storage.
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, AREA_LOCATION, value ?? UNSET_PATH);
            }
        }

        private string GetAreaLocation()
        {
            // Defaults to the marker, so a never-saved location reads back as null.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, AREA_LOCATION, UNSET_PATH);
            string val = Preference.Get(AREA_LOCATION);
            // Turns the marker back into null. A real location whose text is literally "null" is
            // also read back as null.
            if(val.Equals(UNSET_PATH))
            {
                return null;
            }
            return val;
        }

        public bool IncludeComponents
        {
            get
            {
                return GetIncludeComponents();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_COMPONENTS, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Components, baselines, change sets and work items default to included (VAL_TRUE). The
        /// creator, creation-date, ID, child-item, hide and CSV flags default to off.
        /// </summary>
        private bool GetIncludeComponents()
        {
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_COMPONENTS, VAL_TRUE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_COMPONENTS));
        }

        public bool IncludeBaselines
        {
            get
            {
                return GetIncludeBaselines();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES, value.ToString().ToLower());
            }
        }

        private bool GetIncludeBaselines()
        {
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES, VAL_TRUE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_BASELINES));
        }

        public bool IncludeBaselinesCreator
        {
            get
            {
                return GetIncludeBaselinesCreator();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES_CREATOR, value.ToString().ToLower());
            }
        }

        private bool GetIncludeBaselinesCreator()
        {
            // Off by default; only an explicitly saved "true" enables it.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES_CREATOR, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_BASELINES_CREATOR));
        }

        public bool IncludeBaselinesCreationDate
        {
            get
            {
                return GetIncludeBaselinesCreationDate();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES_CREATION_DATE, value.ToString().ToLower());
            }
        }

        private bool GetIncludeBaselinesCreationDate()
        {
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES_CREATION_DATE, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_BASELINES_CREATION_DATE));
        }

        public bool IncludeChangeSets
        {
            get
            {
                return GetIncludeChangeSets();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS, value.ToString().ToLower());
            }
        }

        private bool GetIncludeChangeSets()
        {
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS, VAL_TRUE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_CHANGE_SETS));
        }

        public bool IncludeChangeSetsCreator
        {
            get
            {
                return GetIncludeChangeSetsCreator();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS_CREATOR, value.ToString().ToLower());
            }
        }

        private bool GetIncludeChangeSetsCreator()
        {
            // Off by default, like the baseline creator flag. Every flag getter follows the same
            // default-then-compare pattern.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS_CREATOR, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_CHANGE_SETS_CREATOR));
        }

        public bool IncludeChangeSetsCreationDate
        {
            get
            {
                return GetIncludeChangeSetsCreationDate();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS_CREATION_DATE, value.ToString().ToLower());
            }
        }

        private bool GetIncludeChangeSetsCreationDate()
        {
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS_CREATION_DATE, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_CHANGE_SETS_CREATION_DATE));
        }

        public bool ShowChildWorkItems
        {
            get
            {
                return GetShowChildWorkItems();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SHOW_CHILD_WORK_ITEMS, value.ToString().ToLower());
            }
        }

        private bool GetShowChildWorkItems()
        {
            // Off by default, independent of IncludeWorkItems; this class does not tie the two
            // flags together.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SHOW_CHILD_WORK_ITEMS, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(SHOW_CHILD_WORK_ITEMS));
        }

        public bool IncludeWorkItems
        {
            get
            {
                return GetIncludeWorkItems();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_WORK_ITEMS, value.ToString().ToLower());
            }
        }

        private bool GetIncludeWorkItems()
        {
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_WORK_ITEMS, VAL_TRUE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_WORK_ITEMS));
        }

        public bool IncludeFSChanges
        {
            get
            {
                return GetIncludeFSChanges();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_FS_CHANGES, value.ToString().ToLower());
            }
        }

        private bool GetIncludeFSChanges()
        {
            // Off by default. Stored text that is not exactly "true", such as "True" written by
            // other code, also reads as false.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_FS_CHANGES, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_FS_CHANGES));
        }

        public bool IncludeVersionIDs
        {
            get
            {
                return GetIncludeVersionIDs();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_VERSION_IDS, value.ToString().ToLower());
            }
        }

        private bool GetIncludeVersionIDs()
        {
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_VERSION_IDS, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_VERSION_IDS));
        }

        public bool IncludeItemIDs
        {
            get
            {
                return GetIncludeItemIDs();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_ITEM_IDS, value.ToString().ToLower());
            }
        }

        private bool GetIncludeItemIDs()
        {
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_ITEM_IDS, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(INCLUDE_ITEM_IDS));
        }

        public bool HideEmptyDirections
        {
            get
            {
                return GetHideEmptyDirections();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, HIDE_EMPTY_DIRECTIONS, value.ToString().ToLower());
            }
        }

        private bool GetHideEmptyDirections()
        {
            // Off by default. Like the other hide flags, it is only stored and read here.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, HIDE_EMPTY_DIRECTIONS, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(HIDE_EMPTY_DIRECTIONS));
        }

        public bool HideUnchangedComps
        {
            get
            {
                return GetHideUnchangedComps();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, HIDE_UNCHANGED_COMPS, value.ToString().ToLower());
            }
        }

        private bool GetHideUnchangedComps()
        {
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, HIDE_UNCHANGED_COMPS, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(HIDE_UNCHANGED_COMPS));
        }

        public bool OutputInCSV
        {
            get
            {
                return GetOutputInCSV();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, OUTPUT_IN_CSV, value.ToString().ToLower());
            }
        }

        private bool GetOutputInCSV()
        {
            // Off by default; a saved "true" is the only text that turns it on.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, OUTPUT_IN_CSV, VAL_FALSE);
            return VAL_TRUE.Equals(Preference.Get(OUTPUT_IN_CSV));
        }

        public string ContributorName
        {
            get
            {
                return GetContributorName();
            }
            set
            {
                // Stored exactly as given, with no null marker like the one AreaLocation uses. The
                // getter returns the raw text.
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, CONTRIBUTOR_NAME, value.ToString());
            }
        }

        private string GetContributorName()
        {
            // Falls back to CONTRIBUTOR_DEFAULT_FORMAT, and the template is returned as stored,
            // not filled in.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, CONTRIBUTOR_NAME, CONTRIBUTOR_DEFAULT_FORMAT);
            return Preference.Get(CONTRIBUTOR_NAME);
        }

        public string Date
        {
            get
            {
                return GetDate();
            }
            set
            {
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, DATE, value.ToString());
            }
        }

        private string GetDate()
        {
            // Returns the format string itself, not a formatted date. It falls back to
            // DATE_DEFAULT_FORMAT.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, DATE, DATE_DEFAULT_FORMAT);
            return Preference.Get(DATE);
        }

        public Depth ReRootDepth
        {
            get
            {
                return GetReRootDepth();
            }
            set
            {
                // Writes the value's ToString text. GetReRootDepth recognizes only the five names
                // in its switch.
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, RE_ROOT_DEPTH, value.ToString());
            }
        }

        public ChangeLogParms.FlowDirection ShowTargets
        {
            get
            {
                return GetShowTargets();
            }
            set
            {
                // Writes the value's ToString text. GetShowTargets recognizes only "Incoming",
                // "Outgoing" and "Both".
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SHOW_FLOW_TARGETS, value.ToString());
            }
        }

        public List<string> SavedAreaLocations
        {
            get
            {
                return GetSavedAreaLocations();
            }
            set
            {
                string listString = string.Empty;
                // Entries are joined with commas, and GetSavedAreaLocations splits on commas. So
                // ["a", "b"] is stored as "a,b" and round-trips, but an entry that itself contains
                // a comma comes back as two entries.
                listString = string.Join(",", value);  
                UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVED_AREA_LOCATIONS, listString);
            }
        }

        private List<string> GetSavedAreaLocations()
        {
            // Defaults to UNSET_PATH, so a never-saved list reads back as null rather than as an
            // empty list.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVED_AREA_LOCATIONS, UNSET_PATH);
            string val = Preference.Get(SAVED_AREA_LOCATIONS);
            // A null value from Get skips the marker check and ends at the null return below.
            if (val != null)
            {
                if (val.Equals(UNSET_PATH))
                {
                    return null;
                }
                // Split keeps empty pieces. A saved empty list is stored as the empty string,
                // which reads back as a list holding one empty string.
                return new List<string>(val.Split(','));
            }
            return null;     
        }

        private ChangeLogParms.FlowDirection GetShowTargets()
        {
            // The default is FLOW_TARGETS_DEFAULT, so a never-saved direction becomes
            // FlowDirection.Both.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SHOW_FLOW_TARGETS, FLOW_TARGETS_DEFAULT);
            string val = Preference.Get(SHOW_FLOW_TARGETS);
            // The cases match the names written by the ShowTargets setter; the comparison is
            // case-sensitive.
            switch (val)
            {
                case "Incoming":
                    return ChangeLogParms.FlowDirection.Incoming;
                case "Outgoing":
                    return ChangeLogParms.FlowDirection.Outgoing;
                case FLOW_TARGETS_DEFAULT:
                    return ChangeLogParms.FlowDirection.Both;
            }
            // Any unrecognized text falls back to Outgoing, not to the Both default. For example,
            // a stored lowercase "both" yields Outgoing.
            return ChangeLogParms.FlowDirection.Outgoing;
        }

        private Depth GetReRootDepth()
        {
            // Defaults to RE_ROOT_DEPTH_DEFAULT, so a never-saved depth becomes Depth.Disabled.
            UserPreference Preference = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, RE_ROOT_DEPTH, RE_ROOT_DEPTH_DEFAULT);
            string val = Preference.Get(RE_ROOT_DEPTH);
            // Each case is the exact name text written by the ReRootDepth setter; the comparison
            // is case-sensitive.
            switch (val)
            {
                case RE_ROOT_DEPTH_DEFAULT:
                    return Depth.Disabled;
                case "Root":
                    return Depth.Root;
                case "FlowDirections":
                    return Depth.FlowDirections;
                case "Components":
                    return Depth.Components;
                case "Baselines":
                    return Depth.Baselines;
            }
            // Unrecognized text, such as a misspelled or lowercased name, yields Disabled, the
            // same as the default.
            return Depth.Disabled;
        }
        
    }
}
