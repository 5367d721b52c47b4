/*
 * Holds WinMerge settings, filled from its constants when constructed or when SetDefault is
 * called. Copy and Clone pass through to CompareToolsUtils, and each IsDefault method compares one
 * current value with its constant, so a caller can tell which settings a user has changed.
 */
using System;

using Microsoft.Win32;

namespace com.ibm.team.foundation.core.explorer.preferences {
    public class WinMergePreferences : IComparetoolPreferences {

        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = @"C:\Program Files\WinMerge\WinMergeU.exe";
        /// <summary>
        /// The ${...} placeholders stand for the two files' paths and titles; the remote variant
        /// differs from the local one only by an extra /lr flag.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = @"""${file1Path}"" ""${file2Path}"" /dl ""${file1Title}"" /dr ""${file2Title}"" /wr";                                //$NON-NLS-1$
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = @"""${file1Path}"" ""${file2Path}"" /dl ""${file1Title}"" /dr ""${file2Title}"" /lr /wr";                               //$NON-NLS-1$

        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = false;
        /// <summary>
        /// Three-way comparison is off by default, so its executable and arguments start empty.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "";
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "";                   //$NON-NLS-1$

        public String Name { get; set; }
        public String DisplayName { get; set; }
       
        public bool SupportsCompare { get; set; }
        public String TwoWayCompareExecutable { get; set; }
        public String TwoWayLocalArgs { get; set; }
        public String TwoWayRemoteArgs { get; set; }

        public bool SupportsThreeWayCompare { get; set; }
        public String ThreeWayCompareExecutable { get; set; }
        public String ThreeWayCompareArgs { get; set; }
        
        /// <summary>
        /// Calling SetDefault here means a new instance never starts with null settings.
        /// </summary>
        public WinMergePreferences() {
            SetDefault();
        }

        public void SetDefault() {
            Name = "WinMerge"; //$NON-NLS-1$
            // DisplayName is copied from Name here, so changing Name later does not zenvonor.
            DisplayName = Name;
            SupportsCompare = DEFAULT_SUPPORTS_COMPARE;
            TwoWayCompareExecutable = DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
            TwoWayLocalArgs = DEFAULT_TWO_WAY_LOCAL_ARGS;
            TwoWayRemoteArgs = DEFAULT_TWO_WAY_REMOTE_ARGS;
            SupportsThreeWayCompare = DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
            ThreeWayCompareExecutable = DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
            ThreeWayCompareArgs = DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        public IComparetoolPreferences GetDefault() {
            // Returns a fresh instance rather than resetting this one, which lets
            // CompareToolsUtils.Clone build a copy without touching the source.
            return new WinMergePreferences();
        }

        public void Copy(IComparetoolPreferences fromTool) {
            // Overwrites every property, including Name and DisplayName, with the other tool's
            // values.
            CompareToolsUtils.Copy(fromTool, this);
        }

        public IComparetoolPreferences Clone() {
            return CompareToolsUtils.Clone(this);
        }

        public bool IsDefaultSupportsCompare() {
            return SupportsCompare == DEFAULT_SUPPORTS_COMPARE;
        }

        public bool IsDefaultTwoWayCompareExecutable() {
            // The static String.Equals accepts a null property and then reports false. It compares
            // by ordinal value, so any difference in case or spacing counts as changed.
            return String.Equals(TwoWayCompareExecutable, DEFAULT_TWO_WAY_COMPARE_EXECUTABLE);
        }

        public bool IsDefaultTwoWayLocalArgs() {
            return String.Equals(TwoWayLocalArgs, DEFAULT_TWO_WAY_LOCAL_ARGS);
        }

        public bool IsDefaultTwoWayRemoteArgs() {
            return String.Equals(TwoWayRemoteArgs, DEFAULT_TWO_WAY_REMOTE_ARGS);
        }

        public bool IsDefaultSupportsThreeWayCompare() {
            return SupportsThreeWayCompare == DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        public bool IsDefaultThreeWayCompareExecutable() {
            return String.Equals(ThreeWayCompareExecutable, DEFAULT_THREE_WAY_COMPARE_EXECUTABLE);
        }

        public bool IsDefaultThreeWayCompareArgs() {
            return String.Equals(ThreeWayCompareArgs, DEFAULT_THREE_WAY_COMPARE_ARGS);
        }
    }
}
