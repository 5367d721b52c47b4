/*
 * Supplies default settings for a compare tool that supports two-way compare only: the three-way
 * and auto-resolve flags are false, and their executable and template constants are empty strings.
 * Each getter overrides the base class and returns its constant unchanged, and CreateInstance
 * returns a new object of this field-less type.
 */
namespace com.ibm.team.foundation.core.preferences {
    public class WinMergePreferences : AbstractCompareToolPreferences {
        private const bool   DEFAULT_SUPPORTS_COMPARE                  = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE        = @"C:\Program Files\WinMerge\WinMergeU.exe";
        /// <summary>
        /// Both two-way templates label the left and right sides with /dl and /dr and end with /wr;
        /// the remote one adds /lr before /wr.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS                = @"""${file1Path}"" ""${file2Path}"" /dl ""${file1Title}"" /dr ""${file2Title}"" /wr";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS               = @"""${file1Path}"" ""${file2Path}"" /dl ""${file1Title}"" /dr ""${file2Title}"" /lr /wr";
        private const bool   DEFAULT_SUPPORTS_THREE_WAY_COMPARE        = false;
        /// <summary>
        /// The three-way values are left empty rather than pointing at the two-way executable,
        /// which matches the false support flag above.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE      = ""; 
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS            = "";
        private const bool   DEFAULT_SUPPORTS_AUTO_RESOLVE             = false;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE           = "";
        private const string DEFAULT_AUTO_RESOLVE_ARGS                 = "";


        public override string KeySuffix() {
            return "wm";
        }

        public override string GetDefaultName()
        {
        	return "WinMerge";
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
            return new WinMergePreferences();
        }

    }
}
