using System;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.common;

namespace com.ibm.team.msscci.common.@internal.preferences
{
    /// <summary>
    /// DiffMerge specific preferences
    /// </summary>
    public class DiffMergePreferences : IComparetoolPreferences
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
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\SourceGear\\DiffMerge\\DiffMerge.exe";
        /// <summary>
        /// In this local template the read-only switches and titles come before the file paths,
        /// unlike the remote template below.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "/ro1 /ro2 /title1=\"${file1Title}\" /title2=\"${file2Title}\" \"${file1Path}\" \"${file2Path}\"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /leftreadonly /rightreadonly";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\SourceGear\\DiffMerge\\DiffMerge.exe";
        /// <summary>
        /// The merge result goes to ${mergeFilePath}. The files are passed as file1, ancestor,
        /// file2, with /ro2 on the ancestor; title3 uses file2's title.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "/result=\"${mergeFilePath}\" /ro2 /title1=\"${file1Title}\" /title2=\"${ancestorFileTitle}\" /title3=\"${file2Title}\" \"${file1Path}\" \"${ancestorFilePath}\" \"${file2Path}\"";

        /// <summary>
        /// DiffMerge preferences constructor
        /// </summary>
        public DiffMergePreferences()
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
            Name = "DiffMerge";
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
            // This returns the flag itself, which means "is default" only because the default is
            // true.
            return SupportsCompare;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultTwoWayCompareExecutable()
        {
            // string.Equals here is an ordinal, case-sensitive match against the fixed path; a
            // null value gives false.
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
            // Same pattern as IsDefaultSupportsCompare: it relies on the default being true.
            return SupportsThreeWayCompare;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultThreeWayCompareExecutable()
        {
            // The three-way executable is checked against its own constant, which has the same
            // text as the two-way path.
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
            if (string.Equals(ThreeWayCompareArgs, DEFAULT_THREE_WAY_COMPARE_ARGS))
            {
                return true;
            }

            return false;
        }
    }
}
