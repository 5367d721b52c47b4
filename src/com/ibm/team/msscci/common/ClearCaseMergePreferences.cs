using System;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.common;

namespace com.ibm.team.msscci.common.@internal.preferences
{
    /// <summary>
    /// ClearCase merge-specific preferences
    /// </summary>
    public class ClearCaseMergePreferences : IComparetoolPreferences
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool SupportsCompare { get; set; }

        public string TwoWayCompareExecutable { get; set; }

        public string TwoWayLocalArgs { get; set; }

        public string TwoWayRemoteArgs { get; set; }

        public bool SupportsThreeWayCompare { get; set; }

        public string ThreeWayCompareExecutable { get; set; }

        public string ThreeWayCompareArgs { get; set; }

        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        /// <summary>
        /// The two-way and three-way executables default to the same cleardiffmrg.exe path.
        /// </summary>
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\IBM\\RationalSDLC\\ClearCase\\bin\\cleardiffmrg.exe";
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\IBM\\RationalSDLC\\ClearCase\\bin\\cleardiffmrg.exe";
        /// <summary>
        /// The ancestor is passed with -base and the merge output with -out, both ahead of the two
        /// compared files.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "-base \"${ancestorFilePath}\" -out \"${mergeFilePath}\" \"${file1Path}\" \"${file2Path}\"";

        /// <summary>
        /// ClearCase merge preferences constructor
        /// </summary>
        public ClearCaseMergePreferences()
            : base()
        {
            // The constructor runs SetDefault, so every property is set before first use.
            SetDefault();
        }

        /// <summary>
        /// A method to set the tool defaults
        /// </summary>
        public void SetDefault()
        {
            Name = "ClearCase Diff Merge";
            // DisplayName takes its value from Name, so both read "ClearCase Diff Merge" after a
            // reset.
            DisplayName = Name;
            SupportsCompare = DEFAULT_SUPPORTS_COMPARE;
            TwoWayCompareExecutable = DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
            TwoWayLocalArgs = DEFAULT_TWO_WAY_LOCAL_ARGS;
            TwoWayRemoteArgs = DEFAULT_TWO_WAY_REMOTE_ARGS;
            SupportsThreeWayCompare = DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
            ThreeWayCompareExecutable = DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
            ThreeWayCompareArgs = DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultSupportsCompare()
        {
            // This returns the flag itself, which equals "is default" only because the default is
            // true.
            return SupportsCompare;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultTwoWayCompareExecutable()
        {
            // This is an ordinal, case-sensitive match against the fixed install path.
            if (string.Equals(TwoWayCompareExecutable, DEFAULT_TWO_WAY_COMPARE_EXECUTABLE))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultTwoWayLocalArgs()
        {
            if (string.Equals(TwoWayLocalArgs, DEFAULT_TWO_WAY_LOCAL_ARGS))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultTwoWayRemoteArgs()
        {
            if (string.Equals(TwoWayRemoteArgs, DEFAULT_TWO_WAY_REMOTE_ARGS))
            {
                return true;
            }

            return false;
        }



        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultSupportsThreeWayCompare()
        {
            // The same pattern as IsDefaultSupportsCompare: it relies on the default being true.
            return SupportsThreeWayCompare;
        }


        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultThreeWayCompareExecutable()
        {
            // This is checked against its own constant, even though it has the same text as the
            // two-way path.
            if (string.Equals(ThreeWayCompareExecutable, DEFAULT_THREE_WAY_COMPARE_EXECUTABLE))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultThreeWayCompareArgs()
        {
            // The argument string must match exactly; any edit makes this return false.
            if (string.Equals(ThreeWayCompareArgs, DEFAULT_THREE_WAY_COMPARE_ARGS))
            {
                return true;
            }

            return false;
        }
    }
}
