/*
 * Supplies the factory defaults for one compare tool by overriding the base class's getters. Each
 * getter returns one of the private constants below unchanged. Two-way, three-way and auto-resolve
 * modes are all enabled, and all three point at the same executable path, so they differ only in
 * their argument templates. The class holds no fields, so every instance, including those returned
 * by CreateInstance, gives identical values.
 */
namespace com.ibm.team.foundation.core.preferences {
    public class BeyondComparePreferences : AbstractCompareToolPreferences {
        private const bool   DEFAULT_SUPPORTS_COMPARE                  = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE        = @"C:\Program Files\Beyond Compare 3\BComp.exe";
        /// <summary>
        /// The local and remote two-way templates are identical except that the remote one also
        /// marks the left side read-only; the local one leaves only the right side read-only.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS                = @"""${file1Path}"" ""${file2Path}"" /title1=""${file1Title}"" /title2=""${file2Title}"" /rightreadonly";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS               = @"""${file1Path}"" ""${file2Path}"" /title1=""${file1Title}"" /title2=""${file2Title}"" /leftreadonly /rightreadonly";
        private const bool   DEFAULT_SUPPORTS_THREE_WAY_COMPARE        = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE      = @"C:\Program Files\Beyond Compare 3\BComp.exe";
        /// <summary>
        /// The three-way template passes four quoted paths in the order file1, file2, ancestor,
        /// merge output, with one title switch per path in that same order.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS            = @"""${file1Path}"" ""${file2Path}"" ""${ancestorFilePath}"" ""${mergeFilePath}"" /title1=""${file1Title}"" /title2=""${file2Title}"" /title3=""${ancestorFileTitle}"" /title4=""${mergeFileTitle}""";
        private const bool   DEFAULT_SUPPORTS_AUTO_RESOLVE             = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE           = @"C:\Program Files\Beyond Compare 3\BComp.exe";
        /// <summary>
        /// Auto-resolve uses the same paths and titles as three-way, but it names the ancestor and
        /// the output through switches rather than by position, and it ends with /automerge.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_ARGS                 = @"""${file1Path}"" ""${file2Path}"" /center=""${ancestorFilePath}"" /mergeoutput=""${mergeFilePath}"" /title1=""${file1Title}"" /title2=""${file2Title}"" /title3=""${ancestorFileTitle}"" /title4=""${mergeFileTitle}"" /automerge";

        public override string KeySuffix() {
            return "bc";
        }

        public override string GetDefaultName() {
            return "Beyond Compare";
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
            return new BeyondComparePreferences();
        }
    }
}
