/*
 * Supplies default settings for one compare tool by overriding the base getters with the constants
 * below. All three modes are enabled on one executable path. Unlike the other tool classes here,
 * the local two-way template also passes the merge-output path, while the remote one does not.
 * CreateInstance returns a new, field-less object of the same type.
 */
namespace com.ibm.team.foundation.core.preferences {
    public class KDiff3Preferences : AbstractCompareToolPreferences {
        private const bool   DEFAULT_SUPPORTS_COMPARE                  = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE        = @"C:\Program Files\KDiff3\kdiff3.exe";
        /// <summary>
        /// The local and remote two-way templates differ only by the trailing --output switch with
        /// the merge path, which appears in the local one alone.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS                = @"""${file1Path}"" ""${file2Path}"" --L1 ""${file1Title}"" --L2 ""${file2Title}"" --output ""${mergeFilePath}""";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS               = @"""${file1Path}"" ""${file2Path}"" --L1 ""${file1Title}"" --L2 ""${file2Title}""";
        private const bool   DEFAULT_SUPPORTS_THREE_WAY_COMPARE        = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE      = @"C:\Program Files\KDiff3\kdiff3.exe";
        /// <summary>
        /// The three-way order is ancestor first, then file1 and file2, and the labels --L1 to --L3
        /// follow that same order, so reordering the paths means reordering the titles too.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS            = @"""${ancestorFilePath}"" ""${file1Path}"" ""${file2Path}"" --L1 ""${ancestorFileTitle}"" --L2 ""${file1Title}"" --L3 ""${file2Title}"" --output ""${mergeFilePath}""";
        private const bool   DEFAULT_SUPPORTS_AUTO_RESOLVE             = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE           = @"C:\Program Files\KDiff3\kdiff3.exe";
        /// <summary>
        /// Auto-resolve is the three-way template with -m --auto appended. The two strings are kept
        /// as separate literals, so an edit to one is not picked up by the other.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_ARGS                 = @"""${ancestorFilePath}"" ""${file1Path}"" ""${file2Path}"" --L1 ""${ancestorFileTitle}"" --L2 ""${file1Title}"" --L3 ""${file2Title}"" --output ""${mergeFilePath}"" -m --auto";

        public override string KeySuffix() {
            return "kdiff3";
        }
        
        public override string GetDefaultName() {
            return "KDiff3";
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
            return new KDiff3Preferences();
        }
    }
}
