/*
 * Supplies default settings for one compare tool by overriding the base getters with the constants
 * below. Two-way and three-way compare are enabled, but auto-resolve is flagged as unsupported
 * even though an executable and a template are still given for it. No titles are passed in any
 * template. CreateInstance returns a new object of this same type, which has no fields.
 */
namespace com.ibm.team.foundation.core.preferences {
    public class P4MergeComparePreferences : AbstractCompareToolPreferences {
        private const bool   DEFAULT_SUPPORTS_COMPARE                  = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE        = @"C:\Program Files\Perforce\p4merge.exe";
        /// <summary>
        /// Both two-way templates are the same two quoted paths, with no read-only or title
        /// switches.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS                = @"""${file1Path}"" ""${file2Path}""";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS               = @"""${file1Path}"" ""${file2Path}""";
        private const bool   DEFAULT_SUPPORTS_THREE_WAY_COMPARE        = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE      = @"C:\Program Files\Perforce\p4merge.exe";
        /// <summary>
        /// The three-way order is ancestor, then file2, then file1, then the merge output. File2
        /// precedes file1 here, unlike in the other tools' templates in this package.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS            = @"""${ancestorFilePath}"" ""${file2Path}"" ""${file1Path}"" ""${mergeFilePath}""";
        private const bool   DEFAULT_SUPPORTS_AUTO_RESOLVE             = false;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE           = @"C:\Program Files\Perforce\p4merge.exe";
        /// <summary>
        /// The auto-resolve template is a separate literal that matches the three-way one character
        /// for character, so changing the order in one does not change the other.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_ARGS                 = @"""${ancestorFilePath}"" ""${file2Path}"" ""${file1Path}"" ""${mergeFilePath}""";

        public override string KeySuffix() {
            return "p4m";
        }

        public override string GetDefaultName()
        {
        	return "P4Merge";
        }
        
        public override bool GetDefaultSupportsCompare() {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        public override string GetDefaultTwoWayCompareExecutable() {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        public override string GetDefaultTwoWayLocalArgs() {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        public override string GetDefaultTwoWayRemoteArgsCompare() {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        public override bool GetDefaultSupportsThreeWayCompare() {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        public override string GetDefaultThreeWayCompareExecutable() {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        public override string GetDefaultThreeWayCompareArgs() {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        public override bool GetDefaultSupportsAuto() {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        public override string GetDefaultAutoExecutable() {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        public override string GetDefaultAutoArgs() {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }

        public override ICompareToolPreferences CreateInstance() {
            return new P4MergeComparePreferences();
        }
    }
}
