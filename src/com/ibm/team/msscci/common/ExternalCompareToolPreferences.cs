/*
 * Keeps the user's external compare-tool settings and moves them to and from the
 * "externaleditor.pref" user preference store. Each stored entry has an Id key and a "value"
 * string, and ReadExternalEditorPreferences sorts each one into the matching field of one of eight
 * per-tool preference objects or into the general settings. FillWithDefaultValues must run before
 * LoadExternalEditorPreferences, because reading assigns into the tool objects and the
 * CurrentToolName setter looks up CurrentComparePreferences. StoreExternalCompareEditor writes
 * everything back, keeping only the per-tool settings that differ from that tool's defaults.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using com.ibm.team.foundation.core.io;

using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;

using Path = com.ibm.team.foundation.core.io.ResilientPath;


namespace com.ibm.team.msscci.common.@internal.preferences
{
    public class ExternalCompareToolPreferences
    {
        /// <summary>
        /// Store name passed to UserPreferences.GetCurrentPreferences by both the load and the
        /// store path, so both work on the same set of entries.
        /// </summary>
        private const String EXTERNALEDITOR_PREF_FILE = "externaleditor.pref";
        /// <summary>
        /// Preference type that every entry is written under and read back by;
        /// LoadExternalEditorPreferences asks the store only for entries of this type.
        /// </summary>
        private const String PREFERENCE_TYPE_EXTERNALEDITOR = "externaleditortype";
        private const String TYPE = "type";
        /// <summary>
        /// Key inside each entry that holds the setting as a string; booleans and the compare
        /// action are parsed back from this text on load.
        /// </summary>
        private const String VALUE = "value";
        private const String EXTERNALEDITOR = "externaleditor";
        /// <summary>
        /// Keys from here on are entry Ids, matched case-sensitively in the switch of
        /// ReadExternalEditorPreferences, so a stored Id must equal the constant exactly.
        /// </summary>
        private const String KEY_USEEXTERNALEDITOR = "useexternaleditor";
        private const String KEY_TOOLTOUSE = "tooltouse";
        private const String KEY_COMPAREACTION = "compareaction";

        //Beyond Compare
        private const string KEY_SUPPORTTWOWAYCOMPARE_BC = "supporttwoway_bc";
        /// <summary>
        /// Each tool has seven keys: two-way support flag, executable, local args and remote args,
        /// then three-way support flag, executable and args.
        /// </summary>
        private const string KEY_TWOWAYCOMPAREEXEC_BC = "twowaycompareexec_bc";
        private const string KEY_TWOWAYLOCALARGS_BC = "twowaylocalargs_bc";
        private const string KEY_TWOWAYREMOTEARGS_BC = "twowayremoteargs_bc";

        private const string KEY_SUPPORTTHREEWAYCOMPARE_BC = "supportthreeway_bc";
        private const string KEY_THREEWAYCOMPAREEXEC_BC = "threewaycompareexec_bc";
        private const string KEY_THREEWAYCOMPAREARGS_BC = "threewaycompareargs_bc";

        //Rhapsody Diff-Merge
        private const string KEY_SUPPORTTWOWAYCOMPARE_RM = "supporttwoway_rm";
        private const string KEY_TWOWAYCOMPAREEXEC_RM = "twowaycompareexec_rm";
        private const string KEY_TWOWAYLOCALARGS_RM = "twowaylocalargs_rm";
        private const string KEY_TWOWAYREMOTEARGS_RM = "twowayremoteargs_rm";

        private const string KEY_SUPPORTTHREEWAYCOMPARE_RM = "supportthreeway_rm";
        private const string KEY_THREEWAYCOMPAREEXEC_RM = "threewaycompareexec_rm";
        private const string KEY_THREEWAYCOMPAREARGS_RM = "threewaycompareargs_rm";

        //Diff-Merge Editor
        private const string KEY_SUPPORTTWOWAYCOMPARE_DM = "supporttwoway_DM";
        private const string KEY_TWOWAYCOMPAREEXEC_DM = "twowaycompareexec_dm";
        private const string KEY_TWOWAYLOCALARGS_DM = "twowaylocalargs_dm";
        private const string KEY_TWOWAYREMOTEARGS_DM = "twowayremoteargs_dm";

        private const string KEY_SUPPORTTHREEWAYCOMPARE_DM = "supportthreeway_dm";
        private const string KEY_THREEWAYCOMPAREEXEC_DM = "threewaycompareexec_dm";
        private const string KEY_THREEWAYCOMPAREARGS_DM = "threewaycompareargs_dm";

        //KDiff3
        private const string KEY_SUPPORTTWOWAYCOMPARE_KDIFF3 = "supporttwoway_kdiff3";
        private const string KEY_TWOWAYCOMPAREEXEC_KDIFF3 = "twowaycompareexec_kdiff3";
        private const string KEY_TWOWAYLOCALARGS_KDIFF3 = "twowaylocalargs_kdiff3";
        private const string KEY_TWOWAYREMOTEARGS_KDIFF3 = "twowayremoteargs_kdiff3";

        private const string KEY_SUPPORTTHREEWAYCOMPARE_KDIFF3 = "supportthreeway_kdiff3";
        private const string KEY_THREEWAYCOMPAREEXEC_KDIFF3 = "threewaycompareexec_kdiff3";
        private const string KEY_THREEWAYCOMPAREARGS_KDIFF3 = "threewaycompareargs_kdiff3";

        // P4Merge
        private const string KEY_SUPPORTTWOWAYCOMPARE_P4M = "supporttwoway_p4m";
        private const string KEY_TWOWAYCOMPAREEXEC_P4M = "twowaycompareexec_p4m";
        private const string KEY_TWOWAYLOCALARGS_P4M = "twowaylocalargs_p4m";
        private const string KEY_TWOWAYREMOTEARGS_P4M = "twowayremoteargs_p4m";

        private const string KEY_SUPPORTTHREEWAYCOMPARE_P4M = "supportthreeway_p4m";
        private const string KEY_THREEWAYCOMPAREEXEC_P4M = "threewaycompareexec_p4m";
        private const string KEY_THREEWAYCOMPAREARGS_P4M = "threewaycompareargs_p4m";

        //ClearCaseMergePreferences
        private const string KEY_SUPPORTTWOWAYCOMPARE_CCM = "supporttwoway_ccm";
        private const string KEY_TWOWAYCOMPAREEXEC_CCM = "twowaycompareexec_ccm";
        private const string KEY_TWOWAYLOCALARGS_CCM = "twowaylocalargs_ccm";
        private const string KEY_TWOWAYREMOTEARGS_CCM = "twowayremoteargs_ccm";

        private const string KEY_SUPPORTTHREEWAYCOMPARE_CCM = "supportthreeway_ccm";
        private const string KEY_THREEWAYCOMPAREEXEC_CCM = "threewaycompareexec_ccm";
        private const string KEY_THREEWAYCOMPAREARGS_CCM = "threewaycompareargs_ccm";

        //WinMergePreferences
        private const string KEY_SUPPORTTWOWAYCOMPARE_WM = "supporttwoway_wm";
        private const string KEY_TWOWAYCOMPAREEXEC_WM = "twowaycompareexec_wm";
        private const string KEY_TWOWAYLOCALARGS_WM = "twowaylocalargs_wm";
        private const string KEY_TWOWAYREMOTEARGS_WM = "twowayremoteargs_wm";

        private const string KEY_SUPPORTTHREEWAYCOMPARE_WM = "supportthreeway_wm";
        private const string KEY_THREEWAYCOMPAREEXEC_WM = "threewaycompareexec_wm";
        private const string KEY_THREEWAYCOMPAREARGS_WM = "threewaycompareargs_wm";

        //Custom Tool
        private const string KEY_SUPPORTTWOWAYCOMPARE_CUSTOM = "supporttwoway_custom";
        private const string KEY_TWOWAYCOMPAREEXEC_CUSTOM = "twowaycompareexec_custom";
        private const string KEY_TWOWAYLOCALARGS_CUSTOM = "twowaylocalargs_custom";
        private const string KEY_TWOWAYREMOTEARGS_CUSTOM = "twowayremoteargs_custom";

        private const string KEY_SUPPORTTHREEWAYCOMPARE_CUSTOM = "supportthreeway_custom";
        private const string KEY_THREEWAYCOMPAREEXEC_CUSTOM = "threewaycompareexec_custom";
        private const string KEY_THREEWAYCOMPAREARGS_CUSTOM = "threewaycompareargs_custom";


        /// <summary>
        /// Possible CompareAction values; the loader's int.TryParse accepts any integer, so a
        /// stored value outside these three is kept as it is.
        /// </summary>
        public const int PROMPT_USER_FOR_EDITOR = -1;
        public const int OPEN_DEFAULT_COMPARE_TOOL = 0;
        public const int DONT_OPEN_DEFAULT_TOOL = 1;
        private string toolToUse;
        /// <summary>
        /// Persisted as its decimal text under the compareaction key and restored only when that
        /// text parses as an int.
        /// </summary>
        public int CompareAction = OPEN_DEFAULT_COMPARE_TOOL;


        /// <summary>
        /// Written with string concatenation, which gives "True" or "False"; bool.TryParse ignores
        /// case, so that text reads back correctly.
        /// </summary>
        public bool UseExternalEditor { get; set; }

        /// <summary>
        /// Setting the name also sets CurrentTool through GetDefaultTool(string), so the two stay
        /// in step only when every change goes through this setter.
        /// </summary>
        public string CurrentToolName
        {
            set
            {
                // Name is stored first, so CurrentToolName returns the given text even when no
                // tool in the list matches it.
                toolToUse = value;
                // Lookup searches CurrentComparePreferences, so a name set before
                // FillWithDefaultValues fills the list gives a null CurrentTool.
                CurrentTool = GetDefaultTool(value);
            }
            get
            {
                return toolToUse;
            }
        }

        /// <summary>
        /// Entry of CurrentComparePreferences whose Name equals CurrentToolName, or null when none
        /// matches; only the CurrentToolName setter assigns it.
        /// </summary>
        public IComparetoolPreferences CurrentTool { get; private set; }

        public BeyondComparePreferences BCPreferences { get; set; }

        public KDiff3Preferences KDiff3Preferences { get; set; }

        public P4MergeComparePreferences P4MPreferences { get; set; }

        public WinMergePreferences WMPreferences { get; set; }

        public ClearCaseMergePreferences CCMPreferences { get; set; }

        public DiffMergePreferences DMPreferences { get; set; }

        public CustomToolPreferences CustomPreferences { get; set; }

        public EmptyToolPreferences EmptyToolPreferences { get; set; }

        public RhapsodyDiffMergePreferences RhapsodyDiffPreferences { get; set; }

        /// <summary>
        /// Per-tool objects that GetDefaultTool and GetList search, filled by FillWithDefaultValues
        /// in a fixed order.
        /// </summary>
        public List<IComparetoolPreferences> CurrentComparePreferences = new List<IComparetoolPreferences>();

        /// <summary>
        /// Chosen by the loader when the store holds no entries of the external-editor type; tool
        /// objects and their settings are left untouched.
        /// </summary>
        public void ResetEditorPreferences()
        {
            CompareAction = OPEN_DEFAULT_COMPARE_TOOL;
            UseExternalEditor = false;
            // Going through the setter re-resolves CurrentTool, which becomes null unless some
            // list entry has a Name equal to this value.
            CurrentToolName = String.Empty;
        }

        /// <summary>
        /// Gives every tool property a fresh object and adds those same objects to
        /// CurrentComparePreferences, so settings read later into a property are what list searches
        /// return.
        /// </summary>
        public void FillWithDefaultValues()
        {
            this.CompareAction = OPEN_DEFAULT_COMPARE_TOOL;
            this.UseExternalEditor = false;
            this.BCPreferences = new BeyondComparePreferences();
            this.KDiff3Preferences = new KDiff3Preferences();
            P4MPreferences = new P4MergeComparePreferences();
            this.DMPreferences = new DiffMergePreferences();
            this.WMPreferences = new WinMergePreferences();
            this.CCMPreferences = new ClearCaseMergePreferences();
            this.CustomPreferences = new CustomToolPreferences();
            this.RhapsodyDiffPreferences = new RhapsodyDiffMergePreferences();
            this.EmptyToolPreferences = new EmptyToolPreferences();

            // List order decides which entry GetDefaultTool(string) returns when two entries share
            // a Name and the order in which GetList returns tools.
            CurrentComparePreferences.Add(BCPreferences);
            CurrentComparePreferences.Add(KDiff3Preferences);
            CurrentComparePreferences.Add(P4MPreferences);
            CurrentComparePreferences.Add(DMPreferences);
            CurrentComparePreferences.Add(WMPreferences);
            CurrentComparePreferences.Add(CCMPreferences);
            CurrentComparePreferences.Add(CustomPreferences);
            CurrentComparePreferences.Add(RhapsodyDiffPreferences);
            CurrentComparePreferences.Add(EmptyToolPreferences);

            // Set last so the lookup runs against the list just built.
            this.CurrentToolName = String.Empty;
        }

        /// <summary>
        /// Fresh instances used only by GetDisplayName to map a Name to a DisplayName; Rhapsody and
        /// the empty tool are not included, so their names fall through to selectedTool.Name.
        /// </summary>
        private static IComparetoolPreferences[] defaultList = {new CustomToolPreferences(),
                                                                new BeyondComparePreferences(), 
                                                                new DiffMergePreferences(),
                                                                new KDiff3Preferences(), 
                                                                new P4MergeComparePreferences(), 
                                                                new WinMergePreferences(), 
                                                                new ClearCaseMergePreferences()};



        /// <summary>
        /// Builds a new list in CurrentComparePreferences order with the entry whose Name equals
        /// selectedTool.Name replaced by selectedTool. For example, if selectedTool shares its Name
        /// with the third entry, the result is the first two entries, then selectedTool, then the
        /// rest. The stored list itself is not changed.
        /// </summary>
        public IList<IComparetoolPreferences> GetList(IComparetoolPreferences selectedTool)
        {
            List<IComparetoolPreferences> returnCompares = new List<IComparetoolPreferences>();
            bool found = false;
            foreach (IComparetoolPreferences prefs in CurrentComparePreferences)
            {
                // Every entry with a matching Name is replaced, so duplicate names would place
                // selectedTool in the result more than once.
                if (prefs.Name == selectedTool.Name)
                {
                    returnCompares.Add(selectedTool);
                    found = true;
                }
                else
                {
                    returnCompares.Add(prefs);
                }
            }
            // A tool whose Name matches no entry is appended at the end, so the result is one
            // longer than the stored list.
            if (!found)
            {
                returnCompares.Add(selectedTool);
            }
            return returnCompares;
        }


        /// <summary>
        /// Static lookup that does not depend on this instance's state, only on the fixed
        /// defaultList.
        /// </summary>
        public static string GetDisplayName(IComparetoolPreferences selectedTool)
        {
            foreach (IComparetoolPreferences prefs in defaultList)
            {
                if (prefs.Name == selectedTool.Name)
                {
                    return prefs.DisplayName;
                }
            }
            // Falls back to the raw Name when no built-in tool has that Name.
            return selectedTool.Name;
           
        }

        /// <summary>
        /// Returns the list entry sharing selectedTool's Name, so callers receive the object the
        /// load and store paths use; selectedTool itself is returned only when no entry matches.
        /// </summary>
        public IComparetoolPreferences GetDefaultTool(IComparetoolPreferences selectedTool)
        {
            IComparetoolPreferences defaultTool = GetDefaultTool(selectedTool.Name);
            if (defaultTool == null)
            {
                defaultTool = selectedTool;
            }
            return defaultTool;
        }

        /// <summary>
        /// Linear search returning the first entry whose Name equals toolName, or null when the
        /// list is empty or nothing matches.
        /// </summary>
        public IComparetoolPreferences GetDefaultTool(String toolName)
        {
            foreach (IComparetoolPreferences prefs in CurrentComparePreferences)
            {
                // Calls Equals on toolName, so a null name throws a NullReferenceException rather
                // than returning null.
                if (toolName.Equals(prefs.Name))
                {
                    return prefs;
                }
            }
            return null;
        }

		/// <summary>
		/// Reads every external-editor entry from the store and feeds each one to
		/// ReadExternalEditorPreferences in the order the store returns them.
		/// </summary>
		public void LoadExternalEditorPreferences()
		{
			UserPreferences prefStore = UserPreferences.GetCurrentPreferences(EXTERNALEDITOR_PREF_FILE);
			UserPreference[] prefs = prefStore.GetPreferences(PREFERENCE_TYPE_EXTERNALEDITOR);
			// A null or empty result means no saved settings, which resets the general settings
			// instead of reading anything.
			if (prefs != null && prefs.Length > 0)
			{
				for (int i = 0; i < prefs.Length; ++i)
				{
					// Each entry is read inside its own try, so one failing entry is logged and
					// the remaining entries are still applied.
					try
					{
						ReadExternalEditorPreferences(prefs[i]);
					}
					catch (Exception e)
					{
						// Failures are only traced at error level; the settings changed before the
						// failure stay changed.
						RTCTrace.Msg(TraceLevel.Error, "Error reading preferences " + e);
					}
				}
			}
			else
			{
				// Per-tool objects keep the values they already hold; only the compare action, the
				// external-editor flag and the tool name are reset.
				ResetEditorPreferences();
			}
		}


		
		/// <summary>
		/// Applies one stored entry: the entry Id picks the target field and the "value" text is
		/// copied or parsed into it. Ids that match no case are ignored silently. For boolean and
		/// integer targets, text that fails to parse leaves the current value unchanged.
		/// </summary>
		public void ReadExternalEditorPreferences(UserPreference userPreference)
		{

			String id = userPreference.Id;
            String val = userPreference.Get(VALUE);
            // Logs every Id and value at info level, including executable paths and argument
            // strings.
            RTCTrace.Msg(TraceLevel.Info, "ID and VALUE are " +  id + " " + val);
            bool val_bool;
            int val_int;
            
           // Assigns straight into the tool properties, so each property must already hold an
           // object, as FillWithDefaultValues ensures.
           switch (id)
			{
				case KEY_USEEXTERNALEDITOR:
                    if (bool.TryParse(val, out val_bool))
                    {
						this.UseExternalEditor = val_bool;
                    }
                    break;
				// Goes through the CurrentToolName setter, so CurrentTool is resolved against
				// CurrentComparePreferences at this point.
				case KEY_TOOLTOUSE:
						CurrentToolName = val;
					break;
                // Any integer is accepted here; nothing limits it to the three CompareAction
                // constants.
                case KEY_COMPAREACTION:
					if(int.TryParse(val, out val_int))
					{
						CompareAction = val_int;
					}
					break;
				case KEY_SUPPORTTWOWAYCOMPARE_BC:
					if(bool.TryParse(val, out val_bool))
					{
						this.BCPreferences.SupportsCompare = val_bool;
					}
					break;
				case KEY_TWOWAYCOMPAREEXEC_BC:
						this.BCPreferences.TwoWayCompareExecutable = val;
					break;
				case KEY_TWOWAYLOCALARGS_BC:
						this.BCPreferences.TwoWayLocalArgs = val;
					break;
				case KEY_TWOWAYREMOTEARGS_BC:
						this.BCPreferences.TwoWayRemoteArgs = val;
					break;
				case KEY_SUPPORTTHREEWAYCOMPARE_BC:
					if(bool.TryParse(val, out val_bool))
					{
						this.BCPreferences.SupportsThreeWayCompare = val_bool;
					}
					break;
				case KEY_THREEWAYCOMPAREEXEC_BC:
						this.BCPreferences.ThreeWayCompareExecutable = val;
					break;
				case KEY_THREEWAYCOMPAREARGS_BC:
						this.BCPreferences.ThreeWayCompareArgs = val;
					break;
				case KEY_SUPPORTTWOWAYCOMPARE_RM:
					if(bool.TryParse(val, out val_bool))
					{
						this.RhapsodyDiffPreferences.SupportsCompare = val_bool;
					}
					break;
				case KEY_TWOWAYCOMPAREEXEC_RM:
					// Only the Rhapsody executables are checked on load: a stored path that
					// Path.Exists does not confirm is replaced by the path from
					// RhapsodyDiffMergePreferences.GetDiffMergeToolPath().
					if (Path.Exists(val))
					{
                        this.RhapsodyDiffPreferences.TwoWayCompareExecutable = val;
					}
					else
					{
						this.RhapsodyDiffPreferences.TwoWayCompareExecutable = RhapsodyDiffMergePreferences.GetDiffMergeToolPath();
					}
					break;
				case KEY_TWOWAYLOCALARGS_RM:
						this.RhapsodyDiffPreferences.TwoWayLocalArgs = val;
					break;
				case KEY_TWOWAYREMOTEARGS_RM:
						this.RhapsodyDiffPreferences.TwoWayRemoteArgs = val;
					break;
				case KEY_SUPPORTTHREEWAYCOMPARE_RM:
					if(bool.TryParse(val, out val_bool))
					{
						this.RhapsodyDiffPreferences.SupportsThreeWayCompare = val_bool;
					}
					break;
				case KEY_THREEWAYCOMPAREEXEC_RM:
					// Same existence check and fallback for the three-way executable, so a saved
					// Rhapsody path that has since disappeared is replaced when the settings are
					// loaded.
					if (Path.Exists(val))
					{
                        this.RhapsodyDiffPreferences.ThreeWayCompareExecutable = val;
					}
					else
					{
						this.RhapsodyDiffPreferences.ThreeWayCompareExecutable = 
							RhapsodyDiffMergePreferences.GetDiffMergeToolPath();
					}
					break;
				case KEY_THREEWAYCOMPAREARGS_RM:
						this.RhapsodyDiffPreferences.ThreeWayCompareArgs = val;
					break;
				case KEY_SUPPORTTWOWAYCOMPARE_DM:
					if(bool.TryParse(val, out val_bool))
					{
						this.DMPreferences.SupportsCompare = val_bool;
					}
					break;
				case KEY_TWOWAYCOMPAREEXEC_DM:
						this.DMPreferences.TwoWayCompareExecutable = val;
					break;
				case KEY_TWOWAYLOCALARGS_DM:
						this.DMPreferences.TwoWayLocalArgs = val;
					break;
				case KEY_TWOWAYREMOTEARGS_DM:
						this.DMPreferences.TwoWayRemoteArgs = val;
					break;
				case KEY_SUPPORTTHREEWAYCOMPARE_DM:
					if(bool.TryParse(val, out val_bool))
					{
						this.DMPreferences.SupportsThreeWayCompare = val_bool;
					}
					break;
				case KEY_THREEWAYCOMPAREEXEC_DM:
						this.DMPreferences.ThreeWayCompareExecutable = val;
					break;
				case KEY_THREEWAYCOMPAREARGS_DM:
						this.DMPreferences.ThreeWayCompareArgs = val;
					break;
				case KEY_SUPPORTTWOWAYCOMPARE_CCM:
					if(bool.TryParse(val, out val_bool))
					{
						this.CCMPreferences.SupportsCompare = val_bool;
					}
					break;
				case KEY_TWOWAYCOMPAREEXEC_CCM:
						this.CCMPreferences.TwoWayCompareExecutable = val;
					break;
				case KEY_TWOWAYLOCALARGS_CCM:
						this.CCMPreferences.TwoWayLocalArgs = val;
					break;
				case KEY_TWOWAYREMOTEARGS_CCM:
						this.CCMPreferences.TwoWayRemoteArgs = val;
					break;
				case KEY_SUPPORTTHREEWAYCOMPARE_CCM:
					if(bool.TryParse(val, out val_bool))
					{
						this.CCMPreferences.SupportsThreeWayCompare = val_bool;
					}
					break;
				case KEY_THREEWAYCOMPAREEXEC_CCM:
						this.CCMPreferences.ThreeWayCompareExecutable = val;
					break;
				case KEY_THREEWAYCOMPAREARGS_CCM:
						this.CCMPreferences.ThreeWayCompareArgs = val;
					break;
				case KEY_SUPPORTTWOWAYCOMPARE_WM:
					if(bool.TryParse(val, out val_bool))
					{
						this.WMPreferences.SupportsCompare = val_bool;
					}
					break;
				case KEY_TWOWAYCOMPAREEXEC_WM:
						this.WMPreferences.TwoWayCompareExecutable = val;
					break;
				case KEY_TWOWAYLOCALARGS_WM:
						this.WMPreferences.TwoWayLocalArgs = val;
					break;
				case KEY_TWOWAYREMOTEARGS_WM:
						this.WMPreferences.TwoWayRemoteArgs = val;
					break;
				case KEY_SUPPORTTHREEWAYCOMPARE_WM:
					if(bool.TryParse(val, out val_bool))
					{
						this.WMPreferences.SupportsThreeWayCompare = val_bool;
					}
					break;
				case KEY_THREEWAYCOMPAREEXEC_WM:
						this.WMPreferences.ThreeWayCompareExecutable = val;
					break;
				case KEY_THREEWAYCOMPAREARGS_WM:
						this.WMPreferences.ThreeWayCompareArgs = val;
					break;
				case KEY_SUPPORTTWOWAYCOMPARE_CUSTOM:
					if(bool.TryParse(val, out val_bool))
					{
						this.CustomPreferences.SupportsCompare = val_bool;
					}
					break;

				case KEY_TWOWAYCOMPAREEXEC_CUSTOM:
						this.CustomPreferences.TwoWayCompareExecutable = val;
					break;
				case KEY_TWOWAYLOCALARGS_CUSTOM:
						this.CustomPreferences.TwoWayLocalArgs = val;
					break;
				case KEY_TWOWAYREMOTEARGS_CUSTOM:
						this.CustomPreferences.TwoWayRemoteArgs = val;
					break;
				case KEY_SUPPORTTHREEWAYCOMPARE_CUSTOM:
					if(bool.TryParse(val, out val_bool))
					{
						this.CustomPreferences.SupportsThreeWayCompare = val_bool;
					}
					break;
				case KEY_THREEWAYCOMPAREEXEC_CUSTOM:
						this.CustomPreferences.ThreeWayCompareExecutable = val;
					break;
				case KEY_THREEWAYCOMPAREARGS_CUSTOM:
						this.CustomPreferences.ThreeWayCompareArgs = val;
					break;

				case KEY_SUPPORTTWOWAYCOMPARE_KDIFF3:
					if(bool.TryParse(val, out val_bool))
					{
						this.KDiff3Preferences.SupportsCompare = val_bool;
					}
					break;
				case KEY_TWOWAYCOMPAREEXEC_KDIFF3:
						this.KDiff3Preferences.TwoWayCompareExecutable = val;
					break;
				case KEY_TWOWAYLOCALARGS_KDIFF3:
						this.KDiff3Preferences.TwoWayLocalArgs = val;
					break;
				case KEY_TWOWAYREMOTEARGS_KDIFF3:
						this.KDiff3Preferences.TwoWayRemoteArgs = val;
					break;
				case KEY_SUPPORTTHREEWAYCOMPARE_KDIFF3:
					if(bool.TryParse(val, out val_bool))
					{
						this.KDiff3Preferences.SupportsThreeWayCompare = val_bool;
					}
					break;
				case KEY_THREEWAYCOMPAREEXEC_KDIFF3:
						this.KDiff3Preferences.ThreeWayCompareExecutable = val;
					break;
				case KEY_THREEWAYCOMPAREARGS_KDIFF3:
						this.KDiff3Preferences.ThreeWayCompareArgs = val;
					break;

				case KEY_SUPPORTTWOWAYCOMPARE_P4M:
					if (bool.TryParse(val, out val_bool))
					{
						this.P4MPreferences.SupportsCompare = val_bool;
					}
					break;
				case KEY_TWOWAYCOMPAREEXEC_P4M:
						this.P4MPreferences.TwoWayCompareExecutable = val;
					break;
				case KEY_TWOWAYLOCALARGS_P4M:
						this.P4MPreferences.TwoWayLocalArgs = val;
					break;
				case KEY_TWOWAYREMOTEARGS_P4M:
						this.P4MPreferences.TwoWayRemoteArgs = val;
					break;
				case KEY_SUPPORTTHREEWAYCOMPARE_P4M:
					if (bool.TryParse(val, out val_bool))
					{
						this.P4MPreferences.SupportsThreeWayCompare = val_bool;
					}
					break;
				case KEY_THREEWAYCOMPAREEXEC_P4M:
						this.P4MPreferences.ThreeWayCompareExecutable = val;
						break;
				case KEY_THREEWAYCOMPAREARGS_P4M:
						this.P4MPreferences.ThreeWayCompareArgs = val;
						break;
			}
		}

		/// <summary>
		/// Writes the general settings and the settings of eight tools (every tool except the empty
		/// one) to the store, then saves it once at the end.
		/// </summary>
		public void StoreExternalCompareEditor()
		{
			UserPreferences prefStore = UserPreferences.GetCurrentPreferences(EXTERNALEDITOR_PREF_FILE);
			UserPreference prefExternalEditorUse = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, KEY_USEEXTERNALEDITOR);
			// Concatenating the bool gives "True" or "False", the form the loader parses with
			// bool.TryParse.
			prefExternalEditorUse.Put(VALUE, "" + UseExternalEditor);
            prefExternalEditorUse.Put(TYPE, EXTERNALEDITOR);
            prefStore.UpdatePreference(prefExternalEditorUse);
			
			prefExternalEditorUse.Put(VALUE, "" + UseExternalEditor);
            prefExternalEditorUse.Put(TYPE, EXTERNALEDITOR);
            prefStore.UpdatePreference(prefExternalEditorUse);
			
			UserPreference prefToolToUse = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, KEY_TOOLTOUSE);
			// Stores the name text itself, not CurrentTool, so the loader resolves the tool again
			// by name.
			prefToolToUse.Put(VALUE, CurrentToolName);
            prefToolToUse.Put(TYPE, EXTERNALEDITOR);
            prefStore.UpdatePreference(prefToolToUse);
			
			// Argument order must follow the helper's signature, where the remote-args key comes
			// before the local-args key; swapping them would store each value under the other's
			// Id.
			UpdateCompareToolPreferences(prefStore, BCPreferences, KEY_SUPPORTTWOWAYCOMPARE_BC,
										KEY_TWOWAYCOMPAREEXEC_BC, KEY_TWOWAYREMOTEARGS_BC, KEY_TWOWAYLOCALARGS_BC,
										KEY_SUPPORTTHREEWAYCOMPARE_BC, KEY_THREEWAYCOMPAREEXEC_BC, KEY_THREEWAYCOMPAREARGS_BC);
			
			UpdateCompareToolPreferences(prefStore, RhapsodyDiffPreferences, KEY_SUPPORTTWOWAYCOMPARE_RM,
										KEY_TWOWAYCOMPAREEXEC_RM, KEY_TWOWAYREMOTEARGS_RM, KEY_TWOWAYLOCALARGS_RM,
										KEY_SUPPORTTHREEWAYCOMPARE_RM, KEY_THREEWAYCOMPAREEXEC_RM, KEY_THREEWAYCOMPAREARGS_RM);
			
			UpdateCompareToolPreferences(prefStore, KDiff3Preferences, KEY_SUPPORTTWOWAYCOMPARE_KDIFF3,
										KEY_TWOWAYCOMPAREEXEC_KDIFF3, KEY_TWOWAYREMOTEARGS_KDIFF3, KEY_TWOWAYLOCALARGS_KDIFF3,
										KEY_SUPPORTTHREEWAYCOMPARE_KDIFF3, KEY_THREEWAYCOMPAREEXEC_KDIFF3, KEY_THREEWAYCOMPAREARGS_KDIFF3);
			
			UpdateCompareToolPreferences(prefStore, P4MPreferences, KEY_SUPPORTTWOWAYCOMPARE_P4M,
										KEY_TWOWAYCOMPAREEXEC_P4M, KEY_TWOWAYREMOTEARGS_P4M, KEY_TWOWAYLOCALARGS_P4M,
										KEY_SUPPORTTHREEWAYCOMPARE_P4M, KEY_THREEWAYCOMPAREEXEC_P4M, KEY_THREEWAYCOMPAREARGS_P4M);

			UpdateCompareToolPreferences(prefStore, DMPreferences, KEY_SUPPORTTWOWAYCOMPARE_DM,
										KEY_TWOWAYCOMPAREEXEC_DM, KEY_TWOWAYREMOTEARGS_DM, KEY_TWOWAYLOCALARGS_DM,
										KEY_SUPPORTTHREEWAYCOMPARE_DM, KEY_THREEWAYCOMPAREEXEC_DM, KEY_THREEWAYCOMPAREARGS_DM);

			UpdateCompareToolPreferences(prefStore, WMPreferences, KEY_SUPPORTTWOWAYCOMPARE_WM,
										KEY_TWOWAYCOMPAREEXEC_WM, KEY_TWOWAYREMOTEARGS_WM, KEY_TWOWAYLOCALARGS_WM,
										KEY_SUPPORTTHREEWAYCOMPARE_WM, KEY_THREEWAYCOMPAREEXEC_WM, KEY_THREEWAYCOMPAREARGS_WM);
			
			UpdateCompareToolPreferences(prefStore, CCMPreferences, KEY_SUPPORTTWOWAYCOMPARE_CCM,
										KEY_TWOWAYCOMPAREEXEC_CCM, KEY_TWOWAYREMOTEARGS_CCM, KEY_TWOWAYLOCALARGS_CCM,
										KEY_SUPPORTTHREEWAYCOMPARE_CCM, KEY_THREEWAYCOMPAREEXEC_CCM, KEY_THREEWAYCOMPAREARGS_CCM);
			
			UpdateCompareToolPreferences(prefStore, CustomPreferences, KEY_SUPPORTTWOWAYCOMPARE_CUSTOM,
										KEY_TWOWAYCOMPAREEXEC_CUSTOM, KEY_TWOWAYREMOTEARGS_CUSTOM, KEY_TWOWAYLOCALARGS_CUSTOM,
										KEY_SUPPORTTHREEWAYCOMPARE_CUSTOM, KEY_THREEWAYCOMPAREEXEC_CUSTOM, KEY_THREEWAYCOMPAREARGS_CUSTOM);
			
			UserPreference prefCompareAction = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, KEY_COMPAREACTION);
			// Written as plain decimal text, which is what the loader's int.TryParse reads back.
			prefCompareAction.Put(VALUE, "" + CompareAction);
            prefCompareAction.Put(TYPE, EXTERNALEDITOR);
            prefStore.UpdatePreference(prefCompareAction);

            // Nothing is written out until this call, so an exception in an earlier step leaves
            // the saved file as it was.
            prefStore.Save();
		}

	    /// <summary>
	    /// For each of one tool's seven settings, builds an entry under the given key and either
	    /// updates it in the store or removes it. A setting that matches the tool's default is
	    /// removed. The saved file therefore holds only changed settings, and on load a missing key
	    /// leaves the tool object with its own default.
	    /// </summary>
	    private static void UpdateCompareToolPreferences(UserPreferences prefStore, 
												IComparetoolPreferences compareTool, 
												string keySupportCompare,
												string keyTwoWayCompareExec,
												string keyTwoWayRemoteArgs,
												string keyTwoWayLocalArgs,
												string keySupportThreeWayCompare, 
												string keyThreeWayCompareExec,
												string keyThreeWayCompareArgs)
	    {
			UserPreference pref = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, keySupportCompare);
		    // Support flags are written with bool.ToString, giving "True" or "False", which the
		    // loader's bool.TryParse accepts.
		    pref.Put(VALUE, compareTool.SupportsCompare.ToString());
            pref.Put(TYPE, EXTERNALEDITOR);
            // Removal is passed an entry built the same way as an update, with the same type and
            // key.
            if (!compareTool.IsDefaultSupportsCompare())
		    {
		        prefStore.UpdatePreference(pref);
		    }
		    else
		    {
		        prefStore.RemovePreference(pref);
		    }

            // Each setting gets a new UserPreference object, so the value and type put on one
            // entry do not carry over to the next.
            pref = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, keyTwoWayCompareExec);
		    pref.Put(VALUE, compareTool.TwoWayCompareExecutable);
            pref.Put(TYPE, EXTERNALEDITOR);

		    // Default checks are made by the tool object itself, so each tool decides what counts
		    // as its own default executable.
		    if (!compareTool.IsDefaultTwoWayCompareExecutable())
		    {
                prefStore.UpdatePreference(pref);
		    }
            else
            {
                prefStore.RemovePreference(pref);
            }

            pref = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, keyTwoWayLocalArgs);
		    pref.Put(VALUE, compareTool.TwoWayLocalArgs);
            pref.Put(TYPE, EXTERNALEDITOR);

            // Local and remote argument strings are written and checked separately, each with its
            // own default test.
            if (!compareTool.IsDefaultTwoWayLocalArgs())
		    {
                prefStore.UpdatePreference(pref);
            }
            else
            {
                prefStore.RemovePreference(pref);
            }
            
            pref = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, keyTwoWayRemoteArgs);
		    pref.Put(VALUE, compareTool.TwoWayRemoteArgs);
            pref.Put(TYPE, EXTERNALEDITOR);

            if (!compareTool.IsDefaultTwoWayRemoteArgs())
		    {
                prefStore.UpdatePreference(pref);
            }
            else
            {
                prefStore.RemovePreference(pref);
            }
            
            pref = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, keySupportThreeWayCompare);
		    pref.Put(VALUE, compareTool.SupportsThreeWayCompare.ToString());
            pref.Put(TYPE, EXTERNALEDITOR);

            // Three-way settings follow the same rule: written when changed, removed when at the
            // default.
            if (!compareTool.IsDefaultSupportsThreeWayCompare())
		    {
                prefStore.UpdatePreference(pref);
            }
            else
            {
                prefStore.RemovePreference(pref);
            }

            pref = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, keyThreeWayCompareExec);
		    pref.Put(VALUE, compareTool.ThreeWayCompareExecutable);
            pref.Put(TYPE, EXTERNALEDITOR);

            // The three-way executable is checked on its own, independent of the two-way
            // executable.
            if (!compareTool.IsDefaultThreeWayCompareExecutable())
		    {
                prefStore.UpdatePreference(pref);
            }
            else
            {
                prefStore.RemovePreference(pref);
            }

            pref = new UserPreference(PREFERENCE_TYPE_EXTERNALEDITOR, keyThreeWayCompareArgs);
		    pref.Put(VALUE, compareTool.ThreeWayCompareArgs);
            pref.Put(TYPE, EXTERNALEDITOR);
            // Last of the seven settings; the helper itself never saves, leaving
            // StoreExternalCompareEditor to call Save once after all tools are written.
            if (!compareTool.IsDefaultThreeWayCompareArgs())
            {
                prefStore.UpdatePreference(pref);
            }
            else
            {
                prefStore.RemovePreference(pref);
            }
	    }
    }
}
