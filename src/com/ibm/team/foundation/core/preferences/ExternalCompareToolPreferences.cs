/*
 * Holds the external compare and auto-resolve configuration and a list of per-tool preference
 * objects, and routes stored preference keys to the right tool. FillWithDefaultValues resets the
 * editor settings and builds a fresh list of eight tools, which GetToolNamed, GetList and
 * ApplyPreference all search, so it must run before a tool can be selected or configured.
 * ApplyPreference splits each key into a known prefix and a tool suffix, finds the tool by its
 * suffix, and passes it the prefix and value.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.client;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.preferences
{
    public class ExternalCompareToolPreferences : IExternalCompareConfiguration
    {
        //valid CompareProperties values
        public const string COMPARE_PROPERTIES_ALWAYS = "always";
        public const string COMPARE_PROPERTIES_NEVER = "never";
        public const string COMPARE_PROPERTIES_PROMPT = "prompt";

        /// <summary>
        /// Values for the two filter-instruction properties; ResetEditorPreferences sets both to
        /// ALWAYS.
        /// </summary>
        public static int ALWAYS = 0;
        public static int WHEN_MATCHES_FILTER = 1;
        public static int WHEN_DOES_NOT_MATCH_FILTER = 2;

        public const int PROMPT_USER_FOR_EDITOR = -1;
        public const int OPEN_DEFAULT_COMPARE_TOOL = 0;
        public const int DONT_OPEN_DEFAULT_TOOL = 1;


        //All the properties for IExternalCompareConfiguration
        public bool UseExternalEditor { get; set; }
        public int ExternalEditorFilterInstruction { get; set; }
        public string ExternalEditorFilter { get; set; }
        public bool UseExternalAuto { get; set; }
        public int ExternalAutoFilterInstruction { get; set; }
        public string ExternalAutoFilter { get; set; }

        private string toolToUse;

        public string CurrentToolName
        {
            get
            {
                return toolToUse;
            }
            set
            {
                // Stores the name and resolves CurrentTool from the list at once; an unknown name
                // leaves CurrentTool null, and a null name throws because GetToolNamed calls
                // Equals on it.
                toolToUse = value;
                CurrentTool = GetToolNamed(value);
            }
        }

        public string CompareProperties { get; set; }

        /// <summary>
        /// Set only through CurrentToolName, so it reflects the list as it was when the name was
        /// assigned, not later list changes.
        /// </summary>
        public ICompareToolPreferences CurrentTool { get; private set; }

        //Current supported external compare tools
        public BeyondComparePreferences BCPreferences { get; set; }

        public KDiff3Preferences KDiff3Preferences { get; set; }

        public P4MergeComparePreferences P4MPreferences { get; set; }

        public WinMergePreferences WMPreferences { get; set; }

        public ClearCaseMergePreferences CCMPreferences { get; set; }

        public DiffMergePreferences DMPreferences { get; set; }

        public CustomToolPreferences CustomPreferences { get; set; }

        public EmptyToolPreferences EmptyToolPreferences { get; set; }
        /// <summary>
        /// Public field that every lookup searches; its order, fixed by FillWithDefaultValues,
        /// decides which tool wins when names or suffixes repeat.
        /// </summary>
        public List<ICompareToolPreferences> CurrentComparePreferences = new List<ICompareToolPreferences>();

        public void ResetEditorPreferences()
        {
            CompareProperties = COMPARE_PROPERTIES_ALWAYS;
            UseExternalEditor = false;
            ExternalEditorFilterInstruction = ALWAYS;
            ExternalEditorFilter = string.Empty;
            UseExternalAuto = false;
            ExternalAutoFilterInstruction = ALWAYS;
            ExternalAutoFilter = string.Empty;
            // Runs the CurrentToolName setter, so the selection is looked up again against
            // whatever list exists at that moment.
            CurrentToolName = string.Empty;
        }

        public virtual void FillWithDefaultValues()
        {
            ResetEditorPreferences();

            BCPreferences = new BeyondComparePreferences();
            KDiff3Preferences = new KDiff3Preferences();
            P4MPreferences = new P4MergeComparePreferences();
            DMPreferences = new DiffMergePreferences();
            WMPreferences = new WinMergePreferences();
            CCMPreferences = new ClearCaseMergePreferences();
            CustomPreferences = new CustomToolPreferences();
            EmptyToolPreferences = new EmptyToolPreferences();

            // Cleared first so that repeated calls do not accumulate tools; the old objects are
            // dropped from the list, so they no longer affect lookups.
            CurrentComparePreferences.Clear();
            CurrentComparePreferences.Add(BCPreferences);
            CurrentComparePreferences.Add(KDiff3Preferences);
            CurrentComparePreferences.Add(P4MPreferences);
            CurrentComparePreferences.Add(DMPreferences);
            CurrentComparePreferences.Add(WMPreferences);
            CurrentComparePreferences.Add(CCMPreferences);
            CurrentComparePreferences.Add(CustomPreferences);
            CurrentComparePreferences.Add(EmptyToolPreferences);

            // Set again after the list is rebuilt, because the call inside ResetEditorPreferences
            // looked up the name against the previous list.
            CurrentToolName = string.Empty;
        }

        public IList<IExternalCompareTool> GetList(IExternalCompareTool selectedTool)
        {

            // Builds a new list in stored order, with selectedTool swapped in for every entry of
            // the same Name, or appended if none matches; e.g. [A, B, C] with an edited B gives
            // [A, B', C], and a new D gives [A, B, C, D]. The stored list is not changed.
            List<IExternalCompareTool> list = new List<IExternalCompareTool>();
            bool found = false;
            foreach (IExternalCompareTool current in CurrentComparePreferences)
            {
                if (current.Name == selectedTool.Name)
                {
                    list.Add(selectedTool);
                    found = true;
                }
                else
                {
                    list.Add(current);
                }
            }
            if (!found)
            {
                list.Add(selectedTool);
            }
            return list;
        }


        public ICompareToolPreferences GetDefaultTool(string toolName)
        {
            // Returns the live entry in the list, not a freshly built default, so edits made to
            // that entry show up here.
            ICompareToolPreferences selectedComparePreferences = GetToolNamed(toolName);
            return selectedComparePreferences;
        }

        public ICompareToolPreferences GetToolNamed(string toolName)
        {
            // The first match wins, compared ordinally and case-sensitively; the result is null
            // when nothing matches or the list is empty.
            foreach (ICompareToolPreferences compareTool in CurrentComparePreferences)
            {
                if (toolName.Equals(compareTool.Name))
                {
                    return compareTool;
                }
            }
            return null;
        }

        #region methods

        public void ApplyPreference(string key, string value)
        {
            // Keys with no known prefix are ignored; e.g. "twowaylocalargs_abc" gives prefix
            // "twowaylocalargs_" and suffix "abc", and the tool whose KeySuffix() is "abc" in any
            // case receives ApplyPreference("twowaylocalargs_", value).
            String keyPrefix = GetKeyPrefix(key);
            if (keyPrefix == null)
            {
                return;
            }

            String keySuffix = GetKeySuffix(key, keyPrefix);
            ICompareToolPreferences compareTool = GetCompareTool(keySuffix);
            if (compareTool == null)
            {
                return;
            }

            compareTool.ApplyPreference(keyPrefix, value);
        }

        private string GetKeyPrefix(String key)
        {
            // Prefix matching is case-sensitive, while GetCompareTool matches the suffix without
            // regard to case.
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_SUPPORTTWOWAYCOMPARE))
            {
                return AbstractCompareToolPreferences.KEY_SUPPORTTWOWAYCOMPARE;
            }
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_TWOWAYCOMPAREEXEC))
            {
                return AbstractCompareToolPreferences.KEY_TWOWAYCOMPAREEXEC;
            }
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_TWOWAYLOCALARGS))
            {
                return AbstractCompareToolPreferences.KEY_TWOWAYLOCALARGS;
            }
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_TWOWAYREMOTEARGS))
            {
                return AbstractCompareToolPreferences.KEY_TWOWAYREMOTEARGS;
            }
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_SUPPORTTHREEWAYCOMPARE))
            {
                return AbstractCompareToolPreferences.KEY_SUPPORTTHREEWAYCOMPARE;
            }
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_THREEWAYCOMPAREEXEC))
            {
                return AbstractCompareToolPreferences.KEY_THREEWAYCOMPAREEXEC;
            }
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_THREEWAYCOMPAREARGS))
            {
                return AbstractCompareToolPreferences.KEY_THREEWAYCOMPAREARGS;
            }
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_SUPPORTAUTORESOLVE))
            {
                return AbstractCompareToolPreferences.KEY_SUPPORTAUTORESOLVE;
            }
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_AUTORESOLVEEXEC))
            {
                return AbstractCompareToolPreferences.KEY_AUTORESOLVEEXEC;
            }
            if (key.StartsWith(AbstractCompareToolPreferences.KEY_AUTORESOLVEARGS))
            {
                return AbstractCompareToolPreferences.KEY_AUTORESOLVEARGS;
            }
            return null;
        }

        private String GetKeySuffix(String key, String keyPrefix)
        {
            return key.Substring(keyPrefix.Length);
        }

        private ICompareToolPreferences GetCompareTool(String keySuffix)
        {
            if (keySuffix != null)
            {
                foreach (ICompareToolPreferences toolPrefs in CurrentComparePreferences)
                {
                    // Both sides are lowered with the current culture before comparing; when two
                    // tools share a suffix, the earlier one in the list receives the preference.
                    if (toolPrefs.KeySuffix().ToLower().Equals(keySuffix.ToLower()))
                    {
                        return toolPrefs;
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
