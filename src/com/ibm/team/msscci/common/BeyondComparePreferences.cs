using System;
using com.ibm.team.msscci.resources;

namespace com.ibm.team.msscci.common.@internal.preferences
{
    /// <summary>
    /// Beyond Compare specific preferences
    /// </summary>
    public class BeyondComparePreferences : IComparetoolPreferences
    {
        /// <summary>
        /// Name is also copied into DisplayName by SetDefault, so both start as "Beyond Compare".
        /// </summary>
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool SupportsCompare { get; set; }

        public string TwoWayCompareExecutable { get; set; }

        public string TwoWayLocalArgs { get; set; }

        public string TwoWayRemoteArgs { get; set; }

        public bool SupportsThreeWayCompare { get; set; }

        public string ThreeWayCompareExecutable { get; set; }

        public string ThreeWayCompareArgs { get; set; }

        /// <summary>
        /// The two-way and three-way executables share one default path, and each IsDefault check
        /// compares against its own constant.
        /// </summary>
        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\Beyond Compare 3\\BComp.exe";
        /// <summary>
        /// Placeholders of the form ${name} in these templates are filled in by the caller; each
        /// one is wrapped in quotes so paths and titles with spaces stay single arguments.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /rightreadonly";
        /// <summary>
        /// The remote template makes both sides read-only, while the local one leaves the left side
        /// editable.
        /// </summary>
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /leftreadonly /rightreadonly";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\Beyond Compare 3\\BComp.exe";
        /// <summary>
        /// Argument order is file1, file2, ancestor, merge, and the titles follow the same order,
        /// title1 through title4.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "\"${file1Path}\" \"${file2Path}\" \"${ancestorFilePath}\" \"${mergeFilePath}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /title3=\"${ancestorFileTitle}\" /title4=\"${mergeFileTitle}\"";

        /// <summary>
        /// A method to set the tool defaults
        /// </summary>
        public void SetDefault()
        {
            Name = "Beyond Compare";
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
        /// Beyond Compare preferences constructor
        /// </summary>
        public BeyondComparePreferences()
            : base()
        {
            // The constructor applies the defaults, so every property is set before first use.
            SetDefault();
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultSupportsCompare()
        {
            // This returns the current flag itself: true only while compare is still on, which
            // matches the default of true. It does not compare against the constant.
            return SupportsCompare;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultTwoWayCompareExecutable()
        {
            // string.Equals is ordinal and case-sensitive, so a path that differs only in letter
            // case counts as changed; null never equals the default.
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
            // Like IsDefaultSupportsCompare, this gives the flag itself, which equals "is default"
            // only because the default is true.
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
            if (string.Equals(ThreeWayCompareArgs, DEFAULT_THREE_WAY_COMPARE_ARGS))
            {
                return true;
            }

            return false;
        }
    }
}
