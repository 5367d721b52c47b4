/*
 * Supplies the default settings for one diff-and-merge tool by overriding the base getters with
 * the private constants below. All three modes are enabled and share the same executable path. No
 * title placeholders appear in any template, so only file paths reach this tool's arguments. The
 * class has no fields, and CreateInstance simply returns a new object of the same type.
 */
namespace com.ibm.team.foundation.core.preferences {
    public class ClearCaseMergePreferences : AbstractCompareToolPreferences {
        private const bool   DEFAULT_SUPPORTS_COMPARE                  = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE        = @"C:\Program Files\IBM\RationalSDLC\ClearCase\bin\cleardiffmrg.exe";
        /// <summary>
        /// The local and remote two-way templates are identical here: both pass just the two quoted
        /// file paths, so the arguments mark neither side as read-only.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS                = @"""${file1Path}"" ""${file2Path}""";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS               = @"""${file1Path}"" ""${file2Path}""";
        private const bool   DEFAULT_SUPPORTS_THREE_WAY_COMPARE        = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE      = @"C:\Program Files\IBM\RationalSDLC\ClearCase\bin\cleardiffmrg.exe";
        /// <summary>
        /// The ancestor and merge-output paths are given through -base and -out, ahead of the two
        /// compared files.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS            = @"-base ""${ancestorFilePath}"" -out ""${mergeFilePath}"" ""${file1Path}"" ""${file2Path}""";
        private const bool   DEFAULT_SUPPORTS_AUTO_RESOLVE             = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE           = @"C:\Program Files\IBM\RationalSDLC\ClearCase\bin\cleardiffmrg.exe";
        /// <summary>
        /// Auto-resolve uses exactly the same template as the three-way merge, so the two modes
        /// launch the tool with identical arguments.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_ARGS                 = @"-base ""${ancestorFilePath}"" -out ""${mergeFilePath}"" ""${file1Path}"" ""${file2Path}""";

        public override string KeySuffix() {
            return "ccm";
        }

        public override string GetDefaultName()
        {
        	return "ClearCase Diff Merge";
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
            return new ClearCaseMergePreferences();
        }
    }
}
