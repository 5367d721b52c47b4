namespace com.ibm.team.msscci.common.@internal.preferences {
    /// <summary>
    /// MergePreferences of winmerge can be used when preferences have to set different from local ones
    /// </summary>
    public class WinMergePreferences : IComparetoolPreferences {
        /*
         * Default preferences
         */
        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\WinMerge\\WinMergeU.exe";
        /// <summary>
        /// The ${...} tokens are placeholders filled in elsewhere; the quotes around each keep
        /// paths and titles containing spaces as single arguments.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\" /dl \"${file1Title}\" /dr \"${file2Title}\" /wr";
        /// <summary>
        /// Same as the local template plus /lr, so the two differ only by that switch; keep them in
        /// step when editing either.
        /// </summary>
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" /dl \"${file1Title}\" /dr \"${file2Title}\" /lr /wr";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = false;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "";
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "";

        // name of merge configuration
        public string Name { get; set; }

        // name displayed to user
        public string DisplayName { get; set; }

        // supports two way compare
        public bool SupportsCompare { get; set; }
        // two way executable
        public string TwoWayCompareExecutable { get; set; }
        // two way local args
        public string TwoWayLocalArgs { get; set; }
        // two way remote args
        public string TwoWayRemoteArgs { get; set; }

        // supports three way compare
        public bool SupportsThreeWayCompare { get; set; }
        // three way Executable
        public string ThreeWayCompareExecutable { get; set; }
        // three way args
        public string ThreeWayCompareArgs { get; set; }
        
        public WinMergePreferences() {
            // Every new instance starts with all defaults, so each IsDefault check is true until a
            // property is changed.
            SetDefault();
        }

        /*
         * Sets the default preferences.
         */
        public void SetDefault() {
            Name = "WinMerge";
            // DisplayName copies Name at reset time; setting Name later does not update it.
            DisplayName = Name;

            SupportsCompare = DEFAULT_SUPPORTS_COMPARE;
            TwoWayCompareExecutable = DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
            TwoWayLocalArgs = DEFAULT_TWO_WAY_LOCAL_ARGS;
            TwoWayRemoteArgs = DEFAULT_TWO_WAY_REMOTE_ARGS;

            SupportsThreeWayCompare = DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
            ThreeWayCompareExecutable = DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
            ThreeWayCompareArgs = DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /*
         * Is default supports compare.
         * @return <code>True</code> if supports compare equals default.
         *         <code>False</code> otherwise.
         */
        public bool IsDefaultSupportsCompare() {
            // Returns the flag itself, so it equals the default only while
            // DEFAULT_SUPPORTS_COMPARE is true; changing that constant requires comparing against
            // it here.
            return SupportsCompare;
        }

        /*
         * Is default two way compare executable.
         * @return <code>True</code> if two way compare executable equals the default value.
         *         <code>False</code> otherwise.
         */
        public bool IsDefaultTwoWayCompareExecutable() {
            // Calling Equals on the constant keeps a null property from throwing; null simply
            // counts as not default. The comparison is ordinal and case-sensitive, so a path
            // differing only in letter case is not the default.
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE.Equals(TwoWayCompareExecutable);
        }

        /*
         * Is default two way local args.
         * @return <code>True</code> if two way local args equals the default value.
         *         <code>False</code> otherwise.
         */
        public bool IsDefaultTwoWayLocalArgs() {
            return DEFAULT_TWO_WAY_LOCAL_ARGS.Equals(TwoWayLocalArgs);
        }

        /*
         * Is default two way remote args.
         * @return <code>True</code> if two way remote args equals the default value.
         *         <code>False</code> otherwise.
         */
        public bool IsDefaultTwoWayRemoteArgs() {
            return DEFAULT_TWO_WAY_REMOTE_ARGS.Equals(TwoWayRemoteArgs);
        }

        /*
         * Is default supports three way compare.
         * @return <code>True</code> if supports three way compare equals the default value.
         *         <code>False</code> otherwise.
         */
        public bool IsDefaultSupportsThreeWayCompare() {
            // Negation matches the default only while DEFAULT_SUPPORTS_THREE_WAY_COMPARE is false;
            // if that constant changes, this check reports the wrong answer.
            return !SupportsThreeWayCompare;
        }

        /*
         * Is default three way compare executable.
         * @return <code>True</code> if three way compare executable equals the default value.
         *         <code>False</code> otherwise.
         */
        public bool IsDefaultThreeWayCompareExecutable() {
            // Empty default: a null executable is reported as changed, while "" is reported as
            // default.
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE.Equals(ThreeWayCompareExecutable);
        }

        /*
         * Is default three way compare args.
         * @return <code>True</code> if three way compare args equals the default value.
         *         <code>False</code> otherwise.
         */
        public bool IsDefaultThreeWayCompareArgs() {
            // Empty default: null and "" are treated differently, and only "" counts as default.
            return DEFAULT_THREE_WAY_COMPARE_ARGS.Equals(ThreeWayCompareArgs);
        }
    }
}
