/*
 * Supplies defaults for a user-defined tool in which every executable path and argument template
 * is an empty string, while all three modes are still reported as supported. These defaults
 * therefore name no program and pass no arguments. Each getter overrides the base class and
 * returns its constant unchanged, and CreateInstance returns a new object of the same type.
 */
namespace com.ibm.team.foundation.core.preferences {

    public class CustomToolPreferences : AbstractCompareToolPreferences {
        /// <summary>
        /// The support flags stay true even though no executable is given, which differs from the
        /// empty-tool defaults, where three-way and auto-resolve are false.
        /// </summary>
        private const bool   DEFAULT_SUPPORTS_COMPARE                  = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE        = "";
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS                = "";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS               = "";
        private const bool   DEFAULT_SUPPORTS_THREE_WAY_COMPARE        = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE      = "";
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS            = "";
        private const bool   DEFAULT_SUPPORTS_AUTO_RESOLVE             = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE           = "";
        private const string DEFAULT_AUTO_RESOLVE_ARGS                 = "";

        public override string KeySuffix() {
            return "custom";
        }

        public override string GetDefaultName()
        {
        	// The label is wrapped in double angle brackets, which sets it apart from the plain
        	// product names that the other tool classes return.
        	return "<<Custom>>";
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
            return new CustomToolPreferences();
        }

    }
}
