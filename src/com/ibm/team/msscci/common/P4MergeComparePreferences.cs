using System;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.common;

namespace com.ibm.team.msscci.common.@internal.preferences
{
    /// <summary>
    /// P4 merge specific preferences
    /// </summary>
    public class P4MergeComparePreferences : IComparetoolPreferences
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
        /// The two-way and three-way executables default to the same p4merge.exe path.
        /// </summary>
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\Perforce\\p4merge.exe";
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\Perforce\\p4merge.exe";
        /// <summary>
        /// The order is ancestor, file2, file1, merge. file2 comes before file1 here, the reverse
        /// of the two-way templates.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "\"${ancestorFilePath}\" \"${file2Path}\" \"${file1Path}\" \"${mergeFilePath}\"";

        /// <summary>
        /// P4 merge preferences constructor
        /// </summary>
        public P4MergeComparePreferences()
            : base()
        {
            // The constructor runs SetDefault, so every property holds its default when the
            // instance is created.
            SetDefault();
        }

        /// <summary>
        /// A method to set the tool defaults
        /// </summary>
        public void SetDefault()
        {
            Name = "P4Merge";
            // DisplayName takes its value from Name, so both read "P4Merge" after a reset.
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
            // This is an ordinal, case-sensitive match, so a differently cased path counts as
            // changed.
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
            // The local and remote argument defaults have the same text but are checked
            // separately.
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
            // The three-way arguments must match exactly, including the swapped order of file1 and
            // file2.
            if (string.Equals(ThreeWayCompareArgs, DEFAULT_THREE_WAY_COMPARE_ARGS))
            {
                return true;
            }

            return false;
        }
    }
}
