using System;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.common;

namespace com.ibm.team.msscci.common.@internal.preferences
{
    /// <summary>
    /// A KDiff3 specific set of comparison preferences
    /// </summary>
    public class KDiff3Preferences : IComparetoolPreferences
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
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\KDiff3\\kdiff3.exe";
        /// <summary>
        /// Unlike the remote template, the local template passes --output with ${mergeFilePath}, so
        /// the caller must provide a merge path for local compares.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\" --L1 \"${file1Title}\" --L2 \"${file2Title}\" --output \"${mergeFilePath}\"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" --L1 \"${file1Title}\" --L2 \"${file2Title}\"";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\KDiff3\\kdiff3.exe";
        /// <summary>
        /// The ancestor comes first and takes label --L1; the two compared files follow as --L2 and
        /// --L3.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "\"${ancestorFilePath}\" \"${file1Path}\" \"${file2Path}\" --L1 \"${ancestorFileTitle}\" --L2 \"${file1Title}\" --L3 \"${file2Title}\" --output \"${mergeFilePath}\"";

        /// <summary>
        /// A method to set the tool defaults
        /// </summary>
        public void SetDefault()
        {
            Name = "KDiff3";
            // DisplayName is copied from Name, so both read "KDiff3" after a reset.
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
        /// A method to return a default set of comparison preferences
        /// </summary>
        /// <returns>a default set of comparison preferences</returns>
        public IComparetoolPreferences GetDefault()
        {
            // This returns a new instance with the defaults applied and leaves this instance
            // unchanged.
            return new KDiff3Preferences();
        }

        /// <summary>
        /// KDiff3 constructor
        /// </summary>
        public KDiff3Preferences()
            : base()
        {
            // The constructor runs SetDefault, so a new instance never holds null strings.
            SetDefault();
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultSupportsCompare()
        {
            // This returns the flag itself, standing in for a comparison with the default of true.
            return SupportsCompare;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultTwoWayCompareExecutable()
        {
            // This is an ordinal, case-sensitive comparison, so a path differing only in case
            // counts as not default.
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
            // This reads as true only while the flag is true, which is the default value.
            return SupportsThreeWayCompare;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultThreeWayCompareExecutable()
        {
            // The three-way executable has its own constant, so it is checked separately from the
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
            // An exact string match is required, so even extra spaces make the arguments count as
            // customised.
            if (string.Equals(ThreeWayCompareArgs, DEFAULT_THREE_WAY_COMPARE_ARGS))
            {
                return true;
            }

            return false;
        }
    }
}
